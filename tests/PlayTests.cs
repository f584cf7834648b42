/*
 * Plays the game end to end through Run script lines and checks what the player sees and what the
 * managers hold. Positions are read as grid tiles (x, z): by the asserts, a right swipe moves the
 * player one tile toward -z and an up swipe one tile toward +x. StartFirstLevel opens level 001,
 * WinFirstLevel finishes it in four right swipes, ToLevel2 goes on to level 002 and Bust walks
 * into its cop. Tests that call Boot again restart on the same save folder, so stars, unlocks and
 * settings survive.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DeltaDNA;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
    /// <summary>
    /// Rounds world x and z to whole tiles, so a unit at (0.9, 0, -1.2) gives (1, -1); height is
    /// ignored.
    /// </summary>
    static (int, int) Tile(GameObject go) => (Mathf.RoundToInt(go.transform.position.x), Mathf.RoundToInt(go.transform.position.z));
    static (int, int) PlayerTile => Tile(UnitManager.instance.GetPlayerUnit());
    static Color Star(string name) => Obj(name).GetComponent<Image>().color;
    /// <summary>
    /// Reads the colors of prefix1 to prefix3 as "y" for yellow, "g" for gray and "?" for anything
    /// else, so three gray goal stars give { "g", "g", "g" }.
    /// </summary>
    static string[] Stars(string prefix) => Enumerable.Range(1, 3).Select(i => Star(prefix + i) == Color.yellow ? "y" : Star(prefix + i) == Color.gray ? "g" : "?").ToArray();
    /// <summary>
    /// Reads the Image's alpha field that CrossFadeAlpha moves, not the alpha of its color.
    /// </summary>
    static float FadeAlpha => Obj("ScreenFadeObject").GetComponent<Image>().alpha;
    static Pickup CoinAt(int z) => LevelManager.instance.GetActiveLevel().GetPickups().First(p => Mathf.RoundToInt(p.transform.position.z) == z);

    void Swipes(params string[] dirs)
    {
        foreach (var d in dirs) Run("swipe " + d, "wait 0.5");
    }

    void WinFirstLevel()
    {
        StartFirstLevel();
        Swipes("right", "right", "right", "right");
        Run("wait 1");
    }

    void ToLevel2()
    {
        WinFirstLevel();
        Run("click NextButton", "wait 1");
        Assert.Equal("002", LevelManager.instance.GetActiveLevelName());
        if (Shown("LevelStartAdPopup")) Run("click LevelStartAdPopupClose");
    }

    void Bust()
    {
        // On level 002 two right swipes end on (0, -2) as the cop moves there, and 1.5 seconds let
        // the busted panel open.
        Swipes("right", "right");
        Run("wait 1.5");
    }

    [Fact]
    public void PlaySplashShowsBothScreensThenClearsTheFade()
    {
        Assert.True(Shown("SplashFirst"));
        Assert.False(Shown("SplashSecond"));
        Assert.False(Shown("ScreenFadeObject"));
        // The first splash lasts up to 1.5 seconds, then the second; two seconds later the whole
        // splash is gone and the fade object shows, clear at alpha 0.
        Run("wait 1.5");
        Assert.False(Shown("SplashFirst"));
        Assert.True(Shown("SplashSecond"));
        Run("wait 2");
        Assert.False(Shown("SplashScreen"));
        Assert.True(Shown("ScreenFadeObject"));
        Assert.Equal(0f, FadeAlpha);
        Run("click PlayButton");
        // Play turns the fade black at once, and the Fade menu element stays active until the fade
        // clears a second after the story is dismissed.
        Assert.Equal(1f, FadeAlpha);
        Assert.True(ActiveMenuManager.instance.IsUiElementAcitve(UiMenuElements.Fade));
        Run("click StoryOkButton");
        // Asked directly while the fade is active, the pause check must not open the pause panel.
        Control.instance.GetComponent<ApplicationPaused>().CheckIfCanShowPauseScreen();
        Assert.False(Shown("PausePanel"));
        Run("wait 1");
        Assert.Equal(0f, FadeAlpha);
        Assert.False(ActiveMenuManager.instance.IsUiElementAcitve(UiMenuElements.Fade));
    }

    [Fact]
    public void PlayMainMenuShowsTheHintOnceAndPlayStartsLevel001()
    {
        Run("wait 5");
        // On a fresh save the IAP hint shows after the menu appears; with no GAME_PLATFORM set it
        // names Google Play.
        Assert.True(Shown("IapHintPanel"));
        Assert.Equal("Pugs can be bought with real money through Google Play.", TextOf("IapHintPanelText"));
        // The button counts owned pugs out of 50: one at the start, two after unlocking Pug_007,
        // three after the video unlock.
        Assert.Equal("Pugs 1/50", TextOf("PugsButtonText"));
        Run("click IapHintPanelClose", "click PlayButton", "wait 1");
        Assert.False(Shown("MenuPanel"));
        Assert.Equal("001", LevelManager.instance.GetActiveLevelName());
        Assert.Equal(GameState.Playing, Control.instance.gameState);
        Assert.Equal((0, 0), PlayerTile);
        CharManager.instance.UnlockSpecificChar(CharType.Pug_007);
        Boot();
        Run("wait 5");
        Assert.False(Shown("IapHintPanel"));
        Assert.Equal("Pugs 2/50", TextOf("PugsButtonText"));
        Run("click PugsButton", "wait 1", "drag CharScroll -200", "click UnlockWithVideoButton", "wait 1", "click CharBackButton");
        Assert.Equal("Pugs 3/50", TextOf("PugsButtonText"));
        // Deleting ES2.json resets the save, so the hint shows again, now with App Store text for
        // ios.
        File.Delete(Path.Combine(saveDir, "ES2.json"));
        Boot("ios");
        Run("wait 5");
        Assert.True(Shown("IapHintPanel"));
        Assert.Equal("Pugs can be bought with real money through the App Store.", TextOf("IapHintPanelText"));
    }

    [Fact]
    public void PlaySettingsToggleAudioAndTrackingAndShowRestoreOnIos()
    {
        Run("wait 5", "click IapHintPanelClose", "click SettingsButton");
        Assert.True(Shown("SettingsPanel"));
        // RestoreButton stays hidden on the default platform and shows after booting as ios.
        Assert.False(Shown("RestoreButton"));
        Assert.Equal("AUDIO: ON", TextOf("AudioText"));
        Assert.Equal("Data Tracking: On", TextOf("DataTrackingText"));
        Run("click AudioButton", "click DataTrackingButton");
        Assert.Equal("AUDIO: OFF", TextOf("AudioText"));
        // Audio off sets the Master_Volume RTPC to 0 and on sets it to 100; tracking off stops
        // DDNA.
        Assert.Equal(0f, AkSoundEngine.rtpc["Master_Volume"]);
        Assert.Equal("Data Tracking: Off", TextOf("DataTrackingText"));
        Assert.False(TelemetryManager.instance.IsTrackingEnabled());
        Assert.False(DDNA.Instance.IsStarted);
        // Both settings survive the restart: DDNA is not started, and neither DDNA nor Analytics
        // records any event, not even gameBooted.
        Boot("ios");
        Assert.Equal(0f, AkSoundEngine.rtpc["Master_Volume"]);
        Assert.False(DDNA.Instance.IsStarted);
        Run("wait 5", "click SettingsButton");
        Assert.Empty(DDNA.Instance.RecordedEvents);
        Assert.Empty(UnityEngine.Analytics.Analytics.events);
        Assert.True(Shown("RestoreButton"));
        Assert.Equal("AUDIO: OFF", TextOf("AudioText"));
        Assert.Equal("Data Tracking: Off", TextOf("DataTrackingText"));
        Run("click AudioButton", "click DataTrackingButton");
        Assert.Equal("AUDIO: ON", TextOf("AudioText"));
        Assert.Equal(100f, AkSoundEngine.rtpc["Master_Volume"]);
        Assert.Equal("Data Tracking: On", TextOf("DataTrackingText"));
        Assert.True(TelemetryManager.instance.IsTrackingEnabled());
    }

    [Fact]
    public void PlayGameServicesSignInAndOut()
    {
        StartFirstLevel();
        Run("click PauseButton", "click PauseGameServicesButton");
        Assert.True(Shown("GameServicesPanel"));
        Assert.False(Shown("PausePanel"));
        Assert.Equal("You are signed out of game services.", TextOf("GameServicesStatus"));
        Assert.True(Shown("SignInButton"));
        Run("click SignInButton", "wait 0.2");
        Assert.Equal("You are signed in to game services.", TextOf("GameServicesStatus"));
        // Signing in leaves GameData_DeclinedLogin false and the achievements button usable, and
        // swaps SignInButton for SignOutButton.
        Assert.False(ES2.Load<bool>("GameData_DeclinedLogin"));
        Assert.True(Obj("AchievementsButton").GetComponent<Button>().interactable);
        Assert.True(Shown("SignOutButton"));
        Assert.False(Shown("SignInButton"));
        Run("click SignOutButton", "wait 0.2");
        Assert.Equal("You are signed out of game services.", TextOf("GameServicesStatus"));
        Assert.False(AchievementsManager.instance.getIsSignedIn());
        Run("click GameServicesBackButton");
        Assert.False(Shown("GameServicesPanel"));
        Assert.True(Shown("PausePanel"));
    }

    [Fact]
    public void PlayLevelMovesTileByTileCopsTurnAndWinShowsResults()
    {
        StartFirstLevel();
        // The goals button shows before the first move and is gone after it; all three goal stars
        // are gray on a first play.
        Assert.True(Shown("LevelGoalsButton"));
        Run("click LevelGoalsButton");
        Assert.True(Shown("LevelGoalsPanel"));
        Assert.Equal("Reach the goal", TextOf("GoalTitle1"));
        Assert.Equal("Win in 4 moves or fewer.", TextOf("GoalDesc3"));
        Assert.Equal(new[] { "g", "g", "g" }, Stars("GoalStar"));
        Run("click LevelGoalsClose");
        Swipes("right");
        Assert.Equal((0, -1), PlayerTile);
        Assert.False(Shown("LevelGoalsButton"));
        Swipes("right", "right", "right");
        Run("wait 1");
        Assert.True(Shown("LevelCompletePanel"));
        Assert.Equal("Collect every coin", TextOf("ResultTitle2"));
        // Winning level 001 in four moves meets all three goals, so every result star is yellow
        // and the praise text is enabled, picked from three lines.
        Assert.Equal(new[] { "y", "y", "y" }, Stars("ResultStar"));
        Assert.True(Obj("GoodJobText").GetComponent<Text>().enabled);
        Assert.Contains(TextOf("GoodJobText"), new[] { "Good job!", "Great work!", "Perfect!" });
        Run("click NextButton", "wait 1");
        Assert.False(Shown("LevelCompletePanel"));
        Assert.Equal("002", LevelManager.instance.GetActiveLevelName());
        Assert.Equal((0, 0), PlayerTile);
        var cop = Obj("Cop_002_1");
        // On level 002 the cop starts on (1, -2) and, per the asserts below, steps between (1, -2)
        // and (0, -2) once for each player move.
        Assert.Equal((1, -2), Tile(cop));
        if (Shown("LevelStartAdPopup")) Run("click LevelStartAdPopupClose");
        Swipes("up");
        Assert.Equal((1, 0), PlayerTile);
        Assert.Equal((0, -2), Tile(cop));
        Swipes("up");
        Assert.Equal((2, 0), PlayerTile);
        Assert.Equal((1, -2), Tile(cop));
    }

    [Fact]
    public void PlayBustedShowsTheCharacterRetriesAndOffersHelpAfterThreeBusts()
    {
        CharManager.instance.UnlockSpecificChar(CharType.Pug_007);
        CharManager.instance.SetNewChar(CharManager.instance.characters[6]);
        ToLevel2();
        bool blackAtBust = false;
        // The handler latches true if any menu change happens while the Fade element is active and
        // fully black, showing the screen went dark before the busted panel.
        ActiveMenuManager.instance.OnActiveMenuElementChangeEvent += () => blackAtBust |= ActiveMenuManager.instance.IsUiElementAcitve(UiMenuElements.Fade) && FadeAlpha == 1f;
        Bust();
        Assert.True(blackAtBust);
        Assert.False(ActiveMenuManager.instance.IsUiElementAcitve(UiMenuElements.Fade));
        Assert.True(Shown("BustedPanel"));
        Assert.Equal("Bean", TextOf("BustedPugName"));
        Assert.True(Shown("Pug_007(Clone)"));
        Run("click RetryButton", "wait 1");
        Assert.False(Shown("BustedPanel"));
        Assert.Equal(GameState.Playing, Control.instance.gameState);
        Assert.Equal((0, 0), PlayerTile);
        // The help panel stays hidden after the first and second busts and opens only on the retry
        // after the third.
        Assert.False(Shown("BustedHelpPanel"));
        Bust();
        Run("click RetryButton", "wait 1");
        Assert.False(Shown("BustedHelpPanel"));
        Bust();
        Run("click RetryButton", "wait 1");
        Assert.True(Shown("BustedHelpPanel"));
    }

    [Fact]
    public void PlayRewindCountsDownThenExplainsThenOffersAnAd()
    {
        ToLevel2();
        var cop = Obj("Cop_002_1");
        int ads = Advertisement.shown.Count;
        // The rewind button shows only once a move can be undone, starting from three rewinds per
        // level.
        Assert.False(Shown("RewindButton"));
        Swipes("up");
        Assert.True(Shown("RewindButton"));
        Assert.Equal("REWIND (3)", TextOf("RewindText"));
        Swipes("up", "right");
        Run("click RewindButton", "wait 1");
        // One rewind undoes the last move of both player and cop: after up, up, right the player
        // goes back from (2, -1) to (2, 0) and the cop from (0, -2) to (1, -2).
        Assert.Equal((2, 0), PlayerTile);
        Assert.Equal((1, -2), Tile(cop));
        Assert.Equal("REWIND (2)", TextOf("RewindText"));
        Run("click RewindButton", "wait 1", "click RewindButton", "wait 1");
        Assert.Equal((0, 0), PlayerTile);
        Assert.Equal((1, -2), Tile(cop));
        Assert.False(Shown("RewindButton"));
        Swipes("up");
        Assert.Equal((0, -2), Tile(cop));
        Assert.Equal("REWIND", TextOf("RewindText"));
        Assert.True(Shown("RewindVideoIcon"));
        // With none left, the first press does not rewind, leaving the player on (1, 0), and shows
        // the info popup; the next press plays one ad and refills the rewinds to three.
        Run("click RewindButton", "wait 1");
        Assert.Equal((1, 0), PlayerTile);
        Assert.True(Shown("RewindInfoPopup"));
        Assert.Equal("You get 3 rewinds each level. When they run out, watch a video for more.", TextOf("RewindInfoPopupText"));
        Run("click RewindInfoPopupClose", "click RewindButton", "wait 0.5");
        Assert.Equal(ads + 1, Advertisement.shown.Count);
        Assert.Equal("REWIND (3)", TextOf("RewindText"));
        Run("click RewindButton", "wait 1");
        Assert.Equal((0, 0), PlayerTile);
        Assert.Equal("REWIND (2)", TextOf("RewindText"));
        Boot(ads: "none");
        StartFirstLevel();
        // After a restart with GAME_ADS set to none, three rewinds are spent on level 001 and the
        // fourth press shows the no-ads notice with no ad played.
        Run("swipe right", "click RewindButton", "wait 1", "swipe right", "click RewindButton", "wait 1", "swipe right", "click RewindButton", "wait 1", "swipe right", "click RewindButton", "wait 0.5");
        Assert.True(Shown("RewindNoAdsToShow"));
        Assert.Empty(Advertisement.shown);
    }

    [Fact]
    public void PlayStarsCountTheObjectivesMetOverAllPlays()
    {
        ToLevel2();
        Swipes("right", "up", "up", "right", "right", "down", "down", "right");
        Run("wait 1");
        // Eight moves on level 002 meet the first and third goals but not the second, and the
        // praise text is left disabled.
        Assert.Equal(new[] { "y", "g", "y" }, Stars("ResultStar"));
        Assert.False(Obj("GoodJobText").GetComponent<Text>().enabled);
        Boot();
        ToLevel2();
        Assert.Equal(new[] { "y", "g", "y" }, Stars("GoalButtonStar"));
        Swipes("up", "up", "right", "left", "right", "right", "right", "down", "down", "right");
        Run("wait 1");
        // This run completes all three, and with level 001 that makes two three-star levels.
        Assert.Equal(new[] { "y", "y", "y" }, Stars("ResultStar"));
        Assert.True(Obj("GoodJobText").GetComponent<Text>().enabled);
        Assert.Equal(2, LevelManager.instance.LevelsWithThreeStars());
    }

    [Fact]
    public void PlayRewindsRefillEachLevelAndAreUnlimitedWithTheRewindCharacter()
    {
        StartFirstLevel();
        Swipes("right");
        Run("click RewindButton", "wait 1");
        Swipes("right");
        // The rewind used on level 001 leaves two for that level; level 002 starts again with
        // three.
        Assert.Equal("REWIND (2)", TextOf("RewindText"));
        Swipes("right", "right", "right");
        Run("wait 1", "click NextButton", "wait 1");
        if (Shown("LevelStartAdPopup")) Run("click LevelStartAdPopupClose");
        Swipes("up");
        Assert.Equal("REWIND (3)", TextOf("RewindText"));
        CharManager.instance.UnlockSpecificChar(CharType.Pug_041);
        // Unlocking Pug_041, without selecting it, makes rewinds free: four in a row keep the
        // count at three, and the text drops the count and the video icon.
        for (int i = 0; i < 4; i++)
        {
            Run("click RewindButton", "wait 1");
            Assert.Equal((0, 0), PlayerTile);
            Swipes("up");
            Assert.Equal((1, 0), PlayerTile);
        }
        Assert.Equal(3, UnitManager.instance.numberOfUndosAvailable);
        Assert.Equal("REWIND", TextOf("RewindText"));
        Assert.False(Shown("RewindVideoIcon"));
        Assert.False(Shown("RewindInfoPopup"));
    }

    [Fact]
    public void PlayRewindGivesBackOnlyTheCoinTakenAndItsPoints()
    {
        StartFirstLevel();
        Swipes("right", "right");
        // The first right swipe lands on z -1 and takes the coin there for 10 points; rewinding
        // the second move keeps both, and rewinding the first restores the coin and reports a -10
        // pointsChanged event.
        Assert.Equal(10, PickupManager.instance.GetTotalPoints());
        Assert.False(CoinAt(-1).gameObject.activeSelf);
        Run("click RewindButton", "wait 1");
        Assert.Equal(10, PickupManager.instance.GetTotalPoints());
        Assert.False(CoinAt(-1).gameObject.activeSelf);
        Run("click RewindButton", "wait 1");
        Assert.Equal((0, 0), PlayerTile);
        Assert.True(CoinAt(-1).gameObject.activeSelf);
        Assert.Equal(0, PickupManager.instance.GetTotalPoints());
        Assert.Equal("-10", DDNA.Instance.RecordedEvents.Last(e => e.Name == "pointsChanged").Parameters["pointsChangeDelta"].ToString());
        Swipes("right", "right", "right", "right");
        Run("wait 1");
        Assert.Equal(20, PickupManager.instance.GetTotalPoints());
        Assert.Equal(new[] { "y", "y", "y" }, Stars("ResultStar"));
    }

    [Fact]
    public void PlayCopCatchesWhenSteppedOnAndAfterItsTurn()
    {
        ToLevel2();
        var cop = Obj("Cop_002_1");
        Swipes("right", "right");
        // Stepping onto (0, -2) as the cop moves there starts a pending bust: the rewind button
        // hides, later swipes move nobody, and the busted panel waits.
        Assert.Equal((0, -2), PlayerTile);
        Assert.Equal((0, -2), Tile(cop));
        Assert.True(Control.instance.playerIsWaitingToBeBusted);
        Assert.False(Shown("RewindButton"));
        Assert.False(Shown("BustedPanel"));
        Swipes("left");
        Run("wait 1");
        Assert.Equal((0, -2), PlayerTile);
        Assert.Equal((0, -2), Tile(cop));
        Assert.True(Shown("BustedPanel"));
        Run("click RetryButton", "wait 1");
        // A bust also follows when the cop moves onto the player: with its patrol replaced, the
        // first move leaves no bust pending and the cop ends the second on the player's tile (1,
        // -1).
        cop.GetComponent<AiUnit>().patrol = new List<UnitMoveDirection> { UnitMoveDirection.None, UnitMoveDirection.Right };
        Swipes("up");
        Assert.False(Control.instance.playerIsWaitingToBeBusted);
        Swipes("right");
        Assert.Equal((1, -1), PlayerTile);
        Assert.Equal((1, -1), Tile(cop));
        Assert.True(Control.instance.playerIsWaitingToBeBusted);
        Run("wait 1.5");
        Assert.True(Shown("BustedPanel"));
        Assert.Equal(GameState.Busted, Control.instance.gameState);
    }
}
