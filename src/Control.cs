using UnityEngine;

/// <summary>
/// Runs the game: boot, then each level through setup, the player's and the cops' turns, and the
/// busted or won end.
/// </summary>
public class Control : MonoBehaviour
{
	public delegate void OnLevelStarted();
	public delegate void OnBusted();
	public delegate void OnPlayerMoveComplete();
	public delegate void OnPlayerTurnStarted();
	public delegate void OnAiTurnStarted();

	private const string audioEnabledId = "AudioEnabled";

	public static Control instance;

	public GameObject ui;
	public PlayMakerFSM gameflowFSM;
	public int bundleBuild = 1;
	public bool isAmazonUndergroundBuild;
	public bool isKindleBuild;
	// Seconds between a cop reaching the player and the busted screen.
	public float bustDelay = 1f;
	// Seconds without a move after which the player counts as inactive.
	public float inactivityTime = 10f;
	// Seconds of the fade from black once a level is set up.
	public float levelFadeTime = 0.5f;

	public bool doesPLayerWantAudioEnabled = true;
	public GameState gameState = GameState.None;
	public int levelsStartedThisSession;
	public float timeSpentPlayingCurrentLevel;
	public bool playerIsWaitingToBeBusted;

	private ShowPanels showPanels;
	private SceneFadeInOut fade;
	private float lastActivityTime;
	private bool isPlayersTurn;
	private bool aiTurnInProgress;

	public event OnLevelStarted OnLevelStartedEvent;
	public event OnBusted OnBustedEvent;
	public event OnPlayerMoveComplete OnPlayerMoveCompleteEvent;
	public event OnPlayerTurnStarted OnPlayerTurnStartedEvent;
	public event OnAiTurnStarted OnAiTurnStartedEvent;

	void Awake()
	{
		if(instance == null)
			instance = this;
		else if(instance != this)
			Destroy(gameObject);

		if(ES2.Exists(DataStore.GetBaseIdentifier(SaveId.GameData) + audioEnabledId))
		{
			doesPLayerWantAudioEnabled = ES2.Load<bool>(DataStore.GetBaseIdentifier(SaveId.GameData) + audioEnabledId);
		}
	}

	void Start()
	{
		showPanels = FindObjectOfType<ShowPanels>();
		fade = GetComponent<SceneFadeInOut>();

		EnableAudio(doesPLayerWantAudioEnabled);
		// After every Start, so the boot count is loaded.
		Invoke("ReportGameBooted", 0f);
	}

	void ReportGameBooted()
	{
		TelemetryManager.instance.PostGameBootedEvent();
	}

	void Update()
	{
		if(gameState == GameState.Playing)
		{
			timeSpentPlayingCurrentLevel += Time.deltaTime;
		}

		if(aiTurnInProgress && !UnitManager.instance.AreAiUnitsMoving())
		{
			AiTurnComplete();
		}
	}

	public bool PlatformIsAmazonUnderground()
	{
		return isAmazonUndergroundBuild;
	}

	public bool PlatformIsKindle()
	{
		return isKindleBuild;
	}

	public void SaveAudioStatus(bool enabled)
	{
		ES2.Save(enabled, DataStore.GetBaseIdentifier(SaveId.GameData) + audioEnabledId);
	}

	public void EnableAudio(bool enabled)
	{
		AkSoundEngine.SetRTPCValue("Master_Volume", enabled ? 100f : 0f);
	}

	public void ResetInactivityTimer()
	{
		lastActivityTime = Time.time;
	}

	public bool IsPlayerInactive()
	{
		return gameState == GameState.Playing && Time.time - lastActivityTime > inactivityTime;
	}

	public bool HaveLevelGoalRequirementsBeenMet()
	{
		return LevelManager.instance.HasPlayerReachedGoalTile();
	}

	public bool IsPlayersTurn()
	{
		return isPlayersTurn;
	}

	/// <summary>
	/// Starts the active level, or the next one when the last level was won.
	/// </summary>
	public void MoveToSetupGameState()
	{
		if(gameState == GameState.Won)
		{
			LevelManager.instance.AdvanceToNextLevel();
		}

		SetupLevel();
	}

	public void ReplayCurrentLevelWithNewCharachter()
	{
		SetupLevel();
	}

	void SetupLevel()
	{
		CancelInvoke("Busted");
		playerIsWaitingToBeBusted = false;
		isPlayersTurn = false;
		aiTurnInProgress = false;
		gameState = GameState.Setup;

		if(showPanels)
		{
			showPanels.HideMenu();
			showPanels.HideBustedPanel();
			showPanels.HideLevelCompletePanel();
		}

		fade.FadeToBlack(0f);
		LevelManager.instance.SetupActiveLevel();
		UnitManager.instance.UpdatePlayerUnitPrefab(CharManager.instance.GetPrefabForActiveChar());
		UnitManager.instance.SetupUnitsForLevel(LevelManager.instance.GetActiveLevel());
		PickupManager.instance.ResetLevelPickups();

		CameraSmoothLookAt.instance.SetupCameraForLevelStart();
		CameraSmoothLookAt.instance.EnableDynamicCamera();

		levelsStartedThisSession++;

		StoryScreenHelper storyScreen = FindObjectOfType<StoryScreenHelper>();
		if(storyScreen)
		{
			storyScreen.SetupAndShow();
		}

		TelemetryManager.instance.PostLevelStartEvent();

		timeSpentPlayingCurrentLevel = 0;
		ResetInactivityTimer();
		gameState = GameState.Playing;

		if(OnLevelStartedEvent != null)
		{
			OnLevelStartedEvent();
		}

		StartPlayerTurn();
		ActiveMenuManager.instance.SentMenuElementChangeEvent();
		Invoke("ClearLevelFade", 0f);
	}

	void ClearLevelFade()
	{
		fade.FadeToClear(levelFadeTime);
	}

	void StartPlayerTurn()
	{
		UnitManager.instance.GetPlayerUnitLogic().StartTurn();
		ResumePlayerTurn();
	}

	/// <summary>
	/// Gives the turn back to the player without resetting the moves already made in it (after a
	/// rewind).
	/// </summary>
	public void ResumePlayerTurn()
	{
		aiTurnInProgress = false;
		isPlayersTurn = true;

		if(OnPlayerTurnStartedEvent != null)
		{
			OnPlayerTurnStartedEvent();
		}
	}

	/// <summary>
	/// A rewind takes the turn away until it completes; any cop turn in progress is dropped.
	/// </summary>
	public void RewindStarted()
	{
		aiTurnInProgress = false;
		isPlayersTurn = false;
	}

	/// <summary>
	/// Called by the player unit when it arrives on its new tile.
	/// </summary>
	public void PlayerMoveComplete()
	{
		LevelManager.instance.movesTakenOnCurrentLevelPlay++;
		PickupManager.instance.CollectPickupsAt(UnitManager.instance.GetPlayerUnit().transform.position);
		ResetInactivityTimer();

		if(UnitManager.instance.IsPlayerCaught())
		{
			PlayerCaught();
		}
		else if(LevelManager.instance.HasPlayerReachedGoalTile())
		{
			LevelWon();
		}

		if(OnPlayerMoveCompleteEvent != null)
		{
			OnPlayerMoveCompleteEvent();
		}

		if(gameState != GameState.Playing || playerIsWaitingToBeBusted || !isPlayersTurn)
		{
			return;
		}

		if(UnitManager.instance.GetPlayerUnitLogic().TurnsRemaining() <= 0)
		{
			StartAiTurn();
		}
	}

	void StartAiTurn()
	{
		isPlayersTurn = false;
		UnitManager.instance.GetPlayerUnitLogic().EndTurn();

		if(OnAiTurnStartedEvent != null)
		{
			OnAiTurnStartedEvent();
		}

		aiTurnInProgress = true;
		UnitManager.instance.TakeAiTurns();

		// With no cop on the move the turn ends at once; otherwise Update waits for them.
		if(aiTurnInProgress && !UnitManager.instance.AreAiUnitsMoving())
		{
			AiTurnComplete();
		}
	}

	void AiTurnComplete()
	{
		aiTurnInProgress = false;

		if(UnitManager.instance.IsPlayerCaught())
		{
			PlayerCaught();
			return;
		}

		StartPlayerTurn();
	}

	void PlayerCaught()
	{
		isPlayersTurn = false;
		playerIsWaitingToBeBusted = true;
		ActiveMenuManager.instance.SentMenuElementChangeEvent();
		Invoke("Busted", bustDelay);
	}

	void Busted()
	{
		if(OnBustedEvent != null)
		{
			OnBustedEvent();
		}

		TelemetryManager.instance.PostLevelEndEvent(LevelManager.instance.GetActiveLevelName(), TelemetryLevelEndReason.Busted, timeSpentPlayingCurrentLevel, LevelManager.instance.movesTakenOnCurrentLevelPlay, string.Empty);
		gameState = GameState.Busted;
		CameraSmoothLookAt.instance.SetBustedCamera();
		fade.FadeToBlack(0f);

		if(showPanels)
		{
			showPanels.ShowBustedPanel();
		}

		playerIsWaitingToBeBusted = false;
	}

	void LevelWon()
	{
		isPlayersTurn = false;
		LevelManager.instance.SaveLevelResults();
		TelemetryManager.instance.PostLevelEndEvent(LevelManager.instance.GetActiveLevelName(), TelemetryLevelEndReason.Won, timeSpentPlayingCurrentLevel, LevelManager.instance.movesTakenOnCurrentLevelPlay, string.Empty);
		gameState = GameState.Won;

		if(showPanels)
		{
			showPanels.ShowLevelCompletePanel();
			showPanels.SetLevelCompletePickupValue(LevelManager.instance.GetActiveLevel().GetCollectedPickupCount());
		}
	}
}
