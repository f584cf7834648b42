/*
 * Builds the scene contents entirely in code and wires their components together. WorldArt makes
 * the cameras and lights, Scene makes the control object with its managers, gameflow states,
 * characters, collectibles and the levels read from text maps, and Menu makes the canvas with
 * every panel, HUD helper and popup and connects buttons to component methods. The static fields
 * carry objects between builders: Menu reads control, digging, cameraLight and look, which the
 * earlier builders set, so WorldArt and Scene must run before Menu. Opening character select
 * records the screen to return to, and its back button reopens that screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityStandardAssets.ImageEffects;
using Colorful;
using Lean;
using I2.Loc;
using static UnitMoveDirection;
using Object = UnityEngine.Object;

public static class Scenes
{
    /// <summary>
    /// Set by Boot from GAME_BUILD before Scene runs, which copies it into Control.
    /// </summary>
    public static bool amazon;
    /// <summary>
    /// Width in pixels of one character slot, used both to lay out the slots and as the paging drag
    /// distance.
    /// </summary>
    const float Slot = 100f;
    /// <summary>
    /// charSelectReturn holds the screen hidden when character select opened from it; null means
    /// the back button reopens nothing.
    /// </summary>
    static GameObject control, charSelect, charSelectReturn;
    static Digging digging;
    static ShowPanels panels;
    static PlayMakerFSM fsm;
    static Light cameraLight;
    static CameraSmoothLookAt look;

    /// <summary>
    /// Each map string is one row: P player start, G goal, c coin, D double-move pickup, C cop, S
    /// sandpit, H help hint, '.' plain tile. The solution also sets the best-score move count.
    /// patrols holds one route per C in row-major scan order and is null when a map has no cops;
    /// level two has one C and the single route [Down, Up].
    /// </summary>
    static readonly (string[] map, UnitMoveDirection[] solution, UnitMoveDirection[][] patrols)[] levels =
    {
        (new[] { "Pc.cG" }, new[] { Left, Left, Left, Left }, null),
        (new[] { "c....", "..C..", "P...G" }, new[] { Up, Up, Left, Left, Left, Down, Down, Left }, new[] { new[] { Down, Up } }),
        (new[] { "..S..", "PD.HG" }, new[] { Left, Left, Left, Left }, null),
        (new[] { "....", "Pc.G" }, new[] { Left, Left, Left }, null),
    };

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's default local transform under
    /// the parent.
    /// </summary>
    static GameObject Obj(string name, Transform parent, params Type[] comps)
    {
        var go = new GameObject(name, comps);
        if (parent) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// The position is set after parenting, so it is a world position whatever the parent is.
    /// </summary>
    static GameObject Place(string name, Transform parent, Vector3 position, params Type[] comps)
    {
        var go = Obj(name, parent, comps);
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// RectTransform goes first so UI components are added to an object that already has one.
    /// </summary>
    static GameObject Ui(string name, Transform parent, params Type[] comps) => Obj(name, parent, comps.Prepend(typeof(RectTransform)).ToArray());
    static T Hud<T>(string name, Transform parent) where T : Component => Ui(name, parent, typeof(T)).GetComponent<T>();
    static Image Img(string name, Transform parent) => Ui(name, parent, typeof(Image)).GetComponent<Image>();
    static UnityAction Hide(GameObject go) => () => go.SetActive(false);
    static UnityAction Show(GameObject go) => () => go.SetActive(true);
    /// <summary>
    /// Sets a public instance field by name through reflection; a name with no such field makes
    /// GetField return null, and the SetValue call then throws.
    /// </summary>
    static void Set(object o, string field, object value) => o.GetType().GetField(field).SetValue(o, value);

    static Text Txt(string name, Transform parent, string text = "")
    {
        var t = Ui(name, parent, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Listeners are added in argument order and run in that order on each click.
    /// </summary>
    static Button Btn(string name, Transform parent, params UnityAction[] onClick)
    {
        var b = Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        foreach (var a in onClick) b.onClick.AddListener(a);
        return b;
    }

    /// <summary>
    /// The result carries RectTransform, ActiveMenuElement, Image and then the extra components,
    /// and starts inactive, so each panel must be shown explicitly.
    /// </summary>
    static GameObject Panel(string name, Transform parent, UiMenuElements element, params Type[] comps)
    {
        var go = Ui(name, parent, comps.Prepend(typeof(Image)).Prepend(typeof(ActiveMenuElement)).ToArray());
        go.GetComponent<ActiveMenuElement>().element = element;
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// A text child and a close button; without a close action the button just hides the popup.
    /// </summary>
    static GameObject Popup(string name, Transform parent, string text, UiMenuElements element = UiMenuElements.MenuPopup, UnityAction close = null)
    {
        var go = Panel(name, parent, element);
        Txt(name + "Text", go.transform, text);
        Btn(name + "Close", go.transform, close ?? Hide(go));
        return go;
    }

    /// <summary>
    /// Clearing the return screen first means opening from here leaves nothing to restore on back.
    /// </summary>
    static void OpenCharSelect()
    {
        charSelectReturn = null;
        fsm.SendEvent("GoToCharSelect");
    }

    /// <summary>
    /// The return screen is set after OpenCharSelect because that call clears it.
    /// </summary>
    static UnityAction OpenCharSelectFrom(GameObject screen) => () => { screen.SetActive(false); OpenCharSelect(); charSelectReturn = screen; };
    /// <summary>
    /// FINISHED is registered with a null source and targets Gameplay.
    /// </summary>
    static void Finished() => fsm.SendEvent("FINISHED");

    /// <summary>
    /// Width below height picks portrait; a square screen gets the landscape camera.
    /// </summary>
    static void MenuCamera()
    {
        if (Screen.width < Screen.height) look.SetStaticPortraitCamera();
        else look.SetStaticLandscapeCamera();
    }

    public static void WorldArt()
    {
        Obj("Sun", null, typeof(Light));
        // The lineup camera sits at x 60 with yaw -90 and the busted camera at x -40 with yaw 90,
        // so they face each other along the x axis; the busted one starts disabled.
        var lineup = Place("LineupCamera", null, new Vector3(60, 1, 0), typeof(Camera));
        lineup.transform.rotation = Quaternion.Euler(0, -90, 0);
        var busted = Place("BustedCamera", null, new Vector3(-40, 1, 0), typeof(Camera));
        busted.transform.rotation = Quaternion.Euler(0, 90, 0);
        busted.GetComponent<Camera>().enabled = false;
        // The portrait and landscape spots are bare transforms that the main camera's look
        // component receives as targets.
        var portrait = Place("PortraitCameraSpot", null, new Vector3(-6, 8, -2));
        var landscape = Place("LandscapeCameraSpot", null, new Vector3(-4, 5, -2));
        portrait.transform.rotation = Quaternion.Euler(50, 90, 0);
        landscape.transform.rotation = Quaternion.Euler(40, 90, 0);
        var cam = Obj("Main Camera", null, typeof(Camera), typeof(CameraSmoothLookAt), typeof(VintageFast), typeof(DepthOfField), typeof(DynamicDOF), typeof(PerlinShake), typeof(HappyTapTapPug));
        // The MainCamera tag makes this the camera Camera.main returns.
        cam.tag = "MainCamera";
        look = cam.GetComponent<CameraSmoothLookAt>();
        look.lineupCamera = lineup.GetComponent<Camera>();
        look.portraitCameraTransform = portrait.transform;
        look.landscapeCameraTransform = landscape.transform;
        cam.GetComponent<VintageFast>().Filter = Vintage.InstragramFilter._1972;
        cam.GetComponent<VintageFast>().Amount = 1;
        // Kept in a static field so Menu can hand it to character select.
        cameraLight = Obj("CameraLight", cam.transform, typeof(Light)).GetComponent<Light>();
    }

    public static void Scene()
    {
        // One object carries every manager, so the other builders reach them all through control.
        control = Obj("ControlObject", null, typeof(Control), typeof(SceneFadeInOut), typeof(ApplicationPaused), typeof(PlayMakerFSM),
            typeof(ActiveMenuManager), typeof(UnitManager), typeof(LevelManager), typeof(PickupManager), typeof(PrizeManager), typeof(AdManager),
            typeof(AchievementsManager), typeof(TimeRewardManager), typeof(TelemetryManager), typeof(CharManager), typeof(IAPManager),
            typeof(InputManager), typeof(DebugMuteAudio));
        var ctl = control.GetComponent<Control>();
        ctl.isAmazonUndergroundBuild = amazon;
        ctl.gameflowFSM = fsm = control.GetComponent<PlayMakerFSM>();
        // Four states with entry actions, Gameplay having none; each transition event is
        // registered with a null source and one target state.
        fsm.AddState("Gameplay", null);
        fsm.AddState("PauseMenuScreen", () => panels.ShowPausePanel());
        fsm.AddState("CharSelect", () => charSelect.SetActive(true));
        // Requests the level solution, then fires FINISHED at once, which leads to Gameplay.
        fsm.AddState("WatchVideo", () => { LevelManager.instance.RequestLevelSolution(); Finished(); });
        fsm.AddTransition(null, "GoToPauseMenu", "PauseMenuScreen");
        fsm.AddTransition(null, "FINISHED", "Gameplay");
        fsm.AddTransition(null, "GoToCharSelect", "CharSelect");
        fsm.AddTransition(null, "GoToWatchVideo", "WatchVideo");

        Obj("LeanTouch", null, typeof(LeanTouch));
        Obj("FX_Digging_Sand", null, typeof(ParticleSystem));
        digging = Obj("Digging", null, typeof(Digging)).GetComponent<Digging>();
        digging.diggingAnim = new AnimationClip { name = "Dig", length = 1f };

        var cm = control.GetComponent<CharManager>();
        // One character per CharType value in enum order; the first one's prefab becomes the
        // player unit prefab.
        cm.characters = Enum.GetValues(typeof(CharType)).Cast<CharType>().Select(Character).ToList();
        // Only characters among the first nine with no unlock condition count as safe early picks.
        cm.safeEarlyCharacters = cm.characters.Take(9).Where(c => c.unlockCondition == CharUnlockCondition.None).ToList();
        control.GetComponent<UnitManager>().playerUnitPrefab = cm.characters[0].charPrefab;

        var popup = EngineHost.CreatePrefab("CoinPopup", typeof(RectTransform), typeof(Text), typeof(PopupText));
        popup.GetComponent<PopupText>().animclip = new AnimationClip { name = "CoinPopup", length = 1f };
        control.GetComponent<PickupManager>().popupTextPrefab = popup;

        control.GetComponent<PrizeManager>().collectibles = Enum.GetValues(typeof(CollectibleType)).Cast<CollectibleType>().Select(t =>
        {
            var c = ScriptableObject.CreateInstance<Collectible>();
            c.name = t.ToString();
            c.thisCollectible = t;
            c.collectibleImg = new Sprite { name = t.ToString() };
            return c;
        }).ToList();

        // One cop prefab, with a Model child, is cloned for every C in every map.
        var cop = EngineHost.CreatePrefab("Cop", typeof(AiUnit), typeof(Animator));
        Obj("Model", cop.transform, typeof(MeshRenderer));
        var root = Obj("Levels", null).transform;
        var lm = control.GetComponent<LevelManager>();
        // Levels are named by their 1-based index padded to three digits, so index 0 gives "001".
        for (int i = 0; i < levels.Length; i++)
            lm.levels.Add(BuildLevel(root, (i + 1).ToString("000"), levels[i].map, levels[i].solution, levels[i].patrols, cop));
    }

    /// <summary>
    /// n is the enum value plus one. Age is 1 + n % 9, always 1 to 9: n 8 gives 9, n 9 gives 1. The
    /// collectible index is n - 21 clamped to 0..4, so n 22 gets collectible 1 and every n of 21 or
    /// less gets 0. n 25 needs one collectible and others three; three-star counts are 2, 3 and 4
    /// for n 30, 31 and 50, otherwise 1.
    /// </summary>
    static CharacterObject Character(CharType type)
    {
        int n = (int)type + 1;
        var prefab = EngineHost.CreatePrefab(type.ToString(), typeof(PlayerUnit), typeof(BoxCollider), typeof(CameraObjectOfInterest), typeof(BounceObject), typeof(Animator));
        prefab.tag = "unit";
        prefab.GetComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.8f);
        Obj("Model", prefab.transform, typeof(MeshRenderer), typeof(FootstepAudio));
        var c = ScriptableObject.CreateInstance<CharacterObject>();
        c.name = type.ToString();
        c.character = type;
        c.charPrefab = prefab;
        c.charAge = 1 + n % 9;
        c.unlockCondition = n switch
        {
            3 or 10 or 20 or 33 => CharUnlockCondition.Video,
            19 or 38 or 41 => CharUnlockCondition.BuyOnly,
            >= 21 and <= 25 => CharUnlockCondition.Collectible,
            30 or 31 or 50 => CharUnlockCondition.LevelsWithThreeStars,
            39 => CharUnlockCondition.LevelsWithThreeStarsSpecifcChar,
            _ => CharUnlockCondition.None,
        };
        c.collectilbeNeededToUnlock = (CollectibleType)Math.Clamp(n - 21, 0, 4);
        c.numberOfCollectibleNeeded = n == 25 ? 1 : 3;
        c.numberOfThreeStarLevelsNeeded = n == 30 ? 2 : n == 31 ? 3 : n == 50 ? 4 : 1;
        c.isMysteryPug = n == 48 || n == 50;
        c.isRare = n == 45 || n == 49;
        return c;
    }

    /// <summary>
    /// Row r maps to x = rows-1-r and column c to z = -c, so the last row lies at x 0. In the
    /// single-row first map P sits at z 0 and G at z -4, four Lefts apart, which matches its
    /// solution. Tiles sit at height 0 and placed objects at 0.5; every character, player and
    /// pickups included, gets a tile. Tile names mix the x coordinate with the column index.
    /// </summary>
    static Level BuildLevel(Transform parent, string name, string[] map, UnitMoveDirection[] solution, UnitMoveDirection[][] patrols, GameObject copPrefab)
    {
        var root = Obj(name, parent, typeof(Level));
        var level = root.GetComponent<Level>();
        level.solution = solution.ToList();
        level.movesForBestScore = solution.Length;
        int cops = 0;
        for (int r = 0; r < map.Length; r++)
            for (int c = 0; c < map[r].Length; c++)
            {
                char k = map[r][c];
                int x = map.Length - 1 - r, z = -c;
                var at = new Vector3(x, 0.5f, z);
                var tile = Place(k == 'G' ? "Goal" : "Tile_" + x + "_" + c, root.transform, new Vector3(x, 0, z), typeof(BoxCollider));
                tile.GetComponent<BoxCollider>().size = new Vector3(1, 0.2f, 1);
                // Sandpit tiles get their own tag and a SandpitTile component; every other tile is
                // tagged "tile".
                tile.tag = k == 'S' ? "tile_sandpit" : "tile";
                if (k == 'S')
                {
                    tile.AddComponent<SandpitTile>();
                    Obj("Sand", tile.transform, typeof(MeshRenderer));
                }
                else if (k == 'P') level.playerStart = Place("PlayerStart", root.transform, at).transform;
                else if (k == 'G') Goal(level, tile, at);
                else if (k == 'c' || k == 'D') Place(k == 'c' ? "Coin" : "DoubleMove", root.transform, at, typeof(Pickup)).GetComponent<Pickup>().isPowerup = k == 'D';
                else if (k == 'C')
                {
                    // Patrols are consumed in scan order; a map with more C than patrol entries,
                    // or with patrols null, throws here.
                    var cop = (GameObject)Object.Instantiate(copPrefab, at, Quaternion.identity, root.transform);
                    cop.name = "Cop_" + name + "_" + (cops + 1);
                    cop.GetComponent<AiUnit>().patrol = patrols[cops++].ToList();
                }
                else if (k == 'H')
                {
                    var hint = Place("HelpHint", root.transform, at, typeof(BoxCollider), typeof(HelpHintSystem));
                    hint.GetComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.8f);
                    hint.GetComponent<BoxCollider>().isTrigger = true;
                    hint.GetComponent<HelpHintSystem>().helpHint = HelpHint.Hint_001;
                    hint.GetComponent<HelpHintSystem>().questionMark = Obj("QuestionMark", hint.transform, typeof(MeshRenderer));
                }
            }
        // Only level 001 starts active.
        root.SetActive(name == "001");
        return level;
    }

    /// <summary>
    /// The goal tile gets a van and a castle. The Juliet spot sits one unit toward -z, and three
    /// pug spots sit on the same row at x offsets -0.6, 0 and 0.6. Place uses world positions, so
    /// the parents only group them.
    /// </summary>
    static void Goal(Level level, GameObject tile, Vector3 at)
    {
        level.goalTile = tile.transform;
        var g = tile.AddComponent<GoalTilePugPlacer>();
        g.camperVan = Obj("CamperVan", tile.transform, typeof(MeshRenderer));
        g.pugCastle = Obj("PugCastle", tile.transform, typeof(MeshRenderer));
        g.julietSpawnLocation = Place("JulietSpot", g.pugCastle.transform, at + new Vector3(0, 0, -1)).transform;
        for (int i = 0; i < 3; i++)
            g.pugSpawnLocations.Add(Place("PugSpot_" + (i + 1), g.camperVan.transform, at + new Vector3(0.6f * (i - 1), 0, -1)).transform);
    }

    public static void Menu()
    {
        Obj("EventSystem", null, typeof(EventSystem), typeof(StandaloneInputModule));
        Obj("AudioRoot", null, typeof(DontDestroy));
        // One canvas holds every panel; ShowPanels is kept in a static field for FSM actions and
        // button handlers.
        var ui = Obj("UI", null, typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup), typeof(CanvasCameraHelper), typeof(ShowPanels), typeof(BtnPressHandler), typeof(EventSystemChecker));
        var u = ui.transform;
        panels = ui.GetComponent<ShowPanels>();
        // control is read here, so Scene must already have run.
        var ctl = control.GetComponent<Control>();
        var pm = control.GetComponent<PrizeManager>();
        var iap = control.GetComponent<IAPManager>();
        ctl.ui = ui;

        // The black fade image is registered with SceneFadeInOut; BlankStartScreen below is also
        // black and stays active.
        var fade = Img("ScreenFadeObject", u);
        fade.color = Color.black;
        control.GetComponent<SceneFadeInOut>().thingsToFade.Add(fade);
        Img("BlankStartScreen", u).color = Color.black;
        var optionsTint = Img("OptionsTint", u).gameObject;
        optionsTint.SetActive(false);

        var menu = Panel("MenuPanel", u, UiMenuElements.MenuMain, typeof(MainMenuHelper));
        var m = menu.transform;
        var title = Txt("MenuTitle", m, "Main menu");
        title.gameObject.AddComponent<NicerOutline>();
        // Play hides the menu and then moves Control to game setup.
        var play = Btn("PlayButton", m, panels.HideMenu, ctl.MoveToSetupGameState);
        var pugs = Btn("PugsButton", m, OpenCharSelectFrom(menu));
        Txt("PugsButtonText", pugs.transform);
        pugs.gameObject.AddComponent<PugsBtnHelper>();
        var settingsBtn = Btn("SettingsButton", m, panels.ShowOptionsPanel);
        var spot = Ui("AmazonSettingsSpot", m, typeof(PlatformUiItemMover));
        ((RectTransform)spot.transform).anchoredPosition = new Vector2(0, -120);
        spot.GetComponent<PlatformUiItemMover>().rectTransToMove = (RectTransform)settingsBtn.transform;
        var mh = menu.GetComponent<MainMenuHelper>();
        mh.defaultSelectedButton = play.gameObject;
        mh.iapHintPanel = Popup("IapHintPanel", m, "");
        // includeInactive is needed because Panel leaves the popup inactive.
        mh.iapHintPanelText = mh.iapHintPanel.GetComponentInChildren<Text>(true);
        var daily = Btn("DailyRewardButton", m);
        daily.gameObject.AddComponent<Animator>();
        var dr = daily.gameObject.AddComponent<DailyRewardHelper>();
        // The listener is added after Btn because the helper is created on the button's own object
        // afterwards.
        daily.onClick.AddListener(dr.OnClick);
        dr.btn = daily;
        dr.btnText = Txt("DailyRewardText", daily.transform);
        dr.coinRewardFX = Ui("DailyCoinFX", m);
        dr.askPopUp = Popup("DailyRewardPopup", m, "Come back every day for free coins!");
        dr.extraCoinBonous = Popup("DoubleCoinsPopup", m, "Watch a video to double your daily coins?");
        var dd = dr.extraCoinBonous.AddComponent<DoubleDailyCoinsHelper>();
        dd.popup = dr.extraCoinBonous;
        dd.coinRewardFX = Ui("DoubleCoinsFX", m);
        dd.defaultSelectedButton = Btn("DoubleCoinsWatchButton", dd.transform, dd.ShowAdForMoreCoins).gameObject;
        // The menu is the one panel activated here; MenuCamera then picks the camera for the
        // current orientation.
        menu.SetActive(true);
        MenuCamera();

        var settings = Panel("SettingsPanel", u, UiMenuElements.MenuSettings, typeof(CreditsHelper));
        var ch = settings.GetComponent<CreditsHelper>();
        var audio = Btn("AudioButton", settings.transform, ch.ToggleAudio);
        ch.audioTxt = Txt("AudioText", audio.transform);
        ch.defaultSelectedButton = audio.gameObject;
        ch.dataTrackingBtn = Btn("DataTrackingButton", settings.transform, ch.ToggleDataTracking);
        ch.dataTrackingBtnTxt = Txt("DataTrackingText", ch.dataTrackingBtn.transform);
        ch.restoreBtn = Btn("RestoreButton", settings.transform);
        Btn("SettingsBackButton", settings.transform, panels.HideOptionsPanel);

        var pause = Panel("PausePanel", u, UiMenuElements.MenuPause);
        var p = pause.transform;
        Txt("PauseTitle", p, "Paused");
        // Resume hides the pause panel, then FINISHED leads back to Gameplay.
        Btn("ResumeButton", p, panels.HidePausePanel, Finished);
        Btn("PauseSettingsButton", p, panels.ShowOptionsPanel);
        Btn("PausePugsButton", p, panels.HidePausePanel, OpenCharSelect);
        // Hides pause, shows the main menu, then fires FINISHED.
        Btn("PauseMenuButton", p, panels.HidePausePanel, panels.ShowMenu, Finished);
        var gsBtn = Btn("PauseGameServicesButton", p);
        control.GetComponent<ApplicationPaused>().pauseMenu = pause;

        var gs = Panel("GameServicesPanel", u, UiMenuElements.MenuGameServices, typeof(ButtonControllerScript), typeof(GameServicesScript));
        var g = gs.transform;
        var bc = gs.GetComponent<ButtonControllerScript>();
        var gss = gs.GetComponent<GameServicesScript>();
        gss.signINOUTScreen = gs;
        gss.pauseScreen = pause;
        // The sign-in screen is opened before determineButton runs; the sign-in, sign-out and
        // toggle buttons also call determineButton after their own action.
        gsBtn.onClick.AddListener(gss.ActivateSignInOutScreen);
        gsBtn.onClick.AddListener(bc.determineButton);
        bc.GameServicesButton = gsBtn.gameObject;
        bc.statusText = Txt("GameServicesStatus", g);
        bc.descriptionText = Txt("GameServicesDescription", g);
        bc.signInButton = Btn("SignInButton", g, bc.SignIn, bc.determineButton).gameObject;
        bc.signOutButton = Btn("SignOutButton", g, bc.SignOut, bc.determineButton).gameObject;
        Btn("LoginToggleButton", g, bc.toggleLogin, bc.determineButton);
        bc.achievementButton = Btn("AchievementsButton", g);
        bc.AchievementsButton = bc.achievementButton.gameObject;
        Btn("GameServicesBackButton", g, gss.DeactivateSignInOutScreen);

        var hud = Ui("HUD", u);
        var h = hud.transform;
        var ph = Hud<InGamePauseBtnHelper>("PauseHud", h);
        ph.pauseBtnGroup = Ui("PauseButtonGroup", ph.transform);
        Btn("PauseButton", ph.pauseBtnGroup.transform, control.GetComponent<ApplicationPaused>().CheckIfCanShowPauseScreen);

        var rw = Hud<RewindBtnHelper>("RewindHud", h);
        var rb = Btn("RewindButton", rw.transform, rw.DoRewind);
        rw.btn = rb.gameObject;
        rw.btnTxt = Txt("RewindText", rb.transform);
        rw.videoImg = Img("RewindVideoIcon", rb.transform).gameObject;
        rw.dimScreen = Img("RewindDim", rw.transform).gameObject;
        rw.noAdsToShowPromt = Popup("RewindNoAdsToShow", rw.transform, "No videos to show right now. Try again later.");
        rw.noAdsPromt = Popup("RewindNoAds", rw.transform, "Videos are not available.");
        rw.rewindInfoPopup = Popup("RewindInfoPopup", rw.transform, "");
        rw.rewindPopupText = rw.rewindInfoPopup.GetComponentInChildren<Text>(true);
        Btn("RewindInfoWatchButton", rw.rewindInfoPopup.transform, Hide(rw.rewindInfoPopup), rw.ShowAd);

        var lg = Hud<LevelGoalsPopup>("LevelGoalsHud", h);
        lg.btnGroup = Ui("LevelGoalsButtonGroup", lg.transform);
        lg.uiPannel = Panel("LevelGoalsPanel", lg.transform, UiMenuElements.MenuLevelGoals);
        // UpdatePopup runs before the panel is shown.
        var lgb = Btn("LevelGoalsButton", lg.btnGroup.transform, lg.UpdatePopup, Show(lg.uiPannel));
        // Fills imgLevelObjectiveStarOnBtn_01 to _03 by name through Set.
        for (int i = 1; i <= 3; i++) Set(lg, "imgLevelObjectiveStarOnBtn_0" + i, Img("GoalButtonStar" + i, lgb.transform));
        Objectives(lg, lg.uiPannel.transform, "Goal");
        Btn("LevelGoalsClose", lg.uiPannel.transform, Hide(lg.uiPannel));

        var fh = Hud<InGameFreeHintButtonHelper>("FreeHintHud", h);
        fh.hintToggleGroup = Ui("FreeHintGroup", fh.transform);
        Btn("FreeHintButton", fh.hintToggleGroup.transform, fh.OnClick);
        var hb = Hud<InGameHintBtnHelper>("HintToggleHud", h);
        hb.hintToggleGroup = Ui("HintToggleGroup", hb.transform);
        hb.hintToggleBtn = Btn("HintToggleButton", hb.hintToggleGroup.transform, hb.OnClick);
        var wp = Hud<InGameWinPrizeHelper>("WinPrizeHud", h);
        wp.btnGroup = Ui("WinPrizeGroup", wp.transform);
        Btn("WinPrizeButton", wp.btnGroup.transform, wp.OnWinPrizeButtonPressed, pm.ClaimPrize);
        var pw = Hud<PowerupUiHelper>("PowerupHud", h);
        pw.uiElementRoot = Ui("PowerupGroup", pw.transform);
        pw.movesTextElement = Txt("PowerupMovesText", pw.uiElementRoot.transform);
        pw.movesTakenString = "MovesTakenString";
        pw.movesTakenStringPlural = "MovesTakenStringPlural";
        var cu = Hud<ControlsUiHelper>("ControlsHud", h);
        cu.handImage = Img("ControlsHand", cu.transform).gameObject;
        var du = Hud<DigUiHelp>("DigHud", h);
        du.root = Ui("DigHint", du.transform);
        // The only map with a sandpit, S, is the third entry in levels, named "003".
        du.firstLevelWithSandpit = 2;
        Txt("DigHintText", du.root.transform, "Double tap to dig!");
        Btn("DigButton", du.root.transform, digging.OnDigButton);

        var la = Hud<LevelStartAd>("LevelStartAdHud", h);
        la.levelToStartShowingAds = 1;
        la.SHOW_AD_PROBABILITY = 0.5f;
        la.levelStartAdPopup = Popup("LevelStartAdPopup", la.transform, "Thanks for watching! A pug of your own means no more ads.", UiMenuElements.MenuLevelStartAd);
        Btn("LevelStartAdBuyPugButton", la.levelStartAdPopup.transform, Hide(la.levelStartAdPopup), la.OnSelectPurchasePug);
        la.CarrotPopup = Hud<CarrotHelper>("CarrotHud", h);
        // Closing the carrot panel calls the helper's Disable rather than hiding the popup.
        la.CarrotPopup.uiPannel = Popup("CarrotPanel", la.CarrotPopup.transform, "Pugs with perks are waiting in the shop!", UiMenuElements.MenuPopup, la.CarrotPopup.Disable);
        var rk = Hud<ReplayKitUiHelper>("ReplayKitHud", h);
        rk.startServicesPopup = Popup("RecordPopup", rk.transform, "Record or broadcast your game?");
        rk.startServicesBtn = Btn("RecordButton", rk.transform, rk.OnServicesBtnPress).gameObject;
        rk.spriteRecord = new Sprite { name = "Record" };
        rk.spriteStopRecord = new Sprite { name = "StopRecord" };

        var bh = Hud<BustedHelp>("BustedHelpHud", h);
        // Parented to the canvas root rather than the HUD, so it is not grouped with the HUD
        // children.
        bh.uiHelpPannel = Panel("BustedHelpPanel", u, UiMenuElements.MenuBustedHelp, typeof(SolutionHelper));
        var sh = bh.uiHelpPannel.GetComponent<SolutionHelper>();
        Txt("BustedHelpText", sh.transform, "Stuck? Watch a video to see the way to the goal.");
        sh.parentPanel = bh.uiHelpPannel;
        sh.hintBtnUiGroup = Ui("SolutionButtonGroup", sh.transform);
        // Hides the panel and then calls the same handler as the free hint button.
        sh.showSolutionBtn = Btn("ShowSolutionButton", sh.hintBtnUiGroup.transform, Hide(sh.parentPanel), fh.OnClick);
        sh.defaultSelectedButton = Btn("BustedHelpClose", sh.transform, Hide(sh.parentPanel)).gameObject;

        var lc = Panel("LevelCompletePanel", u, UiMenuElements.MenuLevelResults, typeof(LevelResults), typeof(ShareButtonHelper));
        var l = lc.transform;
        var lr = lc.GetComponent<LevelResults>();
        Txt("LevelCompleteTitle", l, "Level complete!");
        // Objectives sets the same field names as on LevelGoalsPopup, so LevelResults needs those
        // public fields too.
        Objectives(lr, l, "Result");
        lr.levelCompleteThreeStarsTxt = Txt("GoodJobText", l);
        Txt("Txt_ItemsCollected", l);
        lr.goodJobTextIds = new List<string> { "GoodJob_1", "GoodJob_2", "GoodJob_3" };
        lr.minTimeToShownFreeCoinsPromt = 2;
        lr.maxTimeToShownFreeCoinsPromt = 5;
        // Next moves Control to game setup, the same handler as Play.
        lr.defaultSelectedButton = Btn("NextButton", l, ctl.MoveToSetupGameState).gameObject;
        var ecb = Btn("ExtraCoinsButton", l, lr.ShowAdForMoreCoins);
        lr.extraCoinsBtn = ecb.gameObject;
        lr.extraCoinsBtnText = Txt("ExtraCoinsText", ecb.transform);
        lr.coinRewardFX = Ui("ResultsCoinFX", l);
        lr.coinRewardFXForFreeExtraCoins = Ui("ResultsFreeCoinFX", l);
        lr.noAdsPromt = Popup("ResultsNoAds", l, "Videos are not available.");
        lr.noAdsToShowPromt = Popup("ResultsNoAdsToShow", l, "No videos to show right now. Try again later.");
        lr.threeStarRewardPromt = Popup("ThreeStarRewardPopup", l, "Three stars! Watch a video for extra coins?");
        Btn("ThreeStarRewardWatchButton", lr.threeStarRewardPromt.transform, Hide(lr.threeStarRewardPromt), lr.ShowAdForMoreCoins);
        lr.extraFreeCoinsPromt = Popup("ExtraFreeCoinsPopup", l, "Free coins! Watch a video to get them?");
        Btn("ExtraFreeCoinsWatchButton", lr.extraFreeCoinsPromt.transform, Hide(lr.extraFreeCoinsPromt), lr.ShowAdForMoreCoins);
        var share = lc.GetComponent<ShareButtonHelper>();
        share.theEntireUi = ui;
        Btn("ShareButton", l, share.OnShareBtnPressed);
        var prize = Btn("PrizeButton", l);
        var gp = prize.gameObject.AddComponent<GetPrizeButtonHelper>();
        prize.onClick.AddListener(gp.OnClick);
        // The helper's OnClick runs before ClaimPrize.
        prize.onClick.AddListener(pm.ClaimPrize);
        gp.thisButn = prize;
        gp.btnText = Txt("PrizeButtonText", prize.transform);
        gp.anim = prize.gameObject.AddComponent<Animator>();
        gp.animOverride = "Pulse";
        gp.canGetPrizeStringMsg = "GetPrize";
        gp.notEnoughCoinsMsgKey = "NotEnoughCoins";
        // Opening from the results panel makes the back button reopen it.
        Btn("ResultsPugsButton", l, OpenCharSelectFrom(lc));

        var bp = Panel("BustedPanel", u, UiMenuElements.MenuBusted, typeof(BustedScreenHelper));
        var bs = bp.GetComponent<BustedScreenHelper>();
        bs.bustedPanelContent = Ui("BustedContent", bp.transform);
        Txt("BustedTitle", bs.bustedPanelContent.transform, "Busted!");
        bs.txtPugName = Txt("BustedPugName", bs.bustedPanelContent.transform);
        bs.defaultSelectedButton = Btn("RetryButton", bs.bustedPanelContent.transform, bs.OnPlayPressed).gameObject;
        Btn("BustedPugsButton", bs.bustedPanelContent.transform, OpenCharSelectFrom(bp));
        bs.charVerticalOffset = -0.25f;
        bs.charRotation = 25f;

        charSelect = Panel("CharSelectPanel", u, UiMenuElements.MenuCharSelect, typeof(CharSelectCreator), typeof(ShareButtonHelper));
        var t = charSelect.transform;
        var cs = charSelect.GetComponent<CharSelectCreator>();
        var scroll = Ui("CharScroll", t, typeof(ScrollRect), typeof(SimpleScrollSnap));
        var content = Ui("CharScrollContent", scroll.transform);
        scroll.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
        scroll.GetComponent<ScrollRect>().horizontal = true;
        // One slot per CharType at x = i * Slot, named CharSlot_01 onward; the third slot sits at
        // x 200.
        for (int i = 0; i < Enum.GetValues(typeof(CharType)).Length; i++)
            ((RectTransform)Ui("CharSlot_" + (i + 1).ToString("00"), content.transform).transform).anchoredPosition = new Vector2(i * Slot, 0);
        cs.scrollSnap = scroll.GetComponent<SimpleScrollSnap>();
        // Select runs PickedNewChar, hides the panel, runs NewCharachterChosen, then fires
        // FINISHED.
        cs.selectCharBtn = Btn("SelectCharButton", t, cs.PickedNewChar, Hide(charSelect), cs.NewCharachterChosen, Finished);
        cs.buyCharBtn = Btn("BuyCharButton", t, cs.PurchaseCurrentSelectedChar);
        cs.buyCharText = Txt("BuyCharText", cs.buyCharBtn.transform);
        // Paging drags the scroll by one slot width: left by +Slot, right by -Slot.
        cs.pageLeftButton = Btn("PageLeftButton", t, () => EngineHost.Drag(scroll, new Vector2(Slot, 0)));
        cs.pageRightButton = Btn("PageRightButton", t, () => EngineHost.Drag(scroll, new Vector2(-Slot, 0)));
        // The lineup starts at x 57, three units in front of the lineup camera at x 60.
        cs.lineupStartLocation = Place("LineupStartLocation", null, new Vector3(57, 1, 0));
        cs.totalUlockedPugs = Txt("UnlockedPugsTotal", t);
        cs.pugNameTxt = Txt("PugName", t);
        cs.pugReq = Txt("PugRequirement", t);
        cs.pugDetails = Txt("PugDetails", t);
        cs.pugBio = Txt("PugBio", t);
        cs.rareGroup = Ui("RareGroup", t);
        Txt("RareText", cs.rareGroup.transform, "Rare!");
        cs.popupSmartyAds = Popup("SmartyPopup", t, "Tired of hint videos? One pug gives you every hint for free.");
        cs.noAdsToShowPromt = Popup("CharNoAdsToShow", t, "No videos to show right now. Try again later.");
        cs.noAdsPromt = Popup("CharNoAds", t, "Videos are not available.");
        cs.unlockWithVideoBtn = Btn("UnlockWithVideoButton", t, cs.WatchVideoAdToUnlockPug).gameObject;
        cs.cameraLight = cameraLight;
        cs.hiddenPugMaterial = new Material("HiddenPug");
        cs.pugUnlockedParticles = Obj("PugUnlockedFX", null, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        cs.specialTextColor = Color.yellow;
        var csShare = charSelect.GetComponent<ShareButtonHelper>();
        csShare.theEntireUi = ui;
        cs.shareBtn = Btn("CharShareButton", t, csShare.OnShareBtnPressed).gameObject;
        Btn("PugVoiceButton", t, cs.PlayAudioForUnlockedPug);
        // Back reopens the recorded screen, if any, and re-runs MenuCamera when that screen is the
        // main menu; panels.menuPanel is read at click time, after it is set below. It ends with
        // FINISHED.
        Btn("CharBackButton", t, Hide(charSelect), () => { if (charSelectReturn) charSelectReturn.SetActive(true); if (charSelectReturn == panels.menuPanel) MenuCamera(); }, Finished);

        var dp = Panel("DigPanel", u, UiMenuElements.MenuDig);
        var d = dp.transform;
        digging.uiScreen = dp;
        digging.collectibleName = Txt("CollectibleName", d);
        digging.collectilbeStats = Txt("CollectibleStats", d);
        digging.collectilbeInfo = Txt("CollectibleInfo", d);
        digging.collectibleImg = Img("CollectibleImage", d);
        digging.collectibleNoneImg = new Sprite { name = "NoCollectible" };
        // The localized text is read once while the scene is built.
        digging.noAward = ScriptLocalization.Get("NoAward");
        digging.btnNoCharUnlock = Btn("DigOkButton", d, Hide(dp));
        // Unlocking hides the panel, unlocks an eligible character from collectibles, then opens
        // character select with no return screen.
        digging.btnUnlockChar = Btn("DigUnlockButton", d, Hide(dp), () => CharManager.instance.UnlockEligableCharFromCollectibles(), OpenCharSelect);

        pm.prizePanel = Panel("PrizePanel", u, UiMenuElements.MenuPrize);
        pm.prizeText = Txt("PrizeText", pm.prizePanel.transform);
        Btn("PrizeOkButton", pm.prizePanel.transform, Hide(pm.prizePanel));
        Btn("PrizePugsButton", pm.prizePanel.transform, Hide(pm.prizePanel), OpenCharSelect);

        var st = Hud<StoryScreenHelper>("StoryHud", u);
        st.root = Panel("StoryPanel", u, UiMenuElements.MenuStory);
        st.titleText = Txt("StoryTitle", st.root.transform);
        st.storyText = Txt("StoryText", st.root.transform);
        st.defaultSelectedButton = Btn("StoryOkButton", st.root.transform, Hide(st.root)).gameObject;

        var hint = Panel("HelpHintanel", u, UiMenuElements.UiHint, typeof(HelpHintPanelHelper));
        Txt("HelpHintText", hint.transform);
        hint.GetComponent<HelpHintPanelHelper>().defaultSelectedButton = Btn("HelpHintOkButton", hint.transform, Hide(hint)).gameObject;

        // Each purchase popup gets its own container on the canvas, named after its case.
        iap.iapPurchaseFailedPopup = Popup("IapFailedPopup", Ui("IAP_Purchase_Failed", u).transform, "Purchase failed");
        iap.iapPurchaseFailedPopupFailReason = Txt("IapFailedReason", iap.iapPurchaseFailedPopup.transform);
        iap.restorePopupOk = Popup("IapRestoreOkPopup", Ui("IAP_Restore_Ok", u).transform, "Your purchases have been restored.");
        iap.restorePopupFail = Popup("IapRestoreFailPopup", Ui("IAP_Restore_Fail", u).transform, "Nothing could be restored.");

        var splash = Hud<SplashScreen>("SplashScreen", u);
        splash.firstScreen = Img("SplashFirst", splash.transform).gameObject;
        splash.secondScreen = Img("SplashSecond", splash.transform).gameObject;
        splash.screenTime = 2f;
        // Panel references are assigned last; the handlers built above read them only when
        // clicked.
        panels.optionsPanel = settings;
        panels.optionsTint = optionsTint;
        panels.menuPanel = menu;
        panels.pausePanel = pause;
        panels.levelCompletePanel = lc;
        panels.bustedPanel = bp;
        // The toast starts active and has a five-second lifetime.
        Txt("WelcomeToast", u, "Welcome!").gameObject.AddComponent<DestroyByTime>().lifetime = 5f;
    }

    /// <summary>
    /// For i 1 to 3 sets the fields ending _01 to _03 by name; prefix "Goal" makes the children
    /// GoalTitle1, GoalDesc1, GoalStar1 and so on, nine in all.
    /// </summary>
    static void Objectives(object helper, Transform parent, string prefix)
    {
        for (int i = 1; i <= 3; i++)
        {
            Set(helper, "txtLevelObjectiveTitle_0" + i, Txt(prefix + "Title" + i, parent));
            Set(helper, "txtLevelObjectiveDesc_0" + i, Txt(prefix + "Desc" + i, parent));
            Set(helper, "imgLevelObjectiveStar_0" + i, Img(prefix + "Star" + i, parent));
        }
    }
}
