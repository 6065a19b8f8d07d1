/*
 * Rebuilds the game's start-up in code. Load resets the engine and static state, registers the
 * prefabs built by Prefabs, and then builds the Main scene with BuildScene. Builders create
 * objects through Build's helpers, fill private serialized fields by name with Set, and wire
 * button handlers as persistent listeners. Order matters throughout: explicit Sets come before
 * Fill, which only creates what is still empty, and buttons added after Fill are followed by
 * moving the Shield back to last, so Host's Tappable sees the stacking it expects. Root screens go
 * under the States manager, and each mode's screens go under their own manager through Mode.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The scene "Main" and the prefabs Resources serves, built in code with the game's own classes as
/// Unity would load them from the scene and prefab files.
/// </summary>
public static class Scene
{
    /// <summary>Starts the game as a new process would: fresh engine, prefabs, then the scene.</summary>
    public static void Load()
    {
        // Static fields outlive a scene, so GStateManager's global state list, the rewarded-video
        // instance and Flip's revive score are cleared here. Without this, a second Load in the
        // same process would inherit them.
        Engine.Reset();
        Build.GetStatic<List<GState>>(typeof(GStateManager), "s_GlobalState").Clear();
        Build.SetStatic(typeof(RewardBasedVideoAd), "s_Instance", null);
        Flip.s_ReviveScore = 0;
        // Prefabs are registered before Load builds the scene, so every Resources path is in place
        // before any scene object exists.
        Engine.LoadAssets(Prefabs);
        Engine.Load("Main", BuildScene);
    }

    static void BuildScene()
    {
        // The camera sits at z = -10, facing the z = 0 plane where world objects are placed.
        var camera = World("Main Camera", null, typeof(Camera), typeof(CameraEx), typeof(ThumbnailCapturer));
        camera.transform.position = new Vector3(0, 0, -10);
        var background = World("Background", null, typeof(SpriteRenderer));
        background.GetComponent<SpriteRenderer>().sprite = Sprite("background");

        var game = World("GameController", null, typeof(GameController)).GetComponent<GameController>();
        // The background object is handed to GameController through its private m_Background
        // field.
        Set(game, "m_Background", background);
        World("DrawController", null, typeof(DrawController));
        World("LevelController", null, typeof(LevelController));

        var db = World("CosmeticDatabase", null, typeof(CosmeticDatabase)).GetComponent<CosmeticDatabase>();
        // Each kind has three entries, and the first one costs 0. Their names match the paths in
        // Prefabs, for example resourcesName water_pink matches Cosmetics/Waters/water_pink.
        Set(db, "m_Waters", new[] { Water("water_blue", 0), Water("water_pink", 500), Water("water_gold", 1500) });
        // The hat name is empty for the classic glass; bow and crown match the Cosmetics/Hat paths
        // registered in Prefabs.
        Set(db, "m_Glasses", new[] { Glass("glass_classic", 0, ""), Glass("glass_cat", 1000, "bow"), Glass("glass_frog", 2500, "crown") });
        Set(db, "m_Pencils", new[]
        {
            Pencil("pencil_black", 0, Color.black), Pencil("pencil_red", 500, new Color(0.9f, 0.1f, 0.1f)),
            Pencil("pencil_rainbow", 1500, new Color(0.5f, 0.2f, 0.9f))
        });

        var audio = World("AudioManager", null, typeof(AudioManager)).GetComponent<AudioManager>();
        // Both audio sources are children of the manager, one for music and one for effects.
        Set(audio, "m_MusicSource", World("Music", audio.transform, typeof(AudioSource)).GetComponent<AudioSource>());
        Set(audio, "m_SfxSource", World("Sfx", audio.transform, typeof(AudioSource)).GetComponent<AudioSource>());
        Set(audio, "m_ClickClip", new AudioClip { name = "click" });

        var ads = World("GAdManager", null, typeof(GAdManager)).GetComponent<GAdManager>();
        // AdIds builds per-platform unit ids such as android-banner or ios-video.
        Set(ads, "m_Android", AdIds("android"));
        Set(ads, "m_iOS", AdIds("ios"));

        // CurrencyEffector gets its own canvas. Its four children are built and then all
        // deactivated by the loop below, so it starts with nothing shown.
        var effector = Screen<CurrencyEffector>("CurrencyEffector", null);
        Set(effector, "m_Coin", Image("Coin", effector.transform, "coin"));
        Set(effector, "m_Hint", Image("Hint", effector.transform, "hint"));
        Set(effector, "m_PanelCoins", Plus("PlusCoins", effector.transform));
        Set(effector, "m_PanelHints", Plus("PlusHints", effector.transform));
        foreach (Transform template in effector.transform) template.gameObject.SetActive(false);

        World("FreePrizeManager", null, typeof(FreePrizeManager));
        World("CoroutineHelper", null, typeof(CoroutineHelper));
        var fade = Screen<GFadeEffect>("FadeEffect", null);
        // The Fade panel must stay the first child and start inactive, because Host.Busy reads
        // GetChild(0).activeSelf on FadeEffect.
        var fadePanel = Node("Fade", fade.transform, typeof(CanvasGroup), typeof(UnityEngine.UI.Image));
        fadePanel.GetComponent<UnityEngine.UI.Image>().color = Color.black;
        fadePanel.SetActive(false);
        Set(fade, "m_Fade", fadePanel.GetComponent<CanvasGroup>());
        World("App", null, typeof(App));

        // The States manager is a UI node with no Canvas of its own, and each of its screens
        // brings its own canvas.
        var states = Node("States", null, typeof(GStateManager)).GetComponent<GStateManager>();
        var gameState = Screen<Game>("Game", null);
        Set(gameState, "m_GameController", game);
        // Level Choose is built first, because Chapter Choose needs a reference to it.
        var levelChoose = LevelChoose(gameState);
        // This array sets both the order of the screens under States and the contents of m_States;
        // the first state is picked by the name Menu.
        var list = new GState[]
        {
            Menu(gameState), ChapterChoose(levelChoose), levelChoose, ChallengeChoose(gameState), gameState, Setting()
        };
        foreach (var state in list) state.transform.SetParent(states.transform, false);
        Set(states, "m_FirstState", "Menu");
        Set(states, "m_States", list);
        // Shield has to come after m_States is set, since it reads that array. Being created last,
        // it sits above every screen added before it.
        Shield(states);

        // The alert popup is built as the last root object.
        AlertDialog();
    }

    static void Prefabs()
    {
        // Every cosmetic sprite is registered under a path that matches the database's
        // resourcesName. Glasses also get an animator override under Cosmetics/Frog, named like
        // the glass.
        foreach (var water in new[] { "water_blue", "water_pink", "water_gold" }) Resources.Register("Cosmetics/Waters/" + water, Sprite(water));
        foreach (var glass in new[] { "glass_classic", "glass_cat", "glass_frog" })
        {
            Resources.Register("Cosmetics/Glasses/" + glass, Sprite(glass));
            Resources.Register("Cosmetics/Frog/" + glass, new AnimatorOverrideController { name = glass });
        }
        foreach (var hat in new[] { "bow", "crown" }) Resources.Register("Cosmetics/Hat/" + hat, Sprite(hat));
        foreach (var pencil in new[] { "pencil_black", "pencil_red", "pencil_rainbow" }) Resources.Register("Cosmetics/Pencils/" + pencil, Sprite(pencil));

        Resources.Register("Items/Pipe", Pipe());
        Resources.Register("Items/Glass", GlassItem().gameObject);
        // The platform's box collider is 3 units wide and 0.5 units tall.
        var platform = World("Platform", null, typeof(Item), typeof(BoxCollider2D), typeof(SpriteRenderer));
        platform.GetComponent<BoxCollider2D>().size = new Vector2(3, 0.5f);
        platform.GetComponent<SpriteRenderer>().sprite = Sprite("platform");
        Resources.Register("Items/Platform", platform);
        var lid = World("LidStatic", null, typeof(LidStatic));
        lid.GetComponent<SpriteRenderer>().sprite = Sprite("lid");
        Resources.Register("Items/LidStatic", lid);

        // The shops and the three modes exist only as registered prefabs, not as scene objects.
        // Templates built inside them register themselves under Templates/.
        Resources.Register("States/Shop Coin", ShopCoin().gameObject);
        Resources.Register("States/Shop Cosmetic", ShopCosmetic().gameObject);
        Resources.Register("Modes/Main", MainMode().gameObject);
        Resources.Register("Modes/DontDrop", DontDropMode().gameObject);
        Resources.Register("Modes/Flip", FlipMode().gameObject);
    }

    // ---------------------------------------------------------------- data

    static CosmeticWater Water(string name, int price)
    {
        // name, id and resourcesName all share one value, so Host.Normalize names shop entries
        // after it, for example water_pink.
        var water = ScriptableObject.CreateInstance<CosmeticWater>();
        water.name = water.id = water.resourcesName = name;
        water.price = price;
        return water;
    }

    static CosmeticGlass Glass(string name, int price, string hat)
    {
        var glass = ScriptableObject.CreateInstance<CosmeticGlass>();
        // The glass also uses its name as its animator, matching the Cosmetics/Frog path.
        glass.name = glass.id = glass.resourcesName = glass.animator = name;
        glass.price = price;
        glass.hat = hat;
        return glass;
    }

    static CosmeticPencil Pencil(string name, int price, Color ink)
    {
        var pencil = ScriptableObject.CreateInstance<CosmeticPencil>();
        pencil.name = pencil.id = pencil.resourcesName = name;
        pencil.price = price;
        pencil.inkColor = ink;
        return pencil;
    }

    static GAdManager.Info AdIds(string platform)
    {
        // Info's fields are written through Set, by name.
        var info = new GAdManager.Info();
        Set(info, "m_Banner", platform + "-banner");
        Set(info, "m_Interstitial", platform + "-interstitial");
        Set(info, "m_Video", platform + "-video");
        return info;
    }

    /// <summary>
    /// A panel whose CanvasGroup is handed to the effector, with an Amount text child.
    /// </summary>
    static CanvasGroup Plus(string name, Transform parent)
    {
        var panel = Node(name, parent, typeof(CanvasGroup));
        Text("Amount", panel.transform);
        return panel.GetComponent<CanvasGroup>();
    }

    // ---------------------------------------------------------------- common parts

    /// <summary>A manager's shield: lowered, over its screens and under its popups.</summary>
    static void Shield(GStateManager manager)
    {
        // The disabled Canvas is the lowered state. In that state Host.Shows treats the shield as
        // hidden, so it covers nothing until its canvas is enabled.
        var shield = Node("Shield", manager.transform, typeof(Canvas), typeof(UnityEngine.UI.Image));
        shield.GetComponent<Canvas>().enabled = false;
        Set(manager, "m_Shield", shield.GetComponent<Canvas>());
        Set(manager, "m_ShieldImage", shield.GetComponent<UnityEngine.UI.Image>());
        // The screens named here are moved after the shield, so they draw above it and their
        // buttons survive Host.Collect's clear when the shield is raised.
        var screens = Get<GState[]>(manager, "m_States");
        foreach (var screen in screens)
            if (screen.name == "CompleteStar" || screen.name == "Gacha" || screen.name == "GachaBall") screen.transform.SetAsLastSibling();
    }

    /// <summary>The coin and hint counters; a tap on the coins runs onCoins when given.</summary>
    static void Panels(Component screen, UnityEngine.Events.UnityAction onCoins = null)
    {
        // The PanelCoins name matters: Host.Walk skips its image and prints only its Coins text.
        var coins = Node("PanelCoins", screen.transform, typeof(UnityEngine.UI.Image), typeof(PanelCoins));
        coins.GetComponent<UnityEngine.UI.Image>().sprite = Sprite("coin");
        Set(coins.GetComponent<PanelCoins>(), "m_ValueText", Text("Coins", coins.transform));
        if (onCoins != null)
        {
            // Only when a handler is given does the coin panel become a button, with ButtonClick
            // like every other button. It is then tappable under the name PanelCoins.
            coins.AddComponent<Button>();
            coins.AddComponent<ButtonClick>();
            Wire(coins.GetComponent<Button>(), onCoins);
        }
        var hints = Node("PanelHints", screen.transform, typeof(UnityEngine.UI.Image), typeof(PanelHints));
        hints.GetComponent<UnityEngine.UI.Image>().sprite = Sprite("hint");
        Set(hints.GetComponent<PanelHints>(), "m_ValueText", Text("Hints", hints.transform));
    }

    /// <summary>A purchase button: the store's IAPButton, and AdButton when given a product type.</summary>
    static IAPButton Purchase(string name, Transform parent, string productId)
    {
        // Purchase builds an ordinary Button with no click handler and adds an IAPButton that
        // carries the product id. The purchase reactions are wired by the callers.
        var button = Button(name, parent);
        var iap = button.gameObject.AddComponent<IAPButton>();
        iap.productId = productId;
        return iap;
    }

    static void HintButtons(Component screen, string priceField, UnityEngine.Events.UnityAction onHint)
    {
        // ButtonHint01 is the only clickable part. ButtonHint with its count panel and
        // ButtonHintBuy with its price text are plain nodes inside it, and priceField names the
        // screen field that receives the price text.
        var group = Button("ButtonHint01", screen.transform, onHint);
        var hint = Node("ButtonHint", group.transform);
        var panel = Node("TextHintPanel", hint.transform);
        Set(screen, "m_TextHintCount", Text("TextHintCount", panel.transform));
        var buy = Node("ButtonHintBuy", group.transform);
        Set(screen, priceField, Text("TextHintPrice", buy.transform));
        Set(screen, "m_ButtonHint01", group);
        Set(screen, "m_ButtonHint", hint);
        Set(screen, "m_TextHintPanel", panel);
        Set(screen, "m_ButtonHintBuy", buy);
    }

    // ---------------------------------------------------------------- root screens

    static Menu Menu(Game gameState)
    {
        var menu = Screen<Menu>("Menu", null);
        Panels(menu);
        // The menu shows a world Glass built as for a level and parented under the UI screen.
        var glass = GlassItem();
        glass.transform.SetParent(menu.transform, false);
        Set(menu, "m_Glass", glass);
        Set(menu, "m_GameState", gameState);
        Button("ButtonStart", menu.transform, menu.OnButtonStart, "PLAY");
        Button("ButtonLevel", menu.transform, menu.OnButtonLevel, "LEVELS");
        Button("ButtonChallenge", menu.transform, menu.OnButtonChallenge, "CHALLENGES");
        Button("ButtonShopCoin", menu.transform, menu.OnButtonShopCoin, "COINS");
        Button("ButtonShopCosmetic", menu.transform, menu.OnButtonShopCosmetic, "SKINS");
        Button("ButtonSetting", menu.transform, menu.OnButtonSetting, "SETTINGS");
        var noAds = Purchase("ButtonAds", menu.transform, "remove_ads");
        // The remove-ads purchase event gets OnBuyRemoveAd as a listener that takes no arguments.
        UnityEventTools.AddVoidPersistentListener(noAds.onPurchaseComplete, menu.OnBuyRemoveAd);
        Set(menu, "m_ButtonAds", noAds.gameObject);
        return menu;
    }

    static ChapterChoose ChapterChoose(LevelChoose levelChoose)
    {
        var screen = Screen<ChapterChoose>("Chapter Choose", null);
        Panels(screen);
        var scroll = Node("ScrollRect", screen.transform, typeof(ScrollRect));
        var content = Node("Content", scroll.transform);
        var soon = Node("CommingSoon", content.transform);
        Text("Label", soon.transform, "Coming soon");
        Set(screen, "m_ScrollRect", scroll.GetComponent<ScrollRect>());
        Set(screen, "m_Content", content.transform);
        Set(screen, "m_CommingSoon", soon.transform);
        Set(screen, "m_LevelChoose", levelChoose);

        // The entry prefab is wired to OnButtonClick and registered as Templates/Chapter. Lock is
        // the object Fill made for the entry and left inactive, and its LOCKED label goes under
        // it.
        var item = Template<LevelsCategoryItem>("Chapter", "OnButtonClick", "Lock");
        Text("Label", Find(item, "Lock"), "LOCKED");
        Set(screen, "m_Prefab", item);

        // Fill runs after the Sets above, so it only creates the fields still empty. ButtonHome is
        // added afterwards, which makes it the last child.
        Fill(screen);
        Button("ButtonHome", screen.transform, screen.OnButtonHome, "BACK");
        return screen;
    }

    static LevelChoose LevelChoose(Game gameState)
    {
        var screen = Screen<LevelChoose>("Level Choose", null);
        Panels(screen);
        var scroll = Node("ScrollRect", screen.transform, typeof(ScrollRect));
        Set(screen, "m_ScrollRect", scroll.GetComponent<ScrollRect>());
        Set(screen, "m_Content", Node("Content", scroll.transform).transform);
        Set(screen, "m_Game", gameState);

        var item = Template<LevelsItem>("LevelItem", "OnButtonClick", "Lock");
        Text("Label", Find(item, "Lock"), "LOCKED");
        // Fill built the entry's m_Stars array as three GameObjects, Stars1 to Stars3, and each of
        // them gets an Image showing the star sprite here.
        foreach (var star in Get<GameObject[]>(item, "m_Stars")) star.AddComponent<UnityEngine.UI.Image>().sprite = Sprite("star");
        Set(screen, "m_Prefab", item);

        Fill(screen);
        Button("ButtonBack", screen.transform, screen.OnButtonBack, "BACK");
        return screen;
    }

    static ChallengeChoose ChallengeChoose(Game gameState)
    {
        var screen = Screen<ChallengeChoose>("Challenge Choose", null);
        Panels(screen);
        Set(screen, "m_GameState", gameState);
        // The DON'T DROP button also holds the progress text and a COMPLETED badge as children.
        var dontDrop = Button("ButtonDontDrop", screen.transform, screen.OnButtonDontDrop, "DON'T DROP");
        Set(screen, "m_DontDropText", Text("DontDropText", dontDrop.transform));
        var completed = Node("DontDropCompleted", dontDrop.transform);
        Text("Label", completed.transform, "COMPLETED");
        Set(screen, "m_DontDropCompleted", completed);
        var flip = Button("ButtonFlip", screen.transform, screen.OnButtonFlip, "FLIP");
        Set(screen, "m_FlipText", Text("FlipText", flip.transform));
        Button("ButtonBack", screen.transform, screen.OnButtonBack, "BACK");
        return screen;
    }

    static Setting Setting()
    {
        var screen = Screen<Setting>("Setting", null);
        // The music and sound buttons carry no Label. Their MusicText and SFXText children are
        // printed by Host as text lines instead of captions.
        Set(screen, "m_MusicText", Text("MusicText", Button("ButtonMusic", screen.transform, screen.OnButtonMusic).transform));
        Set(screen, "m_SFXText", Text("SFXText", Button("ButtonSFX", screen.transform, screen.OnButtonSFX).transform));
        Button("ButtonRateUs", screen.transform, screen.OnButtonRateUs, "Rate us");
        Button("ButtonMore", screen.transform, screen.OnButtonMore, "More");
        Button("ButtonLikeUs", screen.transform, screen.OnButtonLikeUs, "Like us");
        Button("ButtonFollowUs", screen.transform, screen.OnButtonFollowUs, "Follow us");
        Fill(screen);
        Button("ButtonBack", screen.transform, screen.OnButtonBack, "BACK");
        return screen;
    }

    static void AlertDialog()
    {
        // Everything visible sits under Dialog. Host finds the Dialog as the popup's first child
        // and treats it as modal while it is active.
        var popup = Screen<Popup>("Popup", null);
        var dialog = Node("Dialog", popup.transform, typeof(UnityEngine.UI.Image));
        Set(popup, "m_Dialog", dialog);
        Set(popup, "m_TitleText", Text("Title", dialog.transform));
        Set(popup, "m_MessageText", Text("Message", dialog.transform));
        var ok = Button("ButtonOk", dialog.transform, popup.OnButtonOk);
        Set(popup, "m_ButtonOk", ok.gameObject);
        Set(popup, "m_OkText", Text("OkText", ok.transform));
        // Yes runs the same handler as Ok; No has its own.
        var yes = Button("ButtonYes", dialog.transform, popup.OnButtonOk);
        Set(popup, "m_ButtonYes", yes.gameObject);
        Set(popup, "m_YesText", Text("YesText", yes.transform));
        var no = Button("ButtonNo", dialog.transform, popup.OnButtonNo);
        Set(popup, "m_ButtonNo", no.gameObject);
        Set(popup, "m_NoText", Text("NoText", no.transform));
        // The dialog starts inactive, so Tappable is not limited to it at start-up.
        dialog.SetActive(false);
    }

    // ---------------------------------------------------------------- shops

    static ShopCoin ShopCoin()
    {
        var shop = Screen<ShopCoin>("Shop Coin", null);
        Panels(shop);
        var scroll = Node("ScrollRect", shop.transform, typeof(ScrollRect));
        var content = Node("Content", scroll.transform);
        Set(shop, "m_ScrollRect", scroll.GetComponent<ScrollRect>());
        // Product ids come from the enum names in lower case, so Coin1 gives a button named
        // ButtonCoin1 with product id coin1.
        var types = new[] { eProductType.Bundle, eProductType.Coin1, eProductType.Coin2, eProductType.Coin3, eProductType.Coin4 };
        foreach (var type in types)
        {
            var iap = Purchase("Button" + type, content.transform, type.ToString().ToLowerInvariant());
            var pack = iap.gameObject.AddComponent<AdButton>();
            Set(pack, "m_Type", type);
            Set(pack, "m_TextCoin", Text("TextCoin", iap.transform));
            // Only the bundle gets a hint-count text; for the coin packs the field is set to null.
            Set(pack, "m_TextHint", type == eProductType.Bundle ? Text("TextHint", iap.transform) : null);
            // A fresh event is stored in the field first, and the listeners below are added to
            // that same instance. The bundle calls OnBuyBundle without arguments, while coin packs
            // go through the typed AddPersistentListener to OnBuyCoinPack.
            var completed = new AdButton.OnPurchaseCompletedEvent();
            Set(pack, "m_OnPurchaseCompleted", completed);
            if (type == eProductType.Bundle)
            {
                Text("NoAds", iap.transform, "NO ADS");
                UnityEventTools.AddVoidPersistentListener(completed, shop.OnBuyBundle);
                Set(shop, "m_Bundle", iap.gameObject);
            }
            else
            {
                UnityEventTools.AddPersistentListener(completed, shop.OnBuyCoinPack);
            }
        }
        var video = Button("ButtonWatchVideo", content.transform, shop.OnButtonWatchVideo);
        Set(shop, "m_ButtonWatchVideo", video.gameObject);
        Set(shop, "m_WatchVideoRewardText", Text("WatchVideoRewardText", video.transform));
        Button("ButtonBack", shop.transform, shop.OnButtonBack, "BACK");
        return shop;
    }

    static ShopCosmetic ShopCosmetic()
    {
        var shop = Screen<ShopCosmetic>("Shop Cosmetic", null);
        Panels(shop, shop.OnPanelCoins);
        // One tab button and one page per kind are created. Each page node is stored in
        // m_PanelWater, m_PanelGlass or m_PanelPencil, and the tab is named, for example, TabWater
        // with the caption WATER and no click handler of its own.
        var tabs = shop.gameObject.AddComponent<TabGroup>();
        tabs.activeColor = Color.white;
        tabs.inactiveColor = Color.gray;
        tabs.onTabChanged = new TabGroup.OnTabChangedEvent();
        var pages = new List<TabGroup.TabbedPage>();
        foreach (var kind in new[] { "Water", "Glass", "Pencil" })
        {
            var page = Node("Panel" + kind, shop.transform);
            Set(shop, "m_Panel" + kind, page.transform);
            // The cast to RectTransform holds because Node always adds one.
            pages.Add(new TabGroup.TabbedPage { tab = Button("Tab" + kind, shop.transform, null, kind.ToUpperInvariant()), page = (RectTransform)page.transform });
        }
        tabs.pages = pages.ToArray();
        Set(shop, "m_WaterPrefab", CosmeticItem<CosmeticWaterItem>("WaterItem"));
        Set(shop, "m_GlassPrefab", CosmeticItem<CosmeticGlassItem>("GlassItem"));
        Set(shop, "m_PencilPrefab", CosmeticItem<CosmeticPencilItem>("PencilItem"));
        Button("ButtonBack", shop.transform, shop.OnButtonBack, "BACK");
        return shop;
    }

    static GameObject CosmeticItem<T>(string name) where T : MonoBehaviour
    {
        // The entry is wired to OnClick, and its PanelTimer starts hidden.
        var item = Template<T>(name, "OnClick", "PanelTimer");
        Text("Label", Find(item, "PanelUnlocked"), "Unlocked");
        Text("Label", Find(item, "PanelLocked"), "Locked");
        Text("Label", Find(item, "PanelEquipped"), "Equipped");
        // Fill made PanelTimerText a direct child of the entry. Moving it under PanelTimer makes
        // it hide and show along with the timer.
        Find(item, "PanelTimerText").SetParent(Find(item, "PanelTimer"), false);
        return item.gameObject;
    }

    /// <summary>A list entry's prefab: a button wired to the entry's handler, its parts filled.</summary>
    static T Template<T>(string name, string handler, string hidden) where T : MonoBehaviour
    {
        // The template is a root object with its own Image, Button, ButtonClick and the entry
        // class.
        var item = Node(name, null, typeof(UnityEngine.UI.Image), typeof(Button), typeof(ButtonClick), typeof(T)).GetComponent<T>();
        // Fill runs before wiring, so the entry's parts exist, and the one named part starts
        // inactive.
        Fill(item, new[] { hidden });
        // CreateDelegate binds the instance method named by handler on this entry, and throws if
        // no parameterless method with that name exists. The template is also registered under
        // Templates/ plus its name.
        Wire(item.GetComponent<Button>(), (UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), item, handler));
        Resources.Register("Templates/" + name, item.gameObject);
        return item;
    }

    // ---------------------------------------------------------------- items

    static GameObject Pipe()
    {
        var pipe = World("Pipe", null, typeof(Pipe), typeof(SpriteRenderer)).GetComponent<Pipe>();
        pipe.GetComponent<SpriteRenderer>().sprite = Sprite("pipe");
        var spout = World("Spout", pipe.transform);
        // The spout sits half a unit below the pipe's centre.
        spout.transform.localPosition = new Vector3(0, -0.5f);
        Set(pipe, "m_Spout", spout.transform);

        // The drop has mass 0.1 and a radius of 0.15. It is registered as Templates/WaterDrop and
        // is also the pipe's drop prefab.
        var drop = World("WaterDrop", null, typeof(WaterDrop), typeof(CircleCollider2D), typeof(SpriteRenderer));
        drop.GetComponent<Rigidbody2D>().mass = 0.1f;
        drop.GetComponent<CircleCollider2D>().radius = 0.15f;
        Resources.Register("Templates/WaterDrop", drop);
        Set(pipe, "m_WaterPrefab", drop.GetComponent<WaterDrop>());
        return pipe.gameObject;
    }

    static Glass GlassItem()
    {
        var glass = World("Glass", null, typeof(Glass), typeof(SleepStart), typeof(Rigidbody2DStopper), typeof(EdgeCollider2D), typeof(SpriteRenderer), typeof(Animator)).GetComponent<Glass>();
        // The edge runs from the top left (-0.6, 0.8) down to the bottom, across, and up to the
        // top right (0.6, 0.8). That makes an open-topped cup 1.2 wide at the rim, 1.0 at the base
        // and 1.6 tall.
        glass.GetComponent<EdgeCollider2D>().points = new[] { new Vector2(-0.6f, 0.8f), new Vector2(-0.5f, -0.8f), new Vector2(0.5f, -0.8f), new Vector2(0.6f, 0.8f) };
        Set(glass, "m_Body", glass.GetComponent<Rigidbody2D>());
        Set(glass, "m_Renderer", glass.GetComponent<SpriteRenderer>());
        Set(glass, "m_Animator", glass.GetComponent<Animator>());
        var hat = World("Hat", glass.transform, typeof(SpriteRenderer));
        // The hat sits at 0.9, just above the rim at 0.8.
        hat.transform.localPosition = new Vector3(0, 0.9f);
        Set(glass, "m_Hat", hat.GetComponent<SpriteRenderer>());
        var particles = World("Particles", glass.transform, typeof(SpriteRenderer));
        particles.GetComponent<SpriteRenderer>().sprite = Sprite("sparkle");
        particles.SetActive(false);
        Set(glass, "m_Particles", particles);
        return glass;
    }

    // ---------------------------------------------------------------- modes

    static T Mode<T>(string name, GState[] states) where T : GStateManager
    {
        // Each mode is a node with its manager. Its screens are parented under it and its first
        // state is Game. Shield is called after m_States is set, because it reads that array.
        var mode = Node(name, null, typeof(T)).GetComponent<T>();
        foreach (var state in states) state.transform.SetParent(mode.transform, false);
        Set(mode, "m_FirstState", "Game");
        Set(mode, "m_States", states);
        Shield(mode);
        return mode;
    }

    static Main MainMode()
    {
        var game = Screen<MainMode.Game>("Game", null);
        Panels(game, game.OnButtonCoin);
        HintButtons(game, "m_TextHintPrice", game.OnButtonHint);
        var timer = Node("PanelTimer", game.transform);
        Set(game, "m_PanelTimer", timer);
        Set(game, "m_TextTimer", Text("TextTimer", timer.transform));
        // The timer panel starts hidden, and Fill afterwards creates only the fields still left
        // empty.
        timer.SetActive(false);
        Fill(game);

        var result = Screen<MainMode.Result>("Result", null);
        Panels(result);
        Set(result, "m_GameState", game);
        var stars = new List<CanvasGroup>();
        var backgrounds = new List<UnityEngine.UI.Image>();
        // Three star slots are built: StarBackground1 to 3 show star_empty, and each holds a Star
        // child with a CanvasGroup and the star sprite.
        for (int i = 1; i <= 3; i++)
        {
            var background = Image("StarBackground" + i, result.transform, "star_empty");
            backgrounds.Add(background);
            stars.Add(Node("Star" + i, background.transform, typeof(CanvasGroup), typeof(UnityEngine.UI.Image)).GetComponent<CanvasGroup>());
            stars[i - 1].GetComponent<UnityEngine.UI.Image>().sprite = Sprite("star");
        }
        Set(result, "m_Stars", stars.ToArray());
        Set(result, "m_BackgroundStars", backgrounds.ToArray());
        // Retry has no handler yet; it is wired to mode.OnRetry once the mode exists further down.
        var retry = Button("ButtonRetry", result.transform);
        Set(result, "m_retryText", Text("RetryText", retry.transform));
        var noAd = Purchase("ButtonNoAd", result.transform, "remove_ads");
        UnityEventTools.AddVoidPersistentListener(noAd.onPurchaseComplete, result.OnBuyRemoveAd);
        Set(result, "m_ButtonNoAd", noAd.gameObject);
        var animated = new List<GameObject> { retry.gameObject };
        animated.Add(Button("ButtonLevel", result.transform, result.OnButtonLevel, "LEVELS").gameObject);
        animated.Add(Button("ButtonShopCoin", result.transform, result.OnShopCoin, "COINS").gameObject);
        animated.Add(Button("ButtonShopCosmetic", result.transform, result.OnShopCosmetic, "SKINS").gameObject);
        animated.Add(noAd.gameObject);
        Set(result, "m_AnimatedTransforms", animated.ToArray());
        var water = Button("ButtonFreeWater", result.transform, result.GetFreePrize);
        // Image is given a null name, and Sprite(null) returns null, so the image starts with no
        // sprite.
        Set(result, "m_ButtonFreeWaterImage", Image("ButtonFreeWaterImage", water.transform, null));
        Set(result, "m_ButtonFreeWaterPriceText", Text("ButtonFreeWaterPriceText", water.transform));
        var glass = Button("ButtonFreeGlass", result.transform, result.GetFreePrize);
        Set(result, "m_ButtonFreeGlassImage", Image("ButtonFreeGlassImage", glass.transform, null));
        Set(result, "m_ButtonFreeGlassFace", Image("ButtonFreeGlassFace", glass.transform, "face"));
        Set(result, "m_ButtonFreeGlassPriceText", Text("ButtonFreeGlassPriceText", glass.transform));
        var pen = Button("ButtonFreePen", result.transform, result.GetFreePrize);
        Set(result, "m_ButtonFreePencilImage", Image("ButtonFreePencilImage", pen.transform, null));
        Set(result, "m_ButtonFreePencilPriceText", Text("ButtonFreePencilPriceText", pen.transform));
        Set(result, "m_ButtonFreeWater", water.gameObject);
        Set(result, "m_ButtonFreeGlass", glass.gameObject);
        Set(result, "m_ButtonFreePen", pen.gameObject);
        // The three free-prize buttons are already set, so Fill skips them and the loop below
        // hides them. Fill itself creates ButtonGacha, ButtonGachaBall and ButtonRateUs inactive,
        // along with any other empty fields.
        Fill(result, new[] { "ButtonGacha", "ButtonGachaBall", "ButtonRateUs", "ButtonFreeWater", "ButtonFreeGlass", "ButtonFreePen" });
        foreach (var hidden in new[] { water, glass, pen }) hidden.gameObject.SetActive(false);
        // These are buttons Fill created, found by object name, because GameObject fields whose
        // name starts with Button become real buttons.
        Wire(result, "ButtonGacha", result.OnButtonGacha);
        Wire(result, "ButtonGachaBall", result.OnButtonGachaBall);
        Wire(result, "ButtonRateUs", result.OnButtonRateUs);
        Wire(result, "ButtonNext", result.OnButtonNext);
        Text("Label", Find(result, "ButtonNext"), "NEXT");

        var star = Screen<CompleteStar>("CompleteStar", null);
        Fill(star);
        // Fill created every part of CompleteStar, so the title and the two buttons are read back
        // from its fields.
        Get<TextMeshProUGUI>(star, "m_TitleText").text = "Watch a video for 3 stars!";
        Wire(Get<Button>(star, "m_ButtonWatchVideo"), star.OnButtonWatch);
        Wire(Get<Button>(star, "m_ButtonSkip"), star.OnButtonSkip);

        var gacha = Screen<Gacha>("Gacha", null);
        Panels(gacha);
        // Fill hides the Gacha screen's own Shield object and then moves it to last.
        Fill(gacha, new[] { "Shield" });
        Wire(gacha.m_ButtonSpin, gacha.OnButtonSpin);
        Wire(gacha.m_ButtonSpinAgain, gacha.OnButtonSpinAgain);
        Wire(gacha.m_ButtonDoubleUp, gacha.OnButtonDoubleUp);
        Wire(gacha.m_ButtonSkip, gacha.OnButtonSkip);

        var ball = Screen<GachaBall>("GachaBall", null);
        Panels(ball);
        var box = Node("GachaBox", ball.transform);
        Set(ball, "m_GachaBox", box.transform);
        var balls = new List<RectTransform>();
        for (int i = 1; i <= 5; i++) balls.Add((RectTransform)Image("Ball" + i, box.transform, "ball").transform);
        Set(ball, "m_GachaBalls", balls.ToArray());
        var rewarded = Image("RewardedGachaBall", ball.transform, "ball");
        Set(ball, "m_RewardedGachaBall", rewarded.transform);
        Set(ball, "m_RewardedGachaBallImage", rewarded);
        rewarded.gameObject.SetActive(false);
        // Sprite arrays get no objects; GachaBallSprites receives seven cached sprites named
        // GachaBallSprites1 to GachaBallSprites7.
        Fill(ball, new[] { "Shield" }, new Dictionary<string, int> { { "GachaBallSprites", 7 } });
        Wire(Get<Button>(ball, "m_ButtonGet"), ball.OnButtonGet);
        Wire(Get<Button>(ball, "m_ButtonRollAgain"), ball.OnButtonRollAgain);
        Wire(Get<Button>(ball, "m_ButtonDoubleUp"), ball.OnButtonDoubleUp);
        Wire(Get<Button>(ball, "m_ButtonSkip"), ball.OnButtonSkip);

        // The mode manager is built only after all five screens exist, so its handlers can be
        // wired to their buttons.
        var mode = Mode<Main>("Main", new GState[] { game, result, star, gacha, ball });
        Set(mode, "m_GameState", game);
        Wire(result, "ButtonRetry", mode.OnRetry);
        Button("ButtonHome", game.transform, mode.OnHome, "HOME");
        Button("ButtonRetry", game.transform, mode.OnRetry, "RETRY");
        // Home and Retry were added after Fill, so the game screen's Shield is moved back to last
        // to stay above them.
        Find(game, "Shield").SetAsLastSibling();
        return mode;
    }

    static DontDrop DontDropMode()
    {
        var game = Screen<DontDropMode.Game>("Game", null);
        Panels(game, game.OnButtonPanelCoins);
        HintButtons(game, "m_TextHintPrice", game.OnButtonHint);
        var tutorial = Node("Tutorial", game.transform);
        Text("Label", tutorial.transform, "Draw a line to keep every drop on the screen");
        Set(game, "m_Tutorial", tutorial);
        var timer = Node("PanelTimer", game.transform);
        Set(game, "m_PanelTimer", timer.transform);
        Set(game, "m_PanelTimerText", Text("PanelTimerText", timer.transform));
        timer.SetActive(false);
        Fill(game);
        Button("ButtonHome", game.transform, game.OnButtonHome, "HOME");
        Button("ButtonRetry", game.transform, game.OnButtonRetry, "RETRY");

        var result = Screen<Result>("Result", null);
        Panels(result);
        var reward = Node("PanelReward", result.transform);
        // These Result fields have no m_ prefix and are set by their exact names.
        Set(result, "panelReward", reward);
        Set(result, "rewardText", Text("RewardText", reward.transform));
        Set(result, "bonusRewardText", Text("BonusRewardText", reward.transform));
        Set(result, "m_EffectPosition", reward.transform);
        var watch = Button("ButtonWatchVideo", result.transform, result.OnButtonWatchVideo, "WATCH");
        var skip = Button("ButtonSkip", result.transform, result.OnButtonNext, "SKIP");
        var next = Button("ButtonNextLevel", result.transform, result.OnButtonNext, "NEXT");
        Set(result, "buttonWatchVideo", watch.gameObject);
        Set(result, "buttonSkip", skip.gameObject);
        Set(result, "buttonNextLevel", next.gameObject);
        Set(result, "resultAnimatedTransforms", new[] { reward.transform, watch.transform, next.transform });
        // Fill hides Result's Shield; the Home and Retry buttons added after it are covered again
        // by moving the Shield to last.
        Fill(result, new[] { "Shield" });
        Button("ButtonHome", result.transform, result.onButtonHome, "HOME");
        Button("ButtonRetry", result.transform, result.OnButtonRetry, "RETRY");
        Find(result, "Shield").SetAsLastSibling();

        var mode = Mode<DontDrop>("DontDrop", new GState[] { game, result });
        Set(mode, "m_GameState", game);
        return mode;
    }

    static Flip FlipMode()
    {
        var game = Screen<FlipMode.Game>("Game", null);
        Panels(game);
        var tutorial = Node("Tutorial", game.transform);
        Text("Label", tutorial.transform, "Swipe up to flip the glass");
        Set(game, "m_Tutorial", tutorial);
        Fill(game);
        Button("ButtonHome", game.transform, game.OnHomeButton, "HOME");
        Button("ButtonRetry", game.transform, game.OnRetryButton, "RETRY");

        var result = Screen<FlipMode.Result>("Result", null);
        Panels(result);
        // The event has to exist before a persistent listener can be added to it, so it is created
        // here; it is wired to the mode's OnRevive below.
        Set(result, "m_OnRevive", new UnityEngine.Events.UnityEvent());
        var revive = Button("ButtonRevive", result.transform, result.OnButtonRevive, "REVIVE");
        Set(result, "m_PriceText", Text("PriceText", revive.transform));
        Button("ButtonSkip", result.transform, result.OnButtonSkip, "SKIP");

        var mode = Mode<Flip>("Flip", new GState[] { game, result });
        // The mode's four events are created before the wiring below. Score changes, best-score
        // changes, engagement and loss feed the game screen, while Result's revive event calls
        // back into the mode.
        foreach (var field in new[] { "m_OnScoreChanged", "m_OnBestScoreChanged" }) Set(mode, field, new Flip.ScoreEvent());
        Set(mode, "m_OnEngagement", new UnityEngine.Events.UnityEvent());
        Set(mode, "m_OnLose", new UnityEngine.Events.UnityEvent());
        UnityEventTools.AddPersistentListener(Get<Flip.ScoreEvent>(mode, "m_OnScoreChanged"), game.OnScoreChange);
        UnityEventTools.AddPersistentListener(Get<Flip.ScoreEvent>(mode, "m_OnBestScoreChanged"), game.OnBestScoreChange);
        UnityEventTools.AddPersistentListener(Get<UnityEngine.Events.UnityEvent>(mode, "m_OnEngagement"), game.OnEngagement);
        UnityEventTools.AddPersistentListener(Get<UnityEngine.Events.UnityEvent>(mode, "m_OnLose"), game.OnLost);
        UnityEventTools.AddPersistentListener(Get<UnityEngine.Events.UnityEvent>(result, "m_OnRevive"), mode.OnRevive);
        return mode;
    }
}
