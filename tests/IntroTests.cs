/*
 * Runs the main menu scene twice. The first run has no intro record: it fades in, places a
 * flamethrower, plays to a win, and then sees the logo smashed before the menu appears. The second
 * run sets the intro flag before the scene starts, so the scene goes straight to the smash. The
 * flag that the first run writes at the end is the one the second run sets by hand.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class IntroTests : GameTest
{
    [Fact]
    public void FirstPlayTeachesTheFlamethrowerThenSmashesTheLogoIntoTheMenu()
    {
        Start("MainMenu01");
        IntroCanvasHandler canvas = Find<IntroCanvasHandler>();
        SpriteRenderer catSprite = LevelManager.instance.catController.body.GetComponentInChildren<SpriteRenderer>();
        // The blackout starts almost opaque and is clear after 60 frames, and the cat stays hidden
        // until play begins.
        Assert.True(canvas.blackoutGroup.alpha > 0.9f);
        Frames(60);
        Assert.False(catSprite.enabled);
        Assert.Equal(0f, canvas.blackoutGroup.alpha);

        Until(() => LevelManager.instance.state == GameStates.Playing);
        Assert.True(catSprite.enabled);
        Until(() => Logged("Camera Angle 1 Set"));
        Until(() => canvas.overlay1.alpha >= 1f);
        Until(() => LevelManager.instance.state == GameStates.Editing);
        Until(() => canvas.toolbarGroup.GetComponent<RectTransform>().anchoredPosition.y > -1f);

        // The pointer is set first because the tool spawns under the mouse. After the drop, the
        // tool is carried to FlamethrowerTarget within 120 frames.
        Input.SetMousePosition(new Vector3(700f, 300f, 0f));
        Click("FlamethrowerButton");
        GameObject flamethrower = GameCamera.instance.controls.currentSpawnable;
        Assert.NotNull(flamethrower.GetComponent<Flamethrower>());
        Tap();
        Assert.True(Logged("Dropping Flamethrower"));
        Frames(120);
        Assert.Equal(Named("FlamethrowerTarget").transform.position, flamethrower.transform.position);
        Assert.Equal(1f, canvas.editModeGroup.alpha);

        Click("Play");
        Until(() => Logged("Level Complete"));
        Assert.Equal(GameStates.Win, LevelManager.instance.state);
        Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKeys.INTRO_PLAYED));
        Assert.Equal(0f, canvas.editModeGroup.alpha);

        IntroLogoHandler logo = Find<IntroLogoHandler>();
        Until(() => logo.logoBlood.activeSelf);
        Assert.False(logo.logoTop.GetComponent<SpriteRenderer>().enabled);
        Assert.All(logo.flameParticles, flame => Assert.True(flame.emission.enabled));
        // The smash turns burgers into blood: no object named Burger remains, and a blood splat
        // clone exists.
        Assert.DoesNotContain(Object.FindObjectsOfType<GameObject>(), go => go.name.Contains("Burger"));
        Assert.Contains(Object.FindObjectsOfType<GameObject>(), go => go.name == "BloodSplat(Clone)");
        Until(() => Shown(MainMenu.instance.mainMenu));
        Assert.NotEqual(logo.logoBottom.transform.position, Named("BottomFocus").transform.position);
        NoExceptions();
    }

    [Fact]
    public void ReplaySkipsTheIntroAndSmashesAtOnce()
    {
        // Because the flag is set before Start, the scene skips the intro on load, so no edit
        // canvas is made and the player start is disabled.
        PlayerPrefs.SetInt(PlayerPrefsKeys.INTRO_PLAYED, 1);
        Start("MainMenu01");
        Assert.True(Logged("Skip Intro"));
        Assert.Null(Find<CanvasHandler>());
        Assert.False(Find<IntroPlayerStart>().enabled);
        AudioSource[] sources = Named("Intro").GetComponents<AudioSource>();
        // Single fails unless each clip is attached exactly once, and only the main loop is
        // playing.
        Assert.True(sources.Single(s => s.clip == Assets.mainLoop).isPlaying);
        Assert.False(sources.Single(s => s.clip == Assets.introLoop).isPlaying);

        IntroLogoHandler logo = Find<IntroLogoHandler>();
        Frames(2);
        Assert.True(logo.logoBlood.activeSelf);
        Until(() => Shown(MainMenu.instance.mainMenu), 400);
        NoExceptions();
    }
}
