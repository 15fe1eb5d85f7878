/*
 * Xunit tests that start the game at a named scene, step it frame by frame and read the log to
 * check the boot sequence. The helpers Start, Frames, Until and Logged come from GameTest. They
 * cover the title screen's tap-driven fade into the menu by way of the loading screen, the scene
 * loader refusing a second request while one is running, and a loader made by hand with no scene
 * of its own.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void BootShowsTheVersionAndLoadsTheLibrarysIntroScene()
    {
        Start("Boot");
        Assert.Equal("Version 1.0", Find<Bootstrap>().versionText.text);
        Frames(1);
        Assert.Equal(Assets.library.introScene.sceneName, Scene);
        NoExceptions();
    }

    [Fact]
    public void TitleTapFadesOutAndLoadsTheMenuThroughTheLoadingScreen()
    {
        Start("Title");
        Assert.NotNull(SceneManagerSingleton.instance);
        TitleScreen title = Find<TitleScreen>();
        Frames(30);
        // Thirty frames after the title starts, its black group is asserted to be about half
        // faded, with alpha between 0.4 and 0.6.
        Assert.InRange(title.blackGroup.alpha, 0.4f, 0.6f);
        Tap();
        Frames(30);
        Assert.True(title.blackGroup.alpha > 0.5f && title.audio.volume < 1f);

        Until(() => Logged("Fade black in before unload"));
        Assert.Equal("LoadingScreen01", Scene);
        Until(() => Scene == "MainMenu01");
        // Two "Black faded out" lines are expected: one when the loading screen appears and one
        // when the menu does.
        Until(() => log.Count(line => line == "Black faded out") == 2);
        // The filter keeps only these lines, so other logging is ignored, but their order and
        // repeats must match exactly.
        string[] steps = { "LoadScene", "Black faded in", "Black faded out", "Fade black in before unload", "Black faded in", "Fade black out after unload", "Black faded out" };
        Assert.Equal(steps, log.Where(line => steps.Contains(line)).ToArray());
        Assert.Equal(0f, SceneManagerSingleton.instance.blackFadeGroup.alpha);
        NoExceptions();
    }

    [Fact]
    public void ASecondLoadWhileOneRunsIsRefused()
    {
        Start("Title");
        SceneManagerSingleton.AttemptToLoadScene("Level1-01");
        Frames(10);
        SceneManagerSingleton.AttemptToLoadScene("Level1-02");
        Assert.True(Logged("Cannot load scene, already currently loading."));
        Until(() => Scene == "Level1-01" && Logged("Fade black out after unload"));
        // Sixty more frames show that the refused Level1-02 is not loaded later.
        Frames(60);
        Assert.Equal("Level1-01", Scene);
    }

    [Fact]
    public void ASceneManagerWithNothingElseToKeepItLoadsTheNextScene()
    {
        Start("LoadingScreen01");
        SceneManagerSingleton manager = new GameObject("SceneManager").AddComponent<SceneManagerSingleton>();
        manager.blackFadeGroup = manager.gameObject.AddComponent<CanvasGroup>();
        SceneManagerSingleton.AttemptToLoadScene("Level1-01");
        Loaded("Level1-01");
        // The manager made in the test is still the instance after the load it ran.
        Assert.Same(manager, SceneManagerSingleton.instance);
        NoExceptions();
    }
}
