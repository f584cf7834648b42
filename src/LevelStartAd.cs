/*
 * Decides at each level start whether to request a rewarded ad, and reacts to the ad manager's
 * result. Start subscribes to the level-start and ad events and loads a saved flag. OnLevelStarted
 * then filters by pug purchase, repeat starts of one level, level index, a random roll and session
 * start count.
 */
using UnityEngine;

public class LevelStartAd : MonoBehaviour {

	public GameObject levelStartAdPopup;
	public CarrotHelper CarrotPopup;
	public bool skipLevelStartAd = false;
	public int levelToStartShowingAds;
	public float SHOW_AD_PROBABILITY;

	string currentLevel;
	int countOfLevelsStarted = 0;
	bool haveEverShownLevelStartAd = false;

	void Start () {
		Control.instance.OnLevelStartedEvent += OnLevelStarted;
		AdManager.instance.OnAdShownOkEvent += AdShownOk;
		AdManager.instance.OnAdShownFailedEvent += AdShownFailed;
		levelStartAdPopup.SetActive(false);

		if(ES2.Exists(DataStore.GetBaseIdentifier(SaveId.GameData) + "haveEverShownLevelStartAd"))
		{
			haveEverShownLevelStartAd = ES2.Load<bool>(DataStore.GetBaseIdentifier(SaveId.GameData) + "haveEverShownLevelStartAd");
		}

		// A value of 0 is treated as unset and becomes 0.75, so 0 cannot switch these ads off.
		if(SHOW_AD_PROBABILITY == 0)
			SHOW_AD_PROBABILITY = 0.75f;
	}

	void OnLevelStarted()
	{
		if (IAPManager.instance && IAPManager.instance.HasAnyPugBeenPurchased ())
			return;
		
		// Restarting the same level keeps the count rising, so only its first start can pass the
		// check below.
		if(currentLevel != LevelManager.instance.GetActiveLevelName())
		{
			currentLevel = LevelManager.instance.GetActiveLevelName();
			countOfLevelsStarted = 0;
		}

		countOfLevelsStarted++;

		if (AdManager.instance.CanShowAd())
		{
			if(	countOfLevelsStarted == 1 && 
				LevelManager.instance.GetIndexOfCurrentLevel() >= levelToStartShowingAds)
			{
				// With 0.75, a roll of 0.6 passes and 0.8 does not.
				bool shouldDisplayLevelStartAd = Random.Range(0f, 1f) <= SHOW_AD_PROBABILITY;

				if(shouldDisplayLevelStartAd && !LevelPageHelper.IsActiveLevelFirstOnPage() && Control.instance.levelsStartedThisSession>=2){
					
					AdManager.instance.ShowRewardedAd (AdRequestReason.LevelStart);
				}
			}
		}

	}

	public void AdShownOk(AdRequestReason reason)
	{
		// These callbacks fire for every request reason, and only level-start ads are handled
		// here.
		if(reason != AdRequestReason.LevelStart)
		{
			return;
		}

		if (CarrotPopup.uiPannel.activeSelf)
			CarrotPopup.Disable ();
		
		Control.instance.GetComponent<SceneFadeInOut>().FadeToClear(0f);

		levelStartAdPopup.SetActive(true);
		ActiveMenuManager.instance.SentMenuElementChangeEvent();
	}

	public void AdShownFailed(AdRequestReason reason)
	{

		if(reason != AdRequestReason.LevelStart)
		{
			return;
		}
		
		ActiveMenuManager.instance.SentMenuElementChangeEvent();
	}


	public void OnSelectPurchasePug()
	{
		ActiveMenuManager.instance.SetLastScreenToGameplay();
		Control.instance.gameflowFSM.SendEvent("GoToCharSelect");
	}
}
