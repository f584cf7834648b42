/*
 * Records gameplay, ad and purchase telemetry to Unity Analytics and the deltaDNA SDK. This is
 * gated by a player opt-in that is persisted with ES2 alongside a boot counter. Awake sets the
 * singleton, loads the opt-in flag (default on) and starts the SDK; Start raises and saves the
 * boot count. Each Post method fills the shared telemData dictionary with keys named from
 * TelemetryFeildNames and hands it to ProcessTelemetryEvent, which appends common boot and version
 * fields, sends the event and clears the dictionary. Because entries go in with Add, which throws
 * on a repeated key, each event must start from an empty dictionary.
 */
using System;
using System.Collections.Generic;
using DeltaDNA;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Each member's ToString() is sent as the event name to both back ends, so renaming a member
/// changes the recorded event name. ProcessTelemetryEvent also branches on adShow, adRequest, the
/// three mission events, notificationOpened and itemCollected.
/// </summary>
public enum TelemetryEvent
{
	missionStarted,
	missionCompleted,
	missionFailed,
	notificationOpened,
	gameBooted,
	pickupCollected,
	prizeWon,
	selfieTaken,
	undo,
	playerFeedback,
	pointsChanged,
	lowFPS,
	adShow,
	adRequest,
	itemCollected
}

/// <summary>
/// Names are sent as text, both as pointsChangeReason in the pointsChanged event and as the virtual
/// currency name in the itemCollected event that follows it.
/// </summary>
public enum TelemetryPointChangeReason
{
	ADVANCED_CLAIM,
	LEARNING_BONUS,
	PLAY_LEVEL,
	PURCHASE_ITEM
}

/// <summary>
/// Member names, through ToString(), are the parameter keys on the events, so renaming a member
/// changes the key that gets recorded.
/// </summary>
public enum TelemetryFeildNames
{
	missionName,
	missionID,
	scoring,
	isTutorial,
	limits,
	coinsRewarded,
	isDailyTrap,
	isTimeTrial,
	retryCount,
	missionMenuIndex,
	doorNames,
	missionResult,
	retryReason,
	retryPermitted,
	outroDialog,
	outroDialogChat,
	retryDialog,
	retryDialogChat,
	terminationReason,
	levelEndReason,
	afterChatNode,
	recommendedLevelNames,
	levelTimeout,
	levelPlayTime,
	levelMovesTaken,
	terminationTime,
	pickupsCollected,
	displayPoints,
	exclamationMarks,
	info,
	coords,
	pugLists,
	pickupName,
	pickupType,
	levelInGameNmbr,
	levelSceneName,
	prize,
	prizeType,
	prizeValue,
	charName,
	levelsPlayed,
	missionsWon,
	totalPoints,
	totalGoldCoins,
	timeSinceGameBoot,
	verstion,
	bundleVerstion,
	countOfPugsInCar,
	velocity,
	averageFPS,
	deviations,
	notificationName,
	pugSeatName,
	pugHasBow,
	gameBoots,
	pointsTotal,
	pointsChangeDelta,
	pointsChangeReason,
	notificationLaunch,
	reward,
	adPoint,
	adProvider,
	adProviderError,
	adProviderVersion,
	adSdkVersion,
	adRequestTimeMs,
	adStatus,
	adType,
	adWaterfallIndex,
	userXP
}

public class TelemetryManager : MonoBehaviour
{
	/// <summary>
	/// Suffix for the saved boot counter key, appended to the GameData base identifier from
	/// DataStore.
	/// </summary>
	private const string gameBootId = "GameBootTotals";

	/// <summary>
	/// Suffix for the saved opt-in flag key, built the same way as the boot counter key.
	/// </summary>
	private const string gameTelemEnabled = "TelemEnabled";

	/// <summary>
	/// Singleton set by the first Awake; a later copy destroys its GameObject.
	/// </summary>
	public static TelemetryManager instance;

	public bool EnableDebugLogging;

	/// <summary>
	/// Holds the last result from Analytics.CustomEvent. It is left unchanged for itemCollected
	/// events, when tracking is off, or when the call throws.
	/// </summary>
	public AnalyticsResult sendResult;

	/// <summary>
	/// Minimum seconds of Time.time between lowFPS events; PostLowFpsEvent drops calls that fall
	/// inside this window.
	/// </summary>
	public float fpsEventSendInterval = 15f;

	/// <summary>
	/// Starts at 0, so the first lowFPS event is only sent once Time.time exceeds
	/// fpsEventSendInterval.
	/// </summary>
	private float timeLastFpsEventSent;

	/// <summary>
	/// Loaded and incremented in Start, then attached as gameBoots to every processed event.
	/// </summary>
	private int countOfGameBoot;

	/// <summary>
	/// Shared scratch dictionary filled by the Post methods and emptied by ProcessTelemetryEvent.
	/// Keys must be unique because entries are added with Add.
	/// </summary>
	private IDictionary<string, object> telemData = new Dictionary<string, object>();

	/// <summary>
	/// The player's persisted choice, kept separate from telemetryIsEnabled, which tracks whether
	/// the SDK has actually been started here.
	/// </summary>
	private bool playerWantsTelemetryEnabled;

	private bool telemetryIsEnabled;

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}
		// Opt-in defaults to true, so when no flag has been saved, tracking starts on the first
		// run.
		playerWantsTelemetryEnabled = true;
		telemetryIsEnabled = false;
		if (ES2.Exists(DataStore.GetBaseIdentifier(SaveId.GameData) + gameTelemEnabled))
		{
			playerWantsTelemetryEnabled = ES2.Load<bool>(DataStore.GetBaseIdentifier(SaveId.GameData) + gameTelemEnabled);
		}
		if (playerWantsTelemetryEnabled)
		{
			EnableTracking();
		}
	}

	private void Start()
	{
		countOfGameBoot = 0;
		// The first run saves 0; each later run loads the stored value and adds one, so the third
		// boot stores 2.
		if (ES2.Exists(DataStore.GetBaseIdentifier(SaveId.GameData) + gameBootId))
		{
			countOfGameBoot = ES2.Load<int>(DataStore.GetBaseIdentifier(SaveId.GameData) + gameBootId);
			countOfGameBoot++;
		}
		ES2.Save(countOfGameBoot, DataStore.GetBaseIdentifier(SaveId.GameData) + gameBootId);
	}

	/// <summary>
	/// Acts only on a change of choice, so repeated calls neither rewrite the save nor restart the
	/// SDK.
	/// </summary>
	public void PlayersWantsTrackingOn()
	{
		if (!playerWantsTelemetryEnabled)
		{
			playerWantsTelemetryEnabled = true;
			ES2.Save(playerWantsTelemetryEnabled, DataStore.GetBaseIdentifier(SaveId.GameData) + gameTelemEnabled);
			EnableTracking();
		}
	}

	public void PlayersWantsTrackingOff()
	{
		if (playerWantsTelemetryEnabled)
		{
			playerWantsTelemetryEnabled = false;
			ES2.Save(playerWantsTelemetryEnabled, DataStore.GetBaseIdentifier(SaveId.GameData) + gameTelemEnabled);
			DisableTracking();
		}
	}

	/// <summary>
	/// Guarded by telemetryIsEnabled so StartSDK runs once per enable. The client version is
	/// Application.version, a space, then the bundle build number.
	/// </summary>
	private void EnableTracking()
	{
		if (!telemetryIsEnabled)
		{
			telemetryIsEnabled = true;
			DDNA.Instance.ClientVersion = Application.version + " " + Control.instance.bundleBuild.ToString();
			DDNA.Instance.StartSDK("YOUR_ENVIRONMENT_KEY", "http://collect-placeholder.example/collect/api", "http://engage-placeholder.example");
			DDNA.Instance.ClientVersion = Application.version + " " + Control.instance.bundleBuild.ToString();
			DDNA.Instance.SetLoggingLevel(DeltaDNA.Logger.Level.DEBUG);
			Debug.Log("Tracking Enabled");
		}
	}

	public int GetTotalGameBoots()
	{
		return countOfGameBoot;
	}

	/// <summary>
	/// Stops the SDK only if this manager started it, keeping enable and disable paired.
	/// </summary>
	private void DisableTracking()
	{
		if (telemetryIsEnabled)
		{
			telemetryIsEnabled = false;
			DDNA.Instance.StopSDK();
			Debug.Log("Tracking Disabled");
		}
	}

	public bool IsTrackingEnabled()
	{
		return telemetryIsEnabled;
	}

	/// <summary>
	/// Callers pass telemData itself, so eventData and the field are the same dictionary. When
	/// tracking is off, the gathered fields are discarded. Otherwise common fields are appended,
	/// the event goes to Unity Analytics and then to deltaDNA, each inside its own try so a failure
	/// in one does not stop the other. The dictionary is cleared at the end.
	/// </summary>
	private void ProcessTelemetryEvent(TelemetryEvent telemEvent, IDictionary<string, object> eventData)
	{
		if (!IsTrackingEnabled())
		{
			telemData.Clear();
			return;
		}
		// These Adds throw if a caller already put gameBoots, timeSinceGameBoot, verstion or
		// bundleVerstion into the dictionary. Time.time is seconds since startup, stored as text.
		telemData.Add(TelemetryFeildNames.gameBoots.ToString(), countOfGameBoot.ToString());
		telemData.Add(TelemetryFeildNames.timeSinceGameBoot.ToString(), Time.time.ToString());
		telemData.Add(TelemetryFeildNames.verstion.ToString(), Application.version);
		telemData.Add(TelemetryFeildNames.bundleVerstion.ToString(), Control.instance.bundleBuild.ToString());
		try
		{
			// itemCollected carries a nested reward dictionary and is sent only to deltaDNA.
			if (telemEvent != TelemetryEvent.itemCollected)
			{
				sendResult = Analytics.CustomEvent(telemEvent.ToString(), telemData);
			}
		}
		catch (Exception ex)
		{
			Debug.Log("ProcessTelemetryEvent: Error when trying to send unity data");
			Debug.LogException(ex, this);
		}
		try
		{
			GameEvent gameEvent = new GameEvent(telemEvent.ToString());
			foreach (KeyValuePair<string, object> item in telemData)
			{
				// Sets parameter types for deltaDNA: ints are kept for ad events, bools for
				// mission and notification events, and the reward dictionary for itemCollected.
				// Every other value becomes a string. For missionCompleted, isTutorial false stays
				// a bool while a levelPlayTime of 12.5f is sent as "12.5".
				bool isMissionEvent = telemEvent == TelemetryEvent.missionStarted || telemEvent == TelemetryEvent.missionCompleted || telemEvent == TelemetryEvent.missionFailed;
				if ((telemEvent == TelemetryEvent.adRequest || telemEvent == TelemetryEvent.adShow) && item.Value.GetType().Equals(typeof(int)))
				{
					gameEvent.AddParam(item.Key, item.Value);
				}
				else if (isMissionEvent && item.Value.GetType().Equals(typeof(bool)))
				{
					gameEvent.AddParam(item.Key, item.Value);
				}
				else if (telemEvent == TelemetryEvent.notificationOpened && item.Value.GetType().Equals(typeof(bool)))
				{
					gameEvent.AddParam(item.Key, item.Value);
				}
				else if (telemEvent == TelemetryEvent.itemCollected && item.Key == TelemetryFeildNames.reward.ToString())
				{
					gameEvent.AddParam(item.Key, item.Value);
				}
				else
				{
					gameEvent.AddParam(item.Key, item.Value.ToString());
				}
			}
			DDNA.Instance.RecordEvent(gameEvent);
		}
		catch (Exception ex)
		{
			Debug.Log("ProcessTelemetryEvent: Error when trying to send Delta DNA data");
			Debug.LogException(ex, this);
		}
		// Runs even after a caught exception, leaving the dictionary empty for the next Post call.
		telemData.Clear();
	}

	public void PostGameBootedEvent()
	{
		// There is no Clear first, so this relies on the dictionary being empty after the previous
		// event.
		telemData.Add(TelemetryFeildNames.pointsTotal.ToString(), PickupManager.instance.GetTotalPoints());
		ProcessTelemetryEvent(TelemetryEvent.gameBooted, telemData);
	}

	public void PostLevelEndEvent(string levelName, TelemetryLevelEndReason reason, float levelPlayTime, int movesTaken, string info)
	{
		telemData.Clear();
		// Won becomes missionCompleted with levelEndReason. Every other reason becomes
		// missionFailed with the same fields, except that terminationReason takes the place of
		// levelEndReason.
		if (reason == TelemetryLevelEndReason.Won)
		{
			telemData.Add(TelemetryFeildNames.isTutorial.ToString(), false);
			telemData.Add(TelemetryFeildNames.missionName.ToString(), "lvl" + LevelManager.instance.GetActiveLevelName());
			// The level index is zero-based, so index 0 gives missionID "scne1"; a menu index of 3
			// gives missionMenuIndex "lvlId_3".
			telemData.Add(TelemetryFeildNames.missionID.ToString(), "scne" + (LevelManager.instance.GetGameLevelIndexFromName(LevelManager.instance.GetActiveLevelName()) + 1));
			telemData.Add(TelemetryFeildNames.levelEndReason.ToString(), reason.ToString());
			telemData.Add(TelemetryFeildNames.levelPlayTime.ToString(), levelPlayTime);
			telemData.Add(TelemetryFeildNames.levelMovesTaken.ToString(), movesTaken);
			telemData.Add(TelemetryFeildNames.info.ToString(), info);
			telemData.Add(TelemetryFeildNames.charName.ToString(), CharManager.instance.GetActiveChar().GetCharName());
			telemData.Add(TelemetryFeildNames.missionMenuIndex.ToString(), "lvlId_" + LevelPageHelper.GetMenuIndexOfActiveLevel());
			ProcessTelemetryEvent(TelemetryEvent.missionCompleted, telemData);
		}
		else
		{
			telemData.Add(TelemetryFeildNames.isTutorial.ToString(), false);
			telemData.Add(TelemetryFeildNames.missionName.ToString(), "lvl" + LevelManager.instance.GetActiveLevelName());
			telemData.Add(TelemetryFeildNames.missionID.ToString(), "scne" + (LevelManager.instance.GetGameLevelIndexFromName(LevelManager.instance.GetActiveLevelName()) + 1));
			telemData.Add(TelemetryFeildNames.terminationReason.ToString(), reason.ToString());
			telemData.Add(TelemetryFeildNames.levelPlayTime.ToString(), levelPlayTime);
			telemData.Add(TelemetryFeildNames.levelMovesTaken.ToString(), movesTaken);
			telemData.Add(TelemetryFeildNames.info.ToString(), info);
			telemData.Add(TelemetryFeildNames.charName.ToString(), CharManager.instance.GetActiveChar().GetCharName());
			telemData.Add(TelemetryFeildNames.missionMenuIndex.ToString(), "lvlId_" + LevelPageHelper.GetMenuIndexOfActiveLevel());
			ProcessTelemetryEvent(TelemetryEvent.missionFailed, telemData);
		}
	}

	public void PostLevelStartEvent()
	{
		telemData.Clear();
		telemData.Add(TelemetryFeildNames.isTutorial.ToString(), false);
		telemData.Add(TelemetryFeildNames.missionName.ToString(), "lvl" + LevelManager.instance.GetActiveLevelName());
		telemData.Add(TelemetryFeildNames.missionID.ToString(), "scne" + (LevelManager.instance.GetGameLevelIndexFromName(LevelManager.instance.GetActiveLevelName()) + 1));
		telemData.Add(TelemetryFeildNames.charName.ToString(), CharManager.instance.GetActiveChar().GetCharName());
		telemData.Add(TelemetryFeildNames.missionMenuIndex.ToString(), "lvlId_" + LevelPageHelper.GetMenuIndexOfActiveLevel());
		ProcessTelemetryEvent(TelemetryEvent.missionStarted, telemData);
	}

	public void PostPickupCollected(string pickupName, string pickupType)
	{
		telemData.Clear();
		// These fields use "scn" and "lvl" prefixes and no underscore after lvlId, so menu index 3
		// gives "lvlId3".
		telemData.Add(TelemetryFeildNames.levelSceneName.ToString(), "scn" + LevelManager.instance.GetActiveLevelName());
		telemData.Add(TelemetryFeildNames.levelInGameNmbr.ToString(), "lvl" + (LevelManager.instance.GetGameLevelIndexFromName(LevelManager.instance.GetActiveLevelName()) + 1));
		telemData.Add(TelemetryFeildNames.pickupName.ToString(), pickupName);
		telemData.Add(TelemetryFeildNames.pickupType.ToString(), pickupType);
		telemData.Add(TelemetryFeildNames.missionMenuIndex.ToString(), "lvlId" + LevelPageHelper.GetMenuIndexOfActiveLevel());
		ProcessTelemetryEvent(TelemetryEvent.pickupCollected, telemData);
	}

	public void PostPrizeWon(PrizeType prize, string value)
	{
		telemData.Clear();
		telemData.Add(TelemetryFeildNames.prizeType.ToString(), prize.ToString());
		telemData.Add(TelemetryFeildNames.prizeValue.ToString(), value);
		ProcessTelemetryEvent(TelemetryEvent.prizeWon, telemData);
	}

	public void PostSelfieTaken(string charName)
	{
		telemData.Clear();
		telemData.Add(TelemetryFeildNames.charName.ToString(), charName);
		ProcessTelemetryEvent(TelemetryEvent.selfieTaken, telemData);
	}

	public void PostUndoStarted()
	{
		telemData.Clear();
		telemData.Add(TelemetryFeildNames.levelSceneName.ToString(), "scn" + LevelManager.instance.GetActiveLevelName());
		telemData.Add(TelemetryFeildNames.levelInGameNmbr.ToString(), "lvl" + (LevelManager.instance.GetGameLevelIndexFromName(LevelManager.instance.GetActiveLevelName()) + 1));
		telemData.Add(TelemetryFeildNames.missionMenuIndex.ToString(), "lvlId" + LevelPageHelper.GetMenuIndexOfActiveLevel());
		ProcessTelemetryEvent(TelemetryEvent.undo, telemData);
	}

	public void PostPlayerFeedback(string feedback)
	{
		telemData.Clear();
		telemData.Add(TelemetryFeildNames.info.ToString(), feedback);
		ProcessTelemetryEvent(TelemetryEvent.playerFeedback, telemData);
	}

	public void PostPointsChanged(int newPointTotal, int changeAmount, TelemetryPointChangeReason reason)
	{
		// A non-empty dictionary here means an earlier event's fields were left behind; this is
		// reported as an error and the entries are dropped.
		if (telemData.Keys.Count != 0)
		{
			Debug.Log("telemData.Keys = " + telemData.Keys);
			Debug.LogError("PostPointsChanged: We have more than one key!");
			telemData.Clear();
		}
		telemData.Clear();
		telemData.Add(TelemetryFeildNames.missionMenuIndex.ToString(), "lvlId" + LevelPageHelper.GetMenuIndexOfActiveLevel());
		telemData.Add(TelemetryFeildNames.levelSceneName.ToString(), "scn" + LevelManager.instance.GetActiveLevelName());
		telemData.Add(TelemetryFeildNames.levelInGameNmbr.ToString(), "lvl" + (LevelManager.instance.GetGameLevelIndexFromName(LevelManager.instance.GetActiveLevelName()) + 1));
		telemData.Add(TelemetryFeildNames.pointsTotal.ToString(), newPointTotal);
		telemData.Add(TelemetryFeildNames.pointsChangeDelta.ToString(), changeAmount);
		telemData.Add(TelemetryFeildNames.pointsChangeReason.ToString(), reason.ToString());
		ProcessTelemetryEvent(TelemetryEvent.pointsChanged, telemData);
		// Runs after ProcessTelemetryEvent has cleared the shared dictionary. Each points change
		// therefore also yields an itemCollected event, with the reason as the currency name and
		// the change as its amount.
		PostItemCoinCollected(reason.ToString(), changeAmount);
	}

	public void PostLowFpsEvent(float fps)
	{
		// With a 15 s interval and a last send at 100 s, calls are dropped up to and including 115
		// s. The timestamp is updated even when tracking is off, since ProcessTelemetryEvent then
		// just discards the data.
		if (Time.time > timeLastFpsEventSent + fpsEventSendInterval)
		{
			string openScreens = string.Empty;
			// Builds a space-separated list of open menu screens, ending in a trailing space,
			// which is sent as info.
			for (int i = 0; i < ActiveMenuManager.instance.activeMenuScreens.Count; i++)
			{
				openScreens = openScreens + ActiveMenuManager.instance.activeMenuScreens[i].ToString() + " ";
			}
			// There is no Clear first; like PostGameBootedEvent, this relies on the dictionary
			// already being empty.
			telemData.Add(TelemetryFeildNames.averageFPS.ToString(), fps);
			telemData.Add(TelemetryFeildNames.levelSceneName.ToString(), "scn" + LevelManager.instance.GetActiveLevelName());
			telemData.Add(TelemetryFeildNames.levelInGameNmbr.ToString(), "lvl" + (LevelManager.instance.GetGameLevelIndexFromName(LevelManager.instance.GetActiveLevelName()) + 1));
			telemData.Add(TelemetryFeildNames.charName.ToString(), CharManager.instance.GetActiveChar().GetCharName());
			telemData.Add(TelemetryFeildNames.info.ToString(), openScreens);
			ProcessTelemetryEvent(TelemetryEvent.lowFPS, telemData);
			timeLastFpsEventSent = Time.time;
		}
		else
		{
			Debug.Log("PostLowFpsEvent: Disgarding event");
		}
	}

	public void PostAdShow(string adPoint, string adProvider, string adProviderVersion, string adSdkVersion, string adStatus, string adType)
	{
		telemData.Clear();
		telemData.Add(TelemetryFeildNames.adPoint.ToString(), adPoint);
		telemData.Add(TelemetryFeildNames.adProvider.ToString(), adProvider);
		telemData.Add(TelemetryFeildNames.adProviderVersion.ToString(), adProviderVersion);
		telemData.Add(TelemetryFeildNames.adSdkVersion.ToString(), adSdkVersion);
		telemData.Add(TelemetryFeildNames.adStatus.ToString(), adStatus);
		telemData.Add(TelemetryFeildNames.adType.ToString(), adType);
		telemData.Add(TelemetryFeildNames.userXP.ToString(), PickupManager.instance.GetTotalPoints());
		ProcessTelemetryEvent(TelemetryEvent.adShow, telemData);
	}

	public void PostAdRequest(string adProvider, string adProviderError, string adProviderVersion, int adRequestTimeMs, string adSdkVersion, string adStatus, string adType, int adWaterfallIndex)
	{
		telemData.Clear();
		telemData.Add(TelemetryFeildNames.adProvider.ToString(), adProvider);
		telemData.Add(TelemetryFeildNames.adProviderError.ToString(), adProviderError);
		telemData.Add(TelemetryFeildNames.adProviderVersion.ToString(), adProviderVersion);
		// adRequestTimeMs and adWaterfallIndex are ints, so they reach deltaDNA as numbers rather
		// than strings.
		telemData.Add(TelemetryFeildNames.adRequestTimeMs.ToString(), adRequestTimeMs);
		telemData.Add(TelemetryFeildNames.adSdkVersion.ToString(), adSdkVersion);
		telemData.Add(TelemetryFeildNames.adStatus.ToString(), adStatus);
		telemData.Add(TelemetryFeildNames.adType.ToString(), adType);
		telemData.Add(TelemetryFeildNames.adWaterfallIndex.ToString(), adWaterfallIndex);
		telemData.Add(TelemetryFeildNames.userXP.ToString(), PickupManager.instance.GetTotalPoints());
		ProcessTelemetryEvent(TelemetryEvent.adRequest, telemData);
	}

	/// <summary>
	/// This builds a deltaDNA transaction and records it directly, without going through
	/// ProcessTelemetryEvent. productSpent is what the player spent (real currency) and
	/// productReceived is what they received (one item).
	/// </summary>
	public void PostTransactionEvent(string itemName, string currency, int cashAmount, string transactionId)
	{
		// The transaction is recorded directly with no IsTrackingEnabled check, and the cleared
		// dictionary is not used afterwards.
		telemData.Clear();
		Product productSpent = new Product();
		Product productReceived = new Product();
		productReceived.AddItem(itemName, "PUG", 1);
		productSpent.SetRealCurrency(currency, cashAmount);
		Transaction transaction = new Transaction(itemName, "PURCHASE", productSpent, productReceived);
		transaction.SetProductId(itemName);
		transaction.SetTransactionId(transactionId);
		DDNA.Instance.RecordEvent(transaction);
	}

	public void PostNotificationOpened(bool didLaunchGame)
	{
		telemData.Clear();
		// didLaunchGame is a bool, so it stays a bool in the deltaDNA notificationOpened event.
		telemData.Add(TelemetryFeildNames.notificationName.ToString(), "PlayPartyPugs");
		telemData.Add(TelemetryFeildNames.notificationLaunch.ToString(), didLaunchGame);
		ProcessTelemetryEvent(TelemetryEvent.notificationOpened, telemData);
	}

	public void PostItemCoinCollected(string type, int coinValue)
	{
		telemData.Clear();
		// The reward is a nested dictionary: a name plus the Product's dictionary form, holding
		// the coin value as a virtual currency amount. ProcessTelemetryEvent passes it to deltaDNA
		// unconverted.
		IDictionary<string, object> reward = new Dictionary<string, object>();
		Product product = new Product();
		product.AddVirtualCurrency(type, "GRIND", coinValue);
		reward.Add("rewardName", "Coin");
		reward.Add("rewardProducts", product.AsDictionary());
		telemData.Add(TelemetryFeildNames.missionMenuIndex.ToString(), "lvlId" + LevelPageHelper.GetMenuIndexOfActiveLevel());
		telemData.Add(TelemetryFeildNames.levelSceneName.ToString(), "scn" + LevelManager.instance.GetActiveLevelName());
		telemData.Add(TelemetryFeildNames.levelInGameNmbr.ToString(), "lvl" + (LevelManager.instance.GetGameLevelIndexFromName(LevelManager.instance.GetActiveLevelName()) + 1));
		telemData.Add(TelemetryFeildNames.reward.ToString(), reward);
		ProcessTelemetryEvent(TelemetryEvent.itemCollected, telemData);
	}

	public void PostItemCollectibleCollected(string type)
	{
		telemData.Clear();
		IDictionary<string, object> reward = new Dictionary<string, object>();
		Product product = new Product();
		// Adds one collectible item of the given type, wrapped the same way as the coin reward.
		product.AddItem(type, "Collectable", 1);
		reward.Add("rewardName", "Collectable");
		reward.Add("rewardProducts", product.AsDictionary());
		telemData.Add(TelemetryFeildNames.missionMenuIndex.ToString(), "lvlId" + LevelPageHelper.GetMenuIndexOfActiveLevel());
		telemData.Add(TelemetryFeildNames.levelSceneName.ToString(), "scn" + LevelManager.instance.GetActiveLevelName());
		telemData.Add(TelemetryFeildNames.levelInGameNmbr.ToString(), "lvl" + (LevelManager.instance.GetGameLevelIndexFromName(LevelManager.instance.GetActiveLevelName()) + 1));
		telemData.Add(TelemetryFeildNames.reward.ToString(), reward);
		ProcessTelemetryEvent(TelemetryEvent.itemCollected, telemData);
	}
}
