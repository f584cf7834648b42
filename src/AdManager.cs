/*
 * Shows rewarded Unity Ads and tells listeners whether each request succeeded, passing along its
 * reason. ShowRewardedAd checks that ads are enabled and idle, then times the readiness check for
 * telemetry and starts the ad. HandleShowResult clears the busy flag and posts telemetry. Only a
 * finished ad raises the OK event and, for hints, bumps the saved hint-view count. Every refusal
 * or unfinished ad raises the failed event instead.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
	public delegate void OnAdShown(AdRequestReason reason);

	/// <summary>
	/// Appended to the GameData prefix, so the saved key reads "GameData_hintAdViews".
	/// </summary>
	private const string hintAdViewsId = "hintAdViews";
	private const string adProvider = "UnityAds";
	private const string adType = "rewarded";

	public static AdManager instance;

	public string rewardedPlacement = "rewardedVideo";
	public bool shownAdForExtraFreeCoinsThisSession;

	/// <summary>
	/// Set from Show until the result callback; while it is set, CanShowAd is false and
	/// ShowRewardedAd fails at once.
	/// </summary>
	private bool isAdShowing;
	private int countOfHintAdViews;

	public event OnAdShown OnAdShownOkEvent;
	public event OnAdShown OnAdShownFailedEvent;

	void Awake()
	{
		if(instance == null)
			instance = this;
		else if(instance != this)
			Destroy(gameObject);

		// Stays zero when nothing has been saved yet.
		countOfHintAdViews = 0;
		if(ES2.Exists(DataStore.GetBaseIdentifier(SaveId.GameData) + hintAdViewsId))
		{
			countOfHintAdViews = ES2.Load<int>(DataStore.GetBaseIdentifier(SaveId.GameData) + hintAdViewsId);
		}
	}

	//there are no ads at all on the Amazon Underground build
	public bool IsAdSystemActive()
	{
		return !Control.instance.PlatformIsAmazonUnderground();
	}

	public bool CanShowAd()
	{
		if(!IsAdSystemActive())
		{
			return false;
		}
		if(isAdShowing)
		{
			return false;
		}
		return Advertisement.IsReady(rewardedPlacement);
	}

	public int GetCountOfHintAdViews()
	{
		return countOfHintAdViews;
	}

	public void ShowRewardedAd(AdRequestReason reason)
	{
		// Refusals still raise the failed event, so the requester stops waiting.
		if(!IsAdSystemActive() || isAdShowing)
		{
			AdFailed(reason);
			return;
		}

		// Times only the readiness check, in whole milliseconds, for the ad-request telemetry.
		System.Diagnostics.Stopwatch requestTime = System.Diagnostics.Stopwatch.StartNew();
		bool isReady = Advertisement.IsReady(rewardedPlacement);
		requestTime.Stop();

		TelemetryManager.instance.PostAdRequest(adProvider, isReady ? string.Empty : "NotReady", string.Empty, (int)requestTime.ElapsedMilliseconds, string.Empty, isReady ? "Ready" : "NotReady", adType, 0);

		if(!isReady)
		{
			AdFailed(reason);
			return;
		}

		// Set before Show, so a second request during playback is refused.
		isAdShowing = true;
		ShowOptions options = new ShowOptions();
		options.resultCallback = (ShowResult result) => HandleShowResult(reason, result);
		Advertisement.Show(rewardedPlacement, options);
	}

	private void HandleShowResult(AdRequestReason reason, ShowResult result)
	{
		isAdShowing = false;

		TelemetryManager.instance.PostAdShow(reason.ToString(), adProvider, string.Empty, string.Empty, result.ToString(), adType);

		// Skipped and Failed both take the failed path.
		if(result == ShowResult.Finished)
		{
			if(reason == AdRequestReason.Hint)
			{
				// Saved after each finished hint ad, so the count survives restarts.
				countOfHintAdViews++;
				ES2.Save(countOfHintAdViews, DataStore.GetBaseIdentifier(SaveId.GameData) + hintAdViewsId);
			}

			if(OnAdShownOkEvent != null)
			{
				OnAdShownOkEvent(reason);
			}
		}
		else
		{
			AdFailed(reason);
		}
	}

	private void AdFailed(AdRequestReason reason)
	{
		if(OnAdShownFailedEvent != null)
		{
			OnAdShownFailedEvent(reason);
		}
	}
}
