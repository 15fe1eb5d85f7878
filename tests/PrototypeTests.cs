/*
 * Covers the older prototype path. One test runs the demo menu's test level, which wins without
 * saving because its pack number is 0. The others run the Prototype01 scene, driven by
 * LevelManagerOld and CameraFollow, with KittyPart cats and FlamethrowerOld tools. CameraFollow
 * holds the game state, which Play, Next and the win move between Editing, Playing and Win.
 * Entering Editing rebuilds the level with a new kitty.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PrototypeTests : GameTest
{
    [Fact]
    public void TheDemoMenuLoadsATestLevelThatIsNotSaved()
    {
        Start("DemoMenu");
        Assert.NotNull(SceneManagerSingleton.instance);
        Click("PlayButton4");
        Until(() => Scene == "LevelTesting02" && LevelManager.instance != null);
        Frames(1);
        Click("Play");
        Until(() => LevelManager.instance.state == GameStates.Win);
        Assert.True(Logged("Pack number returned 0. Not saving level complete data."));
        NoExceptions();
    }

    /// <summary>
    /// Moves the pointer onto a named object's world position, for clicks on scene objects rather
    /// than UI buttons.
    /// </summary>
    static void Aim(string name)
    {
        Point(Named(name).transform.position);
    }

    [Fact]
    public void ThePrototypeKittyFallsIntoTheGoalAndNextMovesOn()
    {
        Start("Prototype01");
        LevelManagerOld manager = Find<LevelManagerOld>();
        CameraFollow follow = Find<CameraFollow>();
        // The prototype scene opens on levelB and logs that KittyPart is obsolete.
        Assert.True(manager.levelB.activeSelf);
        Assert.False(manager.levelA.activeSelf);
        Assert.True(Logged("KittyPart is Obsolete. Replace with CatPart: body"));
        // The head falls ahead of the body on the goal's line, so it becomes a small burger with blood.
        Object.FindObjectsOfType<KittyPart>().Single(p => p.name == "head").transform.position = manager.levelB.transform.position + new Vector3(0f, 3f, 0f);

        // A tool is held from the icon while the kitty wins; letting go still drops it.
        Aim("FlameIcon");
        // The button is pressed on the icon and held through the win. Releasing it drops the tool,
        // and later pointer moves leave the tool where it fell.
        Input.SetMouseButton(0, true);
        Frames(1);
        Until(() => follow.getState() == CameraFollow.GameStatesOld.Win);
        Input.SetMouseButton(0, false);
        Frames(1);
        Vector3 dropped = Find<FlamethrowerOld>().transform.position;
        Input.SetMousePosition(new Vector3(900f, 500f, 0f));
        Frames(1);
        Assert.Equal(dropped, Find<FlamethrowerOld>().transform.position);
        Assert.NotNull(Named("BigCatBurger"));
        Assert.Contains(Object.FindObjectsOfType<GameObject>(), go => go.name == "BloodSplat(Clone)");
        Until(() => follow.nextButton.enabled);
        // Once Next is shown, time runs at a quarter speed or less and the blackout is nearly
        // opaque.
        Assert.True(Time.timeScale <= 0.25f);
        Assert.True(follow.blackout.color.a > 0.9f);

        Aim("NextButton3D");
        // Next activates level2, hides levelB, and returns to Editing with exactly one kitty body.
        Tap();
        Assert.True(Logged("Next"));
        Assert.True(manager.level2.activeSelf);
        Assert.False(manager.levelB.activeSelf);
        Assert.Equal(CameraFollow.GameStatesOld.Editing, follow.getState());
        Assert.Equal(1, Object.FindObjectsOfType<KittyPart>().Count(p => p.name == "body"));
        NoExceptions();
    }

    [Fact]
    public void PrototypeToolsSnapToTheGridTurnInStepsAndEditRebuildsTheLevel()
    {
        Start("Prototype01");
        CameraFollow follow = Find<CameraFollow>();
        Assert.True(follow.goalPointer.GetComponent<Image>().enabled);
        Assert.False(Find<Instructions>().GetComponent<Renderer>().enabled);

        Aim("FlameIcon");
        Input.SetMouseButton(0, true);
        Frames(1);
        FlamethrowerOld flamethrower = Find<FlamethrowerOld>();
        // A tool taken from the icon is parented to the active level, levelB.
        Assert.Same(Find<LevelManagerOld>().levelB.transform, flamethrower.transform.parent);
        Point(new Vector3(101.3f, 2.7f, 0f));
        Frames(1);
        Input.SetMouseButton(0, false);
        Frames(1);
        // Positions snap to a half-unit grid, so (101.3, 2.7) becomes (101, 2.5). The tool
        // controls show one frame later.
        Assert.Equal(new Vector3(101f, 2.5f, 0f), flamethrower.transform.position);
        Frames(1);
        Assert.True(follow.spawnableControls.activeSelf);

        Aim("rotateArrows");
        // A 40 pixel upward drag on the arrows turns the tool by one 22.5 degree step.
        Drag(Input.mousePosition, Input.mousePosition + new Vector3(0f, 40f, 0f));
        Assert.Equal(22.5f, flamethrower.transform.eulerAngles.z, 3);

        Vector3 camera = Camera.main.transform.position;
        // Dragging empty space 100 pixels to the left moves the camera exactly 5 units to the
        // right.
        Drag(new Vector3(900f, 600f, 0f), new Vector3(800f, 600f, 0f));
        Assert.Equal(camera.x + 5f, Camera.main.transform.position.x, 3);

        KittyPart body = Object.FindObjectsOfType<KittyPart>().Single(p => p.name == "body");
        Click("EditPlay");
        // EditPlay switches to Playing at once and swaps its image to the stop sprite. The
        // instructions appear one frame later.
        Assert.Equal(CameraFollow.GameStatesOld.Playing, follow.getState());
        Assert.Same(follow.stopSprite, follow.editPlayImage.sprite);
        Frames(1);
        Assert.True(Find<Instructions>().GetComponent<Renderer>().enabled);
        Assert.True(Named("PlayingBadge").GetComponent<Image>().enabled);
        // The icon is hidden in play, and a click where it sits spawns nothing.
        Aim("FlameIcon");
        Tap();
        Assert.Single(Object.FindObjectsOfType<FlamethrowerOld>());
        Click("EditPlay");
        Frames(1);
        Assert.Equal(CameraFollow.GameStatesOld.Editing, follow.getState());
        // Back in Editing, the old body is destroyed, and Unity's == reports it as null, so the
        // level was rebuilt. Pressing R rebuilds it again.
        Assert.True(body == null);

        body = Object.FindObjectsOfType<KittyPart>().Single(p => p.name == "body");
        Input.SetKey(KeyCode.R, true);
        Frames(1);
        Assert.True(body == null);
        NoExceptions();
    }

    [Fact]
    public void TheOldFlamethrowerRoastsKittyPartsInItsFlame()
    {
        Start("Prototype01");
        // The pointer decides where the dragged flamethrower lands. Holding Space then roasts the
        // body, pushes it upward, and lowers its green channel.
        Point(new Vector3(100f, 2.5f, 0f));
        Click("DragFlamethrower");
        Assert.Equal(new Vector3(100f, 2.5f, 0f), Find<FlamethrowerOld>().transform.position);
        KittyPart body = Object.FindObjectsOfType<KittyPart>().Single(p => p.name == "body");
        Input.SetKey(KeyCode.Space, true);
        Frames(20);
        Assert.True(body.getRoastedPercentage() > 0f);
        Assert.True(body.GetComponent<Rigidbody2D>().velocity.y > 0f);
        Assert.True(body.GetComponent<Renderer>().material.color.g < 1f);
    }
}
