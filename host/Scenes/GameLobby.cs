/*
 * Builds the Game scene's lobby in code. It creates the camera and its 2D camera add-ons, the HP
 * generator, the main canvas with GameUI and its dialogs, the tutorial, the prime heart with its
 * combine game and heart-monster prefabs, the player, the heart creator and the healing letter.
 * Along the way it wires each script's fields the way a scene would. BuildLobby stores the canvas,
 * camera, GameUI, PlayManager, HeartCreator and NewHeartPopup in static fields. BuildMenus reads
 * canvas, gameUI, playManager and heartCreator from those fields, so it must run after BuildLobby.
 * Inside BuildLobby, mainCamera is set before LCinematic and LHeartPrefab read it, and prefabs get
 * B.Fill last, so only their unwired fields are filled.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class GameScene
{
    // Objects of the lobby (set in BuildLobby) that the production and menu parts use, and the camera that the lobby's
    // helpers use.
    internal static Canvas canvas;
    /// <summary>
    /// Assigned at the start of BuildLobby; LCinematic and LHeartPrefab read it, so both only work
    /// after that point.
    /// </summary>
    internal static Camera mainCamera;
    internal static GameUI gameUI;
    internal static PlayManager playManager;
    internal static HeartCreator heartCreator;
    internal static NewHeartPopup newHeartPopup;

    /// <summary>
    /// Adds a component to an existing object, whereas B.Add creates a new object to hold it.
    /// </summary>
    static T LAdd<T>(this GameObject go) where T : Component { return go.AddComponent<T>(); }
    /// <summary>
    /// A higher sortingOrder draws on top: the prime heart's parts use 4 to 7, so EmptyHeart (4)
    /// sits under the halves (6), and HeartFull (7) sits over them.
    /// </summary>
    static SpriteRenderer LSR(string name, Transform parent, int order = 0) { var r = B.Add<SpriteRenderer>(name, parent); r.sortingOrder = order; return r; }
    /// <summary>
    /// Every cinematic is added to the camera object itself, so the camera ends up carrying several
    /// ProCamera2DCinematics components; a null callback is simply not registered.
    /// </summary>
    static ProCamera2DCinematics LCinematic(UnityEngine.Events.UnityAction onStart, UnityEngine.Events.UnityAction onEnd)
    {
        var c = mainCamera.gameObject.LAdd<ProCamera2DCinematics>();
        if (onStart != null) c.OnCinematicStarted.AddListener(onStart);
        if (onEnd != null) c.OnCinematicFinished.AddListener(onEnd);
        return c;
    }

    /// <summary>
    /// A floating-text prefab with a Text and a RaisingText on one object, used for the
    /// HP-per-second, HP and gem pop-ups.
    /// </summary>
    static GameObject LTextPrefab(string name)
    {
        var p = Engine.Prefab(name);
        p.AddComponent<Text>();
        p.AddComponent<RaisingText>();
        return p;
    }

    /// <summary>
    /// The No button is built whether or not it is wanted, so NoText is always set; withNo only
    /// decides whether that button is shown. The Yes button's label goes into OKText, and the whole
    /// dialog starts hidden.
    /// </summary>
    static YesNoDialog LDialog(string name, Transform parent, bool withNo)
    {
        var d = B.Add<YesNoDialog>(name, parent);
        d.DialogGameObject = d.gameObject;
        d.TitleText = B.Text("TitleText", d.transform);
        d.ContentText = B.Text("ContentText", d.transform);
        d.OKText = B.Text("Text", B.Button("YesButton", d.transform, d.OnYesClick).transform);
        var no = B.Button("NoButton", d.transform, d.OnNoClick);
        d.NoText = B.Text("Text", no.transform);
        no.gameObject.SetActive(withNo);
        d.gameObject.SetActive(false);
        return d;
    }

    static void BuildLobby()
    {
        // Camera and frame.
        mainCamera = TitleScenes.MainCamera();
        // An orthographic half-height of 10 world units, so at the origin the view spans y from
        // -10 to 10, inside the ±12 top and bottom boundaries set below.
        mainCamera.orthographicSize = 10f;
        var cam2D = mainCamera.gameObject.LAdd<ProCamera2D>();
        var panAndZoom = mainCamera.gameObject.LAdd<ProCamera2DPanAndZoom>();
        // Pan-and-zoom and the numeric boundaries both start disabled; both are handed to
        // PlayManager below.
        panAndZoom.enabled = false;
        var bound = mainCamera.gameObject.LAdd<ProCamera2DNumericBoundaries>();
        bound.TopBoundary = 12; bound.BottomBoundary = -12; bound.LeftBoundary = -16; bound.RightBoundary = 16;
        bound.enabled = false;
        var camFx = mainCamera.gameObject.LAdd<ProCamera2DTransitionsFX>();
        B.Obj("PC2DPanTarget");
        // HP per second, the heart islands' generators and the automatic hearts: before the canvas, whose GameUI reads
        // HPGenerator.HPPerSecond in its Start.
        var hpGenerator = B.Add<HPGenerator>("HPGenerator");
        hpGenerator.hiGeneratorPrefab = Engine.Prefab("HeartIslandHPGenerator").AddComponent<HeartIslandHPGenerator>();
        // Overlay mode draws the UI over the screen independently of the camera's position or
        // size.
        canvas = B.Add<Canvas>("MainCanvas");
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        var eventSystem = B.Add<EventSystem>("EventSystem");
        B.Add<ObjectPool>("ObjectPool");
        var flow = B.Add<GameFlowManager>("GameFlowManager");
        B.Add<DialogPanelManager>("DialogPanelManager");
        var ui = canvas.transform;

        // PlayManager: its intro cinematic ends in ReadyToPlay.
        playManager = B.Add<PlayManager>("PlayManager");
        flow.playManager = playManager;
        playManager.mainCam = cam2D;
        playManager.panAndZoom = panAndZoom;
        playManager.camBound = bound;
        playManager.camFx = camFx;
        // Only a finish callback is registered, so ReadyToPlay runs when the 3-second intro
        // cinematic ends.
        playManager.cinematics = LCinematic(null, playManager.ReadyToPlay);
        playManager.cinematics.Duration = 3f;
        // eventSystem is a private field, so it is set by reflection. If the field were renamed,
        // GetField would return null and this line would throw a NullReferenceException.
        typeof(PlayManager).GetField("eventSystem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(playManager, eventSystem);
        playManager.TestModeUI = B.Obj("TestModeUI", ui); // the menus part puts the TestingTool under it

        // GameUI and its frame.
        gameUI = B.Add<GameUI>("GameUI", ui);
        var g = gameUI.transform;
        gameUI.LobbyPanel = B.Obj("LobbyPanel", g);
        var lobby = gameUI.LobbyPanel.transform;
        gameUI.MainMenues = B.Obj("MainMenues", lobby);
        gameUI.HugPowerBar = B.Obj("HugPowerBar", lobby);
        gameUI.HealingPowerText = B.Text("HealingPowerText", gameUI.HugPowerBar.transform, "0");
        gameUI.GemCountText = B.Text("GemCountText", gameUI.HugPowerBar.transform, "0");
        gameUI.HugPowerText = B.Text("HugPowerText", gameUI.HugPowerBar.transform, "1");
        gameUI.HpPerSecText = B.Text("HpPerSecText", gameUI.HugPowerBar.transform, "0");
        gameUI.LobbyBottomBar = B.Obj("LobbyBottomBar", lobby);
        gameUI.HPperSecTextPosition = (RectTransform)B.Obj("HPperSecStartPosition", gameUI.LobbyBottomBar.transform).At(0, 80).transform;
        gameUI.HPperSecRaisingTextPrefab = LTextPrefab("HPperSecRaisingText");
        gameUI.SkillPanel = B.Obj("SkillPanel", g); // beside LobbyPanel, so its cooldowns run on inside the prime heart; the menus part puts the SkillMenuPanel here
        gameUI.PanelArea = B.Obj("PanelArea", g); // the menus part puts the menu panels here
        gameUI.MainMenuClosed = Sprite.Create("MainMenuClosed");
        gameUI.MainMenuOpened = Sprite.Create("MainMenuOpened");
        // The lambdas below capture this local rather than the static field, so each one keeps the
        // GameUI built here even if gameUI is later reassigned.
        var ga = gameUI;
        // The menu buttons toggle the panels under PanelArea, in order (the menus part fills PanelArea).
        var menu = B.Button("MenuButton", gameUI.MainMenues.transform, () => ga.OnMainMenuClick(LPanelAt(ga, 0)));
        gameUI.MainMenuButtonImage = menu.image;
        menu.image.sprite = gameUI.MainMenuClosed;
        // n copies i so each lambda keeps its own index, 0 to 7; capturing the loop's single i
        // would make every button pass 8.
        for (int i = 0; i < 8; i++) { int n = i; B.Button("PanelButton" + i, gameUI.MainMenues.transform, () => ga.ShowPanelArea(n)); }
        gameUI.AdmireModeButton = B.Button("AdmireModeButton", lobby, () => ga.AdmireMode(true));
        gameUI.EndAdmireModeButton = B.Button("EndAdmireModeButton", g, () => ga.AdmireMode(false));
        gameUI.EndAdmireModeButton.gameObject.SetActive(false);
        gameUI.EditIslandPositionButton = B.Button("EditIslandPositionButton", g, null);
        gameUI.EditIslandPositionButton.gameObject.SetActive(false);
        gameUI.QuitMessagePanel = B.Obj("QuitMessagePanel", g);
        // The Text starts out showing the key itself; the translation data takes no parameters.
        B.Text("Text", gameUI.QuitMessagePanel.transform, "UI_TEXT_QUIT_GAME").gameObject.AddComponent<TranslateUIText>().textData = new TranslateTextData("UI_TEXT_QUIT_GAME", new string[0]);
        B.Button("QuitButton", gameUI.QuitMessagePanel.transform, gameUI.QuitGame);
        B.Button("CancelButton", gameUI.QuitMessagePanel.transform, gameUI.ClosePanelArea);
        gameUI.QuitMessagePanel.SetActive(false);

        // Dialogs.
        gameUI.EventMessagePanel = B.Obj("EventMessagePanel", g);
        var islandUnlockDialog = gameUI.heartIslandUnlockDialog = B.Add<HeartIslandUnlockDialog>("HeartIslandUnlockDialog", gameUI.EventMessagePanel.transform);
        islandUnlockDialog.PopupTitleText = B.Text("PopupTitleText", islandUnlockDialog.transform);
        islandUnlockDialog.TitleText = B.Text("TitleText", islandUnlockDialog.transform);
        islandUnlockDialog.dialogImage = B.Add<Image>("dialogImage", islandUnlockDialog.transform);
        islandUnlockDialog.ButtonText = B.Text("Text", B.Button("OKButton", islandUnlockDialog.transform, islandUnlockDialog.OnClick).transform, "OK");
        islandUnlockDialog.gameObject.SetActive(false);
        // Both the unlock dialog and its EventMessagePanel start inactive.
        gameUI.EventMessagePanel.SetActive(false);
        gameUI.yesnoDialog = LDialog("YesNoDialog", g, true);
        gameUI.noticeDialog = LDialog("NoticeDialog", g, false);
        var toast = gameUI.toastDialog = B.Add<ToastDialog>("ToastDialog", g);
        toast.bg = toast.gameObject.LAdd<Image>();
        toast.message = B.Text("message", toast.transform);
        var textBallon = gameUI.textBallon = B.Add<TextBallon>("TextBallon", g);
        textBallon.message = B.Text("message", textBallon.transform);
        textBallon.bg = B.Add<Image>("bg", textBallon.transform);
        // Six sprites, one for each LetterType value 0 to 5, each named after the enum value, as
        // in Letter_ followed by the value's name.
        textBallon.LetterSprites = B.Sprites(6, i => Sprite.Create("Letter_" + (LetterType)i));
        newHeartPopup = gameUI.newHeartPopup = B.Add<NewHeartPopup>("NewHeartPopup", g);
        newHeartPopup.anim = newHeartPopup.gameObject.LAdd<Animator>();
        newHeartPopup.heartImage = B.Add<Image>("heartImage", newHeartPopup.transform);
        newHeartPopup.TitleText = B.Text("TitleText", newHeartPopup.transform);
        // One null parameter slot for the popup's new-heart text.
        newHeartPopup.newHeartText = new TranslateTextData("Popup_NewHeart", new string[1]);
        B.Button("MakeIslandButton", newHeartPopup.transform, newHeartPopup.MakeIsland);
        B.Button("CloseButton", newHeartPopup.transform, newHeartPopup.Close);
        newHeartPopup.gameObject.SetActive(false); // the production part joins heartIslandListView

        // Tutorial.
        var tutorial = playManager.TutorialPanel = B.Add<TutorialManager>("TutorialPanel", ui);
        tutorial.PageRoot = B.Obj("Pages", tutorial.transform);
        // The page texts count from 1 while the object names count from 0: Page0 reads "Tutorial
        // page 1", and Page2 reads "Tutorial page 3".
        for (int i = 0; i < 3; i++) B.Text("Page" + i, tutorial.PageRoot.transform, "Tutorial page " + (i + 1));
        B.Button("NextButton", tutorial.transform, tutorial.NextPage);
        B.Button("PrevButton", tutorial.transform, tutorial.PrevPage);
        B.Button("QuitButton", tutorial.transform, tutorial.QuitTutorial);
        tutorial.gameObject.SetActive(false);

        // The prime heart.
        B.Obj("HeartMons");
        var area = B.Add<BoxCollider2D>("HeartMonCreateArea");
        area.size = new Vector2(20, 14);
        area.enabled = false; // only its offset and size are read
        var primeHeart = B.Add<PrimeHeart>("PrimeHeart");
        var ph = primeHeart.transform;
        // A circle collider of radius 2 on the prime heart's own object.
        ph.gameObject.LAdd<CircleCollider2D>().radius = 2f;
        primeHeart.HeartMonCreateArea = area;
        // GameObject.Find only sees active objects; the root HeartMons created above is active, so
        // the lookup returns it.
        primeHeart.HeartMons = GameObject.Find("HeartMons").transform;
        primeHeart.FullHeart = LSR("FullHeart", ph, 5);
        primeHeart.FullHeart.size = new Vector2(2, 2);
        // Each of the two pipes gets its own Animator beside its SpriteRenderer.
        primeHeart.PipeSpriteRenderers = B.Sprites(2, i => { var r = LSR("Pipe" + i, ph); r.gameObject.LAdd<Animator>(); return r; });
        primeHeart.Bubbles = B.Sprites(2, i => B.Add<ParticleSystem>("Bubble" + i, ph));
        // Both twinkle lights start inactive.
        primeHeart.TwinkleLights = B.Sprites(2, i => B.Obj("TwinkleLight" + i, ph).Inactive());
        primeHeart.EmptyHeart = LSR("EmptyHeart", ph, 4).gameObject;
        primeHeart.HeartLeft = LSR("HeartLeft", ph, 6).gameObject;
        primeHeart.HeartRight = LSR("HeartRight", ph, 6).gameObject;
        primeHeart.HeartFull = LSR("HeartFull", ph, 7).gameObject;
        // These Images are children of the canvas rather than the heart, because UI elements draw
        // in screen space.
        primeHeart.HeartMonCreateTimer = B.Add<Image>("HeartMonCreateTimer", ui);
        primeHeart.NoHeartMonProductionIcon = B.Add<Image>("NoHeartMonProductionIcon", ui);
        primeHeart.UIHeartCombineMenu = B.Obj("UIHeartCombineMenu", ui);
        B.Button("QuitButton", primeHeart.UIHeartCombineMenu.transform, primeHeart.OnQuit);
        var combine = B.Add<HeartCombineManager>("HeartCombineGame", ph);
        combine.PrimeHeart = B.Add<HeartSplitHI>("HeartSplitHI", combine.transform);
        B.Button("BackToLobbyButton", primeHeart.UIHeartCombineMenu.transform, combine.BackToLobby);
        primeHeart.heartCombineGame = combine.gameObject;
        primeHeart.firstGuide = B.Add<TouchGuider>("FirstGuide", ui);
        primeHeart.firstGuide.PanelRoot = B.Obj("GuidePanel", primeHeart.firstGuide.transform);
        B.Button("GuideButton", primeHeart.firstGuide.PanelRoot.transform, primeHeart.firstGuide.OnClick);
        primeHeart.firstGuide.PanelRoot.SetActive(false);
        // Five heart-monster prefabs, one for each HeartMonsterType value 0 to 4.
        primeHeart.HeartMonPrefabs = B.Sprites(5, LHeartMonPrefab);
        // Into the heart: the combine menu shows at the end; the way out hides it and brings the lobby back.
        var combineMenu = primeHeart.UIHeartCombineMenu;
        // The cinematics are used by index: 0 goes into the heart, and 1 comes back out.
        // combineMenu is captured so that both callbacks reach the same menu object.
        gameUI.Cinematics = new[]
        {
            LCinematic(() => ga.MainUIVisible(false), () => combineMenu.SetActive(true)),
            LCinematic(() => combineMenu.SetActive(false), () => ga.MainUIVisible(true)),
        };

        // The player.
        var player = B.Add<PlayerController>("Player").At(-5, -5);
        var pl = player.gameObject;
        pl.layer = HostGame.PlayerLayer;
        player.CharacterSprite = pl.LAdd<SpriteRenderer>();
        player.CharacterSprite.sortingOrder = 100;
        player.anim = pl.LAdd<Animator>();
        pl.LAdd<CircleCollider2D>().radius = 1f;
        var drag = pl.LAdd<DragableObject>();
        drag.currentCamera = mainCamera;
        // This name must match layer 8's name in HostGame's layer table, the layer LHeartMonPrefab
        // puts on each heart-monster.
        drag.FoldTargetLayerName = "HeartMon";
        drag.FoldRadius = 1f;
        // SkinManager shares the player's Animator, so a skin change acts on the same Animator.
        pl.LAdd<SkinManager>().anim = player.anim;
        player.moveWithScreen = true;
        player.AlwaysFront = true;
        player.GetHPColor = Color.white;
        player.HPTextPrefab = LTextPrefab("HPText");
        player.GemTextPrefab = LTextPrefab("GemText");
        player.HeartMonHugginPosition = B.Obj("HeartMonHugginPosition", pl).At(1, 0).transform;
        // Three sprites named after HeartState values 1 to 3 (i + 1), sorted at 101, just above
        // the character at 100.
        player.HeartSprites = B.Sprites(3, i => LSR("Heart" + (HeartState)(i + 1), pl.transform, 101));
        // childSprites refers to the same array as HeartSprites.
        player.childSprites = player.HeartSprites;

        // The heart creator, its hearts, bars and create button: inside the prime heart, in the combine menu.
        heartCreator = B.Add<HeartCreator>("HeartCreator", primeHeart.UIHeartCombineMenu.transform);
        var hc = heartCreator.transform;
        heartCreator.CurrentCamera = mainCamera;
        heartCreator.heartPrefab = LHeartPrefab();
        heartCreator.CreatePosition = B.Obj("CreatePosition", hc).At(2, -8).transform;
        heartCreator.HeartPositions = B.Obj("HeartPositions", hc).transform;
        // 40 slots in rows of 9: x = -8 + column × 2 and y = -6.5 - row. Slot 0 sits at (-8,
        // -6.5), slot 9 at (-8, -7.5), and slot 39 (column 3, row 4) at (-2, -10.5).
        for (int i = 0; i < 40; i++) B.Obj("Slot" + i, heartCreator.HeartPositions).At(-8 + (i % 9) * 2, -6.5f - (i / 9));
        heartCreator.OnNoMoreHeartSpace = new TranslateTextData("Toast_NoMoreHeartSpace", new string[0]);
        var bars = B.Obj("HeartBars", primeHeart.UIHeartCombineMenu.transform).transform;
        heartCreator.MaxHeartSlider = B.Add<Slider>("MaxHeartSlider", B.Obj("MaxHeartBar", bars));
        // The text goes on the bar object, the slider's parent, beside the slider.
        heartCreator.MaxHeartText = B.Text("MaxHeartText", heartCreator.MaxHeartSlider.transform.parent);
        heartCreator.HugHeartSlider = B.Add<Slider>("HugHeartSlider", B.Obj("HugHeartBar", bars));
        heartCreator.HugHeartText = B.Text("HugHeartText", heartCreator.HugHeartSlider.transform.parent);
        B.Button("CreateButton", bars, heartCreator.OnCreateClick);
        // heartCreator.listView: the production part joins the island list view.

        // The healing letter.
        var letter = playManager.letter = B.Add<HealingTalkLetter>("HealingTalkLetter");
        letter.gameObject.LAdd<Animator>();
        letter.spriteRenderer = letter.gameObject.LAdd<SpriteRenderer>();
        // Sorting orders 110 for the letter and 111 for its seal put it above the player's 100 and
        // 101.
        letter.spriteRenderer.sortingOrder = 110;
        letter.gameObject.LAdd<CircleCollider2D>().radius = 1f;
        letter.SealingSR = LSR("SealingSR", letter.transform, 111);
        letter.SealingSprites = B.Sprites(6, i => Sprite.Create("Sealing_" + (LetterType)i));
        // LetterPosition is a root object at (2.5, 2.5); the text balloon's ScreenToWorld is
        // pointed at it below.
        letter.LetterPosition = B.Obj("LetterPosition").At(2.5f, 2.5f).transform;
        textBallon.worldTarget = textBallon.gameObject.LAdd<ScreenToWorld>();
        textBallon.worldTarget.canvas = canvas;
        textBallon.worldTarget.TargetCamera = mainCamera;
        textBallon.worldTarget.worldObject = letter.LetterPosition.gameObject;

        // Runs after all the explicit wiring, so only fields still empty get child objects;
        // heartPrefab holds the HeartObject component, so its gameObject is what gets passed.
        foreach (var p in new[] { gameUI.HPperSecRaisingTextPrefab, player.HPTextPrefab, player.GemTextPrefab, heartCreator.heartPrefab.gameObject }) B.Fill(p);
        foreach (var p in primeHeart.HeartMonPrefabs) B.Fill(p);
    }

    /// <summary>
    /// Returns the i-th child of PanelArea, or null when there are fewer children; with 3 panels, i
    /// = 3 gives null.
    /// </summary>
    static GameObject LPanelAt(GameUI ui, int i) { return i < ui.PanelArea.transform.childCount ? ui.PanelArea.transform.GetChild(i).gameObject : null; }

    /// <summary>
    /// type is the enum's integer value; the prefab name and monsterType both come from casting it
    /// to HeartMonsterType.
    /// </summary>
    static GameObject LHeartMonPrefab(int type)
    {
        var p = Engine.Prefab("HeartMon_" + (HeartMonsterType)type);
        p.layer = HostGame.HeartMonLayer;
        p.tag = "HeartMon";
        var sr = p.LAdd<SpriteRenderer>();
        sr.sortingOrder = 50;
        p.LAdd<Animator>();
        p.LAdd<CircleCollider2D>().radius = 0.8f;
        var m = p.LAdd<HeartMonster>();
        m.monsterType = (HeartMonsterType)type;
        m.spriteRenderer = sr;
        m.Ballon = B.Obj("Ballon", p).At(0.5f, 1f);
        m.SpecialMonsterWing = B.Obj("SpecialMonsterWing", p).Inactive();
        // Sorting orders 50, 51 and 52 put the heart over the body and the accessory over the
        // heart.
        m.HeartSpriteRenderer = LSR("Heart", p.transform, 51).At(0.5f, 1f);
        m.AccesoriesSR = LSR("Accessory", p.transform, 52).At(0.3f, 0.5f);
        // Five sprites for HeartState values 0 to 4, whereas the player's heart sprites use values
        // 1 to 3.
        m.HeartSprites = B.Sprites(5, i => Sprite.Create("HeartMonHeart_" + (HeartState)i));
        return p;
    }

    static HeartObject LHeartPrefab()
    {
        var p = Engine.Prefab("Heart");
        p.layer = HostGame.HeartLayer;
        p.LAdd<SpriteRenderer>().sortingOrder = 60;
        // A kinematic body moves only when code moves it; physics forces and gravity do not act on
        // it.
        p.LAdd<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        p.LAdd<CircleCollider2D>().radius = 0.6f;
        var drag = p.LAdd<DragableObject>();
        // The prefab's own layer 9 is named "Heart", so a dragged heart's fold target is other
        // hearts.
        drag.FoldTargetLayerName = "Heart";
        drag.FoldRadius = 0.8f;
        drag.currentCamera = mainCamera;
        // Returns the HeartObject component rather than the GameObject; callers reach the object
        // through .gameObject.
        return p.LAdd<HeartObject>();
    }
}
