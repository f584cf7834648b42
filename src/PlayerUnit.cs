using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's unit, on every character prefab. Only the spawned player (UnitManager's
/// ourPlayerUnit) acts: in the player's turn it takes InputManager's direction and moves.
/// </summary>
public class PlayerUnit : BaseUnit
{
	private const string hintMarkName = "HintMark";

	// Moves a turn while DoubleMove is active.
	public int maxTurns = 2;
	// Player turns a DoubleMove lasts, counting the turn it is collected in.
	public int powerupTurns = 3;

	public bool isUsingSandpit;

	public int movesTakenThisTurn;
	public int doubleMoveTurnsLeft;

	private List<GameObject> hintMarks = new List<GameObject>();
	private bool hintsShown;

	public void ActivatePowerup(PowerupType powerup)
	{
		if(powerup == PowerupType.DoubleMove)
		{
			doubleMoveTurnsLeft = powerupTurns;
		}
	}

	public bool IsPowerupActive(PowerupType powerup)
	{
		if(powerup == PowerupType.DoubleMove)
		{
			return doubleMoveTurnsLeft > 0;
		}
		return false;
	}

	public int TurnsRemaining()
	{
		int movesThisTurn = IsPowerupActive(PowerupType.DoubleMove) ? maxTurns : 1;
		return Mathf.Max(0, movesThisTurn - movesTakenThisTurn);
	}

	public void StartTurn()
	{
		movesTakenThisTurn = 0;
	}

	public void EndTurn()
	{
		if(doubleMoveTurnsLeft > 0)
		{
			doubleMoveTurnsLeft--;
		}
	}

	public bool IsUnitStandingOnSandpit()
	{
		return GetTileTag(transform.position) == "tile_sandpit";
	}

	public void PlayDigAnim()
	{
		Animator anim = GetComponentInChildren<Animator>();
		if(anim)
		{
			anim.Play("Dig");
		}
	}

	public void clearHints()
	{
		for(int i = 0; i < hintMarks.Count; i++)
		{
			if(hintMarks[i])
			{
				Destroy(hintMarks[i]);
			}
		}
		hintMarks.Clear();
		hintsShown = false;
	}

	bool IsActivePlayer()
	{
		return UnitManager.instance && UnitManager.instance.ourPlayerUnit == this;
	}

	bool CanTakeTurn()
	{
		return Control.instance.gameState == GameState.Playing &&
			Control.instance.IsPlayersTurn() &&
			!Control.instance.playerIsWaitingToBeBusted &&
			!UnitManager.instance.isUndoInProgress &&
			!isUsingSandpit &&
			TurnsRemaining() > 0;
	}

	protected override void Update()
	{
		base.Update();

		if(!IsActivePlayer())
		{
			return;
		}

		UpdateHints();

		// Input is only taken when a move is allowed; until then it stays with InputManager.
		if(IsMoving() || !CanTakeTurn() || ActiveMenuManager.instance.AreAnyGameplayBlockingScreensActive())
		{
			return;
		}

		MoveInDirection(InputManager.instance.GetPlayerInputDirection());
	}

	protected override void OnMoveStarted()
	{
		UnitManager.instance.SaveUndoSnapshot();
		clearHints();
	}

	protected override void OnMoveComplete()
	{
		if(!IsActivePlayer())
		{
			return;
		}

		movesTakenThisTurn++;
		Control.instance.PlayerMoveComplete();
	}

	/// <summary>
	/// While the level's solution is shown, the player's turn shows one mark on each tile of the
	/// solution's remaining moves.
	/// </summary>
	void UpdateHints()
	{
		bool show = CanTakeTurn() && !IsMoving() && LevelManager.instance.HasSolutionBeenActivatedInCurrentLevel() && !LevelManager.instance.IsActiveSolutionHidden();

		if(show && !hintsShown)
		{
			ShowHints();
		}
		else if(!show && hintsShown)
		{
			clearHints();
		}
	}

	void ShowHints()
	{
		hintsShown = true;

		Level level = LevelManager.instance.GetActiveLevel();
		Vector3 tile = SnapToTile(level.playerStart.position);
		for(int i = 0; i < level.solution.Count; i++)
		{
			Vector3 step = GetDirectionVector(level.solution[i]);
			tile += step;
			if(i < LevelManager.instance.movesTakenOnCurrentLevelPlay)
			{
				continue;
			}

			GameObject mark = new GameObject(hintMarkName);
			mark.transform.position = new Vector3(tile.x, 0.1f, tile.z);
			if(level.solution[i] != UnitMoveDirection.None)
			{
				mark.transform.rotation = Quaternion.LookRotation(step);
			}
			mark.transform.SetParent(level.transform);
			hintMarks.Add(mark);
		}
	}

	void OnDestroy()
	{
		clearHints();
	}
}
