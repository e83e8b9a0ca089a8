/*
 * Builds the two scenes in code and registers their builders with the engine host by name and
 * build index. Each builder creates objects in sequence through small helpers. Obj creates,
 * parents and activates. Add, Ui, Text, Menu and UiButton layer components over it. The builders
 * then assign inspector fields directly, or through the reflection Set for non-public ones. Button
 * listeners are lambdas over the components just made, so they read their targets when clicked,
 * not when built. Skeleton data is loaded lazily and cached in a static dictionary shared by both
 * scenes, so each skeleton JSON file is read once per process however often a scene is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CotcSdk;
using Spine.Unity;
using Spine.Unity.Examples;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's two scenes built in code as the Unity editor's scenes would hold them: "_MainMap"
/// (build index 0) and "GameBoard" (build index 1), every component on its object with its
/// inspector fields set. Audio clips are named placeholders; skeletons come from Skeletons/*.json.
/// Objects are made in wake order: a script's Awake finds the objects made before it awake.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Public so the host can point elsewhere. Assets already cached keep the data they were loaded
    /// from.
    /// </summary>
    public static string skeletonsPath = Path.Combine(AppContext.BaseDirectory, "Skeletons");

    /// <summary>
    /// Keyed by file name without extension; never cleared, so rebuilt scenes reuse the same
    /// SkeletonDataAsset.
    /// </summary>
    static readonly Dictionary<string, SkeletonDataAsset> skeletons = new Dictionary<string, SkeletonDataAsset>();

    /// <summary>
    /// The builders are stored, not run; the host calls them when the scene loads.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene("_MainMap", 0, BuildMainMap);
        EngineHost.RegisterScene("GameBoard", 1, BuildGameBoard);
    }

    #region Main map

    public static void BuildMainMap()
    {
        Add<CotcGameObject>("CotcGameObject");
        Add<XLManager>("XLManager");
        Add<PlayerInfoManager>("PlayerInfoManager");
        Add<XLCheckData>("XLCheckData");
        Add<FBManager>("FBManager");
        Add<FBAManager>("FBAManager");
        Add<CopyInitialConfigs>("CopyInitialConfigs");
        BuildSoundManager();

        GameObject camera = MainCamera("Main Camera", new Vector3(0, 0, -10), 5);
        TestCameraDrag drag = camera.AddComponent<TestCameraDrag>();
        drag.dragSpeed = 10;
        drag.initSmooth = 1;
        // Three camera stops, 20 units apart in y, matching the map roots placed at y = 20 * m
        // below; z stays -10, the camera's depth.
        camera.AddComponent<CameraPosition>().mapPositions = new List<Vector3> { new Vector3(0, 0, -10), new Vector3(0, 20, -10), new Vector3(0, 40, -10) };

        // Three maps of five levels; each level button plays its level on the map shown.
        MapController map = Add<MapController>("MapController");
        map._LEVELS_IDs = new List<LevelsIDs>();
        Transform canvas = Obj("Canvas", null, true, typeof(Canvas)).transform;
        for (int m = 0; m < 3; m++)
        {
            LevelsIDs ids = new LevelsIDs { levelsID = new List<int>() };
            Transform mapRoot = Obj("Map_" + (m + 1), null).transform;
            mapRoot.position = new Vector3(0, 20 * m, 0);
            for (int l = 1; l <= 5; l++)
            {
                // Ids run 1 to 15 across the maps; for example, map index 1, level 3 gives 1 * 5 +
                // 3 = 8. The id is a fresh variable in each iteration, so every button's lambda
                // keeps its own level. Capturing m and l directly would see their final values.
                int id = m * 5 + l;
                ids.levelsID.Add(id);
                // Level buttons hang under their map root, not the canvas, so they share that
                // map's y offset.
                UiButton("Level_" + id, mapRoot, () => map.PlayLevel(id));
            }
            map._LEVELS_IDs.Add(ids);
        }

        UIMapController ui = Add<UIMapController>("UIMapController", canvas);
        // FBManager.ins is read when clicked, not now, so the manager only needs to exist by the
        // time of the click.
        ui.facebookLoginButton = UiButton("FacebookLoginButton", canvas, () => FBManager.ins.Login()).gameObject;
        ui.facebookLogoutButton = UiButton("FacebookLogoutButton", canvas, () => FBManager.ins.Logout()).gameObject;
        // Each icon is an inactive child of its button, as the icon GameObjects that
        // UIMapController receives.
        ui.musicIcon = Ui("MusicIcon", UiButton("MusicButton", canvas, ui.MusicButton).transform, false);
        ui.soundIcon = Ui("SoundIcon", UiButton("SoundButton", canvas, ui.SoundButton).transform, false);

        // The Zuper upgrade panel: swipe or arrows step through the six Zupers shown by the helper.
        GameObject panel = Ui("ZuperUpgradePanel", canvas);
        ui.upgradePanel = panel.AddComponent<Animator>();
        SwipeZuperUI swipe = panel.AddComponent<SwipeZuperUI>();
        swipe.maxTime = 0.5f;
        swipe.minSwipeDi = 100;
        panel.AddComponent<ZuperUpgradeUI>();
        panel.AddComponent<ZuperAnimationEventController>();
        UiButton("ArrowLeft", panel.transform, swipe.MoveToRight);
        UiButton("ArrowRight", panel.transform, swipe.MoveToLeft);
        GameObject helper = Obj("ZZHelper", panel.transform);
        Skeleton(helper, "Zuper", "Idle", true);
        ui.zzHelperZoony = helper.AddComponent<ZZHelperZoonyAnimation>();
        ui.zzHelperZoony.redZuper = Helper("Color_B");
        ui.zzHelperZoony.blueZuper = Helper("Color_D");
        ui.zzHelperZoony.greenZuper = Helper("Color_A");
        ui.zzHelperZoony.whiteZuper = Helper("Color_E");
        // Helper returns a new object each call, so changing the white Zuper's show animation
        // leaves the other colours on "ZZShow".
        ui.zzHelperZoony.whiteZuper.zzShowAnimation = "ZZShowMulti";
        ui.zzHelperZoony.brownZuper = Helper("Color_F");
        ui.zzHelperZoony.purpleZuper = Helper("Color_C");

        // Map decorations and demos.
        SpineObjectAnimation tree = Add<SpineObjectAnimation>("Tree");
        Skeleton(tree.gameObject, "Object", "idle_1", true);
        SetIdles(tree, new List<ObjectIdleBase> { Idles(("idle_1", false), ("idle_2", true)), Idles(("idle_3", false)) },
            new List<ObjectIdleBase> { Idles(("special_1", false), ("special_2", false)) });
        SpineObjectAnimationTest bush = Add<SpineObjectAnimationTest>("Bush");
        Skeleton(bush.gameObject, "Object", "idle_1", true);
        SetIdles(bush, new List<ObjectIdleBase> { Idles(("idle_1", false), ("idle_2", false), ("idle_3", false)) },
            new List<ObjectIdleBase> { Idles(("special_1", false)) });
        GameObject showcase = Obj("ZuperShowcase", null);
        Skeleton(showcase, "Zuper", null, false, "Color_A");
        SpineAnimationStack stack = showcase.AddComponent<SpineAnimationStack>();
        stack.StartupName = "Startup";
        stack.ZZShowName = "ZZShow";
        stack.EndName = "End";
        stack.test = "MultiColor";
        stack.runWalkDuration = 3;
        GameObject colors = Obj("ColorSwitcher", null);
        Skeleton(colors, "Zuper", "Idle", true);
        colors.AddComponent<SwitchColors>();
        Obj("Sparkle", Add<AutodestructWhenNoChildren>("Effects").transform);
        GameObject debug = Obj("Debug", null, true, typeof(FPSDisplay));
        debug.AddComponent<TestResolution>();

        // Last: its Awake wakes the map controllers made above.
        Add<XLController>("XLController");
    }

    static HelperAnimation Helper(string skin)
    {
        // Every colour shares the same startup, show, end and event animation names and differs
        // only in skin.
        return new HelperAnimation { skinName = skin, startupAnimation = "Startup", zzShowAnimation = "ZZShow", endAnimation = "End", eventAnimation = "MultiColor" };
    }

    static ObjectIdleBase Idles(params (string name, bool loop)[] animations)
    {
        ObjectIdleBase idles = new ObjectIdleBase { objectIdleAnim = new List<ObjectIdleAnimation>() };
        foreach ((string name, bool loop) in animations)
            idles.objectIdleAnim.Add(new ObjectIdleAnimation { idleAnimation = name, loop = loop, minimumDelay = 1, maximumDelay = 2 });
        return idles;
    }

    /// <summary>
    /// SpineObjectAnimation and its test twin have the same inspector fields.
    /// </summary>
    static void SetIdles(MonoBehaviour target, List<ObjectIdleBase> idleBase, List<ObjectIdleBase> specialIdle)
    {
        // Set goes through reflection, so the same calls serve both types without a shared base
        // type, and reach non-public serialized fields.
        Set(target, "minTime", 2f);
        Set(target, "maxTime", 4f);
        Set(target, "idleBase", idleBase);
        Set(target, "specialIdle", specialIdle);
    }

    static void BuildSoundManager()
    {
        GameObject go = Obj("SoundManager", null);
        SoundManager sound = go.AddComponent<SoundManager>();
        sound.musicSource = Audio("Music", go.transform);
        sound.musicSource.loop = true;
        sound.soundEffectSource = Audio("SoundEffects", go.transform);
        sound.uiOpenAudio = Audio("UIOpen", go.transform);
        sound.uiCloseAudio = Audio("UIClose", go.transform);
        sound.vaseAudio = Audio("Vase", go.transform);
        sound.jarAudio = Audio("Jar", go.transform);
        sound.timeToSwichMusic = 0.05f;
        // Must run before the two lines below: mapMusic and greenMapMixer are filled only here,
        // and the music source would otherwise get nulls.
        Placeholders(sound);
        // The music source holds the map music and plays on awake, as the editor's source does.
        sound.musicSource.clip = sound.mapMusic;
        sound.musicSource.outputAudioMixerGroup = sound.greenMapMixer;
        sound.musicSource.Play();
    }

    #endregion

    #region Game board

    public static void BuildGameBoard()
    {
        // The board scene makes its own CotcGameObject, FBAManager and XLCheckData rather than
        // reusing the map scene's.
        Add<CotcGameObject>("CotcGameObject");
        Add<FBAManager>("FBAManager");
        Add<XLCheckData>("XLCheckData");
        GameObject camera = MainCamera("Main Camera", new Vector3(3, 3, -10), 7);

        LevelController level = Add<LevelController>("LevelController");
        level.zoonyPrefab = ZoonyPrefab();
        Add<QuestsManager>("QuestsManager");
        Add<LevelLauncher>("LevelLauncher");
        Add<TutorialManager>("TutorialManager");
        Add<DifficultyManager>("DifficultyManager");
        Add<AdsManager>("AdsManager").gemsReward = 10;
        Add<ZuperManager>("ZuperManager");
        Add<SpecialZoonies>("SpecialZoonies");

        // The Zupers under the board; their buttons pick the Zuper for the drag.
        string[] zupers = { "ZZ_Red", "ZZ_Blue", "ZZ_Green", "ZZ_White" };
        // Parallel to zupers by index: Zuper i gets skin i and sits at x = 2i, y = -2, so ZZ_White
        // is at (6, -2).
        string[] skins = { "Color_B", "Color_D", "Color_A", "Color_E" };
        for (int i = 0; i < zupers.Length; i++)
        {
            GameObject zuper = Obj(zupers[i], null, true, typeof(Image));
            zuper.transform.position = new Vector3(i * 2, -2, 0);
            Skeleton(zuper, "Zuper", "SlideIn", false, skins[i]);
            ZuperAudioSourceManager audio = zuper.AddComponent<ZuperAudioSourceManager>();
            audio.zuperAudio = zuper.AddComponent<AudioSource>();
            audio.zuperZoonyAudio = zuper.AddComponent<AudioSource>();
            audio.zuperZoonyAudio.clip = Clip("zuperZoonyStaffRaise");
            ZuperAnimation animation = zuper.AddComponent<ZuperAnimation>();
            animation.audioSource = audio.zuperAudio;
            animation.slideIn = "SlideIn";
            animation.slideOut = "SlideOut";
            // zuper is declared inside the loop body, so each button passes its own Zuper to
            // ClickOnZuper.
            zuper.AddComponent<Button>().onClick.AddListener(() => level.ClickOnZuper(zuper));
        }

        BuildBoardUI(level, camera);
    }

    /// <summary>
    /// The inactive zoony prefab that LevelController clones for every creature of the level.
    /// </summary>
    static GameObject ZoonyPrefab()
    {
        // Built inactive and never parented; LevelController receives it as zoonyPrefab.
        GameObject zoony = Obj("Zoony", null, false);
        Skeleton(zoony, "Zoony", "idle_1", true);
        ZoonyAudioSourceManager audio = zoony.AddComponent<ZoonyAudioSourceManager>();
        audio.spawnAudioSource = Audio(zoony, "zoonySpawnSound");
        audio.cheeringAudioSource = Audio(zoony, "cheeringSound");
        // The third source has no clip and is the one movement uses below, so footsteps and the
        // other zoony sounds share it.
        audio.zoonyAudioSource = Audio(zoony, null);

        ZoonyAnimation animation = zoony.AddComponent<ZoonyAnimation>();
        animation.minTime = 3;
        animation.maxTime = 6;
        animation.idleBase = new List<IdleBase>
        {
            new IdleBase { zoonyIdleAnim = new List<ZoonyIdleAnimation> { ZoonyIdle("idle_1", false), ZoonyIdle("idle_2", true), ZoonyIdle("idle_3", false) } },
            new IdleBase { zoonyIdleAnim = new List<ZoonyIdleAnimation> { ZoonyIdle("idle_1", false) } },
        };
        animation.specialIdle = new List<IdleBase> { new IdleBase { zoonyIdleAnim = new List<ZoonyIdleAnimation> { ZoonyIdle("special_1", false), ZoonyIdle("special_2", false) } } };
        animation.slimeAnim = new List<ZoonyIdleAnimation> { ZoonyIdle("slime_1", true), ZoonyIdle("slime_2", false) };

        ZoonyTrackAnimation track = zoony.AddComponent<ZoonyTrackAnimation>();
        track.minTime = 1;
        track.maxTime = 3;
        track.trackAnimation = new List<TrackAnimation> { new TrackAnimation { blinkAnimation = "blink" } };

        ZoonyMovementAnimation movement = zoony.AddComponent<ZoonyMovementAnimation>();
        // Shares the audio manager's zoony source rather than adding a fourth AudioSource.
        movement.audioSource = audio.zoonyAudioSource;
        movement.InitAnimation = "idle_1";
        movement.animWalkDown = "walk_down";
        movement.animWalkUp = "walk_up";
        movement.animWalkRight = "walk_right";
        movement.foot1 = "Foot1";
        movement.foot2 = "Foot2";
        return zoony;
    }

    static ZoonyIdleAnimation ZoonyIdle(string name, bool loop)
    {
        return new ZoonyIdleAnimation { idleAnimation = name, loop = loop, minimumDelay = 1, maximumDelay = 2 };
    }

    /// <summary>
    /// The board's canvas: UI_Manager_script with its menus, pop-ups, shop, summaries and the
    /// child hierarchies its GetChild walks read.
    /// </summary>
    static void BuildBoardUI(LevelController level, GameObject camera)
    {
        // Its own canvas, separate from the map scene's, since each scene builds its objects from
        // scratch.
        Transform canvas = Obj("Canvas", null, true, typeof(Canvas)).transform;
        UI_Manager_script ui = Add<UI_Manager_script>("UI_Manager", canvas);
        ui.cameraObj = camera;
        ui.greenSprite = NamedSprite("green");
        ui.redSprite = NamedSprite("red");
        ui.purpleSprite = NamedSprite("purple");
        ui.blueSprite = NamedSprite("blue");
        ui.whiteSprite = NamedSprite("white");
        ui.brownSprite = NamedSprite("brown");

        GameObject blackPanel = Ui("BlackPanel", canvas, false);
        blackPanel.AddComponent<Animator>();
        blackPanel.AddComponent<PanelBGFade>();
        GameObject blackPanelPopUp = Ui("BlackPanelPopUp", canvas, false);
        blackPanelPopUp.AddComponent<Animator>();
        blackPanelPopUp.AddComponent<PanelBGFade>();
        // Both panels go through Set because UI_Manager_script's field for them may be non-public.
        Set(ui, "blackPanel", blackPanel);
        Set(ui, "blackPanelForPopupBuying", blackPanelPopUp);

        // Pause button and pause menu.
        ui.pauseButton = UiButton("PauseButton", canvas, () => ui.EnableBoolAnimator(ui.pauseMenu.GetComponent<Animator>())).gameObject;
        ui.pauseButton.AddComponent<Animator>();
        ui.pauseMenu = Menu("PauseMenu", canvas);
        ui.pauseMenu.AddComponent<Animator>();
        ui.pauseMenu.AddComponent<EnableCoolGaussianBlur>();
        Set(ui, "pausePanel", Ui("PausePanel", ui.pauseMenu.transform));
        UiButton("ResumeButton", ui.pauseMenu.transform, () => ui.DisableBoolAnimator(ui.pauseMenu.GetComponent<Animator>()));
        UiButton("RetryButton", ui.pauseMenu.transform, ui.Retry);
        UiButton("BackToMapButton", ui.pauseMenu.transform, ui.BackToMap);
        UiButton("ExitButton", ui.pauseMenu.transform, ui.ExitGame);
        // The pause menu gets its own music and sound buttons, each with an inactive icon child,
        // stored through Set.
        Set(ui, "musicIcon", Ui("MusicIcon", UiButton("MusicButton", ui.pauseMenu.transform, ui.MusicButton).transform, false));
        Set(ui, "soundIcon", Ui("SoundIcon", UiButton("SoundButton", ui.pauseMenu.transform, ui.SoundButton).transform, false));

        // Confirm dialog: its first child is the animated box.
        ui.confirmPopUp = Menu("ConfirmPopUp", canvas);
        // The box must stay the pop-up's first child; the message text and both answer buttons sit
        // inside it.
        GameObject box = Ui("ConfirmBox", ui.confirmPopUp.transform);
        box.AddComponent<Animator>();
        ui.popUpMessage = Ui("Message", box.transform).AddComponent<TextMeshProUGUI>();
        UiButton("YesButton", box.transform, ui.Confirm);
        UiButton("NoButton", box.transform, ui.UnConfirm);

        // Quest panel, its shop, and the shop panel with its three tabs.
        ui.questPanel = Ui("QuestPanel", canvas);
        UiButton("ShopButton", ui.questPanel.transform, ui.OpenShop);
        ui.shopPanel = Ui("ShopPanel", canvas, false);
        UiButton("CloseButton", ui.shopPanel.transform, ui.CloseShop);
        GameObject panelShop = Menu("PanelShop", canvas);
        Set(ui, "panelShop", panelShop);
        ui.gemsItemPanel = Ui("GemsItems", panelShop.transform, false);
        ui.manaItemsPanel = Ui("ManaItems", panelShop.transform, false);
        ui.heartItemsPanel = Ui("HeartItems", panelShop.transform, false);
        foreach (string tab in new[] { "gems", "mana", "heart" })
            UiButton("Tab_" + tab, panelShop.transform, () => ui.OpenMenuFromShop(tab));
        UiButton("CloseShopButton", panelShop.transform, () => ui.OpenShop(false));
        UiButton("OpenShopButton", canvas, () => ui.OpenShop(true));

        // Extra moves and get-more-gems pop-ups, the rewarded animation.
        ui.panelXtraMoves = Menu("PanelXtraMoves", canvas);
        UiButton("BuyButton", ui.panelXtraMoves.transform, () => ui.BuyXtraMoves(true));
        UiButton("DeclineButton", ui.panelXtraMoves.transform, () => ui.BuyXtraMoves(false));
        ui.panelGetMoreGems = Menu("PanelGetMoreGems", canvas);
        UiButton("WatchButton", ui.panelGetMoreGems.transform, () => ui.WatchAdsFromPanelGetMoreGems(true));
        UiButton("NoThanksButton", ui.panelGetMoreGems.transform, () => ui.WatchAdsFromPanelGetMoreGems(false));
        ui.popUpRewardedAnimation = Ui("PopUpRewarded", canvas, false).AddComponent<Animator>();

        // Post-level summary.
        GameObject post = Ui("PostLevelPanel", canvas, false);
        ui.levelNumberPLText = Ui("LevelNumber", post.transform).AddComponent<TextMeshProUGUI>();
        ui.manaGainObjectPL = Summary("ManaGain", post.transform);
        // Summary builds every entry hidden; only the mana gain entry is turned back on for the
        // post-level panel.
        ui.manaGainObjectPL.SetActive(true);
        ui.zoonyObjPL = Summary("Zoonies", post.transform);
        ui.manaObjPL = Summary("Mana", post.transform);
        ui.clearObjPL = Summary("ClearBoard", post.transform);
        ui.colorsObjPL = Summary("Colors", post.transform);
        ui.ordersObjPL = Summary("Orders", post.transform);
        ui.crystalObjPL = Summary("Crystals", post.transform);
        ui.specialRulePL = Rules("SpecialRules", post.transform);

        // Retry summary, shown when the level is lost.
        GameObject retry = Menu("RetryLevelPanel", canvas);
        // LevelController and the UI manager both hold the retry panel: the level code through
        // retryLevelPanel, and the UI through the menus array below.
        level.retryLevelPanel = retry;
        ui.levelNumberRLText = Ui("LevelNumber", retry.transform).AddComponent<TextMeshProUGUI>();
        ui.boardFilled = Ui("BoardFilled", retry.transform, false);
        ui.zoonyObjRL = Summary("Zoonies", retry.transform);
        ui.manaObjRL = Summary("Mana", retry.transform);
        ui.clearObjRL = Summary("ClearBoard", retry.transform);
        ui.colorsObjRL = Summary("Colors", retry.transform);
        ui.ordersObjRL = Summary("Orders", retry.transform);
        ui.crystalObjRL = Summary("Crystals", retry.transform);
        ui.specialRuleRL = Rules("SpecialRules", retry.transform);
        UiButton("RetryFailButton", retry.transform, ui.RetryFail);
        UiButton("BackToMapFailedButton", retry.transform, ui.BackToMapFiledLevel);
        UiButton("BackToMapGameOverButton", retry.transform, ui.BackToMapGameOver);

        // Lists the panels the UI manager treats as menus, visible ones and pop-ups alike.
        ui.menus = new[] { ui.pauseMenu, ui.shopPanel, panelShop, ui.panelXtraMoves, ui.panelGetMoreGems, post, retry };

        // Exit pop-up over the pause button, and the tutorial's hook buttons.
        GameObject popUp = Obj("PopUpCanvas", canvas, true, typeof(Canvas));
        PopUpScript popUpScript = popUp.AddComponent<PopUpScript>();
        popUpScript.canvasPopup = popUp.GetComponent<Canvas>();
        popUpScript.pauseButton = ui.pauseButton.GetComponent<Button>();
        // The close button wires to the pop-up script's own ClosePress, and its Button is stored
        // on that script.
        popUpScript.closePopupButton = UiButton("ClosePopUpButton", popUp.transform, popUpScript.ClosePress);
        UiButton("ExitPopUpButton", canvas, popUpScript.ExitPress);
        HookButtonTutorial hook = Add<HookButtonTutorial>("HookTutorial", canvas);
        // Both hook buttons have no listener and start hidden.
        hook.bigHoohButton = UiButton("BigHookButton", hook.transform, null, false).gameObject;
        hook.smallHookButton = UiButton("SmallHookButton", hook.transform, null, false).gameObject;
    }

    /// <summary>
    /// A quest entry of a level summary, hidden: four children (texts and marks, child 0 shown),
    /// child 0 holding ten hidden slots (colours, orders and their marks).
    /// </summary>
    static GameObject Summary(string name, Transform parent)
    {
        GameObject entry = Ui(name, parent, false);
        for (int i = 0; i < 4; i++)
        {
            GameObject child = Text(i.ToString(), entry.transform, i == 0);
            // The i == 0 test in the condition means only child "0" gets the ten slots; for
            // example, the Zoonies entry has children "0" to "3", and only "0" is active and holds
            // "0" to "9".
            for (int j = 0; i == 0 && j < 10; j++)
                Text(j.ToString(), child.transform, false);
        }
        return entry;
    }

    /// <summary>
    /// The special rules of a summary: Zuper ban, move limit, Zuper limit, each hidden, with an
    /// icon, a text and two hidden marks.
    /// </summary>
    static GameObject Rules(string name, Transform parent)
    {
        GameObject rules = Ui(name, parent);
        for (int i = 0; i < 3; i++)
        {
            GameObject rule = Ui(i.ToString(), rules.transform, false);
            // j < 2 leaves the icon and text active and the two marks hidden, inside a rule that
            // itself starts hidden.
            for (int j = 0; j < 4; j++)
                Text(j.ToString(), rule.transform, j < 2);
        }
        return rules;
    }

    #endregion

    #region Helpers

    static GameObject Obj(string name, Transform parent, bool active = true, params Type[] components)
    {
        // The requested components are added on creation, in the order given, before the object is
        // parented or its active state is set.
        GameObject go = new GameObject(name, components);
        // Passing false keeps the local position, rotation and scale as they are, rather than
        // preserving world values under the new parent.
        if (parent != null)
            go.transform.SetParent(parent, false);
        // Active state is set last, after parenting, so a hidden object is hidden under its final
        // parent.
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        // Always active and at the root unless a parent is given.
        return Obj(name, parent).AddComponent<T>();
    }

    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        return Obj(name, parent, active, typeof(Image));
    }

    static GameObject Text(string name, Transform parent, bool active)
    {
        return Obj(name, parent, active, typeof(Image), typeof(TextMeshProUGUI));
    }

    /// <summary>
    /// A pop-up menu, hidden; while shown, StopPlay flags LevelController's isMenuPopUp, so neither
    /// the pause menu nor a zoony move starts under it.
    /// </summary>
    static GameObject Menu(string name, Transform parent)
    {
        GameObject menu = Ui(name, parent, false);
        menu.AddComponent<StopPlay>();
        return menu;
    }

    static Button UiButton(string name, Transform parent, UnityAction onClick, bool active = true)
    {
        // Every button carries an Image, through Ui, as the graphic under the Button.
        Button button = Ui(name, parent, active).AddComponent<Button>();
        // A null action leaves the button with no listener, as the tutorial's hook buttons are
        // built.
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    static GameObject MainCamera(string name, Vector3 position, float size)
    {
        GameObject go = Obj(name, null, true, typeof(Camera));
        // Tagged MainCamera so lookups by that tag find it, in both scenes.
        go.tag = "MainCamera";
        go.transform.position = position;
        go.GetComponent<Camera>().orthographic = true;
        go.GetComponent<Camera>().orthographicSize = size;
        // The blur gets a named placeholder material and starts disabled.
        go.AddComponent<CoolGaussianBlur>().ScreenMat = new Material { name = "BlurMaterial" };
        go.GetComponent<CoolGaussianBlur>().enabled = false;
        return go;
    }

    static AudioSource Audio(string name, Transform parent)
    {
        // Creates a child object named after the source, unlike the overload below, which adds the
        // source to the given object.
        return Obj(name, parent).AddComponent<AudioSource>();
    }

    static AudioSource Audio(GameObject go, string clip)
    {
        // Adds to go itself, so several sources can live on one object, as on the zoony prefab.
        AudioSource source = go.AddComponent<AudioSource>();
        if (clip != null)
            source.clip = Clip(clip);
        return source;
    }

    static AudioClip Clip(string name)
    {
        // Named placeholders with no sample data; the name is all that Show or Format print.
        return new AudioClip { name = name };
    }

    static Sprite NamedSprite(string name)
    {
        return new Sprite { name = name };
    }

    /// <summary>
    /// Every unset AudioClip and AudioMixerGroup field gets a placeholder named as the field.
    /// </summary>
    static void Placeholders(object target)
    {
        // Only public instance fields are visited, and only null ones are filled, so sources and
        // clips assigned before the call are kept.
        foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // A field named mapMusic, for example, gets a clip named "mapMusic".
            if (f.FieldType == typeof(AudioClip) && f.GetValue(target) == null)
                f.SetValue(target, Clip(f.Name));
            else if (f.FieldType == typeof(AudioMixerGroup) && f.GetValue(target) == null)
                f.SetValue(target, new AudioMixerGroup { name = f.Name });
        }
    }

    /// <summary>
    /// Sets an inspector field, [SerializeField] private ones too, as the editor does.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        // GetField returns null for a name the type does not declare or inherit, and the call then
        // throws, so a misspelled field stops the scene build.
        target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    /// <summary>
    /// A SkeletonAnimation on go using the skeleton file Skeletons/file.json, playing animation
    /// (none when null) in the given skin.
    /// </summary>
    static SkeletonAnimation Skeleton(GameObject go, string file, string animation, bool loop, string skin = null)
    {
        // The first call for a file reads Skeletons/file.json; a missing file makes
        // File.ReadAllText throw, and nothing is cached for that name.
        if (!skeletons.TryGetValue(file, out SkeletonDataAsset asset))
        {
            asset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            asset.name = file;
            asset.skeletonJSON = new TextAsset(File.ReadAllText(Path.Combine(skeletonsPath, file + ".json"))) { name = file };
            skeletons[file] = asset;
        }
        SkeletonAnimation skeleton = go.AddComponent<SkeletonAnimation>();
        skeleton.skeletonDataAsset = asset;
        // A null skin leaves the initial skin unset.
        skeleton.initialSkinName = skin;
        skeleton.loop = loop;
        // The animation name is set after the data asset, skin and loop flag, so it is applied
        // with them in place.
        skeleton.AnimationName = animation;
        return skeleton;
    }

    #endregion
}
