/*
 * Reads and saves per-level flags with ES2, under keys built from the game-data base id, the level
 * object's name and an item name. Objective i is saved as "Objective_i", and GetLevelStars counts
 * those flags. Pickups, cops and sandpits are found among the children, inactive ones included. A
 * collected pickup is inactive, and ResetLevel refills the sandpits for a new play.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

/// <summary>
/// One level, on its root object ("001", "002", ...). Three objectives: reach the goal, collect
/// every coin, and win in at most movesForBestScore moves. Met objectives are saved.
/// </summary>
public class Level : MonoBehaviour
{
	/// <summary>
	/// Index 0 is the goal, 1 the coins and 2 the moves; the array length also sets the most stars
	/// (3).
	/// </summary>
	private static readonly string[] objectiveKeys = { "Objective_Goal", "Objective_Coins", "Objective_Moves" };

	public Transform playerStart;
	public Transform goalTile;
	public List<UnitMoveDirection> solution = new List<UnitMoveDirection>();
	public int movesForBestScore;

	string GetSaveId(string item)
	{
		// The key uses the object's name, so a renamed level no longer finds its earlier saves.
		return DataStore.GetBaseIdentifier(SaveId.GameData) + "Level_" + name + "_" + item;
	}

	bool IsSaved(string item)
	{
		// A missing key counts as false without loading.
		return ES2.Exists(GetSaveId(item)) && ES2.Load<bool>(GetSaveId(item));
	}

	public bool IsLevelGoalComplete(int goal)
	{
		return IsSaved("Objective_" + goal);
	}

	public void SetLevelGoalComplete(int goal)
	{
		ES2.Save(true, GetSaveId("Objective_" + goal));
	}

	public string GetLevelObjectiveName(int goal)
	{
		return ScriptLocalization.Get(objectiveKeys[goal]);
	}

	public string GetLevelObjectiveDesc(int goal)
	{
		return ScriptLocalization.Get(objectiveKeys[goal] + "_Desc").Replace("{[VALUE]}", movesForBestScore.ToString());
	}

	/// <summary>
	/// The objectives met, as the stars show them.
	/// </summary>
	public int GetLevelStars()
	{
		int stars = 0;
		for(int i = 0; i < objectiveKeys.Length; i++)
		{
			if(IsLevelGoalComplete(i))
			{
				stars++;
			}
		}
		return stars;
	}

	public bool HasDoubleCointPromtBeenShown()
	{
		return IsSaved("DoubleCoinPromt");
	}

	public void SetDoubleCointPromtBeenShown()
	{
		ES2.Save(true, GetSaveId("DoubleCoinPromt"));
	}

	public bool HasRomeoWonWithThreeStars()
	{
		return IsSaved("RomeoThreeStars");
	}

	public void SetRomeoWonWithThreeStars()
	{
		ES2.Save(true, GetSaveId("RomeoThreeStars"));
	}

	public List<AiUnit> GetCops()
	{
		return new List<AiUnit>(GetComponentsInChildren<AiUnit>(true));
	}

	public Pickup[] GetPickups()
	{
		return GetComponentsInChildren<Pickup>(true);
	}

	/// <summary>
	/// Collected pickups are inactive; a level without coins has them all.
	/// </summary>
	public bool AreAllCoinsCollected()
	{
		return CountPickups(false, false) == 0;
	}

	public int GetCollectedPickupCount()
	{
		return CountPickups(true, true);
	}

	int CountPickups(bool collected, bool withPowerups)
	{
		int count = 0;
		foreach(Pickup pickup in GetPickups())
		{
			// Counts pickups whose active state differs from collected. Example: 3 coins with 1
			// taken gives AreAllCoinsCollected a count of 2, so it returns false.
			if(pickup.gameObject.activeSelf != collected && (withPowerups || !pickup.isPowerup))
			{
				count++;
			}
		}
		return count;
	}

	public void ResetLevel()
	{
		SandpitTile[] sandpits = GetComponentsInChildren<SandpitTile>(true);
		for(int i = 0; i < sandpits.Length; i++)
		{
			sandpits[i].ResetTile();
		}
	}
}
