/*
 * Drives screens and presentation code through scripted steps and checks the results: story pages
 * on the first level of each page, pausing and muting on focus loss, goal pugs in the van or at
 * the castle, camera targets, analytics posting and its opt-out, screenshot sharing, small UI
 * effects, scene bootstrapping, and a build variant picked by Boot's build argument. Static
 * helpers read the player and camera transforms, the gameflow state machine and the master volume.
 * Select unlocks a character and switches to it through the pause menu. Positions are compared
 * within a distance tolerance and directions within an angle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DeltaDNA;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityStandardAssets.ImageEffects;
using VoxelBusters.NativePlugins;
using Xunit;
using AnalyticsEvents = UnityEngine.Analytics.Analytics;

public class ScreenTests : GameTest
{
    /// <summary>
    /// Sound id compared against posted events. The four click steps in
    /// SmallPartsHandClickSoundPopupToastRecordButtonOutline post it four times.
    /// </summary>
    const string Click = "2698747613";
    static Transform Player => Obj("Unit_Player(Clone)").transform;
    static Transform Cam => Camera.main.transform;
    static PlayMakerFSM Fsm => Control.instance.gameflowFSM;
    static float Volume => AkSoundEngine.rtpc["Master_Volume"];

    /// <summary>
    /// Passes when the straight-line distance is below tol, with a default of 0.3. The message
    /// prints both vectors for diagnosis.
    /// </summary>
    static void Near(Vector3 want, Vector3 got, float tol = 0.3f) => Assert.True(Vector3.Distance(want, got) < tol, want + " vs " + got);

    /// <summary>
    /// The dot product of normalized vectors is the cosine of their angle, so this passes when the
    /// angle is under deg. For 1 degree the cosine must exceed about 0.99985. A zero vector gives a
    /// dot of 0 and fails.
    /// </summary>
    static bool Facing(Vector3 dir, Vector3 forward, float deg) => Vector3.Dot(dir.normalized, forward.normalized) > Math.Cos(deg * Math.PI / 180);

    /// <summary>
    /// The single wait of 3 comes after all the swipes, giving a win or bust time to play out.
    /// </summary>
    void Swipes(params string[] dirs) => Run(dirs.Select(d => "swipe " + d).Append("wait 3").ToArray());

    void NextLevel() => Run("click NextButton", "wait 1", "click LevelStartAdPopupClose", "wait 1");

    /// <summary>
    /// GetComponentsInChildren without includeInactive skips inactive children, so only the visible
    /// van pugs are listed.
    /// </summary>
    static string[] VanPugs() => Obj("CamperVan").GetComponentsInChildren<PlayerUnit>().Select(u => u.name).ToArray();

    /// <summary>
    /// Unlocks the target first so its select button is available. The drag is 100 times the
    /// difference of the enum values, positive when moving back toward an earlier character.
    /// </summary>
    void Select(CharType from, CharType to)
    {
        CharManager.instance.UnlockSpecificChar(to);
        Run("click PauseButton", "click PausePugsButton", "wait 1", "drag CharScroll " + 100 * ((int)from - (int)to), "wait 1", "click SelectCharButton", "wait 1");
    }

    [Fact]
    public void StoryScreenShowsPageTitleAndStoryOnFirstLevelOfEachPage()
    {
        // The first level of a page opens with the page title and story; level 2 opens without
        // them.
        Run("wait 5", "click PlayButton", "wait 1");
        Assert.True(Shown("StoryPanel"));
        Assert.Equal("Beach 1/2", TextOf("StoryTitle"));
        Assert.StartsWith("The sun is out and the beach is calling.", TextOf("StoryText"));
        Run("click StoryOkButton", "wait 1");
        Swipes("right", "right", "right", "right");
        NextLevel();
        Assert.Equal("002", LevelManager.instance.GetActiveLevelName());
        Assert.False(Shown("StoryPanel"));
        Swipes("up", "up", "right", "right", "right", "down", "down", "right");
        NextLevel();
        // Level 3 raises a help hint partway through, which has to be dismissed before the last
        // swipe.
        Run("swipe right", "swipe right", "swipe right", "wait 1", "click HelpHintOkButton", "swipe right", "wait 3");
        NextLevel();
        Assert.Equal("004", LevelManager.instance.GetActiveLevelName());
        Assert.True(Shown("StoryPanel"));
        Assert.Equal("Beach 2/2", TextOf("StoryTitle"));
        Assert.StartsWith("The guards are on their toes now.", TextOf("StoryText"));
    }

    [Fact]
    public void StoryScreenIsNotShownAgainAfterReboot()
    {
        Run("wait 5", "click PlayButton", "wait 1");
        Assert.True(Shown("StoryPanel"));
        // Once seen, the story is not shown again after a restart: play goes straight to the HUD
        // on page 0.
        Boot();
        Run("wait 5", "click PlayButton", "wait 1");
        Assert.Equal(0, LevelPageHelper.GetCurrentLevelMenuPage());
        Assert.True(Shown("HUD"));
        Assert.False(Shown("StoryPanel"));
    }

    [Fact]
    public void PauseOnFocusReturnPauseButtonAndPanels()
    {
        // Losing focus on the menu does not pause.
        Run("wait 5", "focus off", "focus on");
        Assert.False(Shown("PausePanel"));
        Run("click SettingsButton");
        Assert.True(Shown("SettingsPanel") && Shown("OptionsTint"));
        Run("click SettingsBackButton");
        Assert.False(Shown("SettingsPanel") || Shown("OptionsTint"));
        Run("click PlayButton", "wait 1");
        Assert.False(Shown("MenuPanel"));
        Run("click StoryOkButton", "wait 1");
        Assert.True(Shown("PauseButtonGroup"));
        // In a level, focus loss mutes the master volume. Regaining focus restores 100 and opens
        // the pause panel with its tint.
        Run("focus off");
        Assert.False(Shown("PausePanel"));
        Assert.Equal(0f, Volume);
        Run("focus on");
        Assert.Equal(100f, Volume);
        Assert.True(Shown("PausePanel") && Shown("OptionsTint"));
        Run("click ResumeButton");
        Assert.False(Shown("PausePanel") || Shown("OptionsTint"));
        Run("pause on");
        Assert.True(Shown("PausePanel"));
        Run("click ResumeButton");
        Run("click PauseButton");
        Assert.True(Shown("PausePanel"));
        Assert.Equal("PauseMenuScreen", Fsm.ActiveStateName);
        Run("click PauseMenuButton");
        Assert.True(Shown("MenuPanel"));
        Assert.False(Shown("PausePanel"));
        Run("click PlayButton", "wait 1", "swipe right", "wait 1");
        Assert.False(Shown("PauseButtonGroup"));
    }

    [Fact]
    public void PauseIsNotShownWhenWonOrBlockedAndFocusRespectsAudioChoice()
    {
        var paused = Control.instance.GetComponent<ApplicationPaused>();
        Run("wait 5", "click PlayButton", "wait 1");
        Assert.True(Shown("StoryPanel"));
        // An open story panel keeps the focus cycle from pausing.
        Run("focus off", "focus on");
        Assert.False(Shown("PausePanel"));
        Run("click StoryOkButton", "click LevelGoalsButton", "focus off", "focus on");
        Assert.True(Shown("LevelGoalsPanel"));
        // While the level goals panel is open, the pause check leaves the state machine in
        // Gameplay. After the panel closes, the same check moves it to PauseMenuScreen.
        paused.CheckIfCanShowPauseScreen();
        Assert.Equal("Gameplay", Fsm.ActiveStateName);
        Assert.False(Shown("PausePanel"));
        Run("click LevelGoalsClose");
        paused.CheckIfCanShowPauseScreen();
        Assert.Equal("PauseMenuScreen", Fsm.ActiveStateName);
        // Turning audio off in settings keeps the volume at 0 when focus returns.
        Run("click PauseSettingsButton", "click AudioButton", "click SettingsBackButton", "click ResumeButton", "focus off", "focus on");
        Assert.Equal(0f, Volume);
        Run("click ResumeButton");
        // Once the level is won, the pause check no longer opens the pause screen.
        Swipes("right", "right", "right", "right");
        paused.CheckIfCanShowPauseScreen();
        Assert.Equal("Gameplay", Fsm.ActiveStateName);
        Assert.False(Shown("PausePanel"));
    }

    [Fact]
    public void GoalTileFillsVanOrPutsJulietAtCastleForRomeo()
    {
        StartFirstLevel();
        var van = VanPugs();
        Assert.True(Shown("CamperVan"));
        Assert.False(Shown("PugCastle"));
        // The van holds three different goal pugs. It never includes the active Pug_001 or
        // Pug_039, and it is not simply the next three characters in order.
        Assert.Equal(3, van.Distinct().Count());
        Assert.DoesNotContain("GoalPugPug_001(Clone)", van);
        Assert.DoesNotContain("GoalPugPug_039(Clone)", van);
        Assert.NotEqual(new[] { "GoalPugPug_002(Clone)", "GoalPugPug_003(Clone)", "GoalPugPug_004(Clone)" }, van);
        // A fresh placer gets one spawn spot per character and fills its list after one engine
        // step. 48 is two fewer than the 50 characters.
        var placer = new GameObject("Placer").AddComponent<GoalTilePugPlacer>();
        placer.camperVan = new GameObject("Van");
        placer.pugCastle = new GameObject("Castle");
        placer.pugSpawnLocations.AddRange(CharManager.instance.characters.Select(c => new GameObject("Spot").transform));
        EngineHost.Step();
        Assert.Equal(48, placer.pugs.Count);
        // With Pug_037 active the castle replaces the van. Pug_039 is parented to it and placed at
        // JulietSpot horizontally; the height is not compared.
        Select(CharType.Pug_001, CharType.Pug_037);
        Assert.Equal(CharType.Pug_037, CharManager.instance.GetActiveChar().character);
        Assert.False(Shown("CamperVan"));
        Assert.True(Shown("PugCastle"));
        var juliet = Obj("GoalPugPug_039(Clone)").transform;
        Assert.True(juliet.gameObject.activeInHierarchy);
        Assert.Equal("PugCastle", juliet.parent.name);
        var spot = Obj("JulietSpot").transform.position;
        Assert.Equal((spot.x, spot.z), (juliet.position.x, juliet.position.z));
        Select(CharType.Pug_037, CharType.Pug_001);
        Assert.True(Shown("CamperVan"));
        Assert.False(Shown("PugCastle"));
    }

    [Fact]
    public void CameraFollowsPlayerGoalBustedAndLineup()
    {
        var look = CameraSmoothLookAt.instance;
        var dof = Camera.main.GetComponent<DepthOfField>();
        var menuSpot = Obj("LandscapeCameraSpot").transform.position;
        // The menu camera sits at LandscapeCameraSpot, and it returns there after a visit to the
        // lineup.
        Near(menuSpot, Cam.position, 0.01f);
        Run("wait 5", "click PugsButton", "wait 1", "click CharBackButton");
        Near(menuSpot, Cam.position, 0.01f);
        StartFirstLevel();
        Assert.Same(Camera.main, Obj("UI").GetComponent<Canvas>().worldCamera);
        Assert.Same(Player, look.target);
        Assert.Same(Player, dof.focalTransform);
        // In play the camera, its look target and the depth-of-field focus all follow the player,
        // with the camera at the far offset.
        Near(Player.position + look.targetPositionFarOffset, Cam.position);
        Swipes("right", "right", "right", "right");
        var goal = LevelManager.instance.GetCurrrentLevelGoal();
        Assert.Same(goal, look.target);
        // On a win the target switches to the level goal, and the camera settles at the near
        // offset within 0.5.
        Near(goal.position + look.targetPositionNearOffset, Cam.position, 0.5f);
        NextLevel();
        var first = Player;
        Swipes("right", "right");
        Assert.True(Shown("BustedPanel"));
        // A bust moves the camera to BustedCamera, matching its position and facing within 1
        // degree.
        var busted = Obj("BustedCamera").transform;
        Near(busted.position, Cam.position, 0.01f);
        Assert.True(Facing(busted.forward, Cam.forward, 1));
        // Retry spawns a new player object, and the depth-of-field focus follows it.
        Run("click RetryButton", "wait 2");
        Assert.NotSame(first, Player);
        Assert.Same(Player, dof.focalTransform);
        Run("click PauseButton", "click PausePugsButton", "wait 3");
        Assert.True(Shown("CharSelectPanel"));
        Assert.True(Facing(look.lineupCamera.transform.forward, Cam.forward, 1));
        // The lineup view faces like lineupCamera and sits 5 units along x from the first
        // character.
        Near(CharManager.instance.characters[0].charGameObject.transform.position + new Vector3(5, 0, 0), Cam.position);
    }

    [Fact]
    public void TelemetryPostsRecordTheirEventsWithTypedFieldsOnlyWhileTrackingIsOn()
    {
        StartFirstLevel();
        Run("wait 8");
        var t = TelemetryManager.instance;
        var dd = DDNA.Instance.RecordedEvents;
        // Sixteen calls are expected to yield seventeen events. An extra itemCollected lands
        // between pointsChanged and lowFPS, in addition to the last one from
        // PostItemCollectibleCollected.
        void PostAll()
        {
            t.PostGameBootedEvent();
            t.PostLevelStartEvent();
            t.PostLevelEndEvent("001", TelemetryLevelEndReason.Won, 12.5f, 4, "i");
            t.PostLevelEndEvent("001", TelemetryLevelEndReason.Busted, 3f, 2, "i");
            t.PostPickupCollected("Coin", "Coin");
            t.PostPrizeWon(PrizeType.Character, "Biscuit");
            t.PostSelfieTaken("Biscuit");
            t.PostUndoStarted();
            t.PostPlayerFeedback("fun");
            t.PostPointsChanged(100, 10, TelemetryPointChangeReason.PLAY_LEVEL);
            t.PostLowFpsEvent(20f);
            t.PostAdShow("Hint", "unity", "", "", "Finished", "rewarded");
            t.PostAdRequest("unity", "", "", 120, "", "Ready", "rewarded", 2);
            t.PostTransactionEvent("Pug_019", "USD", 99, "tx1");
            t.PostNotificationOpened(true);
            t.PostItemCollectibleCollected("Shell");
        }
        dd.Clear();
        AnalyticsEvents.events.Clear();
        PostAll();
        Assert.Equal(new[] { "gameBooted", "missionStarted", "missionCompleted", "missionFailed", "pickupCollected", "prizeWon", "selfieTaken", "undo", "playerFeedback", "pointsChanged", "itemCollected", "lowFPS", "adShow", "adRequest", "transaction", "notificationOpened", "itemCollected" }, dd.Select(e => e.Name));
        // The second analytics sink gets the same sequence without the itemCollected and
        // transaction events.
        Assert.Equal(dd.Select(e => e.Name).Where(n => n != "itemCollected" && n != "transaction"), AnalyticsEvents.events.Select(e => e.Key));
        Dictionary<string, object> F(string name) => dd.First(e => e.Name == name).Parameters;
        Assert.Equal(false, F("missionCompleted")["isTutorial"]);
        // Play time, move count and point values are recorded as strings. The ad request timing,
        // waterfall index, userXP and the boolean flags keep their types.
        Assert.Equal("12.5", F("missionCompleted")["levelPlayTime"]);
        Assert.Equal("4", F("missionCompleted")["levelMovesTaken"]);
        Assert.Equal("lvl001", F("missionCompleted")["missionName"]);
        Assert.Equal("scne1", F("missionStarted")["missionID"]);
        Assert.Equal("Busted", F("missionFailed")["terminationReason"]);
        Assert.Equal("Biscuit", F("selfieTaken")["charName"]);
        Assert.Equal("100", F("pointsChanged")["pointsTotal"]);
        Assert.Equal("10", F("pointsChanged")["pointsChangeDelta"]);
        Assert.Equal(120, F("adRequest")["adRequestTimeMs"]);
        Assert.Equal(2, F("adRequest")["adWaterfallIndex"]);
        Assert.IsType<int>(F("adShow")["userXP"]);
        Assert.Equal("Finished", F("adShow")["adStatus"]);
        Assert.Equal(true, F("notificationOpened")["notificationLaunch"]);
        Assert.Equal("tx1", F("transaction")["transactionID"]);
        Assert.IsType<Dictionary<string, object>>(dd.Last().Parameters["reward"]);
        Assert.Equal("20", F("lowFPS")["averageFPS"]);
        // With those events dropped, index 1 of the second sink is missionStarted.
        Assert.Equal("lvl001", AnalyticsEvents.events[1].Value["missionName"]);
        Assert.Equal(false, AnalyticsEvents.events[1].Value["isTutorial"]);
        // After the opt-out the same calls record nothing in either sink.
        t.PlayersWantsTrackingOff();
        dd.Clear();
        AnalyticsEvents.events.Clear();
        PostAll();
        Assert.Empty(dd);
        Assert.Empty(AnalyticsEvents.events);
    }

    [Fact]
    public void ShareHidesUiCapturesAndStartsChooserOnHandheld()
    {
        Boot(device: "handheld");
        StartFirstLevel();
        // Signing in to game services is what allows the selfie report at the end.
        Run("click PauseButton", "click PauseGameServicesButton", "click SignInButton", "click GameServicesBackButton", "click ResumeButton");
        Swipes("right", "right", "right", "right");
        var ui = Obj("UI").GetComponent<CanvasGroup>();
        // Invoking the click directly shows that the UI is hidden and locked at once, with no
        // share calls yet. The capture and the share follow on the next engine step, after which
        // the UI is restored.
        Obj("ShareButton").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(0f, ui.alpha);
        Assert.False(ui.interactable);
        Assert.Empty(AndroidJavaObject.calls);
        EngineHost.Step();
        Assert.Equal(1f, ui.alpha);
        Assert.True(ui.interactable);
        var png = Path.Combine(saveDir, "screenshot.png");
        // Checks the first four bytes of the written file against a fixed header.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png).Take(4));
        var calls = AndroidJavaObject.calls;
        // The share goes through an intent carrying the file uri, the share text and the image
        // type. It is wrapped in a chooser, and startActivity is the last call made.
        Assert.Contains("android.net.Uri.parse(file://" + saveDir + "/screenshot.png)", calls);
        Assert.Contains(calls, c => c.StartsWith("android.content.Intent.putExtra(") && c.EndsWith(", Join the #Puglife Party!)"));
        Assert.Contains(calls, c => c.StartsWith("android.content.Intent.setType(image/png"));
        Assert.Contains(calls, c => c.Contains("createChooser(android.content.Intent"));
        Assert.EndsWith("startActivity(android.content.Intent)", calls.Last());
        Assert.Contains("Selfie:1", NPBinding.GameServices.reports);
    }

    [Fact]
    public void ShareOnDesktopSignedOutOnlyCaptures()
    {
        // On desktop while signed out, sharing only writes the screenshot and leaves the UI
        // visible.
        StartFirstLevel();
        Swipes("right", "right", "right", "right");
        Run("click ShareButton");
        Assert.True(File.Exists(Path.Combine(saveDir, "screenshot.png")));
        Assert.Equal(1f, Obj("UI").GetComponent<CanvasGroup>().alpha);
        Assert.Empty(AndroidJavaObject.calls);
        Assert.Empty(NPBinding.GameServices.reports);
    }

    [Fact]
    public void SmallPartsHandClickSoundPopupToastRecordButtonOutline()
    {
        // Three white vertices at x = 0, 1 and 2 go through the outline effect.
        var vh = new VertexHelper(Enumerable.Range(0, 3).Select(i => new UIVertex { position = new Vector3(i, 0, 0), color = new Color32(255, 255, 255, 255) }).ToList());
        Obj("MenuTitle").GetComponent<NicerOutline>().ModifyMesh(vh);
        var verts = new List<UIVertex>();
        vh.GetUIVertexStream(verts);
        // 27 = 8 outline copies of 3 vertices, plus the original 3 at the end. The first vertex of
        // each copy has its own position, giving 8 distinct offsets.
        Assert.Equal(27, verts.Count);
        Assert.Equal(new[] { 0f, 1f, 2f }, verts.Skip(24).Select(v => v.position.x));
        Assert.Equal(8, verts.Take(24).Where((v, i) => i % 3 == 0).Select(v => v.position).Distinct().Count());
        // The welcome toast still exists after 3.5 seconds and is gone one second later.
        Assert.True(Obj("WelcomeToast"));
        Run("wait 3.5");
        Assert.True(Obj("WelcomeToast"));
        Assert.False(Shown("ControlsHand"));
        Run("wait 1");
        Assert.False(Obj("WelcomeToast"));
        Run("click SettingsButton", "click SettingsBackButton", "click PlayButton", "wait 1", "click StoryOkButton", "wait 1");
        // Four click steps post four click sounds.
        Assert.Equal(4, AkSoundEngine.posted.Count(p => p == Click));
        // The controls hand appears when the level starts and goes away after the first swipe.
        Assert.True(Shown("ControlsHand"));
        Assert.True(Shown("HUD"));
        Assert.False(Shown("RecordButton"));
        Run("swipe right");
        Assert.Equal("+10c", TextOf("CoinPopup(Clone)"));
        Assert.False(Shown("ControlsHand"));
        Run("wait 1");
        Assert.False(Obj("CoinPopup(Clone)"));
    }

    [Fact]
    public void EventSystemAddedToSceneWithoutOneAndDontDestroyKeepsObject()
    {
        // Destroy is deferred to the end of the frame, so a step runs before the scene load.
        // Loading WorldArt additively without an EventSystem creates one with its input module
        // forced active.
        UnityEngine.Object.Destroy(Obj("EventSystem"));
        EngineHost.Step();
        SceneManager.LoadScene("WorldArt", LoadSceneMode.Additive);
        EngineHost.Step();
        var es = UnityEngine.Object.FindObjectOfType<EventSystem>();
        Assert.NotNull(es);
        Assert.True(es.GetComponent<StandaloneInputModule>().forceModuleActive);
        // AudioRoot is expected to survive a full, non-additive scene load.
        SceneManager.LoadScene("WorldArt");
        EngineHost.Step();
        Assert.True(Obj("AudioRoot"));
    }

    [Fact]
    public void AmazonBuildMovesSettingsHidesRewardsAndSkipsAds()
    {
        var at = new Vector3(300, 40, 0);
        // Plays into a level and returns to the menu, so the menu is shown again after the spot
        // has been moved.
        void Reshow() => Run("wait 5", "click PlayButton", "wait 1", "click StoryOkButton", "click PauseButton", "click PauseMenuButton");
        Obj("AmazonSettingsSpot").transform.position = at;
        Reshow();
        // In the default build the settings button ignores the spot and the daily reward is
        // offered.
        Assert.NotEqual(at, Obj("SettingsButton").transform.position);
        Assert.True(Shown("DailyRewardButton"));
        // In the variant build the settings button moves to the spot and the daily reward is
        // hidden. The level-complete panel has no prize or extra-coin buttons, and a rewarded ad
        // request shows nothing.
        Boot(build: "amazon");
        Obj("AmazonSettingsSpot").transform.position = at;
        Reshow();
        Assert.Equal(at, Obj("SettingsButton").transform.position);
        Assert.False(Shown("DailyRewardButton"));
        Run("click PlayButton", "wait 1");
        Swipes("right", "right", "right", "right");
        Assert.True(Shown("LevelCompletePanel"));
        Assert.False(Shown("PrizeButton"));
        Assert.False(Shown("ExtraCoinsButton"));
        AdManager.instance.ShowRewardedAd(AdRequestReason.ExtraCoins);
        Assert.Empty(Advertisement.shown);
    }
}
