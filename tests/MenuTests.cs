/*
 * Walks the menus from Play to a level. Signing in loads pack data from the cloud save folder, and
 * going offline falls back to a local file. Locked packs open only once the store reports a
 * payment. The shop shows store prices and marks owned items, and the outfit editor saves a chosen
 * costume that both the preview and the level's cat wear. StoreCatalog.MarkPaid makes the store
 * report a product as paid, either before a scene starts or during a test.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Finds a pack entry by its shown title. Single throws if no entry or more than one matches.
    /// </summary>
    static LevelPackEntryUIElements Pack(string name)
    {
        return Object.FindObjectsOfType<LevelPackEntryUIElements>().Single(p => p.packText.text == name);
    }

    [Fact]
    public void SignedInPlayLoadsTheCloudSaveAndOpensAPacksLevel()
    {
        OpenPacks(signIn: true);
        // Signed in, the pack data is written under savedgames in the data folder and no local
        // levelPackInfo.dat is made. Only Kitchen, the first pack, is open.
        Assert.True(Logged("LoadLevelPackData() using GooglePlay"));
        Assert.True(File.Exists(Path.Combine(data, "savedgames", DataManager.googlePlayDataFile_levelPackCompletion)));
        Assert.False(File.Exists(data + "/levelPackInfo.dat"));
        Assert.False(Pack("Kitchen").packLock.enabled);
        Assert.True(Pack("Backyard").packLock.enabled);

        Click("Kitchen");
        Until(() => Shown(MainMenu.instance.levelSelection));
        // Kitchen lists 15 level buttons, and only the first one can be pressed.
        Assert.Equal(15, Object.FindObjectsOfType<LevelButtonUIElements>().Length);
        Assert.True(LevelButton("1 - 1").GetComponent<Button>().interactable);
        Assert.False(LevelButton("1 - 2").GetComponent<Button>().interactable);

        Click("1 - 1");
        // The pack and level numbers are set by the click itself, before the level's scene has
        // loaded.
        Assert.Equal(1, SceneManagerSingleton.GetCurrentPackNumber());
        Assert.Equal(1, SceneManagerSingleton.GetCurrentLevelNumber());
        Until(() => Scene == "Level1-01");
        NoExceptions();
    }

    [Fact]
    public void OfflinePlayShowsCantConnectThenUsesTheLocalFile()
    {
        OpenMenu();
        Click("Play");
        // Without a sign-in, Play shows the cannot-connect panel. Continuing offline creates
        // levelPackInfo.dat and lists three packs.
        Until(() => Shown(MainMenu.instance.cantConnect));
        Assert.True(Logged("Login Fail"));
        Click("Continue Offline");
        Until(() => Shown(MainMenu.instance.packSelection));
        Assert.True(Logged("Creating new file."));
        Assert.True(File.Exists(data + "/levelPackInfo.dat"));
        Assert.Equal(3, Object.FindObjectsOfType<LevelPackEntryUIElements>().Length);
        Assert.True(Pack("Space Station").packLock.enabled);
        NoExceptions();
    }

    [Fact]
    public void ALockedPackStaysLockedUnpaidAndUnlocksOncePaid()
    {
        OpenPacks();
        Click("Backyard");
        Until(() => Shown(MainMenu.instance.packUnlock));
        Click("Unlock");
        // While unpaid, the purchase fails and Backyard, packEntries[1], stays locked. After
        // MarkPaid the same click unlocks it, and only Space Station stays locked.
        Frames(2);
        Assert.True(Logged("OnPurchaseFailed: FAIL. Product: 'pack.backyard'"));
        Assert.True(DataManager.GetCurrentLevelPackData().packEntries[1].locked);

        StoreCatalog.MarkPaid("pack.backyard");
        Click("Unlock");
        Frames(2);
        Assert.True(Logged("Level Pack 2 Purchased."));
        Assert.False(DataManager.GetCurrentLevelPackData().packEntries[1].locked);
        Until(() => Shown(MainMenu.instance.packSelection));
        Assert.False(Pack("Backyard").packLock.enabled);
        Assert.True(Pack("Space Station").packLock.enabled);
        NoExceptions();
    }

    static LinkButtonToPurchaseable ShopItem(string title)
    {
        return Object.FindObjectsOfType<LinkButtonToPurchaseable>().Single(b => b.titleText.text == title);
    }

    [Fact]
    public void TheShopShowsTheStoresProductsAndWhatIsOwned()
    {
        // Bought before this start: the store knows the receipt, the save file does not yet.
        StoreCatalog.MarkPaid("costume.tophat");
        OpenMenu();
        Click("Shop");
        Until(() => Shown(MainMenu.instance.cantConnect));
        Click("Continue Offline");
        Until(() => Shown(MainMenu.instance.shop));
        // Opening the shop records the top hat that the store already counts as paid.
        Assert.True(DataManager.HasCostumeBeenPurchased("costume.tophat"));

        // Prices come from the store's product data. An owned item shows Purchased, and its button
        // is disabled.
        Assert.Equal("$0.99", ShopItem("Backyard Pack").priceText.text);
        Assert.True(ShopItem("Backyard Pack").GetComponent<Button>().interactable);
        Assert.Equal("Purchased", ShopItem("Top Hat").priceText.text);
        Assert.False(ShopItem("Top Hat").GetComponent<Button>().interactable);

        // Buying the chef costume takes effect within the click: its id counts as purchased and
        // its item switches to Purchased.
        Click("Chef Costume");
        Assert.True(DataManager.HasCostumeBeenPurchased(Assets.ChefCostumeId));
        Assert.Equal("Purchased", ShopItem("Chef Costume").priceText.text);
        Assert.False(ShopItem("Chef Costume").GetComponent<Button>().interactable);

        Click("Restore Purchases");
        // Restore is refused on the Linux player, and the refusal is only logged.
        Assert.True(Logged("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer"));
        NoExceptions();
    }

    static Toggle Item(string name)
    {
        return Object.FindObjectsOfType<CosmeticItemUIElements>().Single(i => i.itemName.text == name).GetComponent<Toggle>();
    }

    [Fact]
    public void ASelectedOutfitIsSavedAndWornByThePreviewAndTheLevelsCat()
    {
        OpenPacks();
        Click("Back");
        // The chef costume is bought before the editor opens, so its hat is selectable and the
        // unbought top hat is not. Only two items are listed.
        DataManager.PurchaseCostume(Assets.ChefCostumeId);
        Until(() => Shown(MainMenu.instance.mainMenu));
        Click("Edit Outfit");
        Until(() => Shown(MainMenu.instance.editOutfit));
        Assert.True(Item("Chef Hat").interactable);
        Assert.False(Item("Top Hat").interactable);
        Assert.Equal(2, Object.FindObjectsOfType<CosmeticItemUIElements>().Length);

        Click("Chef Hat");
        // Picking an item stores 1 under its display name in PlayerPrefs and turns on the matching
        // object on the preview cat.
        Assert.Equal(1, PlayerPrefs.GetInt("Chef Hat"));
        CatCosmetics preview = Named("PreviewCat").GetComponent<CatCosmetics>();
        Assert.True(preview.cosmeticObjects.Single(p => p.cosmeticObject == Assets.hats[1]).targetObject.activeSelf);

        Click("Accessories");
        Frames(1);
        // The accessories list is checked one frame after its tab is clicked.
        Assert.True(Item("Chef Apron").interactable);

        MainMenu.instance.PlayLevel(1, 1);
        Until(() => Scene == "Level1-01");
        Frames(1);
        Click("Play");
        CatCosmetics worn = LevelManager.instance.catController.GetComponent<CatCosmetics>();
        GameObject chefHat = worn.cosmeticObjects.Single(p => p.cosmeticObject == Assets.hats[1]).targetObject;
        // The level's cat wears the chef hat as a direct child, with the plain hat turned off.
        Assert.Same(worn.transform, chefHat.transform.parent);
        Assert.True(chefHat.activeSelf);
        Assert.False(worn.cosmeticObjects.Single(p => p.cosmeticObject == Assets.hats[0]).targetObject.activeSelf);
        NoExceptions();

        // The next session's engine gives the assets other instance IDs; the choice is still worn.
        Engine.Reset();
        // The hat can reappear only if the saved choice survives Engine.Reset and is matched to
        // the asset without its earlier instance ID. Creating the extra CosmeticObject makes those
        // IDs differ.
        ScriptableObject.CreateInstance<CosmeticObject>();
        Start("Level1-01");
        Frames(1);
        Click("Play");
        worn = LevelManager.instance.catController.GetComponent<CatCosmetics>();
        Assert.True(worn.cosmeticObjects.Single(p => p.cosmeticObject == Assets.hats[1]).targetObject.activeSelf);
    }
}
