/*
 * Keeps the player's point total, loaded in Awake from the game-data save and written back through
 * ES2 on each change, and turns the active level's pickups into coins or powerups.
 * CollectPickupsAt deactivates each active pickup on the given tile: a coin awards points and may
 * spawn a popup, a powerup goes to the player unit, and both raise OnPlayerCollectedPickupEvent.
 * RewindPickup reactivates a pickup and takes a coin's points back, while ResetLevelPickups
 * reactivates them all. Point changes go through AwardPoints, which clamps at zero, posts
 * telemetry and raises OnPlayerGotCoinsEvent.
 */
using UnityEngine;

public class PickupManager : MonoBehaviour
{
	public delegate void OnPlayerGotCoins();
	public delegate void OnPlayerCollectedPickup();
	public delegate void OnPlayerRewindLosePickup();

	private const string totalPointsId = "totalPoints";
	private const string coinPickupType = "Coin";

	public static PickupManager instance;

	public int coinReward = 10;
	public int dailyRewardAmount = 50;
	public int extraCoinThreeStarLevelAmount = 50;
	public GameObject popupTextPrefab;

	private int totalPoints;

	public event OnPlayerGotCoins OnPlayerGotCoinsEvent;
	public event OnPlayerCollectedPickup OnPlayerCollectedPickupEvent;
	public event OnPlayerRewindLosePickup OnPlayerRewindLosePickupEvent;

	void Awake()
	{
		if(instance == null)
			instance = this;
		else if(instance != this)
			Destroy(gameObject);

		totalPoints = 0;
		// Without a saved total the player starts from 0.
		if(ES2.Exists(DataStore.GetBaseIdentifier(SaveId.GameData) + totalPointsId))
		{
			totalPoints = ES2.Load<int>(DataStore.GetBaseIdentifier(SaveId.GameData) + totalPointsId);
		}
	}

	public int GetTotalPoints()
	{
		return totalPoints;
	}

	public int GetCoinRewardForPickup()
	{
		// With coinReward 10 the reward is 20 while CharManager reports the double-points
		// character; RewindPickup takes back the amount computed at the time of the rewind.
		if(CharManager.instance && CharManager.instance.IsDoulbePointsCharUnlocked())
		{
			return coinReward * 2;
		}
		return coinReward;
	}

	public int GetDailyRewardAmount()
	{
		return dailyRewardAmount;
	}

	public int GetExtraCoinThreeStarLevelAmount()
	{
		return extraCoinThreeStarLevelAmount;
	}

	//the ad doubles the daily reward, so the same amount is given a second time
	public void AwardPointsForDoubleFreeDailyCoins()
	{
		AwardPoints(GetDailyRewardAmount(), TelemetryPointChangeReason.ADVANCED_CLAIM);
	}

	public void AwardPointsForThreeStarLevelsAdWatch()
	{
		AwardPoints(GetExtraCoinThreeStarLevelAmount(), TelemetryPointChangeReason.LEARNING_BONUS);
	}

	//negative amounts spend points, the total never drops below zero
	public void AwardPoints(int amount, TelemetryPointChangeReason reason)
	{
		// Example: a total of 15 with amount -20 gives newTotal 0 and change -15, so telemetry
		// gets the amount actually removed rather than the one asked for.
		int newTotal = Mathf.Max(0, totalPoints + amount);
		int change = newTotal - totalPoints;
		totalPoints = newTotal;
		ES2.Save(totalPoints, DataStore.GetBaseIdentifier(SaveId.GameData) + totalPointsId);

		TelemetryManager.instance.PostPointsChanged(totalPoints, change, reason);

		// The event is raised even when the clamp leaves the total unchanged.
		if(OnPlayerGotCoinsEvent != null)
		{
			OnPlayerGotCoinsEvent();
		}
	}

	private Pickup[] GetActiveLevelPickups()
	{
		return LevelManager.instance.GetActiveLevel().GetPickups();
	}

	//every pickup of the level is back in place when the level starts
	public void ResetLevelPickups()
	{
		Pickup[] pickups = GetActiveLevelPickups();
		for(int i = 0; i < pickups.Length; i++)
		{
			pickups[i].gameObject.SetActive(true);
		}
	}

	public void CollectPickupsAt(Vector3 position)
	{
		Pickup[] pickups = GetActiveLevelPickups();
		for(int i = 0; i < pickups.Length; i++)
		{
			// The activeSelf test skips pickups already taken; every active pickup sharing the
			// tile is collected, not just the first.
			if(pickups[i].gameObject.activeSelf && BaseUnit.IsSameTile(pickups[i].transform.position, position))
			{
				CollectPickup(pickups[i]);
			}
		}
	}

	private void CollectPickup(Pickup pickup)
	{
		// Deactivating first means a later CollectPickupsAt on the same tile finds this pickup
		// inactive and skips it.
		pickup.gameObject.SetActive(false);

		if(pickup.isPowerup)
		{
			// Without a spawned player unit the powerup has no effect, but the pickup is still
			// hidden and reported.
			if(UnitManager.instance.DoesPlayerUnitLogicExist())
			{
				UnitManager.instance.GetPlayerUnitLogic().ActivatePowerup(pickup.powerupType);
			}
			TelemetryManager.instance.PostPickupCollected(pickup.name, pickup.powerupType.ToString());
		}
		else
		{
			TelemetryManager.instance.PostPickupCollected(pickup.name, coinPickupType);
			AwardPoints(GetCoinRewardForPickup(), TelemetryPointChangeReason.PLAY_LEVEL);

			if(popupTextPrefab)
			{
				Instantiate(popupTextPrefab);
			}
		}

		if(OnPlayerCollectedPickupEvent != null)
		{
			OnPlayerCollectedPickupEvent();
		}
	}

	//a rewind put this pickup back in the level, so the player loses what it gave
	public void RewindPickup(Pickup pickup)
	{
		// The test uses Unity's object check, so a destroyed pickup returns here as well as a null
		// one.
		if(!pickup)
		{
			return;
		}

		pickup.gameObject.SetActive(true);

		// Only coins take points back; a rewound powerup is just reactivated.
		if(!pickup.isPowerup)
		{
			AwardPoints(-GetCoinRewardForPickup(), TelemetryPointChangeReason.PLAY_LEVEL);
		}

		if(OnPlayerRewindLosePickupEvent != null)
		{
			OnPlayerRewindLosePickupEvent();
		}
	}
}
