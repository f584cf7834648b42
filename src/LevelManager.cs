using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The levels in play order ("001", "002", ...). Only the active level's object is active. Also
/// keeps the moves of the current play, the saved results and the level's solution (hint).
/// </summary>
public class LevelManager : MonoBehaviour
{
	public delegate void OnLevelSolutionActivated();

	private const string romeoThreeStarsId = "threeStarLevelsRomroHasComplete";

	public static LevelManager instance;

	public List<Level> levels = new List<Level>();

	public int movesTakenOnCurrentLevelPlay;
	public int threeStarLevelsRomroHasComplete;

	private int activeLevelIndex;
	// The level whose solution has been activated, -1 for none. A replay of that level keeps it.
	private int solutionLevelIndex = -1;
	private bool solutionHidden;
	private bool isWaitingForHintAd;

	public event OnLevelSolutionActivated OnLevelSolutionActivatedEvent;

	void Awake()
	{
		if(instance == null)
			instance = this;
		else if(instance != this)
			Destroy(gameObject);

		if(ES2.Exists(DataStore.GetBaseIdentifier(SaveId.GameData) + romeoThreeStarsId))
		{
			threeStarLevelsRomroHasComplete = ES2.Load<int>(DataStore.GetBaseIdentifier(SaveId.GameData) + romeoThreeStarsId);
		}

		ShowActiveLevelOnly();
	}

	void Start()
	{
		AdManager.instance.OnAdShownOkEvent += AdShownOk;
		AdManager.instance.OnAdShownFailedEvent += AdShownFailed;
	}

	void ShowActiveLevelOnly()
	{
		for(int i = 0; i < levels.Count; i++)
		{
			if(levels[i])
			{
				levels[i].gameObject.SetActive(i == activeLevelIndex);
			}
		}
	}

	public Level GetActiveLevel()
	{
		return levels[activeLevelIndex];
	}

	public string GetActiveLevelName()
	{
		return GetActiveLevel().name;
	}

	public int GetIndexOfCurrentLevel()
	{
		return activeLevelIndex;
	}

	public int GetGameLevelIndexFromName(string levelName)
	{
		for(int i = 0; i < levels.Count; i++)
		{
			if(levels[i] && levels[i].name == levelName)
			{
				return i;
			}
		}

		return -1;
	}

	public int LevelsWithThreeStars()
	{
		int total = 0;
		for(int i = 0; i < levels.Count; i++)
		{
			if(levels[i] && levels[i].GetLevelStars() == 3)
			{
				total++;
			}
		}
		return total;
	}

	public Transform GetCurrrentLevelGoal()
	{
		return GetActiveLevel().goalTile;
	}

	public bool HasPlayerReachedGoalTile()
	{
		if(!UnitManager.instance || !UnitManager.instance.DoesPlayerUnitLogicExist())
		{
			return false;
		}

		PlayerUnit player = UnitManager.instance.GetPlayerUnitLogic();
		return !player.IsMoving() && BaseUnit.IsSameTile(player.transform.position, GetCurrrentLevelGoal().position);
	}

	/// <summary>
	/// The next level in order; after the last one play goes back to the first.
	/// </summary>
	public void AdvanceToNextLevel()
	{
		if(levels.Count == 0)
		{
			return;
		}

		activeLevelIndex = (activeLevelIndex + 1) % levels.Count;
	}

	/// <summary>
	/// Readies the active level for a new play: only its object active, moves cleared, sandpits
	/// filled. A solution activated on another level is dropped.
	/// </summary>
	public void SetupActiveLevel()
	{
		ShowActiveLevelOnly();
		movesTakenOnCurrentLevelPlay = 0;

		if(solutionLevelIndex != activeLevelIndex)
		{
			solutionLevelIndex = -1;
			solutionHidden = false;
		}

		GetActiveLevel().ResetLevel();
	}

	/// <summary>
	/// Saves the objectives met by this winning play; each stays met once saved.
	/// </summary>
	public void SaveLevelResults()
	{
		Level level = GetActiveLevel();
		bool allCoins = level.AreAllCoinsCollected();
		bool fewMoves = movesTakenOnCurrentLevelPlay <= level.movesForBestScore;

		level.SetLevelGoalComplete(0);
		if(allCoins)
		{
			level.SetLevelGoalComplete(1);
		}
		if(fewMoves)
		{
			level.SetLevelGoalComplete(2);
		}

		// Three-star wins with the Romeo character count once per level.
		if(allCoins && fewMoves && CharManager.instance.GetActiveChar().character == CharManager.instance.GetRomeoPugCharType() && !level.HasRomeoWonWithThreeStars())
		{
			level.SetRomeoWonWithThreeStars();
			threeStarLevelsRomroHasComplete++;
			ES2.Save(threeStarLevelsRomroHasComplete, DataStore.GetBaseIdentifier(SaveId.GameData) + romeoThreeStarsId);
		}
	}

	/// <summary>
	/// The game flow's watch-video state: free with the free-hint character, else after a hint
	/// ad watched to the end.
	/// </summary>
	public void RequestLevelSolution()
	{
		if(CharManager.instance.IsFreeHintCharUnlocked())
		{
			ActivateSolution();
			return;
		}

		isWaitingForHintAd = true;
		AdManager.instance.ShowRewardedAd(AdRequestReason.Hint);
	}

	void AdShownOk(AdRequestReason reason)
	{
		if(reason != AdRequestReason.Hint || !isWaitingForHintAd)
		{
			return;
		}

		isWaitingForHintAd = false;
		ActivateSolution();
	}

	void AdShownFailed(AdRequestReason reason)
	{
		if(reason != AdRequestReason.Hint)
		{
			return;
		}

		isWaitingForHintAd = false;
	}

	void ActivateSolution()
	{
		solutionLevelIndex = activeLevelIndex;
		solutionHidden = false;

		if(OnLevelSolutionActivatedEvent != null)
		{
			OnLevelSolutionActivatedEvent();
		}
	}

	public bool HasSolutionBeenActivatedInCurrentLevel()
	{
		return solutionLevelIndex == activeLevelIndex;
	}

	public bool IsActiveSolutionHidden()
	{
		return solutionHidden;
	}

	public void HideSolutionInCurrentLevel()
	{
		solutionHidden = true;
	}
}
