using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns the player unit, holds the active level's cops, and keeps one snapshot per player move
/// so a rewind can put units and pickups back.
/// </summary>
public class UnitManager : MonoBehaviour
{
	public delegate void OnRewindStarted();
	public delegate void OnRewindComplete();

	private const string playerUnitName = "Unit_Player(Clone)";

	public static UnitManager instance;

	public GameObject playerUnitPrefab;
	public int maxNumberOfUndos = 3;
	public int numberOfUndosAvailable;
	public bool isUndoInProgress;
	public PlayerUnit ourPlayerUnit;
	public List<AiUnit> aiUnits = new List<AiUnit>();

	private GameObject playerUnit;
	private List<UndoSnapshot> undoSnapshots = new List<UndoSnapshot>();

	public event OnRewindStarted OnRewindStartedEvent;
	public event OnRewindComplete OnRewindCompleteEvent;

	private class UnitState
	{
		public BaseUnit unit;
		public Vector3 position;
		public Quaternion rotation;
		public bool active;
		public int patrolIndex;
	}

	private class UndoSnapshot
	{
		public UnitState player;
		public int movesTakenThisTurn;
		public int doubleMoveTurnsLeft;
		public int movesTakenOnLevel;
		public List<UnitState> cops = new List<UnitState>();
		public List<Pickup> pickups = new List<Pickup>();
		public List<bool> pickupsActive = new List<bool>();
	}

	void Awake()
	{
		if(instance == null)
			instance = this;
		else if(instance != this)
			Destroy(gameObject);

		numberOfUndosAvailable = maxNumberOfUndos;
	}

	public void UpdatePlayerUnitPrefab(GameObject prefab)
	{
		playerUnitPrefab = prefab;
	}

	public GameObject GetPlayerUnit()
	{
		return playerUnit;
	}

	public PlayerUnit GetPlayerUnitLogic()
	{
		return ourPlayerUnit;
	}

	public bool DoesPlayerUnitLogicExist()
	{
		return ourPlayerUnit != null;
	}

	/// <summary>
	/// Puts the player (from the active character's prefab) on the level's start tile and the
	/// cops on theirs; rewinds are refilled and their history cleared.
	/// </summary>
	public void SetupUnitsForLevel(Level level)
	{
		CancelInvoke("RewindComplete");
		isUndoInProgress = false;
		undoSnapshots.Clear();
		ReplenishUndos();

		SpawnPlayerUnit(level.playerStart.position, level.playerStart.rotation);

		aiUnits = level.GetCops();
		for(int i = 0; i < aiUnits.Count; i++)
		{
			aiUnits[i].ResetUnit();
		}
	}

	/// <summary>
	/// Swaps the player's model for the current prefab in the same place, keeping its turn.
	/// </summary>
	public void UpdatePlayerUnit()
	{
		if(!playerUnit)
		{
			return;
		}

		PlayerUnit oldLogic = ourPlayerUnit;
		Transform oldTransform = playerUnit.transform;
		oldLogic.FinishMove();
		SpawnPlayerUnit(oldTransform.position, oldTransform.rotation);

		ourPlayerUnit.movesTakenThisTurn = oldLogic.movesTakenThisTurn;
		ourPlayerUnit.doubleMoveTurnsLeft = oldLogic.doubleMoveTurnsLeft;
		ourPlayerUnit.isUsingSandpit = oldLogic.isUsingSandpit;

		if(CameraSmoothLookAt.instance && CameraSmoothLookAt.instance.target == oldTransform)
		{
			CameraSmoothLookAt.instance.target = playerUnit.transform;
		}
	}

	void SpawnPlayerUnit(Vector3 position, Quaternion rotation)
	{
		if(playerUnit)
		{
			// Hidden at once so that finds in this frame see only the new unit.
			playerUnit.SetActive(false);
			Destroy(playerUnit);
		}

		playerUnit = Instantiate(playerUnitPrefab, BaseUnit.SnapToTile(position), rotation);
		playerUnit.name = playerUnitName;
		ourPlayerUnit = playerUnit.GetComponent<PlayerUnit>();
		ourPlayerUnit.PlaceAt(position, rotation);
	}

	public void TakeAiTurns()
	{
		for(int i = 0; i < aiUnits.Count; i++)
		{
			if(aiUnits[i])
			{
				aiUnits[i].TakeTurn();
			}
		}
	}

	/// <summary>
	/// A cop the camera has hidden stays in play but cannot walk, so it arrives at once.
	/// </summary>
	public bool AreAiUnitsMoving()
	{
		bool moving = false;
		for(int i = 0; i < aiUnits.Count; i++)
		{
			if(!aiUnits[i])
			{
				continue;
			}

			if(!aiUnits[i].gameObject.activeInHierarchy)
			{
				aiUnits[i].FinishMove();
			}
			else if(aiUnits[i].IsMoving())
			{
				moving = true;
			}
		}
		return moving;
	}

	/// <summary>
	/// A cop and the player on one tile.
	/// </summary>
	public bool IsPlayerCaught()
	{
		if(!playerUnit)
		{
			return false;
		}

		for(int i = 0; i < aiUnits.Count; i++)
		{
			if(aiUnits[i] && BaseUnit.IsSameTile(aiUnits[i].transform.position, playerUnit.transform.position))
			{
				return true;
			}
		}
		return false;
	}

	public void ReplenishUndos()
	{
		numberOfUndosAvailable = maxNumberOfUndos;
	}

	public bool CanDoUndo()
	{
		if(Control.instance.gameState != GameState.Playing || Control.instance.playerIsWaitingToBeBusted)
		{
			return false;
		}

		if(isUndoInProgress || undoSnapshots.Count == 0 || !ourPlayerUnit || ourPlayerUnit.isUsingSandpit)
		{
			return false;
		}

		return numberOfUndosAvailable > 0 || CharManager.instance.IsUnlimitedUndosCharUnlocked();
	}

	/// <summary>
	/// Taken by the player unit just before each move.
	/// </summary>
	public void SaveUndoSnapshot()
	{
		UndoSnapshot snapshot = new UndoSnapshot();
		snapshot.player = GetUnitState(ourPlayerUnit);
		snapshot.movesTakenThisTurn = ourPlayerUnit.movesTakenThisTurn;
		snapshot.doubleMoveTurnsLeft = ourPlayerUnit.doubleMoveTurnsLeft;
		snapshot.movesTakenOnLevel = LevelManager.instance.movesTakenOnCurrentLevelPlay;

		for(int i = 0; i < aiUnits.Count; i++)
		{
			if(aiUnits[i])
			{
				UnitState cop = GetUnitState(aiUnits[i]);
				cop.patrolIndex = aiUnits[i].patrolIndex;
				snapshot.cops.Add(cop);
			}
		}

		Pickup[] pickups = LevelManager.instance.GetActiveLevel().GetPickups();
		for(int i = 0; i < pickups.Length; i++)
		{
			snapshot.pickups.Add(pickups[i]);
			snapshot.pickupsActive.Add(pickups[i].gameObject.activeSelf);
		}

		undoSnapshots.Add(snapshot);
	}

	UnitState GetUnitState(BaseUnit unit)
	{
		UnitState state = new UnitState();
		state.unit = unit;
		state.position = unit.GetTilePosition();
		state.rotation = unit.transform.rotation;
		state.active = unit.gameObject.activeSelf;
		return state;
	}

	/// <summary>
	/// Back to before the last player move: the units walk back, the pickups taken since return.
	/// Uses one rewind unless the unlimited-rewinds character is unlocked.
	/// </summary>
	public void PerformUndo()
	{
		if(!CanDoUndo())
		{
			return;
		}

		UndoSnapshot snapshot = undoSnapshots[undoSnapshots.Count - 1];
		undoSnapshots.RemoveAt(undoSnapshots.Count - 1);

		if(!CharManager.instance.IsUnlimitedUndosCharUnlocked())
		{
			numberOfUndosAvailable--;
		}

		isUndoInProgress = true;
		Control.instance.RewindStarted();
		TelemetryManager.instance.PostUndoStarted();

		float rewindTime = ourPlayerUnit.moveTime;
		ourPlayerUnit.clearHints();
		ourPlayerUnit.FinishMove();
		ourPlayerUnit.RewindTo(snapshot.player.position, snapshot.player.rotation);
		ourPlayerUnit.movesTakenThisTurn = snapshot.movesTakenThisTurn;
		ourPlayerUnit.doubleMoveTurnsLeft = snapshot.doubleMoveTurnsLeft;

		for(int i = 0; i < snapshot.cops.Count; i++)
		{
			AiUnit cop = (AiUnit)snapshot.cops[i].unit;
			if(!cop)
			{
				continue;
			}

			cop.gameObject.SetActive(snapshot.cops[i].active);
			cop.FinishMove();
			cop.RewindTo(snapshot.cops[i].position, snapshot.cops[i].rotation);
			cop.patrolIndex = snapshot.cops[i].patrolIndex;
			rewindTime = Mathf.Max(rewindTime, cop.moveTime);
		}

		for(int i = 0; i < snapshot.pickups.Count; i++)
		{
			Pickup pickup = snapshot.pickups[i];
			if(!pickup || pickup.gameObject.activeSelf == snapshot.pickupsActive[i])
			{
				continue;
			}

			if(snapshot.pickupsActive[i])
			{
				PickupManager.instance.RewindPickup(pickup);
			}
			pickup.gameObject.SetActive(snapshot.pickupsActive[i]);
		}

		LevelManager.instance.movesTakenOnCurrentLevelPlay = snapshot.movesTakenOnLevel;

		if(OnRewindStartedEvent != null)
		{
			OnRewindStartedEvent();
		}

		Invoke("RewindComplete", rewindTime);
	}

	void RewindComplete()
	{
		ourPlayerUnit.FinishMove();
		for(int i = 0; i < aiUnits.Count; i++)
		{
			if(aiUnits[i])
			{
				aiUnits[i].FinishMove();
			}
		}

		isUndoInProgress = false;
		Control.instance.ResumePlayerTurn();

		if(OnRewindCompleteEvent != null)
		{
			OnRewindCompleteEvent();
		}
	}
}
