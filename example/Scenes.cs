// The host's part: the scenes and prefabs that Unity would load from its asset files.
// Only the objects and fields the game's scripts read; buttons wired as their names say.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds every scene in code and hands the builders to Engine. Each builder runs inside Engine's
/// scene load, where new objects are held back and get Awake and OnEnable only after the builder
/// returns, in the order they were made.
/// </summary>
public static class Scenes
{
    // Spots in a level (y: the player's centre on the ground).
    public static readonly Vector3 PlayerStart = new Vector3(0, 0.5f, 0);
    /// <summary>
    /// The exit gate's trigger is centred here. From PlayerStart at (0, 0.5, 0), the straight line
    /// to it passes InstructionPosition (3, 0.5, 3), where level 0 puts its instruction trigger.
    /// </summary>
    public static readonly Vector3 ExitPosition = new Vector3(6, 0.5f, 6);
    public static readonly Vector3 InstructionPosition = new Vector3(3, 0.5f, 3);
    public static readonly Vector3 CoinPosition = new Vector3(-6, 0.5f, 6);
    public static readonly Vector3 KillZonePosition = new Vector3(6, 0.5f, -6);
    /// <summary>
    /// Outside the ground that BuildLevel makes, which spans -25 to 25 on x and z, so nothing
    /// stands under this spot.
    /// </summary>
    public static readonly Vector3 OffGroundPosition = new Vector3(100, 0.5f, 100);

    // Level mechanics, away from the path to the exit.
    public static readonly Vector3 FallingRocksPosition = new Vector3(-12, 0.5f, -12);
    /// <summary>
    /// Every mechanic sits on the row z = -12 or on a column x = ±12, clear of the diagonal from
    /// the start to the exit. BuildMechanics uses each spot once.
    /// </summary>
    public static readonly Vector3 SpinningPathPosition = new Vector3(-6, 0.5f, -12);
    public static readonly Vector3 AddForcePosition = new Vector3(0, 0.5f, -12);
    public static readonly Vector3 AddRelativeForcePosition = new Vector3(6, 0.5f, -12);
    public static readonly Vector3 ControlsFlipPosition = new Vector3(12, 0.5f, -12);
    public static readonly Vector3 RotateAroundPosition = new Vector3(-12, 0.5f, 12);
    public static readonly Vector3 ActivateZonePosition = new Vector3(-12, 0.5f, 0);
    public static readonly Vector3 AnimationZonePosition = new Vector3(12, 0.5f, 0);

    /// <summary>
    /// Indexed by (n - 1) / 8 for levels 1 to 32: levels 1-8 give Spring, 9-16 Summer, 17-24 Autumn
    /// and 25-32 Winter. The same formula names the level scenes in Register and tags the lock
    /// overlays in BuildMainMenu.
    /// </summary>
    static readonly string[] Seasons = { "Spring", "Summer", "Autumn", "Winter" };

    // Prefabs, made the first time a scene needs them.
    static GameObject gameManagerPrefab, audioManagerPrefab, adsManagerPrefab, storePrefab, quitPrefab,
        ratingPrefab, endGamePrefab, videoRewardPrefab, unlockPrefab, refillWarningPrefab, feedbackPrefab,
        loadingPrefab, minusHeartPrefab, deathParticlePrefab, exitParticlePrefab;

    /// <summary>
    /// The order of the AddScene calls fixes the build indexes Engine uses: 0 is the logo, 1 the
    /// main menu and 2 level 0, then level n sits at n + 2 (level 1 at 3, level 32 at 34).
    /// Engine.Start loads index 0.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene("Scene_Logo", BuildLogo);
        Engine.AddScene("Scene_MainMenu", BuildMainMenu);
        Engine.AddScene("Scene_Level0_Winter", () => BuildLevel(true));
        // Example: n = 9 gives (9 - 1) / 8 = 1, so the scene is Scene_Level9_Summer. The lambda
        // does not use n, so every numbered level runs the same builder.
        for (int n = 1; n <= 32; n++)
            Engine.AddScene("Scene_Level" + n + "_" + Seasons[(n - 1) / 8], () => BuildLevel(false));
    }

    /// <summary>
    /// A plain object with only a Transform, put at its parent's origin.
    /// </summary>
    static GameObject Obj(string name, GameObject parent)
    {
        return Attach(new GameObject(name), parent);
    }

    /// <summary>
    /// Same, but the object's Transform is a RectTransform, as the UI objects here need.
    /// </summary>
    static GameObject Ui(string name, GameObject parent)
    {
        return Attach(new GameObject(name, typeof(RectTransform)), parent);
    }

    /// <summary>
    /// SetParent keeps the world position, so the local position is zeroed afterwards to put the
    /// child at its parent's origin. With no parent the object stays a root at the world origin.
    /// </summary>
    static GameObject Attach(GameObject go, GameObject parent)
    {
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
            go.transform.localPosition = Vector3.zero;
        }
        return go;
    }

    static Text Label(string name, GameObject parent, string text)
    {
        Text t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Btn(string name, GameObject parent, UnityAction action)
    {
        Button b = Ui(name, parent).AddComponent<Button>();
        // A null action leaves onClick empty, for buttons whose listener is added elsewhere.
        if (action != null)
            b.onClick.AddListener(action);
        return b;
    }

    // A button whose Image a script changes.
    static GameObject ImageBtn(string name, GameObject parent, UnityAction action)
    {
        Button b = Btn(name, parent, action);
        b.gameObject.AddComponent<Image>();
        return b.gameObject;
    }

    /// <summary>
    /// The position is set after Attach and is a world position, so the box lands on the given spot
    /// whatever its parent's position.
    /// </summary>
    static BoxCollider Box(string name, GameObject parent, Vector3 position, Vector3 size, bool trigger)
    {
        GameObject go = Obj(name, parent);
        go.transform.position = position;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static ParticleSystem Particle(string name, GameObject parent)
    {
        return Obj(name, parent).AddComponent<ParticleSystem>();
    }

    static AudioClip Clip(string name)
    {
        // The clip carries only a name.
        return new AudioClip { name = name };
    }

    /// <summary>
    /// MakePrefab marks the whole tree as an asset: its scripts get no messages, Find skips it and
    /// scene loads do not destroy it. Callers keep the result in a static cache.
    /// </summary>
    static GameObject Prefab(GameObject root)
    {
        Engine.MakePrefab(root);
        return root;
    }

    static GameObject GameManagerPrefab()
    {
        // The bool conversion of Object is false for null and for a destroyed object. Engine.Reset
        // marks even prefabs destroyed, so after a reset this builds a fresh prefab instead of
        // returning a dead one.
        if (gameManagerPrefab)
            return gameManagerPrefab;
        GameObject go = new GameObject("GameManager");
        GameManager gm = go.AddComponent<GameManager>();
        // One flag per level from 0 to 32, all false at first. This is the same count of 33 as the
        // level buttons in BuildMainMenu.
        gm.levelUnlocked = new bool[33];
        gm.quitCanvas = QuitPrefab();
        gm.ratingCanvas = RatingPrefab();
        gm.endGameCanvas = EndGamePrefab();
        // The popup builders return cached objects, so GameManager and the store hold the very
        // same video reward prefab, whichever of them is built first.
        gm.videoRewardPrefab = VideoRewardPrefab();
        gm.multipleCoinsAudioClip = Clip("coins");
        return gameManagerPrefab = Prefab(go);
    }

    static GameObject AudioManagerPrefab()
    {
        if (audioManagerPrefab)
            return audioManagerPrefab;
        GameObject go = new GameObject("AudioManager");
        AudioManager am = go.AddComponent<AudioManager>();
        am.mainMenuMusic = Music(go, "MenuMusic");
        am.springMusic = Music(go, "SpringMusic");
        am.summerMusic = Music(go, "SummerMusic");
        am.autumnMusic = Music(go, "AutumnMusic");
        am.winterMusic = Music(go, "WinterMusic");
        // The five music sources again, as one array in the order menu, spring, summer, autumn,
        // winter.
        am.music = new AudioSource[] { am.mainMenuMusic, am.springMusic, am.summerMusic, am.autumnMusic, am.winterMusic };
        am.sfxSource = Obj("Sfx", go).AddComponent<AudioSource>();
        am.sfxSource2 = Obj("Sfx2", go).AddComponent<AudioSource>();
        // Running goes through the music helper, so it too starts disabled with playOnAwake set.
        am.runningSfx = Music(go, "Running");
        am.buttonClickClip = Clip("click");
        return audioManagerPrefab = Prefab(go);
    }

    // A source that plays when enabled; off at first.
    static AudioSource Music(GameObject parent, string name)
    {
        AudioSource source = Obj(name, parent).AddComponent<AudioSource>();
        source.clip = Clip(name);
        source.playOnAwake = true;
        source.enabled = false;
        return source;
    }

    static GameObject AdsManagerPrefab()
    {
        if (adsManagerPrefab)
            return adsManagerPrefab;
        GameObject go = new GameObject("AdsManager");
        go.AddComponent<AdsManager>();
        return adsManagerPrefab = Prefab(go);
    }

    static GameObject StorePrefab()
    {
        if (storePrefab)
            return storePrefab;
        // A root UI object with no parent, so Prefab marks this tree on its own.
        GameObject go = Ui("Store", null);
        go.AddComponent<CanvasGroup>();
        UIStore s = go.AddComponent<UIStore>();
        s.activeTabSprite = new Sprite { name = "tab_active" };
        s.inactiveTabSprite = new Sprite { name = "tab_inactive" };
        s.pinkGetCoinsBtnSprite = new Sprite { name = "get_coins_pink" };
        s.videoRewardPrefab = VideoRewardPrefab();
        s.heartsRefillWarningPrefab = RefillWarningPrefab();

        s.curCoinsText = Label("CurCoins", go, "");
        s.curHeartsText = Label("CurHearts", go, "");
        // The tab handlers are delegates bound to this prefab's UIStore. When the prefab is
        // copied, Engine.Instantiate passes each onClick through a mapper that swaps objects
        // inside the prefab for their copies.
        s.coinsTab = ImageBtn("Tab_Coins", go, s.InitializeCoinsStore);
        s.heartsCapacityTab = ImageBtn("Tab_HeartsCapacity", go, s.InitializeHeartsCapacityStore);
        s.refillHeartsTab = ImageBtn("Tab_RefillHearts", go, s.InitializeRefillHeartsStore);

        // Coin packs are bought through the billing service
        s.coinsStore = Ui("CoinsStore", go);
        // The lambda reads IAPManager.instance when clicked, not now. Only the main menu scene
        // creates an IAPManager object.
        Item(s.coinsStore, "Pack1", out s.coinsPurchaseText1, out s.coinsPriceText1, () => IAPManager.instance.BuyCoinsPurchase1());
        Item(s.coinsStore, "Pack2", out s.coinsPurchaseText2, out s.coinsPriceText2, () => IAPManager.instance.BuyCoinsPurchase2());
        Item(s.coinsStore, "Pack3", out s.coinsPurchaseText3, out s.coinsPriceText3, () => IAPManager.instance.BuyCoinsPurchase3());

        // The store wires these buy buttons itself
        s.heartsCapacityStore = Ui("HeartsCapacityStore", go);
        // Each out argument writes the row's Amount and Price labels straight into the UIStore
        // fields. The returned Button is kept while its onClick stays empty.
        s.buyHeartsCapacityButton1 = Item(s.heartsCapacityStore, "Capacity1", out s.heartsCapacityText1, out s.heartsCapacityPriceText1, null);
        s.buyHeartsCapacityButton2 = Item(s.heartsCapacityStore, "Capacity2", out s.heartsCapacityText2, out s.heartsCapacityPriceText2, null);
        s.buyHeartsCapacityButton3 = Item(s.heartsCapacityStore, "Capacity3", out s.heartsCapacityText3, out s.heartsCapacityPriceText3, null);

        s.refillHeartsStore = Ui("RefillHeartsStore", go);
        s.refillHeartsHeader = Label("Header", s.refillHeartsStore, "REFILL HEARTS");
        s.buyRefillHeartsButton1 = Item(s.refillHeartsStore, "Refill1", out s.refillHeartsText1, out s.refillHeartsPriceText1, null);
        s.buyRefillHeartsButton2 = Item(s.refillHeartsStore, "Refill2", out s.refillHeartsText2, out s.refillHeartsPriceText2, null);
        s.buyRefillHeartsButton3 = Item(s.refillHeartsStore, "Refill3", out s.refillHeartsText3, out s.refillHeartsPriceText3, null);

        GameObject getCoins = ImageBtn("Button_GetMoreCoins", go, null);
        // The Button is on the object ImageBtn returns, so GetComponent finds it there. Its
        // onClick stays empty here.
        s.getMoreCoinsButton = getCoins.GetComponent<Button>();
        s.getMoreCoinsTimerText = Label("Timer", getCoins, "");
        Btn("Button_CloseStore", go, s.ClosePopup);
        return storePrefab = Prefab(go);
    }

    // One store row: amount, price and its buy button.
    static Button Item(GameObject panel, string name, out Text amount, out Text price, UnityAction buy)
    {
        // The row name is reused in the button's name, e.g. Pack2 gives Button_BuyPack2.
        GameObject row = Ui(name, panel);
        amount = Label("Amount", row, "");
        price = Label("Price", row, "");
        return Btn("Button_Buy" + name, row, buy);
    }

    static GameObject QuitPrefab()
    {
        if (quitPrefab)
            return quitPrefab;
        GameObject go = Ui("QuitCanvas", null);
        UIQuit q = go.AddComponent<UIQuit>();
        Btn("Button_Yes", go, q.QuitGame);
        Btn("Button_No", go, q.CloseQuitCanvas);
        return quitPrefab = Prefab(go);
    }

    static GameObject RatingPrefab()
    {
        if (ratingPrefab)
            return ratingPrefab;
        GameObject go = Ui("RatingCanvas", null);
        UIRating r = go.AddComponent<UIRating>();
        Btn("Button_Rate", go, r.RateGame);
        Btn("Button_CloseRating", go, r.DestroyObject);
        return ratingPrefab = Prefab(go);
    }

    static GameObject EndGamePrefab()
    {
        if (endGamePrefab)
            return endGamePrefab;
        GameObject go = Ui("EndGameCanvas", null);
        // Uses the same UIRating script and Rate button as the rating popup, on a canvas with its
        // own close button and three effect scripts.
        UIRating r = go.AddComponent<UIRating>();
        go.AddComponent<Canvas>();
        Btn("Button_Rate", go, r.RateGame);
        Btn("Button_CloseEndGame", go, r.DestroyObject);
        // Six wave and six water particle objects plus three wind rects, all inactive when the
        // tree is marked as a prefab.
        go.AddComponent<EffectsWaves>().waveArray = Elements(go, "Wave", 6, false);
        go.AddComponent<EffectsStylizedWaterFX>().effectArray = Elements(go, "Water", 6, false);
        go.AddComponent<EffectsWind>().windArray = Elements(go, "Wind", 3, true);
        return endGamePrefab = Prefab(go);
    }

    // Inactive effect elements: particles that turn themselves off when played out (the
    // spawners pick again until one is off), or rects for the wind.
    static GameObject[] Elements(GameObject parent, string name, int count, bool rect)
    {
        GameObject[] elements = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            if (rect)
            {
                elements[i] = Ui(name + i, parent);
                // Wind elements are 200 by 100 UI rects with no particle system.
                elements[i].GetComponent<RectTransform>().sizeDelta = new Vector2(200, 100);
            }
            else
            {
                ParticleSystem particles = Particle(name + i, parent);
                ParticleSystem.MainModule main = particles.main;
                // Each element runs for half a second. With stopAction set to Disable, the
                // element's object turns itself off when it has played out.
                main.duration = 0.5f;
                main.stopAction = ParticleSystemStopAction.Disable;
                elements[i] = particles.gameObject;
            }
            // Every element starts inactive whichever branch made it.
            elements[i].SetActive(false);
        }
        return elements;
    }

    static GameObject VideoRewardPrefab()
    {
        if (videoRewardPrefab)
            return videoRewardPrefab;
        GameObject go = Ui("VideoRewardCanvas", null);
        UIVideoReward v = go.AddComponent<UIVideoReward>();
        v.coinsAddedText = Label("CoinsAdded", go, "");
        Btn("Button_CloseVideoReward", go, v.ClosePopup);
        return videoRewardPrefab = Prefab(go);
    }

    static GameObject UnlockPrefab()
    {
        if (unlockPrefab)
            return unlockPrefab;
        GameObject go = Ui("UnlockLevelCanvas", null);
        UIUnlockLevel u = go.AddComponent<UIUnlockLevel>();
        u.coinText = Label("Coins", go, "");
        u.yesButton = Btn("Button_Unlock", go, u.UnlockLevel).gameObject;
        // Both answer buttons start hidden; neither shows until something activates it.
        u.yesButton.SetActive(false);
        u.notEnoughCoinsButton = Btn("Button_NotEnoughCoins", go, u.NotEnoughCoins).gameObject;
        u.notEnoughCoinsButton.SetActive(false);
        Btn("Button_CloseUnlock", go, u.ClosePopup);
        return unlockPrefab = Prefab(go);
    }

    static GameObject RefillWarningPrefab()
    {
        if (refillWarningPrefab)
            return refillWarningPrefab;
        GameObject go = Ui("HeartsRefillWarningCanvas", null);
        UIHeartsRefillWarning w = go.AddComponent<UIHeartsRefillWarning>();
        w.warningText = Label("Warning", go, "");
        // Its listener is added by the popup
        w.sureButton = Btn("Button_Sure", go, null).gameObject;
        w.noThanksButton = Btn("Button_NoThanks", go, w.ClosePopup).gameObject;
        // The caption is a child of the No Thanks button object, not of the canvas.
        Label("Text", w.noThanksButton, "NO THANKS");
        return refillWarningPrefab = Prefab(go);
    }

    static GameObject FeedbackPrefab()
    {
        if (feedbackPrefab)
            return feedbackPrefab;
        GameObject go = Ui("FeedbackCanvas", null);
        UIFeedback f = go.AddComponent<UIFeedback>();
        f.feedbackText = Label("Message", go, "");
        Btn("Button_CloseFeedback", go, f.ClosePopup);
        return feedbackPrefab = Prefab(go);
    }

    // Loading sign and minus heart: a Text alone.
    static GameObject LabelPrefab(ref GameObject cache, string name, string text)
    {
        if (!cache)
            cache = Prefab(Label(name, null, text).gameObject);
        return cache;
    }

    // Death and exit particles.
    static GameObject ParticlePrefab(ref GameObject cache, string name)
    {
        // Same caching as LabelPrefab. The death particle is shared by the kill zone and the
        // falling rock, since both pass deathParticlePrefab.
        if (!cache)
            cache = Prefab(Particle(name, null).gameObject);
        return cache;
    }

    static void BuildLogo()
    {
        GameObject black = Ui("BlackCanvas", null);
        // The canvas starts fully transparent (alpha 0) and is handed to the logo script.
        black.AddComponent<CanvasGroup>().alpha = 0;
        black.AddComponent<UIFadingCanvas>();
        Obj("Logo", null).AddComponent<GameLogoAuto>().blackCanvas = black;
    }

    // Made first: its GameLoader makes the managers that other Awakes use.
    static GameLoader MakeCamera()
    {
        // The prefabs are built before the camera. While a scene builds, MakePrefab takes them off
        // Engine's pending list, so the camera is the first pending object and its GameLoader gets
        // Awake before any other script in the scene.
        GameObject gm = GameManagerPrefab();
        GameObject am = AudioManagerPrefab();
        GameObject ads = AdsManagerPrefab();
        // The minus-heart prefab is a Text reading -1.
        GameObject minus = LabelPrefab(ref minusHeartPrefab, "MinusHeart", "-1");

        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        // Every scene uses entry 0 of DataLevels.OrthoSize.
        cam.AddComponent<Camera>().orthographicSize = DataLevels.OrthoSize[0];
        GameLoader loader = cam.AddComponent<GameLoader>();
        loader.gameManager = gm;
        loader.audioManager = am;
        loader.adsManager = ads;
        loader.minusHeartPrefab = minus;
        return loader;
    }

    static void BuildMainMenu()
    {
        // Each scene makes its own camera and GameLoader. The prefabs handed to it come from the
        // caches, so they are the same objects on every load.
        GameLoader loader = MakeCamera();

        GameObject menu = Ui("MainMenuCanvas", null);
        UIMainMenu ui = menu.AddComponent<UIMainMenu>();
        loader.uiMainMenu = ui;
        ui.storePrefab = StorePrefab();
        ui.unlockLevelPrefab = UnlockPrefab();
        ui.countdownTimer = Label("CountdownTimer", menu, "").gameObject;
        // One clip object shared by all four menu buttons.
        AudioClip click = Clip("click");
        MenuButton("Button_Play", menu, ui.OpenLevelSelection, click);
        MenuButton("Button_Options", menu, ui.OpenOptionsPanel, click);
        MenuButton("Button_Store", menu, ui.OpenStore, click);
        // A static method of UIMainMenu, so this listener is not bound to the ui instance.
        MenuButton("Button_Rate", menu, UIMainMenu.RateGameLink, click);

        // Options: stays active (AudioManager finds the sliders), hidden by its CanvasGroup
        GameObject options = Ui("OptionsCanvas", null);
        // Alpha 0 hides the canvas and blocksRaycasts false lets clicks pass through. The object
        // stays active, so its children and scripts are still awakened with the scene.
        CanvasGroup optionsGroup = options.AddComponent<CanvasGroup>();
        optionsGroup.alpha = 0;
        optionsGroup.blocksRaycasts = false;
        ui.optionsCanvas = options;
        ui.musicSlider = Ui("Slider_Music", options).AddComponent<Slider>();
        ui.soundSlider = Ui("Slider_Sound", options).AddComponent<Slider>();
        // These lambdas read IAPManager.instance at click time; the IAPManager object is created
        // at the end of this builder.
        ui.removeAdsButton = Btn("Button_RemoveAds", options, () => IAPManager.instance.BuyRemoveBannerAds()).gameObject;
        ui.restorePurchaseButton = Btn("Button_RestorePurchases", options, () => IAPManager.instance.RestorePurchases()).gameObject;
        Btn("Button_CloseOptions", options, ui.CloseOptionsPanel);

        // Level selection: inactive until opened
        GameObject select = Ui("LevelSelectionCanvas", null);
        select.AddComponent<CanvasGroup>();
        ui.levelSelectionCanvas = select;
        ui.levelSelectionCoinText = Label("CoinText", select, "");
        // Slot i is level i, from 0 to 32.
        Button[] buttons = new Button[33];
        for (int i = 0; i < buttons.Length; i++)
        {
            // A copy is made on each pass so every lambda keeps its own level. Capturing i instead
            // would give every button the loop's final value, 33.
            int level = i;
            // level + 2 is that level's build index from Register: button 0 gives 2 (level 0), and
            // button 5 gives 7 (Scene_Level5_Spring).
            buttons[i] = Btn("Level_Button_" + i, select, () => loader.LoadLevel(level + 2));
            // The only child: the lock overlay, tagged with the season that sets the price
            GameObject overlay = Ui("Lock", buttons[i].gameObject);
            // Button 0 (level 0) is tagged Spring. Button 9 gets Seasons[(9 - 1) / 8], which is
            // Summer.
            overlay.tag = i == 0 ? "Spring" : Seasons[(i - 1) / 8];
            // The listener passes this pass's overlay, captured per pass just like level.
            overlay.AddComponent<Button>().onClick.AddListener(() => ui.InstantiateUnlockLevel(overlay));
        }
        UILevelSelectSwatches swatches = select.AddComponent<UILevelSelectSwatches>();
        swatches.levelButtons = buttons;
        SocialAchievementLeaderboard social = select.AddComponent<SocialAchievementLeaderboard>();
        social.achievementBtn = Btn("Button_Achievements", select, null);
        social.leaderboardBtn = Btn("Button_Leaderboards", select, null);
        social.uiLevelSelectSwatches = swatches;
        // The panel is deactivated while the scene is still building, so Engine skips it and all
        // its children when it awakens pending objects. Its scripts get Awake and OnEnable only
        // when the panel is first set active.
        select.SetActive(false);

        // Created only in the main menu scene, and after the menu and panels that call it.
        IAPManager iap = Obj("IAPManager", null).AddComponent<IAPManager>();
        iap.feedbackPrefab = FeedbackPrefab();
        iap.loadingPrefab = LabelPrefab(ref loadingPrefab, "Loading", "Loading...");
        Obj("SocialLogin", null).AddComponent<SocialLogin>();
    }

    /// <summary>
    /// A button that also carries an AudioButton holding the shared click clip.
    /// </summary>
    static void MenuButton(string name, GameObject parent, UnityAction action, AudioClip click)
    {
        Button b = Btn(name, parent, action);
        b.gameObject.AddComponent<AudioButton>().sound = click;
    }

    // Level 0 (tutorial) and levels 1..32.
    static void BuildLevel(bool tutorial)
    {
        // As in the menu, the camera and its GameLoader come first.
        GameLoader loader = MakeCamera();
        GameObject cam = loader.gameObject;
        cam.transform.position = DataLevels.CamPos[0];
        // The camera looks 30 degrees down and is turned 45 degrees about y.
        cam.transform.rotation = Quaternion.Euler(30, 45, 0);
        cam.AddComponent<CameraController>();

        // Player standing on the ground; GroundCheck at its feet
        GameObject player = new GameObject("Player");
        player.tag = "Player";
        // The player's unit box spans y 0 to 1, so it rests on the ground's top at y = 0.
        player.transform.position = PlayerStart;
        Rigidbody body = player.AddComponent<Rigidbody>();
        body.drag = 5;
        body.constraints = RigidbodyConstraints.FreezeRotation;
        player.AddComponent<BoxCollider>().size = Vector3.one;
        Obj("Model", player).AddComponent<Animator>();
        // Half a unit below the centre puts the check at world y = 0, the ground's top.
        Obj("GroundCheck", player).transform.localPosition = new Vector3(0, -0.5f, 0);
        PlayerController pc = player.AddComponent<PlayerController>();
        pc.speed = 20;
        // 1 << 8 is 256, the mask bit for layer 8, which is the layer Ground is given below.
        pc.whatIsGround = 1 << 8;
        pc.groundRadius = 0.2f;
        pc.sound = Clip("lose");

        GameObject shadow = new GameObject("PlayerShadow");
        shadow.tag = "PlayerShadow";
        // 0.45 below the player's centre gives y = 0.05, just above the ground's top.
        shadow.transform.position = PlayerStart + new Vector3(0, -0.45f, 0);
        // The shadow gets a CameraController of its own, separate from the camera's.
        shadow.AddComponent<CameraController>();

        // Ground (layer 8), top at y = 0, and what stands on it
        GameObject level = Obj("Level", null);
        // A 50 by 50 box centred at y = -0.5 with height 1, so its top is at y = 0 and it spans
        // -25 to 25 on x and z. Only this box is put on layer 8.
        Box("Ground", level, new Vector3(0, -0.5f, 0), new Vector3(50, 1, 50), false).gameObject.layer = 8;

        // A 2 by 2 by 2 trigger at ExitPosition. The exit script is handed this same collider.
        BoxCollider gate = Box("ExitGate", level, ExitPosition, new Vector3(2, 2, 2), true);
        TriggerLevelExit exit = gate.gameObject.AddComponent<TriggerLevelExit>();
        exit.exitCollider = gate;
        exit.prefabExitParticle = ParticlePrefab(ref exitParticlePrefab, "ExitParticle");
        exit.sound = Clip("exit");
        EffectsLevelExitStartColor gateColour = gate.gameObject.AddComponent<EffectsLevelExitStartColor>();
        // Four child particle systems on the gate, all at its centre.
        gateColour.v1 = Particle("V1", gate.gameObject);
        gateColour.v2 = Particle("V2", gate.gameObject);
        gateColour.h1 = Particle("H1", gate.gameObject);
        gateColour.h2 = Particle("H2", gate.gameObject);

        GameObject coin = Obj("Coin", level);
        coin.transform.position = CoinPosition;
        // The trigger child is placed on the same world spot as its Coin parent, so its local
        // position stays zero.
        BoxCollider coinBox = Box("CoinTrigger", coin, CoinPosition, Vector3.one, true);
        TriggerCoinCollect collect = coinBox.gameObject.AddComponent<TriggerCoinCollect>();
        collect.coinValue = 5;
        collect.coinCollider = coinBox;
        // The Animator sits on the trigger object itself, not on the Coin parent.
        collect.anim = coinBox.gameObject.AddComponent<Animator>();
        collect.clip = Clip("coin");

        // The same 2 by 2 by 2 trigger size as the exit, at KillZonePosition.
        TriggerKillPlayer kill = Box("KillZone", level, KillZonePosition, new Vector3(2, 2, 2), true).gameObject.AddComponent<TriggerKillPlayer>();
        kill.prefabDeathParticle = ParticlePrefab(ref deathParticlePrefab, "DeathParticle");
        kill.sound = Clip("lose");

        Particle("Effects", null).gameObject.tag = "Effects";
        Obj("GameLevelTracker", null).AddComponent<GameLevelTracker>();

        // GUI: timer and coins
        GameObject gui = Ui("GUICanvas", null);
        // The GameTimer script sits on the timer label's own object.
        GameTimer timer = Label("Timer", gui, "").gameObject.AddComponent<GameTimer>();
        Text coins = Label("Coins", gui, "");

        // Level intro: number and name, fades out
        GameObject intro = Ui("LevelIntroCanvas", null);
        intro.AddComponent<CanvasGroup>();
        UIFadingCanvas introFade = intro.AddComponent<UIFadingCanvas>();
        Text levelNumber = Label("LevelNumber", intro, "");
        Text levelName = Label("LevelName", intro, "");
        GameObject miniHeart = Ui("MiniMinusHeart", intro);

        // A root Text, outside every canvas. It is handed to GameLevelStart or to GameStory,
        // depending on the level.
        GameObject prompt = Label("StartPrompt", null, "Touch to start").gameObject;

        GameObject pausePanel = Ui("PausePanel", null);
        // The lambda reads GameManager.instance at click time and then hides the panel it belongs
        // to.
        Btn("Button_Resume", pausePanel, () =>
        {
            GameManager.instance.ResumeGame();
            pausePanel.SetActive(false);
        });
        pausePanel.SetActive(false);

        // Controls: joystick, pause, recording, zoom
        GameObject controls = Ui("ControlsCanvas", null);
        Ui("Joystick", controls).AddComponent<UIJoystickController>();
        // Asks GameManager to pause, then shows the pause panel; the Resume button undoes both.
        GameObject pause = Btn("Button_Pause", controls, () =>
        {
            GameManager.instance.PauseGame();
            pausePanel.SetActive(true);
        }).gameObject;
        GameObject startRecording = Btn("Button_StartRecording", controls, null).gameObject;
        GameObject stopRecording = Btn("Button_StopRecording", controls, null).gameObject;
        // Only the start button shows at first.
        stopRecording.SetActive(false);
        CameraZoom zoom = Ui("Button_Zoom", controls).AddComponent<CameraZoom>();
        zoom.mainCamObj = cam;
        zoom.pauseBtn = pause;
        zoom.startRecordingBtn = startRecording;

        // Game-over panel: the status heading is its first Text
        GameObject over = Ui("GameOverCanvas", null);
        GameObject status = Label("LevelStatusText", over, "").gameObject;
        GameObject hearts = Label("HeartNumber", over, "").gameObject;
        Text time = Label("TotalTime", over, "");
        // TotalCoins sits one level deeper, inside CoinsRow.
        Text totalCoins = Label("TotalCoins", Ui("CoinsRow", over), "");
        GameObject next = Btn("Button_Next", over, loader.LoadNextLevel).gameObject;
        GameObject restart = Btn("Button_Restart", over, loader.RestartLevel).gameObject;
        Btn("Button_MainMenu", over, loader.LoadMainMenu);
        // Shows the rewarded ad first, then starts the get-more-coins timer.
        GameObject moreCoins = Btn("Button_GetMoreCoins", over, () =>
        {
            AdsManager.instance.ShowRewardedAd();
            GameManager.instance.ActivateGetMoreCoinsTimer();
        }).gameObject;

        // UIGame sits on its own root object, made after every panel it points at.
        UIGame ui = Obj("UIGame", null).AddComponent<UIGame>();
        ui.heartNumber = hearts;
        ui.nextLevelButton = next;
        ui.restartButton = restart;
        ui.levelStatusText = status;
        ui.gameOverCanvas = over;
        ui.getMoreCoinsButton = moreCoins;
        ui.guiCanvas = gui;
        ui.controller = controls;
        ui.textCoins = coins;
        ui.totalCoinsText = totalCoins;
        ui.levelNumber = levelNumber;
        ui.levelName = levelName;
        ui.levelIntro = intro;
        ui.gameTimer = timer;
        ui.totalTimeText = time;
        ui.miniMinusHeart1 = miniHeart;

        // Level 0 gets the story instead of GameLevelStart and the mechanics, so its intro fade is
        // never given a gameLevelStart.
        if (tutorial)
        {
            BuildStory(cam, player, shadow, level, gui, intro, prompt, controls, timer.gameObject, coins.gameObject);
            return;
        }

        // The intro's fade starts the camera zoom
        GameLevelStart start = Obj("GameLevelStart", null).AddComponent<GameLevelStart>();
        start.mainCamObj = cam;
        start.canvasGUI = gui;
        start.canvasControls = controls;
        start.canvasStartGamePrompt = prompt;
        start.buttonStartRecording = startRecording;
        start.buttonStopRecording = stopRecording;
        introFade.gameLevelStart = start;

        // The mechanics are built last, after all the UI is wired.
        BuildMechanics(level);
    }

    // Level 0's story, made after UIGame: its Start hides the intro UIGame starts.
    static void BuildStory(GameObject cam, GameObject player, GameObject shadow, GameObject level, GameObject gui,
        GameObject intro, GameObject prompt, GameObject controls, GameObject timer, GameObject coins)
    {
        // The story's own black canvas, made here without an alpha set, unlike the logo scene's.
        GameObject black = Ui("BlackCanvas", null);
        black.AddComponent<CanvasGroup>();
        black.AddComponent<UIFadingCanvas>();

        GameObject storyCanvas = Ui("StoryCanvas", null);
        // Both story texts start hidden.
        GameObject top = Label("StoryTextTop", storyCanvas, "Story text, top").gameObject;
        top.SetActive(false);
        GameObject bottom = Label("StoryTextBottom", storyCanvas, "Story text, bottom").gameObject;
        bottom.SetActive(false);

        // A root Text, hidden at first.
        GameObject moveTo = Label("PanelMoveTo", null, "Drag the joystick to move").gameObject;
        moveTo.SetActive(false);

        GameObject story = Obj("GameStory", null);
        // GameStory is added after UIGame. Engine sends Start in the order scripts were added, so
        // on the first frame GameStory's Start runs after UIGame's.
        GameStory gs = story.AddComponent<GameStory>();

        GameObject exitPanel = Ui("PanelInstructionExit", null);
        // The close button is bound to this GameStory component.
        Btn("Button_CloseExitInstructions", exitPanel, gs.CloseExitInstructions);
        exitPanel.SetActive(false);

        GameObject nest = Obj("Nest", null);
        EggListener egg = nest.AddComponent<EggListener>();
        // The EggListener gets the GameStory object, not the component.
        egg.gameStory = story;
        egg.blackCanvas = black;
        nest.AddComponent<NestHatchClip>();

        // Between the start and the exit
        Box("InstructionTrigger", level, InstructionPosition, new Vector3(2, 2, 2), true)
            .gameObject.AddComponent<UITriggerInstruction>().storyEvent = story;

        gs.levelIntroCanvas = intro;
        gs.countdownCanvas = prompt;
        gs.guiCanvas = gui;
        gs.coinsCollectedDisplay = coins;
        gs.currentTimeText = timer;
        gs.controlsCanvas = controls;
        gs.nest = nest;
        gs.level = level;
        gs.character = player;
        gs.shadow = shadow;
        gs.storyCanvas = storyCanvas;
        gs.storyTextTop = top;
        gs.storyTextBottom = bottom;
        gs.panelMoveTo = moveTo;
        gs.panelInstructionExit = exitPanel;
        gs.blackCanvas = black;
        gs.cam = cam;
    }

    // One of each level mechanic, each at its own spot on the ground.
    static void BuildMechanics(GameObject level)
    {
        // Vector3 is a struct, so each Box call gets its own copy of this size.
        Vector3 zone = new Vector3(2, 2, 2);

        // Falling rock: a killing trigger the script resets in cycles
        GameObject rock = Box("FallingRock", level, FallingRocksPosition, Vector3.one, true).gameObject;
        // The rock's trigger box also gets a Rigidbody.
        rock.AddComponent<Rigidbody>();
        // Shares the cached death particle prefab with the level's kill zone.
        rock.AddComponent<TriggerKillPlayer>().prefabDeathParticle = ParticlePrefab(ref deathParticlePrefab, "DeathParticle");
        rock.AddComponent<MechanicsFallingRocks01>();

        GameObject spin = Obj("SpinningPath", level);
        spin.transform.position = SpinningPathPosition;
        // The path's script is given a rotation of (0, 90, 0).
        spin.AddComponent<MechanicsSpinningPath>().rotationDirection = new Vector3(0, 90, 0);

        Box("AddForceZone", level, AddForcePosition, zone, true).gameObject
            .AddComponent<PlayerAddForce>().forceDirection = new Vector3(10, 0, 0);
        Box("AddRelativeForceZone", level, AddRelativeForcePosition, zone, true).gameObject
            .AddComponent<PlayerAddRelativeForce>().forceDirection = new Vector3(0, 0, 10);
        Box("ControlsFlipZone", level, ControlsFlipPosition, zone, true).gameObject.AddComponent<PlayerControlsFlip>();
        // A wider 4 by 2 by 4 zone than the 2 by 2 by 2 used by the other zones.
        Box("RotateAroundZone", level, RotateAroundPosition, new Vector3(4, 2, 4), true).gameObject
            .AddComponent<PlayerRotateAround>().rotationSpeed = 90;

        TriggerActivateGameObject activate = Box("ActivateZone", level, ActivateZonePosition, zone, true).gameObject
            .AddComponent<TriggerActivateGameObject>();
        // The target is made active, as a child of Level.
        activate.targetGameObject = Obj("ActivatedObject", level);

        AnimationActivate animate = Box("AnimationZone", level, AnimationZonePosition, zone, true).gameObject
            .AddComponent<AnimationActivate>();
        animate.anim = Obj("AnimatedObject", level).AddComponent<Animator>();
        animate.animParam = "open";
        animate.boolValue = true;

        GameObjectActivateDelay delay = Obj("ActivateDelay", level).AddComponent<GameObjectActivateDelay>();
        delay.delay = 1;
        // Both targets are set inactive right after creation and handed to the script, with a
        // delay of 1.
        delay.targetGameObjects = new GameObject[] { Obj("DelayedA", level), Obj("DelayedB", level) };
        foreach (GameObject target in delay.targetGameObjects)
            target.SetActive(false);

        Obj("Deactivatable", level).AddComponent<GameObjectDeactivate>();
        // DeactivateParent is nested under a holder, so its direct parent is not Level.
        Obj("DeactivateParent", Obj("DeactivateParentHolder", level)).AddComponent<GameObjectDeactivateParent>();
        Obj("ParallaxBackground", level).AddComponent<GameObjectParallaxing>();
        // The only mechanic object made as a root: RotatingIcon is not under Level.
        Ui("RotatingIcon", null).AddComponent<UIRotate>().speed = 90;

        GameObject runner = Obj("Runner", level);
        // The Animator is added to the Runner object itself and handed to its own script.
        runner.AddComponent<Animation_RunActivation>().anim = runner.AddComponent<Animator>();
    }
}
