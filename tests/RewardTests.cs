/*
 * Drives the game through scripted steps and checks how rewards are granted, shown and recorded:
 * coins and power-ups picked up in play, digging for collectibles, prizes paid for with points,
 * the daily reward and its doubling ad, pug unlocks by video, purchase or collectibles, hints, and
 * the level-start ad. Small static helpers read the point total, unlock state and recorded
 * analytics events. ToLevel replays the known solutions of the first two levels to reach a later
 * one. Several tests push EngineHost.ClockOffset forward to get past reward cool-downs, and call
 * Boot mid-test to check that state survives a restart.
 */
using System;
using System.Linq;
using DeltaDNA;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class RewardTests : GameTest
{
    /// <summary>
    /// Swipe sequences that finish level 1 and level 2. RewardCoinsAndDoubleMove replays Level1
    /// without its first swipe because it has already made that swipe.
    /// </summary>
    static readonly string[] Level1 = { "swipe right", "swipe right", "swipe right", "swipe right", "wait 2" };
    static readonly string[] Level2 = { "swipe up", "swipe up", "swipe right", "swipe right", "swipe right", "swipe down", "swipe down", "swipe right", "wait 2" };

    static int Points => PickupManager.instance.GetTotalPoints();
    static bool Unlocked(CharType c) => CharManager.instance.IsCharUnlocked(c);
    /// <summary>
    /// Counts every recorded event with that name, so repeated posts of one event add up.
    /// </summary>
    static int Count(string e) => DDNA.Instance.RecordedEvents.Count(x => x.Name == e);
    /// <summary>
    /// LINQ Last with a predicate throws when no event of that name was recorded, so a missing
    /// event fails the test here rather than at the assertion.
    /// </summary>
    static System.Collections.Generic.Dictionary<string, object> Last(string e) => DDNA.Instance.RecordedEvents.Last(x => x.Name == e).Parameters;
    /// <summary>
    /// Counts the HintMark objects found at the moment of the call; a revealed hint gives 8 and
    /// switching it off gives 0.
    /// </summary>
    static int HintMarks => EngineHost.FindAll("HintMark").Count;

    /// <summary>
    /// Starts level 1 and replays each solved level below the target. A level of 1 or less only
    /// starts the first level, and any value above 3 still stops at level 3, because only two
    /// solutions are known.
    /// </summary>
    void ToLevel(int level)
    {
        StartFirstLevel();
        if (level > 1) Run(Level1.Append("click NextButton").Append("wait 1").ToArray());
        if (level > 2) Run(Level2.Append("click NextButton").Append("wait 1").ToArray());
    }

    /// <summary>
    /// Claims the reward, closes its popup, then moves the clock one day ahead and claims again.
    /// With the 50c reward this leaves 100 points, and the second claim opens DoubleCoinsPopup,
    /// which is what the callers act on next.
    /// </summary>
    void ClaimDailyTwice()
    {
        Run("wait 5", "click DailyRewardButton", "click DailyRewardPopupClose");
        EngineHost.ClockOffset = TimeSpan.FromDays(1);
        Run("wait 1", "click DailyRewardButton");
    }

    /// <summary>
    /// Returns the requirement text of the pug at a lineup index. The drag is 100 per slot,
    /// negative toward higher indexes: from index 0, Pug(2) drags -200. Index N holds Pug_(N+1), so
    /// index 2 is Waffles, Pug_003.
    /// </summary>
    string Pug(int index)
    {
        // currentChar is read before each drag, so each call moves relative to wherever the
        // previous call left the scroll.
        Run("drag CharScroll " + (CharSelect.currentChar - index) * 100);
        return TextOf("PugRequirement").Trim();
    }

    /// <summary>
    /// Looked up again on every access, so it still finds the panel after a Boot.
    /// </summary>
    static CharSelectCreator CharSelect => UnityEngine.Object.FindObjectOfType<CharSelectCreator>();

    [Fact]
    public void RewardCoinsAndDoubleMove()
    {
        StartFirstLevel();
        // The first swipe of level 1 picks up a coin worth 10.
        Run("swipe right");
        Assert.Equal("+10c", TextOf("CoinPopup(Clone)"));
        Assert.Equal(10, Points);
        Assert.Equal("Coin", Last("pickupCollected")["pickupType"]);
        Assert.Equal("10", Last("pointsChanged")["pointsChangeDelta"]);
        Run("wait 1");
        Assert.Empty(EngineHost.FindAll("CoinPopup(Clone)"));
        // Finishes level 1 from its second move, then level 2, which leaves the game on level 3.
        Run(Level1.Skip(1).Append("click NextButton").Append("wait 1").Concat(Level2).Append("click NextButton").Append("wait 1").ToArray());
        // The level-start ad only sometimes appears here, so the popup is closed only when it
        // shows; RewardLevelStartAdOnlyOnALaterFirstStart forces it with a probability of 1.
        if (Shown("LevelStartAdPopup")) Run("click LevelStartAdPopupClose");
        Assert.False(Shown("PowerupGroup"));
        Run("swipe right");
        Assert.Equal("DoubleMove", Last("pickupCollected")["pickupType"]);
        Assert.StartsWith("1 move", TextOf("PowerupMovesText"));
        Run("swipe right");
        Assert.Equal("2 moves left", TextOf("PowerupMovesText"));
        // The power-up group stays visible through these three swipes and disappears after the
        // following one.
        Run("swipe up", "swipe down", "swipe up");
        Assert.True(Shown("PowerupGroup"));
        Run("swipe down");
        Assert.False(Shown("PowerupGroup"));
    }

    [Fact]
    public void RewardDigShowsCollectible()
    {
        ToLevel(3);
        if (Shown("LevelStartAdPopup")) Run("click LevelStartAdPopupClose");
        Run("swipe right", "swipe right");
        Assert.False(Shown("DigHint"));
        Run("swipe up", "wait 1");
        Assert.Equal("Double tap to dig!", TextOf("DigHintText"));
        Assert.True(Shown("DigHint"));
        // Puts a copy of the scene's Digging object in place of the original. Unity defers Destroy
        // to the end of the frame, so both exist until the next step.
        UnityEngine.Object.Instantiate(Obj("Digging"));
        UnityEngine.Object.Destroy(Obj("Digging"));
        // Two taps dig at the tile reached by the up swipe. A single tap does not dig, as
        // RewardCollectiblesCountTowardsTheirPug shows.
        Run("tap 2", "wait 0.5");
        Assert.Single(AkSoundEngine.posted, "445985471");
        Assert.True(Obj("FX_Digging_Sand").GetComponent<ParticleSystem>().isPlaying);
        Assert.False(Shown("DigPanel"));
        // The dig effect plays first, and the result panel opens only after a further second.
        Run("wait 1");
        Assert.True(Shown("DigPanel"));
        Assert.False(Shown("DigHint"));
        Assert.Equal("Treasure", TextOf("CollectibleName"));
        Assert.Equal("1 / 3", TextOf("CollectibleStats"));
        Assert.Equal("You need 2 more to unlock Button.", TextOf("CollectibleInfo"));
        Assert.Equal(1, UnityEngine.Object.FindObjectOfType<Digging>().digCount);
        // digCount and the awarded c001 count are both expected to survive the restart.
        Boot();
        Assert.Equal(1, UnityEngine.Object.FindObjectOfType<Digging>().digCount);
        Assert.Equal(1, PrizeManager.instance.TotalCollectiblesAwarded(CollectibleType.c001));
    }

    [Fact]
    public void RewardPrizeNeedsEnoughPoints()
    {
        // After two claims the player has 100 points, and watching the doubling ad raises this to
        // 150. Level 1 then adds two coins for 170.
        ClaimDailyTwice();
        Run("click DoubleCoinsWatchButton", "wait 0.5");
        StartFirstLevel();
        Assert.True(Shown("WinPrizeButton"));
        Run(Level1);
        Assert.Equal(170, Points);
        Assert.Equal("Get a prize!", TextOf("PrizeButtonText"));
        // The prize costs 100: 170 drops to 70, and the button then asks for 100 - 70 = 30 more.
        Run("click PrizeButton", "wait 0.5");
        Assert.Equal(70, Points);
        Assert.True(Shown("PrizePanel"));
        // Single throws unless exactly one character other than Pug_001 is unlocked, which
        // identifies the prize.
        var won = CharManager.instance.characters.Single(c => c.IsUnlocked() && c.character != CharType.Pug_001);
        Assert.Equal(won.GetCharName(), TextOf("PrizeText"));
        Assert.Equal(CharUnlockCondition.None, won.unlockCondition);
        Assert.Equal(1, Count("prizeWon"));
        Assert.False(Obj("PrizeButton").GetComponent<UnityEngine.UI.Button>().interactable);
        Assert.Equal("30c more for a prize", TextOf("PrizeButtonText"));
        // A direct ClaimPrize with only 70 points must spend nothing and award nothing: points,
        // the prizeWon count and the two unlocked characters stay the same.
        PrizeManager.instance.ClaimPrize();
        Assert.Equal(70, Points);
        Assert.Equal(1, Count("prizeWon"));
        Assert.Equal(2, CharManager.instance.GetTotalUnlockedChars());
        Run("click PrizeOkButton", "click NextButton", "wait 1");
        if (Shown("LevelStartAdPopup")) Run("click LevelStartAdPopupClose");
        Assert.Equal(70, Points);
        // On level 2, 70 points are not enough for the prize button to show.
        Assert.False(Shown("WinPrizeButton"));
    }

    [Fact]
    public void RewardDailyReward()
    {
        Run("wait 5");
        Assert.Equal("+50c", TextOf("DailyRewardText"));
        Run("click DailyRewardButton");
        Assert.Equal(50, Points);
        Assert.True(Shown("DailyRewardPopup"));
        // 36061 seconds is 10 h 1 min 1 s. Setting the clock 86400 - 36061 seconds (plus a small
        // margin) after the claim leaves the countdown reading 10:01:01.
        EngineHost.ClockOffset = TimeSpan.FromSeconds(86400 - 36061 + 0.01);
        Run("click DailyRewardPopupClose", "wait 0.1");
        Assert.Equal("10:01:01", TextOf("DailyRewardText"));
        Assert.False(Obj("DailyRewardButton").GetComponent<UnityEngine.UI.Button>().interactable);
        EngineHost.ClockOffset = TimeSpan.FromDays(1);
        Run("wait 1");
        Assert.Equal("+50c", TextOf("DailyRewardText"));
        // On the second day the claim adds another 50 for 100. It offers DoubleCoinsPopup in place
        // of the normal reward popup.
        Run("click DailyRewardButton");
        Assert.Equal(100, Points);
        Assert.False(Shown("DailyRewardPopup"));
        Assert.True(Shown("DoubleCoinsPopup"));
        // A finished doubling ad adds another 50, for 150.
        Run("click DoubleCoinsWatchButton", "wait 0.5");
        Assert.Equal(150, Points);
        Assert.False(Shown("DoubleCoinsPopup"));
        // The third day's claim adds 50 for 200, and the doubling offer does not come back.
        EngineHost.ClockOffset = TimeSpan.FromDays(2);
        Run("wait 1", "click DailyRewardButton");
        Assert.Equal(200, Points);
        Assert.False(Shown("DoubleCoinsPopup"));
        Boot();
        Assert.Equal(200, Points);
    }

    [Fact]
    public void RewardCharSelect()
    {
        StartFirstLevel();
        // Losing and regaining focus in a level opens the pause panel, and PausePugsButton on that
        // panel opens the lineup.
        Run("swipe right", "focus off", "focus on", "click PausePugsButton", "wait 1");
        Assert.True(Shown("CharSelectPanel"));
        // Opening the lineup posts the sound for the active pug only; scrolling to Pepper posts no
        // sound for Pug_002.
        Assert.Single(AkSoundEngine.posted, "Pug_001");
        Assert.All(CharManager.instance.characters, c => Assert.NotNull(c.charGameObject));
        Assert.Equal("1 / 50", TextOf("UnlockedPugsTotal"));
        Assert.Equal("Biscuit", TextOf("PugName"));
        Assert.True(Shown("SelectCharButton"));
        Run("drag CharScroll -100");
        Assert.Equal("Pepper", TextOf("PugName"));
        Assert.DoesNotContain("Pug_002", AkSoundEngine.posted);
        Assert.Equal("Age: 3 | Likes: long naps", TextOf("PugDetails"));
        Assert.Equal("Win this pug with a prize!", TextOf("PugRequirement"));
        Assert.Equal("$0.99", TextOf("BuyCharText"));
        Assert.False(Shown("SelectCharButton"));
        // The test store declines purchases that were not approved, so the pug stays locked and
        // the failure popup shows the reason.
        Run("click BuyCharButton", "wait 0.5");
        Assert.True(Shown("IapFailedPopup"));
        Assert.Equal("PaymentDeclined", TextOf("IapFailedReason"));
        Assert.False(Unlocked(CharType.Pug_002));
        Run("click IapFailedPopupClose", "drag CharScroll -100");
        Assert.Equal("Waffles", TextOf("PugName"));
        Assert.False(Shown("BuyCharButton"));
        // Waffles has no buy button and is unlocked by a finished video ad, which makes 2 of 50.
        Run("click UnlockWithVideoButton", "wait 0.5");
        Assert.True(Unlocked(CharType.Pug_003));
        Assert.Equal("2 / 50", TextOf("UnlockedPugsTotal"));
        // Selecting a pug restarts the current level with it. The move count resets, both coins
        // come back, the player prefab is swapped, and the abandoned play is logged as a
        // missionFailed event with reason ReloadWithDiffChar.
        Run("click SelectCharButton", "wait 1");
        Assert.False(Shown("CharSelectPanel"));
        Assert.Equal(GameState.Playing, Control.instance.gameState);
        Assert.Equal(0, LevelManager.instance.movesTakenOnCurrentLevelPlay);
        Assert.Equal(2, EngineHost.FindAll("Coin").Count(c => c.activeInHierarchy));
        Assert.Equal(CharType.Pug_003, CharManager.instance.GetActiveChar().character);
        Assert.Same(CharManager.instance.characters[2].charPrefab, UnitManager.instance.playerUnitPrefab);
        Assert.Equal("ReloadWithDiffChar", DDNA.Instance.RecordedEvents.Last(e => e.Name == "missionFailed").Parameters["terminationReason"]);
        Boot();
        Assert.Equal(CharType.Pug_003, CharManager.instance.GetActiveChar().character);
        // The saved choice is restored by Boot, but the player prefab is only checked again once a
        // level has been started.
        StartFirstLevel();
        Assert.Same(CharManager.instance.characters[2].charPrefab, UnitManager.instance.playerUnitPrefab);
        ES2.Save(50, DataStore.GetBaseIdentifier(SaveId.CurrentCharachter));
        Boot();
        Assert.Equal(CharType.Pug_007, CharManager.instance.GetActiveChar().character);
    }

    [Fact]
    public void RewardPurchase()
    {
        Run("wait 5");
        Assert.All(CharManager.instance.characters, c => Assert.True(IAPManager.instance.CanPugBePurchased(c.character)));
        Assert.False(IAPManager.instance.HasAnyPugBeenPurchased());
        // Store product ids are lowercase CharType names; approving pug_019 unlocks Pug_019 on the
        // next step.
        UnityPurchasing.ApprovePurchaseForTest("pug_019");
        Run("wait 0.5");
        Assert.True(Unlocked(CharType.Pug_019));
        Assert.True(IAPManager.instance.HasAnyPugBeenPurchased());
        // Single also checks that exactly one transaction event was posted for the purchase.
        var t = DDNA.Instance.RecordedEvents.Single(e => e.Name == "transaction");
        Assert.Equal("pug_019", t.Parameters["productID"]);
        Assert.Equal("transaction_1", t.Parameters["transactionID"]);
        // Ownership of the purchased pug is expected to survive a restart without unlocking any
        // other pug.
        Boot();
        Assert.True(Unlocked(CharType.Pug_019));
        Assert.True(IAPManager.instance.HasAnyPugBeenPurchased());
        Assert.False(Unlocked(CharType.Pug_002));
    }

    [Fact]
    public void RewardHints()
    {
        ToLevel(2);
        Assert.False(Shown("FreeHintButton"));
        // Two right swipes on level 2 get the player busted. The free hint button only appears
        // after the first retry.
        Run("swipe right", "swipe right", "wait 2");
        Assert.True(Shown("BustedPanel"));
        Run("click RetryButton", "wait 1");
        Assert.True(Shown("FreeHintButton"));
        // Two more busts make three in all, and the third brings up the help panel with the option
        // to show the solution.
        Run("swipe right", "swipe right", "wait 2", "click RetryButton", "wait 1", "swipe right", "swipe right", "wait 2", "click RetryButton", "wait 1");
        Assert.True(Shown("BustedHelpPanel"));
        Assert.True(Shown("ShowSolutionButton"));
        // The free hint plays one ad, lays out 8 hint marks and replaces itself with a toggle
        // button.
        Run("click BustedHelpClose", "click FreeHintButton", "wait 1");
        Assert.Single(Advertisement.shown);
        Assert.False(Shown("FreeHintButton"));
        Assert.True(Shown("HintToggleButton"));
        Assert.Equal(8, HintMarks);
        // Reopening the help panel once a hint is in use no longer offers the solution group.
        Obj("BustedHelpPanel").SetActive(true);
        Assert.False(Shown("SolutionButtonGroup"));
        Run("click BustedHelpClose", "click HintToggleButton", "wait 1");
        Assert.Equal(0, HintMarks);
        Assert.False(Shown("HintToggleButton"));
        // Finishing level 2 moves on to level 3. There, three right swipes raise the movement help
        // hint, and after OK the next swipes do not bring it back.
        Run(Level2.Append("click NextButton").Append("wait 1").ToArray());
        if (Shown("LevelStartAdPopup")) Run("click LevelStartAdPopupClose");
        Run("swipe right", "swipe right", "swipe right");
        Assert.True(Shown("HelpHintanel"));
        Assert.Equal("Swipe to move one tile at a time.", TextOf("HelpHintText"));
        Assert.False(Shown("QuestionMark"));
        Run("click HelpHintOkButton", "swipe left", "swipe right");
        Assert.False(Shown("HelpHintanel"));
    }

    [Fact]
    public void RewardLevelStartAd()
    {
        ToLevel(3);
        Assert.Single(Advertisement.shown);
        Assert.True(Shown("LevelStartAdPopup"));
        // The buy-pug button on the ad popup leads straight to the character select panel.
        Run("click LevelStartAdBuyPugButton", "wait 1");
        Assert.False(Shown("LevelStartAdPopup"));
        Assert.True(Shown("CharSelectPanel"));
    }

    [Fact]
    public void RewardUnlockTextsFollowTheCondition()
    {
        // Owning pug_037 makes its own requirement text empty at index 36. After it is selected, a
        // three-star win with it takes the index 38 count from 1 to 0.
        UnityPurchasing.ApprovePurchaseForTest("pug_037");
        Run("wait 5", "click PugsButton", "wait 1");
        Assert.Equal("Watch a video to unlock Waffles!", Pug(2));
        Assert.True(Shown("UnlockWithVideoButton"));
        Assert.Equal("Free hints on every level!", Pug(18));
        // Power-up descriptions are drawn yellow, while condition texts such as index 49 are drawn
        // black.
        Assert.Equal(Color.yellow, Obj("PugRequirement").GetComponent<UnityEngine.UI.Text>().color);
        Assert.Equal("Collect 3 more Treasure", Pug(20));
        Assert.Equal("Collect 3 more Pocket Watches", Pug(21));
        Assert.Equal("Collect 3 more Seashells", Pug(22));
        // Most collectible pugs need 3 items, but index 24 needs a single one.
        Assert.Equal("Collect 1 more Toy Boat", Pug(24));
        Assert.Equal("Win 2 more levels with three stars to unlock.", Pug(29));
        Assert.Equal("Doubles every coin you pick up!", Pug(37));
        Assert.Equal("Win 1 more level with three stars as Valentino to unlock.", Pug(38));
        Assert.Equal("Unlimited rewinds!", Pug(40));
        // The pug at index 47 hides its condition and shows the name Mystery Pug.
        Assert.Equal("Nobody knows how to find this one yet.", Pug(47));
        Assert.Equal("Mystery Pug", TextOf("PugName"));
        Assert.Equal("Win 4 more levels with three stars to unlock.", Pug(49));
        Assert.Equal(Color.black, Obj("PugRequirement").GetComponent<UnityEngine.UI.Text>().color);
        Assert.Equal("", Pug(36));
        // Selecting from the menu starts level 1, whose story panel has to be dismissed before
        // play.
        Run("click SelectCharButton", "wait 1", "click StoryOkButton");
        // One three-star win on level 1 lowers index 29 from 2 to 1. Index 30 starts from a higher
        // count and now reads 2.
        Run(Level1.Append("click ResultsPugsButton").Append("wait 1").ToArray());
        Assert.Equal("Win 1 more levels with three stars to unlock.", Pug(29));
        Assert.Equal("Win 2 more levels with three stars to unlock.", Pug(30));
        Assert.Equal("Win 0 more level with three stars as Valentino to unlock.", Pug(38));
    }

    [Fact]
    public void RewardCollectiblesCountTowardsTheirPug()
    {
        ToLevel(3);
        if (Shown("LevelStartAdPopup")) Run("click LevelStartAdPopupClose");
        // A single tap does not dig, but the controller dig button does.
        Run("swipe right", "swipe right", "swipe up", "tap 1", "wait 1.5");
        Assert.False(Shown("DigPanel"));
        Run("press ControllerDigButton", "wait 1.5");
        Assert.Equal("1 / 3", TextOf("CollectibleStats"));
        // A second dig at the same spot in the same play does not open the panel, and digCount
        // stays 1.
        Run("click DigOkButton", "press ControllerDigButton", "wait 1.5");
        Assert.False(Shown("DigPanel"));
        var dig = UnityEngine.Object.FindObjectOfType<Digging>();
        Assert.Equal(1, dig.digCount);
        // Closes the panel, forces the pause screen with a focus cycle, returns through the menu,
        // replays the level up to the dig spot and digs with two taps.
        string[] digAgain = { "click DigOkButton", "focus off", "focus on", "click PauseMenuButton", "click PlayButton", "wait 1", "swipe right", "swipe right", "swipe up", "tap 2", "wait 1.5" };
        // A collectible chance of 0 turns the dig into Nothing found, which has no stats and only
        // an OK button.
        PrizeManager.instance.collectibleChance = 0f;
        Run(digAgain);
        Assert.Equal("Nothing found", TextOf("CollectibleName"));
        Assert.False(Shown("CollectibleStats"));
        Assert.True(Shown("DigOkButton"));
        PrizeManager.instance.collectibleChance = 1f;
        // With a chance of 1 each dig awards an item. The loop stops once the unlock button
        // appears, and it is capped at 20 rounds so a failure cannot run forever.
        for (int i = 0; i < 20 && !Shown("DigUnlockButton"); i++)
            Run(digAgain);
        // Index 24 needs one item, so its first item reads 1 / 1 and can unlock Pug_025 straight
        // away.
        Assert.Equal("1 / 1", TextOf("CollectibleStats"));
        Assert.Equal("You can unlock a new pug!", TextOf("CollectibleInfo"));
        Assert.False(Shown("DigOkButton"));
        Assert.False(Unlocked(CharType.Pug_025));
        // Pocket Watches awarded during the loop count toward index 21. For example, 2 watches
        // leave Collect 1 more Pocket Watches.
        int watches = PrizeManager.instance.TotalCollectiblesAwarded(CollectibleType.c002);
        Run("click DigUnlockButton", "wait 1");
        Assert.True(Unlocked(CharType.Pug_025));
        Assert.True(Shown("CharSelectPanel"));
        Assert.Equal("", Pug(24));
        Assert.Equal("Collect " + (3 - watches) + " more Pocket Watches", Pug(21));
        // Pug_001 plus the newly unlocked Pug_025.
        Assert.Equal(2, CharManager.instance.GetTotalUnlockedChars());
    }

    [Fact]
    public void RewardPurchasesAreNeverPaidUnapproved()
    {
        Run("wait 5", "click PugsButton", "wait 1", "drag CharScroll -100", "click BuyCharButton", "wait 0.5");
        Assert.Equal("PaymentDeclined", TextOf("IapFailedReason"));
        // A declined purchase re-enables the buy button, leaves nothing in progress and records no
        // transaction.
        Assert.True(Obj("BuyCharButton").GetComponent<UnityEngine.UI.Button>().interactable);
        Assert.False(IAPManager.instance.IsPurchaseInProgress());
        Assert.False(Unlocked(CharType.Pug_002));
        Assert.False(IAPManager.instance.HasAnyPugBeenPurchased());
        Assert.Equal(0, Count("transaction"));
        // On the ios boot an approved test purchase still fails, with the reason Invalid receipt,
        // and unlocks nothing.
        Boot("ios");
        Run("wait 1");
        UnityPurchasing.ApprovePurchaseForTest("pug_002");
        Run("wait 0.5");
        Assert.True(Shown("IapFailedPopup"));
        Assert.Equal("Invalid receipt.", TextOf("IapFailedReason"));
        Assert.False(Unlocked(CharType.Pug_002));
        Assert.Equal(0, Count("transaction"));
    }

    [Fact]
    public void RewardSkippedAdsGrantNothing()
    {
        // Every ad from here on reports Skipped until the result is set back to Finished.
        Advertisement.hostResult = ShowResult.Skipped;
        ClaimDailyTwice();
        Run("click DoubleCoinsWatchButton", "wait 0.5");
        // The skipped doubling ad leaves 100 points instead of 150, but the popup still closes.
        Assert.Equal(100, Points);
        Assert.False(Shown("DoubleCoinsPopup"));
        Run("click PugsButton", "wait 1", "drag CharScroll -200", "click UnlockWithVideoButton", "wait 0.5");
        // The doubling ad and the video unlock each count as a shown ad, even though both were
        // skipped.
        Assert.Equal(2, Advertisement.shown.Count);
        Assert.False(Unlocked(CharType.Pug_003));
        Assert.True(Shown("UnlockWithVideoButton"));
        Advertisement.hostResult = ShowResult.Finished;
        Run("click UnlockWithVideoButton", "wait 0.5");
        Assert.True(Unlocked(CharType.Pug_003));
    }

    [Fact]
    public void RewardDoubleCoinsPugDoublesCoins()
    {
        // With pug_038 approved, the first coin pays 20 instead of 10.
        UnityPurchasing.ApprovePurchaseForTest("pug_038");
        StartFirstLevel();
        Run("swipe right");
        Assert.Equal("+20c", TextOf("CoinPopup(Clone)"));
        Assert.Equal(20, Points);
    }

    [Fact]
    public void RewardFreeHintCharSkipsTheHintAd()
    {
        ToLevel(2);
        Run("swipe right", "swipe right", "wait 2", "click RetryButton", "wait 1");
        Advertisement.hostResult = ShowResult.Skipped;
        // A skipped hint ad gives no hint marks, does not count as a hint ad view, and leaves the
        // free hint button available.
        Run("click FreeHintButton", "wait 1");
        Assert.Equal(0, HintMarks);
        Assert.Equal(0, AdManager.instance.GetCountOfHintAdViews());
        Assert.True(Shown("FreeHintButton"));
        UnityPurchasing.ApprovePurchaseForTest("pug_019");
        // Once pug_019 is owned, the hint is given without another ad: only the earlier skipped
        // one was shown.
        Run("click FreeHintButton", "wait 1");
        Assert.Equal(8, HintMarks);
        Assert.Single(Advertisement.shown);
    }

    [Fact]
    public void RewardLevelStartAdOnlyOnALaterFirstStart()
    {
        StartFirstLevel();
        // Forces the ad chance to 1, so a missing ad can only come from the other rules.
        UnityEngine.Object.FindObjectOfType<LevelStartAd>().SHOW_AD_PROBABILITY = 1f;
        Run(Level1.Append("click NextButton").Append("wait 1").ToArray());
        Assert.Single(Advertisement.shown);
        Assert.True(Shown("LevelStartAdPopup"));
        // Retrying level 2 is not a first start, so no second ad is shown.
        Run("click LevelStartAdPopupClose", "swipe right", "swipe right", "wait 2", "click RetryButton", "wait 1");
        Assert.Single(Advertisement.shown);
        Run(Level2.Append("click NextButton").Append("wait 1").ToArray());
        Assert.Equal(2, Advertisement.shown.Count);
        // Level 4 opens with its story panel, and no ad is shown alongside it.
        Run("click LevelStartAdPopupClose", "swipe right", "swipe right", "swipe right", "click HelpHintOkButton", "swipe right", "wait 2", "click NextButton", "wait 1");
        Assert.True(Shown("StoryPanel"));
        Assert.Equal(2, Advertisement.shown.Count);
        // After any pug purchase, later level starts show no ad: the count stays at two.
        UnityPurchasing.ApprovePurchaseForTest("pug_002");
        Run("click StoryOkButton", "swipe right", "swipe right", "swipe right", "wait 2", "click NextButton", "wait 1");
        Run(Level1.Append("click NextButton").Append("wait 1").ToArray());
        Assert.Equal("002", LevelManager.instance.GetActiveLevelName());
        Assert.Equal(2, Advertisement.shown.Count);
        Assert.False(Shown("LevelStartAdPopup"));
    }
}
