/*
 * Play-mode tests for the game's online services: a hidden Google Play debug screen, Twitter
 * sharing and ads. Each test starts a scene, clicks buttons by name and runs frames. It then
 * checks the scene name, logged lines, the debug screen's text, console output or saved data. The
 * first test reaches the debug screen from the main menu. The second loads it directly, so the two
 * tests see different log messages about the helper instance.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ServiceTests : GameTest
{
    [Fact]
    public void FifteenTapsOpenThePlayServicesTestScreen()
    {
        OpenPacks(signIn: true);
        Click("Back");
        Until(() => Shown(MainMenu.instance.mainMenu));
        // Fourteen taps must leave the main menu in place; the single tap after them opens the
        // screen, so exactly fifteen is the threshold.
        for (int i = 0; i < 14; i++) Click("VersionButton");
        Frames(5);
        Assert.Equal("MainMenu01", Scene);
        Click("VersionButton");
        Loaded("GooglePlayTesting01");
        // Signing in earlier already made a helper, so the screen reuses it instead of creating
        // one.
        Assert.True(Logged("Instance already exists"));
        GooglePlayDebug screen = Find<GooglePlayDebug>();

        Click("Save Silently");
        Frames(3);
        Assert.Contains("Saved game levelPackCompletion written: Success", screen.debugText.text);
        Click("Show Saves");
        Frames(2);
        Assert.Contains("Selected saved game: levelPackCompletion", screen.debugText.text);

        // A marker pref and a bought costume give Delete All Data something to erase. The checks
        // then show prefs wiped, the local pack file gone and the saved game rewritten with no
        // purchases.
        PlayerPrefs.SetInt("kept", 1);
        DataManager.PurchaseCostume(Assets.ChefCostumeId);
        Frames(3);
        Click("Delete All Data");
        Frames(3);
        Assert.False(PlayerPrefs.HasKey("kept"));
        Assert.False(File.Exists(data + "/levelPackInfo.dat"));
        LevelPackData reset = SavedPacks(Path.Combine("savedgames", "levelPackCompletion"));
        Assert.Empty(reset.costumeData.purchasedCostumeIDs);

        Click("Log Out");
        Assert.False(GooglePlayHelper.instance.connected);
        Click("Back To Menu");
        // Leaving the screen clears the helper's debug flag before returning to the title.
        Assert.False(GooglePlayHelper.instance.debug);
        Until(() => Scene == "Title");
        NoExceptions();
    }

    [Fact]
    public void TheTestScreenMakesAHelperWhenThereIsNoneAndLogsIn()
    {
        Start("GooglePlayTesting01", signIn: true);
        Assert.True(Logged("No google play instance. Creating."));
        GooglePlayDebug screen = Find<GooglePlayDebug>();
        Assert.Same(screen.GetComponent<GooglePlayHelper>(), GooglePlayHelper.instance);
        Click("Log In");
        Frames(1);
        Assert.True(GooglePlayHelper.instance.connected);
        Assert.Contains("GooglePlay login succeeded", screen.debugText.text);
        Click("Save Silently");
        // With no level pack data loaded, a silent save reports that there is nothing to save.
        Assert.Contains("No level pack data loaded. Nothing to save.", screen.debugText.text);
        NoExceptions();
    }

    [Fact]
    public void ShareOpensTheTweetWithTheLevelWhenOnAPackLevel()
    {
        Start("Level1-01");
        SocialHelper.ShareToTwitter();
        // Without a scene manager the tweet text is generic. After pack 2, level 7 is set, it
        // names "level 2-7" and the URL ends with the language parameter.
        Assert.Contains("[OpenURL] http://twitter.com/intent/tweet?text=I+just+completed+another+level+in", console.ToString());
        Object.Instantiate(Assets.sceneManager);
        SceneManagerSingleton.SetPackAndLevel(2, 7);
        SocialHelper.ShareToTwitter();
        Assert.Contains("?text=I+just+completed+level+2-7+in+", console.ToString());
        Assert.EndsWith("&lang=en", console.ToString().TrimEnd());
    }

    [Fact]
    public void AnAdShowsOnlyWhenReadyAndReportsItsResult()
    {
        Start("Boot");
        ShowResult? result = null;
        AdHelper.ShowAd(r => result = r);
        Frames(1);
        // No ad is loaded yet, so the callback never runs and nothing tagged "[Ad]" reaches the
        // console.
        Assert.Null(result);
        Assert.DoesNotContain("[Ad]", console.ToString());

        Advertisement.adLoaded = true;
        AdHelper.ShowAd(r => result = r);
        Frames(1);
        Assert.Equal(ShowResult.Finished, result);

        Advertisement.adLoaded = true;
        // A skipped outcome is logged even when no callback is passed.
        Advertisement.viewerOutcome = ShowResult.Skipped;
        AdHelper.ShowAd();
        Frames(1);
        Assert.True(Logged("Ad Skipped"));
    }
}
