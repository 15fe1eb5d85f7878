/*
 * Builds every shared asset and prefab in one pass of Create and stores each in a static field
 * that the scene builders and the host read afterwards. Create runs in dependency order. The blank
 * sprite comes first because cosmetics, art and pictures all reuse it. The cosmetic arrays come
 * before the cat whose cosmetic pairs read them, and the effects, tools and text popup exist
 * before the cat, tool manager and canvases that point at them. The level library maps three packs
 * of fifteen slots to scene names, and store products are built per scene so that their purchase
 * callbacks target that scene's Purchaser.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// The project's assets and prefabs, built once when the player starts: the level library, the
/// cosmetics, the store's products, the cat, the tools, the canvases and the effects.
/// </summary>
static class Assets
{
    /// <summary>The free chef costume's ID, as the outfit menu checks it.</summary>
    internal const string ChefCostumeId = "com.galdazo.catsinheat.costumechef01";
    /// <summary>
    /// Indexed by pack position 0 to 2, and the pack entry prefab is given this same array
    /// reference rather than a new one.
    /// </summary>
    internal static readonly string[] PackNames = { "Kitchen", "Backyard", "Space Station" };

    /// <summary>
    /// Filled once by Create and handed to the boot, level, menu and debug scenes, so all of them
    /// read one shared instance.
    /// </summary>
    internal static LevelLibrary library;
    /// <summary>
    /// Each array is the list one outfit category offers; Pairs reads fixed positions in them, so
    /// reordering or shrinking an array changes or breaks which object each pair shows.
    /// </summary>
    internal static CosmeticObject[] hats, shoes, facialHair, accessories;
    internal static AudioClip titleMusic, introLoop, fill, mainLoop, levelMusic, chainsawSound, punchSound;
    internal static Texture2D backgroundTexture, starsTexture;
    internal static GameObject sceneManager, cat, canvas, introCanvas, toolManager, music, quad, spawnableControls;
    internal static GameObject flamethrower, chainsaw, scissorFist, textPopup, catBurger;
    internal static GameObject bloodSpurt, bloodString, bloodDecal, bloodFling, bloodSplat;
    internal static GameObject packEntry, levelButton, cosmeticItem, kitty, flamethrowerOld;

    /// <summary>
    /// Host.Start calls this once before the first scene loads; a second call would replace every
    /// field with new objects, while anything built earlier would keep pointing at the old ones.
    /// </summary>
    internal static void Create()
    {
        // Set first because Cosmetic, Make.Art, Make.Picture and Make.Button all copy Make.blank
        // when they run, so anything built before this line would get a null sprite.
        Make.blank = Make.Sprite("blank");
        backgroundTexture = new Texture2D(1024, 512) { name = "background" };
        starsTexture = new Texture2D(512, 512) { name = "stars" };
        // Make.Clip turns each length in seconds into samples at 44,100 Hz, so the 0.3 s punch is
        // 13,230 samples and the 8 s title clip is 352,800.
        titleMusic = Make.Clip("title", 8f);
        // The expression evaluates to 16/3, about 5.33 s, which Make.Clip turns into 235,200
        // samples.
        introLoop = Make.Clip("introLoop", 60f / 45f * 4f);
        fill = Make.Clip("fill", 2f);
        mainLoop = Make.Clip("mainLoop", 16f);
        levelMusic = Make.Clip("levelMusic", 30f);
        chainsawSound = Make.Clip("chainsaw", 0.5f);
        punchSound = Make.Clip("punch", 0.3f);

        // The intro scene and every level slot are plain name and path pairs, and nothing here
        // checks that those scenes exist.
        library = ScriptableObject.CreateInstance<LevelLibrary>();
        library.introScene = new SceneObject { sceneName = "Title", scenePath = "Assets/Scenes/Title.unity" };
        // The three packs line up with the three PackNames and the three pack sprites the pack
        // entry prefab gets.
        library.packs = new SceneObjectArray[3];
        for (int p = 0; p < 3; p++)
        {
            library.packs[p] = new SceneObjectArray { scenes = new SceneObject[15] };
            for (int l = 0; l < 15; l++)
            {
                // The third pack has five levels so far; the rest have no scene yet.
                string scene = p == 2 && l >= 5 ? string.Empty : "Level" + (p + 1) + "-" + (l + 1).ToString("00");
                // Worked example: p = 1 and l = 9 give "Level2-10" at
                // "Assets/Scenes/Level2-10.unity", and the "00" format pads l + 1 = 5 to "05";
                // empty slots get an empty path as well as an empty name.
                library.packs[p].scenes[l] = new SceneObject { sceneName = scene, scenePath = scene == string.Empty ? string.Empty : "Assets/Scenes/" + scene + ".unity" };
            }
        }

        // The second argument is the cosmetic's position in the array Products returns, where 2 is
        // the Top Hat product and 3 the Moustache; -1 marks the chef items, which have no store
        // product.
        hats = new[] { Cosmetic("Top Hat", 2), Cosmetic("Chef Hat", -1) };
        shoes = new[] { Cosmetic("Chef Clogs", -1) };
        facialHair = new[] { Cosmetic("Moustache", 3) };
        accessories = new[] { Cosmetic("Chef Apron", -1) };

        // These IDs repeat the product IDs used in Products, so each catalog entry describes one
        // of those products, and changing an ID means changing it in both places.
        StoreCatalog.Describe("pack.backyard", "Backyard Pack", "$0.99", "Fifteen levels out back");
        StoreCatalog.Describe("pack.spacestation", "Space Station Pack", "$0.99", "Levels with no gravity to speak of");
        StoreCatalog.Describe("costume.tophat", "Top Hat", "$0.49", "A hat for a classy cat");
        StoreCatalog.Describe("costume.moustache", "Moustache", "$0.49", "Distinguished");

        // Order matters here: cat parts take bloodSpurt, canvases take textPopup, and the
        // ToolManager prefab below takes the tool prefabs, so each must exist before the step that
        // reads it.
        CreateEffects();
        CreateCat();
        CreateTools();
        CreateCanvases();
        CreateMenuPrefabs();
        CreatePrototypePrefabs();

        // The black fade group starts at alpha 0, which Make.Group also makes non-interactable and
        // click-through until something raises it.
        sceneManager = Make.Prefab("SceneManager", go =>
        {
            SceneManagerSingleton manager = go.AddComponent<SceneManagerSingleton>();
            manager.blackFadeGroup = Make.Group("BlackFade", go.transform, 0f);
        });
        toolManager = Make.Prefab("ToolManager", go =>
        {
            ToolManager tools = go.AddComponent<ToolManager>();
            tools.flamethrowerPrefab = flamethrower;
            tools.chainsawPrefab = chainsaw;
            tools.scissorFistPrefab = scissorFist;
        });
        // Loops levelMusic; level scenes receive it through LevelManager.levelMusicPrefab in
        // Scenes.Stage.
        music = Make.Prefab("LevelMusic", go =>
        {
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = levelMusic;
            source.loop = true;
        });
        quad = Make.Prefab("Quad", go => go.AddComponent<MeshRenderer>());
        // The rotate arrows share layer 12 with the three tool prefabs and carry a 0.8 by 0.8
        // non-trigger box.
        spawnableControls = Make.Prefab("SpawnableControls", go =>
        {
            GameObject arrows = Make.Art("rotateArrows", go.transform, 1.5f, 1.5f).gameObject;
            arrows.layer = 12;
            arrows.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        });
    }

    /// <summary>
    /// Every cosmetic starts with the blank sprite as its preview; its name doubles as its pair's
    /// name and, with spaces removed, as its art object's name in Pairs.
    /// </summary>
    static CosmeticObject Cosmetic(string name, int purchaseableIndex)
    {
        CosmeticObject cosmetic = ScriptableObject.CreateInstance<CosmeticObject>();
        cosmetic.name = name;
        cosmetic.previewImage = Make.blank;
        cosmetic.purchaseableIndex = purchaseableIndex;
        return cosmetic;
    }

    /// <summary>The store's products, each purchase calling back into the scene's Purchaser.</summary>
    internal static Purchaseable[] Products(Purchaser purchaser)
    {
        return new[]
        {
            Product(purchaser, "Backyard Pack", "pack.backyard", PurchaseableType.LevelPack, 2),
            Product(purchaser, "Space Station Pack", "pack.spacestation", PurchaseableType.LevelPack, 3),
            Product(purchaser, "Top Hat", "costume.tophat", PurchaseableType.Costume, -1),
            Product(purchaser, "Moustache", "costume.moustache", PurchaseableType.Costume, -1),
        };
    }

    /// <summary>
    /// The description simply repeats the title, and every product is non-consumable.
    /// </summary>
    static Purchaseable Product(Purchaser purchaser, string title, string id, PurchaseableType type, int pack)
    {
        Purchaseable product = new Purchaseable
        {
            productTitle = title, productDescription = title, productID = id,
            purchaseableType = type, levelPackNumber = pack, productType = ProductType.NonConsumable,
            onPurchasedCallback = new UnityEventString()
        };
        // Level packs pass their pack number, 2 or 3, to PurchaseComplete_LevelPack as a fixed
        // argument, while costumes register PurchaseComplete_Costume with no fixed argument.
        if (type == PurchaseableType.LevelPack)
            product.onPurchasedCallback.AddPersistentListener(purchaser, "PurchaseComplete_LevelPack", pack);
        else
            product.onPurchasedCallback.AddPersistentListener(purchaser, "PurchaseComplete_Costume");
        return product;
    }

    /// <summary>
    /// The spurt and the splat remove themselves after 1 s and 10 s through DestroyAfterTime; the
    /// decal, string and fling get no timer here.
    /// </summary>
    static void CreateEffects()
    {
        bloodSpurt = Make.Prefab("BloodSpurt", go =>
        {
            go.AddComponent<ParticleSystem>();
            go.AddComponent<DestroyAfterTime>().time = 1f;
        });
        bloodDecal = Make.Prefab("BloodDecal", go => go.AddComponent<SpriteRenderer>().sprite = Make.blank);
        bloodString = Make.Prefab("BloodString", go =>
        {
            BloodString blood = go.AddComponent<BloodString>();
            blood.lineRenderer = go.AddComponent<LineRenderer>();
            // The drip curve runs 0, -1, 0 over its span, dipping fully at the midpoint.
            blood.dripCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, -1f), new Keyframe(1f, 0f));
            blood.arcHeight = 1f;
        });
        bloodFling = Make.Prefab("BloodFling", go =>
        {
            go.AddComponent<SpriteRenderer>().color = Color.red;
            BloodFling blood = go.AddComponent<BloodFling>();
            blood.spriteList = new[] { Make.blank };
            // Both curves fall linearly from 1 to 0, so a fling fades and shrinks at the same
            // rate.
            blood.bloodFadeCurve = Make.Curve(1f, 0f);
            blood.bloodScaleCurve = Make.Curve(1f, 0f);
        });
        bloodSplat = Make.Prefab("BloodSplat", go =>
        {
            go.AddComponent<SpriteRenderer>().color = Color.red;
            go.AddComponent<DestroyAfterTime>().time = 10f;
        });
        catBurger = Make.Prefab("CatBurger", go =>
        {
            go.AddComponent<SpriteRenderer>().sprite = Make.blank;
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<CircleCollider2D>();
        });
        textPopup = Make.Prefab("TextPopup", go =>
        {
            go.AddComponent<RectTransform>();
            go.AddComponent<CanvasGroup>();
            go.AddComponent<Text>();
            go.AddComponent<TextPopup>();
        });
    }

    /// <summary>
    /// Builds one cat part at (x, y) relative to the cat root; body is the rigidbody to hinge to,
    /// or null for the root part itself.
    /// </summary>
    static GameObject Part(Transform cat, string name, float x, float y, float width, float height, int layer, Rigidbody2D body)
    {
        GameObject part = Make.Go(name, cat, x, y);
        part.layer = layer;
        Rigidbody2D rigidbody = part.AddComponent<Rigidbody2D>();
        // Mass follows the collider's area, so the 2 by 1.2 body weighs far more than a 0.3 by 0.7
        // leg.
        rigidbody.useAutoMass = true;
        // Air drag keeps a falling cat close to the line it dropped on.
        rigidbody.drag = 1f;
        part.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        CatPart catPart = part.AddComponent<CatPart>();
        catPart.bloodSpurtPrefab = bloodSpurt;
        // Only the part named exactly "body" may make blood strings, so renaming it in CreateCat
        // would switch them off.
        catPart.allowBloodStrings = name == "body";
        // Every part except the body is hinged to the body, so the head, tail and legs swing about
        // it.
        if (body != null) part.AddComponent<HingeJoint2D>().connectedBody = body;
        Make.Art("sprite", part.transform);
        return part;
    }

    /// <summary>
    /// The body is built first because the other parts hinge to its rigidbody; the head goes on
    /// layer 9 and every other part on layer 8.
    /// </summary>
    static void CreateCat()
    {
        cat = Make.Prefab("Cat", go =>
        {
            CatController controller = go.AddComponent<CatController>();
            CatCosmetics cosmetics = go.AddComponent<CatCosmetics>();
            controller.body = Part(go.transform, "body", 0f, 0f, 2f, 1.2f, 8, null);
            Rigidbody2D body = controller.body.GetComponent<Rigidbody2D>();
            controller.head = Part(go.transform, "head", 1.4f, 0.6f, 0.9f, 0.9f, 9, body);
            controller.tail = Part(go.transform, "tail", -1.4f, 0.3f, 1f, 0.3f, 8, body);
            Part(go.transform, "frontLeg", 0.7f, -0.9f, 0.3f, 0.7f, 8, body);
            Part(go.transform, "backLeg", -0.7f, -0.9f, 0.3f, 0.7f, 8, body);
            // The cosmetic art objects become children of the cat root rather than of any part.
            cosmetics.cosmeticObjects = Pairs(go.transform);
        });
    }

    /// <summary>One shown object per cosmetic, for the level's cat and the outfit menu's preview.</summary>
    internal static CosmeticGameObjectPair[] Pairs(Transform parent)
    {
        // These positions are fixed, so a category array shorter than the index used here makes
        // this line throw IndexOutOfRangeException.
        CosmeticObject[] all = { hats[0], hats[1], shoes[0], facialHair[0], accessories[0] };
        CosmeticGameObjectPair[] pairs = new CosmeticGameObjectPair[all.Length];
        for (int i = 0; i < all.Length; i++)
        {
            pairs[i] = new CosmeticGameObjectPair
            {
                name = all[i].name, cosmeticObject = all[i],
                targetObject = Make.Art(all[i].name.Replace(" ", string.Empty), parent).gameObject
            };
        }
        return pairs;
    }

    /// <summary>
    /// All three tools sit on layer 12 with a box collider sized to the tool: 1 by 1.5, 2.5 by 0.8
    /// and 1.5 by 1.5.
    /// </summary>
    static void CreateTools()
    {
        flamethrower = Make.Prefab("Flamethrower", go =>
        {
            go.layer = 12;
            go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1.5f);
            Make.Add<ParticleSystem>("Flames", go.transform, 0f, 1f);
            // The FlameOn sprite and the flame particles both sit 1 unit above the tool's origin.
            go.AddComponent<Flamethrower>().flameOnSprite = Make.Art("FlameOn", go.transform, 0f, 1f);
        });
        chainsaw = Make.Prefab("Chainsaw", go =>
        {
            go.layer = 12;
            go.AddComponent<BoxCollider2D>().size = new Vector2(2.5f, 0.8f);
            Chainsaw saw = go.AddComponent<Chainsaw>();
            saw.chainsawSprite = Make.Art("sprite", go.transform);
            saw.spriteA = Make.blank;
            // spriteB gets its own texture, so the saw's two sprites are distinct objects.
            saw.spriteB = Make.Sprite("blankB");
            go.AddComponent<ChainsawCollision>();
        });
        scissorFist = Make.Prefab("ScissorFist", go =>
        {
            go.layer = 12;
            go.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
            ScissorFist fist = go.AddComponent<ScissorFist>();
            // The fist is a child 1.5 units along x with gravity off, held by a spring joint and a
            // slider joint whose settings stay at their defaults here.
            GameObject hand = Make.Go("Fist", go.transform, 1.5f, 0f);
            fist.fistRigidbody = hand.AddComponent<Rigidbody2D>();
            fist.fistRigidbody.gravityScale = 0f;
            hand.AddComponent<BoxCollider2D>();
            hand.AddComponent<ScissorFistCollision>();
            Make.Art("sprite", hand.transform);
            fist.spring = hand.AddComponent<SpringJoint2D>();
            fist.slider = hand.AddComponent<SliderJoint2D>();
            // The three chain links are given the tool root as anchorA and the fist as anchorB.
            ScissorSpacing spacing = Make.Add<ScissorSpacing>("Scissors", go.transform);
            spacing.anchorA = go;
            spacing.anchorB = hand;
            spacing.elements = new[] { Make.Art("Link1", spacing.transform).gameObject, Make.Art("Link2", spacing.transform).gameObject, Make.Art("Link3", spacing.transform).gameObject };
        });
    }

    /// <summary>
    /// Both canvases share the layout from Canvas&lt;T&gt;; the intro canvas then adds two text
    /// overlays and the play button's scale animation.
    /// </summary>
    static void CreateCanvases()
    {
        canvas = Make.Prefab("Canvas", go => Canvas<CanvasHandler>(go));
        introCanvas = Make.Prefab("IntroCanvas", go =>
        {
            IntroCanvasHandler handler = Canvas<IntroCanvasHandler>(go);
            handler.overlay1 = Make.Group("Overlay1", go.transform);
            Make.Label("Text", handler.overlay1.transform, "This cat wants to be a burger.");
            handler.overlay2 = Make.Group("Overlay2", go.transform);
            Make.Label("Text", handler.overlay2.transform, "Drag a flamethrower from the toolbar.");
            // Relies on Canvas<T> having made a child named "PlayButton" under editModeGroup; the
            // cast holds because Make.Ui gives every UI object a RectTransform.
            handler.playButtonTransform = (RectTransform)handler.editModeGroup.transform.Find("PlayButton");
            // The curve scales from 1 up to 1.5 at the midpoint and back to 1.
            handler.playButtonScaleCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 1.5f), new Keyframe(1f, 1f));
        });
    }

    /// <summary>
    /// Builds the shared canvas layout onto go and returns the added handler typed as T, so callers
    /// can fill their subclass's own fields; every button calls a method on this handler by name.
    /// </summary>
    static T Canvas<T>(GameObject go) where T : CanvasHandler
    {
        go.AddComponent<RectTransform>();
        T handler = go.AddComponent<T>();
        Make.Add<EventSystem>("EventSystem", go.transform);
        handler.editModeGroup = Make.Group("EditModeGroup", go.transform);
        Make.Button("PlayButton", handler.editModeGroup.transform, "Play", handler, "PlayButtonClicked");
        // The play, blackout and settings groups start at alpha 0, so at first only the edit group
        // and the toolbar respond to clicks.
        handler.playModeGroup = Make.Group("PlayModeGroup", go.transform, 0f);
        Make.Button("StopButton", handler.playModeGroup.transform, "Stop", handler, "StopButtonClicked");
        handler.toolbarGroup = Make.Group("Toolbar", go.transform);
        handler.flamethrowerButton = Make.Button("FlamethrowerButton", handler.toolbarGroup.transform, "Flamethrower", handler, "FlamethrowerButtonPressed").gameObject;
        handler.chainsawButton = Make.Button("ChainsawButton", handler.toolbarGroup.transform, "Chainsaw", handler, "ChainsawButtonPressed").gameObject;
        handler.scissorFistButton = Make.Button("ScissorFistButton", handler.toolbarGroup.transform, "Scissor Fist", handler, "ScissorFistButtonPressed").gameObject;
        handler.blackoutGroup = Make.Group("Blackout", go.transform, 0f);
        handler.settingsGroup = Make.Group("SettingsGroup", go.transform, 0f);
        Make.Button("SettingsCloseButton", handler.settingsGroup.transform, "Close", handler, "SettingsCloseButtonClicked");
        handler.textPopupPrefab = textPopup;
        // The FPS readout starts with empty text.
        FPSCanvas fps = Make.Ui("FPS", go.transform).AddComponent<FPSCanvas>();
        fps.fpsText = Make.Label("Text", fps.transform, string.Empty);
        return handler;
    }

    /// <summary>
    /// These are templates the menus copy per entry; each carries a UI-elements component holding
    /// its own child objects, so the menu can fill a copy through that component.
    /// </summary>
    static void CreateMenuPrefabs()
    {
        packEntry = Make.Prefab("LevelPackEntry", go =>
        {
            go.AddComponent<RectTransform>();
            go.AddComponent<Image>().sprite = Make.blank;
            go.AddComponent<Button>();
            LevelPackEntryUIElements ui = go.AddComponent<LevelPackEntryUIElements>();
            ui.packText = Make.Label("PackText", go.transform, string.Empty);
            ui.packImage = Make.Picture("PackImage", go.transform);
            // The lock starts hidden, and so do the three level stars below.
            ui.packLock = Make.Picture("PackLock", go.transform, false);
            // Closed and opened both use the blank sprite, and there is one pack sprite for each
            // of the three PackNames.
            ui.packClosed = ui.packOpened = Make.blank;
            ui.packSprites = new[] { Make.blank, Make.blank, Make.blank };
            ui.packNames = PackNames;
        });
        levelButton = Make.Prefab("LevelButton", go =>
        {
            go.AddComponent<RectTransform>();
            go.AddComponent<Image>().sprite = Make.blank;
            go.AddComponent<Button>();
            LevelButtonUIElements ui = go.AddComponent<LevelButtonUIElements>();
            ui.levelText = Make.Label("LevelText", go.transform, string.Empty);
            ui.levelImage = Make.Picture("LevelImage", go.transform);
            ui.levelOverlay = Make.Picture("LevelOverlay", go.transform);
            ui.star1 = Make.Picture("Star1", go.transform, false);
            ui.star2 = Make.Picture("Star2", go.transform, false);
            ui.star3 = Make.Picture("Star3", go.transform, false);
        });
        cosmeticItem = Make.Prefab("CosmeticItem", go =>
        {
            go.AddComponent<RectTransform>();
            // A toggle rather than a button, so each item holds an on or off state.
            go.AddComponent<Toggle>();
            CosmeticItemUIElements ui = go.AddComponent<CosmeticItemUIElements>();
            ui.itemName = Make.Label("ItemName", go.transform, string.Empty);
            ui.previewImage = Make.Picture("PreviewImage", go.transform);
            ui.lockImage = Make.Picture("LockImage", go.transform);
        });
    }

    static void CreatePrototypePrefabs()
    {
        kitty = Make.Prefab("Kitty", go =>
        {
            // The body is built first so the head and tail can hinge to its rigidbody.
            GameObject body = KittyPart(go.transform, "body", 0f, 0f, 2f, 1.2f, null);
            Rigidbody2D bodyRigidbody = body.GetComponent<Rigidbody2D>();
            KittyPart(go.transform, "head", 1.4f, 0.6f, 0.9f, 0.9f, bodyRigidbody);
            KittyPart(go.transform, "tail", -1.4f, 0.3f, 1f, 0.3f, bodyRigidbody);
        });
        flamethrowerOld = Make.Prefab("FlamethrowerOld", go =>
        {
            Make.Add<ParticleSystem>("Flames", go.transform, 0f, 1f);
            go.AddComponent<FlamethrowerOld>();
            // The camera selects flamethrowers by this component; it stays off, as the old
            // flamethrower does the firing.
            go.AddComponent<Flamethrower>().enabled = false;
            go.AddComponent<BoxCollider>();
            go.AddComponent<SpriteRenderer>().sprite = Make.blank;
        });
    }

    /// <summary>
    /// A simpler part than Part: always layer 8 with drag 1, a blank sprite on the part itself, and
    /// no automatic mass or blood.
    /// </summary>
    static GameObject KittyPart(Transform kitty, string name, float x, float y, float width, float height, Rigidbody2D body)
    {
        GameObject part = Make.Go(name, kitty, x, y);
        part.layer = 8;
        part.AddComponent<Rigidbody2D>().drag = 1f;
        part.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        part.AddComponent<SpriteRenderer>().sprite = Make.blank;
        part.AddComponent<KittyPart>();
        if (body != null) part.AddComponent<HingeJoint2D>().connectedBody = body;
        return part;
    }
}
