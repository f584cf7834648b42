/*
 * Gates a repeating reward on the clock from UnbiasedTime: the moment it is ready is stored as
 * DateTime ticks in the game-data save, loaded in Awake and moved secondsBetweenRewards ahead on
 * each claim. The time left is clamped at zero, so the reward counts as ready once that moment has
 * passed.
 */
using UnityEngine;
using System;

public class TimeRewardManager : MonoBehaviour
{
	private const string nextRewardTimeId = "nextRewardTime";

	public static TimeRewardManager instance;

	public int secondsBetweenRewards = 86400;

	//ticks of the moment the next reward is ready, the first one is ready at once
	private long nextRewardTicks;

	void Awake()
	{
		if(instance == null)
			instance = this;
		else if(instance != this)
			Destroy(gameObject);

		nextRewardTicks = 0;
		if(ES2.Exists(DataStore.GetBaseIdentifier(SaveId.GameData) + nextRewardTimeId))
		{
			nextRewardTicks = ES2.Load<long>(DataStore.GetBaseIdentifier(SaveId.GameData) + nextRewardTimeId);
		}
	}

	private TimeSpan GetTimeToReward()
	{
		TimeSpan remaining = new DateTime(nextRewardTicks) - UnbiasedTime.Instance.Now();
		if(remaining < TimeSpan.Zero)
		{
			return TimeSpan.Zero;
		}
		return remaining;
	}

	public bool IsAwardReady()
	{
		return GetTimeToReward() <= TimeSpan.Zero;
	}

	public int GetTimeToRewardInSeconds()
	{
		// Ceiling shows 0.2 seconds left as 1 rather than 0 until the reward is really ready.
		return (int)Math.Ceiling(GetTimeToReward().TotalSeconds);
	}

	public string GetReadableTimeToNextReward()
	{
		int seconds = GetTimeToRewardInSeconds();
		// Example: 3725 seconds gives 01:02:05; hours do not wrap, so 90000 seconds gives
		// 25:00:00.
		return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, (seconds / 60) % 60, seconds % 60);
	}

	public void RewardClaimed()
	{
		PickupManager.instance.AwardPoints(PickupManager.instance.GetDailyRewardAmount(), TelemetryPointChangeReason.ADVANCED_CLAIM);

		nextRewardTicks = UnbiasedTime.Instance.Now().AddSeconds(secondsBetweenRewards).Ticks;
		ES2.Save(nextRewardTicks, DataStore.GetBaseIdentifier(SaveId.GameData) + nextRewardTimeId);
	}
}
