/*
 * Xunit tests of the saved level-pack data, driven through DataManager's static calls. OpenPacks,
 * SavedPacks and the log come from GameTest. The tests check the standard data's defaults and that
 * calls made before the data has loaded change nothing. They also check that duplicate purchases
 * are logged and kept once, that purchases queued early are applied on load, and that a file
 * written in one run is read back after Engine.Reset. The last test opens the level menu, where
 * each level's button state and stars are checked.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules of saved progress and of the menu built from it.</summary>
public class DataTests : GameTest
{
    [Fact]
    public void StandardDataOpensTheFirstPackOnlyWithEveryLevelUndone()
    {
        LevelPackData standard = new LevelPackData();
        standard.FillWithStandard();
        // Only the first of the three packs starts unlocked.
        Assert.Equal(new[] { false, true, true }, standard.packEntries.Select(p => p.locked).ToArray());
        Assert.Equal(new[] { 1, 2, 3 }, standard.packEntries.Select(p => p.packNumber).ToArray());
        Assert.All(standard.packEntries, p => Assert.Equal(Enumerable.Range(1, 15), p.levels.Select(l => l.levelNum)));
        Assert.DoesNotContain(standard.packEntries.SelectMany(p => p.levels), l => l.complete || l.highscore != 0 || l.numStars != 0);
        Assert.Empty(standard.costumeData.purchasedCostumeIDs);
    }

    [Fact]
    public void NothingIsSavedBeforeTheDataHasLoaded()
    {
        DataManager.LevelComplete(1, 1);
        DataManager.PurchaseLevelPack(2);
        // Each call refuses once with a message that begins this way. Ordinal StartsWith matches
        // the prefix because the message goes on after it.
        Assert.Equal(2, log.Count(line => line.StartsWith("Pack Data has not been loaded.", System.StringComparison.Ordinal)));
        Assert.False(DataManager.HasCostumeBeenPurchased(Assets.ChefCostumeId));
        Assert.False(File.Exists(data + "/levelPackInfo.dat"));
    }

    [Fact]
    public void SavedProgressKeepsCompletionsUnlocksAndCostumesOnce()
    {
        OpenPacks();
        DataManager.LevelComplete(1, 2);
        // Pack 1 is already unlocked in the standard data, so this purchase only logs.
        DataManager.PurchaseLevelPack(1);
        DataManager.PurchaseCostume("costume.moustache");
        DataManager.PurchaseCostume("costume.moustache");
        Assert.True(Logged("Pack already unlocked."));
        Assert.True(Logged("Costume ID already in purchased list."));

        LevelPackData saved = SavedPacks();
        Assert.True(saved.packEntries[0].levels[1].complete);
        Assert.False(saved.packEntries[0].locked);
        // The moustache was bought twice but is saved once.
        Assert.Equal(new[] { "costume.moustache" }, saved.costumeData.purchasedCostumeIDs);
    }

    [Fact]
    public void PurchasesQueuedBeforeTheDataLoadsAreSavedWhenItDoes()
    {
        DataManager.SavePurchaseableOnDataLoad("pack.spacestation");
        DataManager.SavePurchaseableOnDataLoad("costume.moustache");
        DataManager.SavePurchaseableOnDataLoad("costume.moustache");
        DataManager.SavePurchaseableOnDataLoad("no.such.product");
        OpenPacks();
        // Four calls log three queued items: the repeated moustache is not counted again, while
        // the unknown ID is, and it then fails to match a product.
        Assert.True(Logged("Saving 3 queued purchaseables."));
        Assert.True(Logged("Couldn't save purchaseable no.such.product. Linked one not found."));
        // Entry 2 is the third pack, the one the "Space Station" button opens further down.
        Assert.False(SavedPacks().packEntries[2].locked);
        Assert.True(DataManager.HasCostumeBeenPurchased("costume.moustache"));
    }

    [Fact]
    public void TheOfflineFileIsReadBackOnTheNextLoad()
    {
        OpenPacks();
        DataManager.LevelComplete(1, 1);
        // Engine.Reset drops what is held in memory, so the next OpenPacks has to read the file.
        Engine.Reset();
        OpenPacks();
        Assert.True(Logged("Loading old file."));
        Assert.True(DataManager.GetCurrentLevelPackData().packEntries[0].levels[0].complete);

        // Loaded where there is no main menu, the data is kept all the same.
        LevelPackData menuData = DataManager.GetCurrentLevelPackData();
        Engine.Reset();
        Start("GooglePlayTesting01");
        DataManager.LoadLevelPackData();
        // A different object shows that the data was loaded again from the file instead of kept
        // from the menu run.
        Assert.NotSame(menuData, DataManager.GetCurrentLevelPackData());
        Assert.True(DataManager.GetCurrentLevelPackData().packEntries[0].levels[0].complete);
    }

    [Fact]
    public void ALevelOpensWhenTheOneBeforeIsDoneAndShowsItsStars()
    {
        OpenPacks();
        DataManager.LevelComplete(1, 1);
        DataManager.LevelComplete(1, 2);
        DataManager.SaveLevelScore(1, 2, 900, 3);
        DataManager.SaveLevelScore(1, 3, 400, 2);
        Click("Kitchen");
        Until(() => Shown(MainMenu.instance.levelSelection));

        // A level's button is interactable once the one before it is complete. Levels 1 and 2 are
        // done, so 1-3 opens and 1-4 does not.
        Assert.Equal(new[] { true, true, true, false }, new[] { "1 - 1", "1 - 2", "1 - 3", "1 - 4" }.Select(l => LevelButton(l).GetComponent<Button>().interactable).ToArray());
        // Level 1-1, completed with no score saved, lights only its first star.
        Assert.Equal(new[] { true, false, false }, new[] { LevelButton("1 - 1").star1, LevelButton("1 - 1").star2, LevelButton("1 - 1").star3 }.Select(s => s.enabled).ToArray());
        Assert.True(LevelButton("1 - 2").star3.enabled);
        // A score saved for 1-3, which was never marked complete, shows no star.
        Assert.False(LevelButton("1 - 3").star1.enabled);

        DataManager.PurchaseLevelPack(3);
        for (int level = 1; level <= 6; level++) DataManager.LevelComplete(3, level);
        // Going back and choosing the third pack rebuilds the level buttons from the data changed
        // in the meantime.
        Click("Back");
        Until(() => Shown(MainMenu.instance.packSelection));
        Click("Space Station");
        Until(() => Shown(MainMenu.instance.levelSelection));
        Assert.True(LevelButton("3 - 6").GetComponent<Button>().interactable == false);
        Assert.True(LevelButton("3 - 5").GetComponent<Button>().interactable);
    }
}
