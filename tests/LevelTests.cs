/*
 * Plays the first kitchen level through the edit and play cycle. It places, drags and turns tools,
 * pans and zooms the camera, unlocks the cat on Play, and restores the level on Stop. It also
 * scores the goal and saves scores and tool layouts. Scenes started directly have no
 * SceneManagerSingleton unless a test makes one. Entering through the pack menu is what lets a win
 * be saved.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Only x and y are compared, because both vectors convert to Vector2 and z drops out. The
    /// tolerance is 0.01 units.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector2.Distance(expected, actual) < 0.01f, "expected " + expected + " but was " + actual);
    }

    [Fact]
    public void ALevelOpensInEditModeWhereToolsArePlacedAndMoved()
    {
        Start("Level1-01");
        LevelManager level = LevelManager.instance;
        Assert.Equal(GameStates.Editing, level.state);
        Assert.Equal(Named("PlayerStart").transform.position, level.catController.transform.position);
        Assert.NotNull(ToolManager.instance);
        Assert.NotNull(CanvasHandler.instance);
        Assert.True(Named("LevelMusic(Clone)").GetComponent<AudioSource>().isPlaying);
        Assert.True(level.catController.body.GetComponent<Rigidbody2D>().isKinematic);

        // The tool spawns under the pointer and follows the mouse until the tap, as the move to
        // (4, 1) shows.
        Point(new Vector3(3f, 0f, 0f));
        Click("FlamethrowerButton");
        GameObject tool = GameCamera.instance.controls.currentSpawnable;
        Near(new Vector3(3f, 0f, 0f), tool.transform.position);
        Point(new Vector3(4f, 1f, 0f));
        Frames(1);
        Near(new Vector3(4f, 1f, 0f), tool.transform.position);
        Tap();
        Assert.False(GameCamera.instance.controls.isDragging);

        // Pressing on the dropped tool starts a drag before any movement. Releasing after the move
        // to (6, 2) leaves the tool there and shows its controls.
        Input.SetMouseButton(0, true);
        Frames(1);
        Assert.True(GameCamera.instance.controls.isDragging);
        Point(new Vector3(6f, 2f, 0f));
        Frames(1);
        Input.SetMouseButton(0, false);
        Frames(1);
        Near(new Vector3(6f, 2f, 0f), tool.transform.position);
        Assert.True(Named("SpawnableControls(Clone)").activeSelf);
        NoExceptions();
    }

    [Fact]
    public void EditControlsTurnToolsByTheirArrowsPanAndZoomWithinLimits()
    {
        Start("Level1-01");
        GameObject tool = Place("ChainsawButton", new Vector3(5f, 0f, 0f));
        Frames(1);

        Vector3 arrows = Camera.main.WorldToScreenPoint(Named("rotateArrows").transform.position);
        // Dragging from the arrows first right and then up turns the tool a quarter turn, 90
        // degrees about z.
        Drag(arrows, arrows + new Vector3(40f, 0f, 0f), arrows + new Vector3(0f, 40f, 0f));
        Assert.Equal(90f, tool.transform.eulerAngles.z, 1);

        Vector3 camera = Camera.main.transform.position;
        // A 100 pixel drag to the right on empty space moves the camera more than a unit to the
        // left.
        Drag(new Vector3(100f, 600f, 0f), new Vector3(200f, 600f, 0f));
        Assert.True(Camera.main.transform.position.x < camera.x - 1f);

        // Scrolling up brings the camera to z = -10. A pinch that closes from 100 to 90 pixels
        // takes it out to -50, and the test treats these two values as the zoom limits.
        Input.Scroll(new Vector2(0f, 100f));
        Frames(60);
        Assert.Equal(-10f, Camera.main.transform.position.z, 1);
        Input.SetTouches(new Touch { position = new Vector2(600f, 300f) }, new Touch { position = new Vector2(700f, 300f), fingerId = 1 });
        Frames(1);
        Input.SetTouches(new Touch { position = new Vector2(600f, 300f) }, new Touch { position = new Vector2(690f, 300f), fingerId = 1 });
        Frames(60);
        Assert.Equal(-50f, Camera.main.transform.position.z, 1);
        NoExceptions();
    }

    [Fact]
    public void PlayUnlocksTheCatAndAFlamethrowerPushesAndRoastsIt()
    {
        Start("Level1-01");
        CatController cat = LevelManager.instance.catController;
        CatPart head = cat.head.GetComponent<CatPart>();
        head.fullyRoasted = 10f;
        // A fullyRoasted of 10 lets 30 frames of flame roast the head fully. The tool is placed at
        // the head's x so that the flame reaches it.
        Place("FlamethrowerButton", new Vector3(cat.head.transform.position.x, 2.5f, 0f));

        Click("Play");
        Assert.Equal(GameStates.Playing, LevelManager.instance.state);
        Assert.False(cat.body.GetComponent<Rigidbody2D>().isKinematic);
        // Play hides the static crate and spawns a physics copy, Crates(Clone), which Stop removes
        // again.
        Assert.False(Named("Crate").GetComponent<Renderer>().enabled);
        Assert.False(Named("Crates(Clone)").GetComponentInChildren<Rigidbody2D>().isKinematic);

        // Holding Space fires the flame. The head is pushed above y = 5, fully roasted, detached
        // and tinted, while the body stays below.
        Input.SetKey(KeyCode.Space, true);
        Frames(30);
        Assert.True(cat.head.transform.position.y > 5f);
        Assert.True(head.GetRoastedPercent() >= 1f);
        Assert.False(cat.head.GetComponent<HingeJoint2D>().enabled);
        Assert.True(cat.head.GetComponentInChildren<Renderer>().material.color.g < 1f);
        Assert.True(cat.body.transform.position.y < 5f);
        NoExceptions();
    }

    [Fact]
    public void StopBringsANewCatAndPutsTheLevelBack()
    {
        Start("Level1-01");
        GameObject firstCat = LevelManager.instance.catController.gameObject;
        Click("Play");
        Frames(60);
        LevelManager.instance.AddPoints(300);
        Click("Stop");
        Frames(1);

        Assert.Equal(GameStates.Editing, LevelManager.instance.state);
        // Unity's overloaded == reports a destroyed object as null. So Stop replaced the cat with
        // a new one rather than moving it back.
        Assert.True(firstCat == null);
        CatController cat = LevelManager.instance.catController;
        Assert.Equal(new Vector3(0f, 5f, 0f), cat.transform.position);
        Assert.True(cat.body.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Equal(0, LevelManager.instance.GetPoints());
        // The camera goes back to 4.5 units below the new cat at (0, 5, 0), and the points added
        // before Stop are reset to 0.
        Near(cat.transform.position + new Vector3(0f, -4.5f, 0f), Camera.main.transform.position);
        Assert.Null(Named("Crates(Clone)"));
        Assert.True(Named("Crate").GetComponent<Renderer>().enabled);
        NoExceptions();
    }

    [Fact]
    public void TheGoalMakesBurgersAndAWinThatIsSavedForThePacksLevel()
    {
        // The level is entered through the pack menu so that a scene manager knows pack 1, level
        // 1, which saving the win needs.
        OpenPacks();
        Click("Kitchen");
        Until(() => Shown(MainMenu.instance.levelSelection));
        Click("1 - 1");
        Until(() => Scene == "Level1-01" && LevelManager.instance != null);
        Frames(1);
        Click("Play");
        Until(() => LevelManager.instance.state == GameStates.Win);

        GameObject burger = Named("BigCatBurger");
        Assert.Equal(10, burger.layer);
        Assert.True(LevelManager.instance.catController.body == null);
        int smallBurgers = Object.FindObjectsOfType<GameObject>().Count(go => go.name == "CatBurger(Clone)");
        // The goal pays 250 for the body's big burger plus 50 for each small burger. With two
        // small burgers, that is 350.
        Assert.Equal(250 + 50 * smallBurgers, LevelManager.instance.GetPoints());
        Assert.Contains("[Analytics] levelComplete {sceneName=Level1-01}", console.ToString());
        Assert.False(Shown(CanvasHandler.instance.playModeGroup));
        Assert.True(SavedPacks().packEntries[0].levels[0].complete);
        Assert.False(SavedPacks().packEntries[0].levels[1].complete);
        Frames(60);
        Assert.True(Time.timeScale < 0.5f);
        Assert.True(Vector2.Distance(Camera.main.transform.position, burger.transform.position) < 8f);
        NoExceptions();
    }

    [Fact]
    public void TheBestScoreAndStarsAreKept()
    {
        OpenPacks();
        MainMenu.instance.PlayLevel(1, 4);
        Until(() => Scene == "Level1-04" && LevelManager.instance != null);
        // Score and stars are kept as separate maxima: 700 with 2 stars, then 650 with 3, leaves
        // 700 and 3. Here levels[3] is the fourth level.
        LevelManager.instance.SaveLevelScore(700, 2);
        LevelManager.instance.SaveLevelScore(650, 3);
        LevelCompleteEntry entry = SavedPacks().packEntries[0].levels[3];
        Assert.Equal(700, entry.highscore);
        Assert.Equal(3, entry.numStars);
        NoExceptions();
    }

    [Fact]
    public void TheNextLevelFollowsInThePack()
    {
        Start("Level1-01");
        // A directly started scene has no scene manager, so one is made from the asset before pack
        // 1, level 1 is set.
        Object.Instantiate(Assets.sceneManager);
        SceneManagerSingleton.SetPackAndLevel(1, 1);
        SceneManagerSingleton.AttemptToLoadNextScene();
        Until(() => Scene == "Level1-02");
        Assert.Equal(2, SceneManagerSingleton.GetCurrentLevelNumber());
    }

    [Fact]
    public void TheToolLayoutIsSavedAndLoaded()
    {
        Start("Level1-01");
        Place("FlamethrowerButton", new Vector3(3f, 0f, 0f));
        Place("ChainsawButton", new Vector3(-3f, 1f, 0f));
        GameObject chainsaw = GameCamera.instance.controls.currentSpawnable;
        chainsaw.transform.rotation = Quaternion.Euler(0f, 0f, 45f);
        // Changing the scene after the save gives the load something to undo.
        DataManager.SaveLevelData();
        Assert.True(File.Exists(data + "/levelInfo.dat"));

        Object.Destroy(chainsaw);
        Find<Flamethrower>().transform.position = new Vector3(9f, 9f, 0f);
        UITools.ShowGroup(CanvasHandler.instance.settingsGroup);
        Frames(1);
        DataManager.LoadLevelData();
        Frames(1);

        // Finding exactly two tools means the load replaced the scene's tools instead of adding to
        // them. The load also hides the settings group that was opened before it.
        PlaceableTool[] tools = Object.FindObjectsOfType<PlaceableTool>();
        Assert.Equal(2, tools.Length);
        Near(new Vector3(3f, 0f, 0f), tools.OfType<Flamethrower>().Single().transform.position);
        Chainsaw loaded = tools.OfType<Chainsaw>().Single();
        Near(new Vector3(-3f, 1f, 0f), loaded.transform.position);
        Assert.Equal(45f, loaded.transform.eulerAngles.z, 2);
        Assert.False(Shown(CanvasHandler.instance.settingsGroup));
        NoExceptions();
    }
}
