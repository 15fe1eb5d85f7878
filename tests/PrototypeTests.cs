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

    static void Aim(string name)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(Named(name).transform.position);
        Input.SetMousePosition(new Vector3(screen.x, screen.y, 0f));
    }

    [Fact]
    public void ThePrototypeKittyFallsIntoTheGoalAndNextMovesOn()
    {
        Start("Prototype01");
        LevelManagerOld manager = Find<LevelManagerOld>();
        CameraFollow follow = Find<CameraFollow>();
        Assert.True(manager.levelB.activeSelf);
        Assert.False(manager.levelA.activeSelf);
        Assert.True(Logged("KittyPart is Obsolete. Replace with CatPart: body"));
        // The head falls ahead of the body on the goal's line, so it becomes a small burger with blood.
        Object.FindObjectsOfType<KittyPart>().Single(p => p.name == "head").transform.position = manager.levelB.transform.position + new Vector3(0f, 3f, 0f);

        Until(() => follow.getState() == CameraFollow.GameStatesOld.Win);
        Assert.NotNull(Named("BigCatBurger"));
        Assert.Contains(Object.FindObjectsOfType<GameObject>(), go => go.name == "BloodSplat(Clone)");
        Until(() => follow.nextButton.enabled);
        Assert.True(Time.timeScale <= 0.25f);
        Assert.True(follow.blackout.color.a > 0.9f);

        Aim("NextButton3D");
        Tap();
        Assert.True(Logged("Next"));
        Assert.True(manager.level2.activeSelf);
        Assert.False(manager.levelB.activeSelf);
        Assert.Equal(CameraFollow.GameStatesOld.Editing, follow.getState());
        Assert.Equal(1, Object.FindObjectsOfType<KittyPart>().Count(p => p.name == "body"));
        NoExceptions();
    }
}
