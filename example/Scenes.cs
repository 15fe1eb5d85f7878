/*
 * Runs on every scene load and builds that scene's objects in code, choosing a builder by scene
 * name; any name starting with "Level" gets the same test level. The builders read the shared
 * prefabs and data from Assets, so Assets.Create must already have run. They wire buttons to
 * handler methods by name through persistent listeners. Playable scenes share Stage, which sets up
 * the camera, managers, goal and effects before each builder adds its own layout.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Fills each scene the game loads, by its name, with what its scene file would hold: the objects,
/// the prefabs they use and the buttons wired to the game's handlers.
/// </summary>
static class Scenes
{
    internal static void Build(Scene scene, LoadSceneMode mode)
    {
        Console.WriteLine("-- scene " + scene.name + " --");
        switch (scene.name)
        {
            case "Boot": Boot(); break;
            case "Title": Title(); break;
            case "LoadingScreen01": Loading(); break;
            case "MainMenu01": MainMenu(); break;
            case "GooglePlayTesting01": PlayServicesTest(); break;
            case "DemoMenu": Demo(); break;
            case "Prototype01": Prototype(); break;
            default:
                // Every library level name from Level1-01 to Level3-05 lands here and gets one
                // identical layout, because the named cases are checked first.
                if (scene.name.StartsWith("Level", StringComparison.Ordinal)) Level();
                else Console.WriteLine("No scene named " + scene.name + " in this build.");
                break;
        }
    }

    /// <summary>
    /// Each call makes a new root object for the scene's UI.
    /// </summary>
    static Transform Canvas() { return Make.Ui("Canvas", null).transform; }

    static void Boot()
    {
        Make.Camera(0f, 0f, -10f);
        Bootstrap boot = Make.Add<Bootstrap>("Bootstrap");
        // The bootstrap receives the shared library instance from Assets.
        boot.levelLibrary = Assets.library;
        boot.versionText = Make.Label("VersionText", Canvas(), string.Empty);
    }

    static void Title()
    {
        Make.Camera(0f, 0f, -10f);
        Transform ui = Canvas();
        TitleScreen title = Make.Add<TitleScreen>("TitleScreen");
        title.logo = Make.Picture("Logo", ui);
        // Make.Music sets the title music to loop.
        title.audio = Make.Music("TitleMusic", null, Assets.titleMusic);
        title.blackGroup = Make.Group("BlackGroup", ui);
        title.sceneManagerPrefab = Assets.sceneManager;
    }

    static void Loading()
    {
        Make.Camera(0f, 0f, -10f);
        Make.Label("LoadingText", Canvas(), "Loading...");
    }

    /// <summary>The camera, event hub, goal and effects every playable scene has.</summary>
    static LevelManager Stage(float goalDepth)
    {
        // At z = -15 the camera sits further back than the -10 used by the menu scenes.
        Camera camera = Make.Camera(0f, 0f, -15f);
        GameCamera gameCamera = camera.gameObject.AddComponent<GameCamera>();
        gameCamera.backgroundQuadPrefab = Assets.quad;
        gameCamera.backgroundTexture = Assets.backgroundTexture;
        gameCamera.starsTexture = Assets.starsTexture;
        camera.gameObject.AddComponent<GameCameraControls>().spawnableControlsPrefab = Assets.spawnableControls;
        camera.gameObject.AddComponent<DragCatControls>();
        Make.Add<EventManager>("EventManager");

        LevelManager level = Make.Add<LevelManager>("LevelManager");
        level.levelLibrary = Assets.library;
        level.catPrefab = Assets.cat;
        level.canvasPrefab = Assets.canvas;
        level.toolManagerPrefab = Assets.toolManager;
        level.levelMusicPrefab = Assets.music;

        // The goal's second ray runs up through x = 0, under the cat's start.
        Catomizer goal = Make.Add<Catomizer>("Catomizer", null, -4f, goalDepth);
        goal.catBurgerPrefab = Assets.catBurger;
        // The burger spawn is 2 right of and 4 above the goal, so with goalDepth -12 it is at
        // world (-2, -8).
        goal.catBurgerSpawnTransform = Make.Go("BurgerSpawn", goal.transform, 2f, 4f).transform;
        Make.Art("Machine", goal.transform, 2f, 0f);

        BloodManager blood = Make.Add<BloodManager>("BloodManager");
        blood.bloodSpurtPrefab = Assets.bloodSpurt;
        blood.bloodStringPrefab = Assets.bloodString;
        blood.bloodDecalPrefab = Assets.bloodDecal;
        blood.bloodFlingPrefab = Assets.bloodFling;
        SoundEffectManager sounds = Make.Add<SoundEffectManager>("SoundEffectManager");
        sounds.chainsawOneShot = Assets.chainsawSound;
        sounds.punch = Assets.punchSound;
        return level;
    }

    static void Level()
    {
        // A goal depth of -12 puts the goal 17 units below the cat's start at y = 5.
        Stage(-12f);
        PlayerStart start = Make.Add<PlayerStart>("PlayerStart", null, 0f, 5f);
        // The start is tagged Respawn, the same as MainMenu's intro start.
        start.tag = TagList.Respawn;
        start.cardboardBox = Make.Art("CardboardBox", start.transform).gameObject;

        // The belt art carries the conveyor's solid 4 by 0.5 collider at (22, -8).
        Make.Art("Belt", Make.Add<ConveyorMover>("Conveyor", null, 22f, -8f).transform).gameObject.AddComponent<BoxCollider2D>().size = new Vector2(4f, 0.5f);

        BoxCollider2D spikes = Make.Add<Spikes>("Spikes", null, -14f, -8f).gameObject.AddComponent<BoxCollider2D>();
        spikes.size = new Vector2(4f, 1f);
        // A trigger, so the cat passes into the spikes instead of landing on them.
        spikes.isTrigger = true;

        GameObject platform = Make.Go("SpinningPlatform", null, 14f, 4f);
        platform.AddComponent<Animator>();
        platform.AddComponent<PhysicsFromAnimation>();
        // Turns 45 degrees per second about z, one full turn every 8 seconds.
        platform.AddComponent<RotateAtSpeed>().rotateSpeed = new Vector3(0f, 0f, 45f);
        GameObject plank = Make.Art("Plank", platform.transform).gameObject;
        // Kinematic, so the plank follows its parent's rotation and isn't pushed by the cat.
        plank.AddComponent<Rigidbody2D>().isKinematic = true;
        plank.AddComponent<BoxCollider2D>().size = new Vector2(4f, 0.5f);

        GameObject trapDoor = Make.Go("TrapDoor", null, -14f, 4f);
        trapDoor.AddComponent<Animator>();
        BoxCollider2D volume = Make.Go("Volume", trapDoor.transform).AddComponent<BoxCollider2D>();
        volume.size = new Vector2(3f, 3f);
        volume.isTrigger = true;
        // The 3 by 3 trigger covers the door, which sits 1.5 units below the trapdoor's origin.
        trapDoor.AddComponent<TriggerAnimationVolume>().triggerVolume = volume;
        Make.Art("Door", trapDoor.transform, 0f, -1.5f).gameObject.AddComponent<BoxCollider2D>().size = new Vector2(3f, 0.3f);

        GameObject crates = Make.Go("Crates", null, -8f, 10f);
        crates.AddComponent<EnvironmentRigidbody2D>();
        GameObject crate = Make.Art("Crate", crates.transform).gameObject;
        // The crate's rigidbody is not kinematic, so it falls from y = 10 under gravity.
        crate.AddComponent<Rigidbody2D>();
        crate.AddComponent<BoxCollider2D>();
    }

    static void MainMenu()
    {
        // The intro plays out above the menu: the cat falls from its box a long way down to the goal.
        LevelManager level = Stage(-100f);
        level.isIntro = true;
        // Set after Stage to replace the normal canvas with the intro canvas; only the
        // flamethrower stays allowed.
        level.canvasPrefab = Assets.introCanvas;
        level.allowChainsaw = false;
        level.allowScissorFist = false;

        GameObject helper = Make.Go("GooglePlayHelper");
        helper.AddComponent<GooglePlayHelper>();
        helper.AddComponent<DontDestroyOnLoad>();

        IntroPlayerStart start = Make.Add<IntroPlayerStart>("PlayerStart", null, 0f, 5f);
        start.tag = TagList.Respawn;
        start.cardboardBox = Make.Art("CardboardBox", start.transform).gameObject;
        start.boxMoveCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        // The camera angle marker at y = -40 sits between the start at 5 and the goal at -100.
        start.cameraAngleCatAndGoal = Make.Go("CameraAngleCatAndGoal", null, 0f, -40f);
        start.flamethrowerTargetPos = Make.Go("FlamethrowerTarget", null, 3f, -15f);

        Transform ui = Canvas();
        Purchaser purchaser = Make.Add<Purchaser>("Purchaser");
        // The products are built with this purchaser, so every purchase callback targets it.
        purchaser.purchaseables = Assets.Products(purchaser);
        GameObject menuObject = Make.Go("MainMenu");
        MainMenu menu = menuObject.AddComponent<MainMenu>();
        CosmeticsMenu cosmetics = menuObject.AddComponent<CosmeticsMenu>();
        menu.levelLibrary = Assets.library;

        // Only MainMenuGroup starts at alpha 1; every other panel below starts hidden and
        // unclickable.
        menu.mainMenu = Make.Group("MainMenuGroup", ui);
        Make.Button("PlayButton", menu.mainMenu.transform, "Play", menu, "PlayButtonClicked");
        menu.shopButton = Make.Button("ShopButton", menu.mainMenu.transform, "Shop", menu, "ShopButtonClicked").gameObject;
        Make.Button("OutfitButton", menu.mainMenu.transform, "Edit Outfit", menu, "FadeToEditMenu");
        Make.Button("LitterBoxButton", menu.mainMenu.transform, "Litter Box", menu, "LitterBoxButtonClicked");
        // The version text is the label inside the version button, so tapping the version calls
        // DebugClick.
        menu.versionText = Make.Button("VersionButton", menu.mainMenu.transform, string.Empty, menu, "DebugClick").GetComponentInChildren<Text>();

        menu.shop = Make.Group("ShopGroup", ui, 0f);
        // Shop items are numbered from 1 but hold indices from 0, so ShopItem1 links to
        // Products[0], the Backyard Pack.
        for (int i = 0; i < purchaser.purchaseables.Length; i++) ShopItem("ShopItem" + (i + 1), menu.shop.transform, i);
        // Index -1 names no product, so the chef item is marked free with the chef ID, and its
        // click goes straight to the purchaser with that ID.
        LinkButtonToPurchaseable chef = ShopItem("ChefCostumeButton", menu.shop.transform, -1);
        chef.itemIsFree = true;
        chef.freePurchaseableID = Assets.ChefCostumeId;
        chef.titleText.text = "Chef Costume";
        chef.priceText.text = "Free";
        chef.GetComponent<Button>().onClick.AddPersistentListener(purchaser, "PurchaseComplete_CostumeChefFree", Assets.ChefCostumeId);
        Make.Button("RestorePurchasesButton", menu.shop.transform, "Restore Purchases", purchaser, "RestorePurchases");
        Make.Button("ShopBackButton", menu.shop.transform, "Back", menu, "FadeToMainMenu");

        menu.editOutfit = Make.Group("OutfitGroup", ui, 0f);
        Outfit(menu, cosmetics, menu.editOutfit.transform);

        menu.packSelection = Make.Group("PackGroup", ui, 0f);
        menu.levelPackContainer = Make.Ui("Packs", menu.packSelection.transform);
        menu.levelPackEntryPrefab = Assets.packEntry;
        Make.Button("PacksBackButton", menu.packSelection.transform, "Back", menu, "FadeToMainMenu");

        menu.packUnlock = Make.Group("UnlockGroup", ui, 0f);
        Make.Button("UnlockPackButton", menu.packUnlock.transform, "Unlock", purchaser, "BuySelectedLevelPack");
        Make.Button("UnlockBackButton", menu.packUnlock.transform, "Back", menu, "FadeToPackSelection");

        menu.levelSelection = Make.Group("LevelGroup", ui, 0f);
        menu.levelButtonPrefab = Assets.levelButton;
        menu.levelButtonContainer1 = Make.Ui("Row1", menu.levelSelection.transform);
        menu.levelButtonContainer2 = Make.Ui("Row2", menu.levelSelection.transform);
        menu.levelButtonContainer3 = Make.Ui("Row3", menu.levelSelection.transform);
        Make.Button("LevelsBackButton", menu.levelSelection.transform, "Back", menu, "FadeToPackSelection");

        menu.cantConnect = Make.Group("CantConnectGroup", ui, 0f);
        Make.Label("Message", menu.cantConnect.transform, "Can't connect to Google Play.");
        Make.Button("ContinueOfflineButton", menu.cantConnect.transform, "Continue Offline", menu, "ContinueOffline");
        Make.Button("CantConnectBackButton", menu.cantConnect.transform, "Back", menu, "FadeToMainMenu");

        menu.catchievements = Make.Group("CatchievementsGroup", ui, 0f);
        menu.loadingCircle = Make.Group("LoadingGroup", ui, 0f);
        menu.loadingText = Make.Label("LoadingText", menu.loadingCircle.transform, string.Empty);

        // The logo sits at y = -90, 10 units above the goal at -100.
        GameObject intro = Make.Go("Intro", null, 0f, -90f);
        IntroLogoHandler logo = intro.AddComponent<IntroLogoHandler>();
        IntroAudioHandler audio = intro.AddComponent<IntroAudioHandler>();
        audio.introLoop = Assets.introLoop;
        audio.fill = Assets.fill;
        audio.mainLoop = Assets.mainLoop;
        audio.beatVisualizer = Make.Group("BeatVisualizer", ui);
        logo.logo = Make.Go("Logo", intro.transform);
        // LogoTop starts 12 units above the logo root, and the bottom is stretched to 8 by 3.
        logo.logoTop = Make.Art("LogoTop", logo.logo.transform, 0f, 12f).gameObject;
        logo.logoBottom = Make.Art("LogoBottom", logo.logo.transform).gameObject;
        logo.logoBottom.transform.localScale = new Vector3(8f, 3f, 1f);
        logo.logoBlood = Make.Art("LogoBlood", logo.logo.transform).gameObject;
        logo.lightning01 = Make.Art("Lightning", intro.transform, 0f, 6f);
        logo.logoTopCameraFocus = Make.Go("TopFocus", intro.transform, 0f, 4f);
        logo.logoBottomCameraFocus = Make.Go("BottomFocus", intro.transform);
        logo.bloodOnCamera = Make.Group("BloodOnCamera", ui, 0f);
        logo.bloodPrefab = Assets.bloodSplat;
        logo.flameParticles = new[] { Make.Add<ParticleSystem>("FlameLeft", intro.transform, -5f, 0f), Make.Add<ParticleSystem>("FlameRight", intro.transform, 5f, 0f) };
        // Both flame emitters start switched off.
        foreach (ParticleSystem flame in logo.flameParticles) flame.enableEmission = false;
        // Camera shake and lightning fall from 1 to 0, while the menu fade rises from 0 to 1.
        logo.cameraShakeCurve = Make.Curve(1f, 0f);
        logo.logoMoveCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        logo.menuFadeCurve = Make.Curve(0f, 1f);
        logo.lightningCurve = Make.Curve(1f, 0f);
    }

    /// <summary>
    /// Makes a shop button with empty title, price and picture, linked by index to a product; no
    /// click listener is added here.
    /// </summary>
    static LinkButtonToPurchaseable ShopItem(string name, Transform parent, int index)
    {
        Button button = Make.Button(name, parent, string.Empty);
        button.gameObject.AddComponent<CanvasGroup>();
        LinkButtonToPurchaseable link = button.gameObject.AddComponent<LinkButtonToPurchaseable>();
        link.purchaseableIndex = index;
        link.titleText = Make.Label("Title", button.transform, string.Empty);
        link.priceText = Make.Label("Price", button.transform, string.Empty);
        link.itemImage = Make.Picture("ItemImage", button.transform);
        return link;
    }

    static void Outfit(MainMenu menu, CosmeticsMenu cosmetics, Transform group)
    {
        // The cosmetics menu gets the same arrays that Pairs reads, so its item lists and the
        // preview's objects come from one source.
        cosmetics.hats = Assets.hats;
        cosmetics.shoes = Assets.shoes;
        cosmetics.facialHair = Assets.facialHair;
        cosmetics.accessories = Assets.accessories;
        cosmetics.cosmeticItemPrefab = Assets.cosmeticItem;

        ToggleGroup categories = Make.Ui("Categories", group).AddComponent<ToggleGroup>();
        string[] names = { "Hats", "Shoes", "FacialHair", "Accessories" };
        foreach (string category in names)
        {
            GameObject go = Make.Ui(category + "Toggle", categories.transform);
            Make.Label("Label", go.transform, category);
            Toggle toggle = go.AddComponent<Toggle>();
            toggle.group = categories;
            // isOn is set before the listener is added, so the initial Hats selection calls no
            // handler.
            toggle.isOn = category == "Hats";
            // The method name is built from the category, for example "FacialHairButtonClicked".
            toggle.onValueChanged.AddPersistentListener(cosmetics, category + "ButtonClicked");
        }

        cosmetics.itemContainer = Make.Ui("Items", group);
        // allowSwitchOff lets every item be off at once.
        cosmetics.itemContainer.AddComponent<ToggleGroup>().allowSwitchOff = true;
        Make.Label("ItemsHeader", cosmetics.itemContainer.transform, "Items");

        GameObject preview = Make.Ui("PreviewCat", group);
        Make.Picture("CatImage", preview.transform);
        CatCosmetics previewCosmetics = preview.AddComponent<CatCosmetics>();
        // The preview gets its own pairs, separate from the level cat's.
        previewCosmetics.cosmeticObjects = Assets.Pairs(preview.transform);
        cosmetics.targetCatCosmetics = previewCosmetics;
        Make.Button("OutfitBackButton", group, "Back", menu, "FadeToMainMenu");
    }

    static void PlayServicesTest()
    {
        Make.Camera(0f, 0f, -10f);
        Transform ui = Canvas();
        GooglePlayDebug debug = Make.Add<GooglePlayDebug>("GooglePlayDebug");
        debug.debugText = Make.Label("DebugText", ui, string.Empty);
        debug.levelLibrary = Assets.library;
        // Each button calls the debug component's method of the name given here.
        Make.Button("LogInButton", ui, "Log In", debug, "LogIn");
        Make.Button("LogOutButton", ui, "Log Out", debug, "LogOut");
        Make.Button("SelectSaveButton", ui, "Show Saves", debug, "ShowSaveSelectUI");
        Make.Button("SaveButton", ui, "Save Silently", debug, "SaveGameSilently");
        Make.Button("DeleteAllDataButton", ui, "Delete All Data", debug, "DeleteAllData");
        Make.Button("BackButton", ui, "Back To Menu", debug, "BackToMenu");
    }

    static void Demo()
    {
        Make.Camera(0f, 0f, -10f);
        Transform ui = Canvas();
        DemoMenu demo = Make.Add<DemoMenu>("DemoMenu");
        demo.sceneManagerPrefab = Assets.sceneManager;
        // Button i calls the method PlayButton i, so the third button calls PlayButton3.
        for (int i = 1; i <= 5; i++) Make.Button("PlayButton" + i, ui, "Level " + i, demo, "PlayButton" + i);
    }

    static void Prototype()
    {
        // Orthographic, with the size of 10 that Make.Camera sets.
        Camera camera = Make.Camera(0f, 0f, -10f, true);
        CameraFollow follow = camera.gameObject.AddComponent<CameraFollow>();
        LevelManagerOld manager = camera.gameObject.AddComponent<LevelManagerOld>();
        follow.eventSystem = Make.Add<EventSystem>("EventSystem");
        Transform ui = Canvas();
        follow.blackout = Make.Picture("Blackout", ui, false);
        follow.retryButton = Make.Picture("RetryImage", ui, false);
        follow.nextButton = Make.Picture("NextImage", ui, false);
        follow.playSprite = Make.blank;
        follow.stopSprite = Make.Sprite("stop");
        Button editPlay = Make.Button("EditPlay", ui, "Play / Edit");
        // The button passes its own object to editPlayButton.
        editPlay.onClick.AddPersistentListener(follow, "editPlayButton", editPlay.gameObject);
        follow.editPlayImage = editPlay.GetComponent<Image>();
        follow.goalPointer = (RectTransform)Make.Picture("GoalPointer", ui).transform;
        follow.spawnableControls = Make.Go("SpawnableControls");
        Make.Go("rotateArrows", follow.spawnableControls.transform, 1.5f, 1.5f).AddComponent<BoxCollider>();
        // The badge is tied to the Playing state of the prototype's state list.
        Make.Picture("PlayingBadge", ui).gameObject.AddComponent<DisplayOnState>().displayState = CameraFollow.GameStatesOld.Playing;

        manager.KittyPrefab = Assets.kitty;
        // Six prototype levels, spaced 100 units apart along x.
        manager.levelA = PrototypeLevel("LevelA", 0f);
        manager.levelB = PrototypeLevel("LevelB", 100f);
        manager.level2 = PrototypeLevel("Level2", 200f);
        manager.level3 = PrototypeLevel("Level3", 300f);
        manager.level4 = PrototypeLevel("Level4", 400f);
        manager.level5 = PrototypeLevel("Level5", 500f);

        GameObject instructions = Make.Go("Instructions");
        instructions.AddComponent<MeshRenderer>();
        instructions.AddComponent<Instructions>();

        GameObject icon = Make.Go("FlameIcon");
        icon.AddComponent<BoxCollider>();
        SpawnableIcon spawner = icon.AddComponent<SpawnableIcon>();
        spawner.spawnablePrefab = Assets.flamethrowerOld;
        spawner.icon = Make.Add<MeshRenderer>("Icon", icon.transform).gameObject;
        spawner.text = Make.Add<MeshRenderer>("Label", icon.transform).gameObject;

        GameObject editPlay3D = Make.Go("EditPlayButton3D");
        editPlay3D.AddComponent<BoxCollider>();
        EditPlayButton editPlayButton = editPlay3D.AddComponent<EditPlayButton>();
        editPlayButton.playButton = Make.Add<MeshRenderer>("PlayIcon", editPlay3D.transform).gameObject;
        editPlayButton.stopButton = Make.Add<MeshRenderer>("StopIcon", editPlay3D.transform).gameObject;

        // The two 3D buttons differ only in their action and their vertical offset, 96 and 144.
        PrototypeButton("RetryButton3D", "retry", 96f);
        PrototypeButton("NextButton3D", "next", 144f);

        Button drag = Make.Button("DragFlamethrower", ui, "Flamethrower");
        DragFlamethrower dragger = drag.gameObject.AddComponent<DragFlamethrower>();
        dragger.spawnablePrefab = Assets.flamethrowerOld;
        // One click calls PointerDown, Drag and PointerUp, in the order they were added.
        drag.onClick.AddPersistentListener(dragger, "PointerDown");
        drag.onClick.AddPersistentListener(dragger, "Drag");
        drag.onClick.AddPersistentListener(dragger, "PointerUp");
    }

    static GameObject PrototypeLevel(string name, float x)
    {
        GameObject level = Make.Go(name, null, x, 0f);
        Make.Art("SpawnPoint", level.transform, 0f, 5f);
        // The goal sits 4 left of and 12 below the level origin, which is 17 below the spawn point
        // at y = 5.
        CatomizerOld goal = Make.Add<CatomizerOld>("GoalOld", level.transform, -4f, -12f);
        goal.catBurgerPrefab = Assets.catBurger;
        goal.bloodGoalDripPrefab = Assets.bloodSplat;
        goal.bloodGoalSprayPrefab = Assets.bloodSplat;
        goal.catBurgerSpawn = Make.Go("GoalPosition", goal.transform, 2f, 4f).transform;
        // Built inactive, so none of these levels shows until something activates it.
        level.SetActive(false);
        return level;
    }

    static void PrototypeButton(string name, string action, float height)
    {
        GameObject go = Make.Go(name);
        go.AddComponent<BoxCollider>();
        go.AddComponent<MeshRenderer>();
        genericButton button = go.AddComponent<genericButton>();
        button.position = new Vector2(1f, 0f);
        button.offset = new Vector2(-48f, height);
        button.action = action;
    }
}
