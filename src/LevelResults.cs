/*
 * Drives the level-complete panel: each enable fills three objective rows from the active level,
 * colours their stars and decides which coin offers appear. Start hooks the AdManager events and
 * loads a saved flag recording whether the player ever requested the three-star rewarded ad.
 * ShowAdForMoreCoins requests that ad, and AdShownOk, for ExtraCoins results only, awards coins
 * and marks the level so its offers do not return. A random timer, rolled again after each use,
 * spaces out a separate free-coins prompt.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LevelResults : MonoBehaviour
{
    public Text txtLevelObjectiveTitle_01;
    public Text txtLevelObjectiveTitle_02;
    public Text txtLevelObjectiveTitle_03;

    public Text txtLevelObjectiveDesc_01;
    public Text txtLevelObjectiveDesc_02;
    public Text txtLevelObjectiveDesc_03;

    public Image imgLevelObjectiveStar_01;
    public Image imgLevelObjectiveStar_02;
    public Image imgLevelObjectiveStar_03;

    public GameObject noAdsPromt;
    public GameObject noAdsToShowPromt;
    public GameObject threeStarRewardPromt;

    public GameObject extraFreeCoinsPromt;
    public GameObject extraCoinsBtn;
    public Text extraCoinsBtnText;
    public GameObject coinRewardFX;
    public GameObject coinRewardFXForFreeExtraCoins;

	public GameObject defaultSelectedButton;

	public Text levelCompleteThreeStarsTxt;

	public List<string> goodJobTextIds = new List<string>();

    /// <summary>
    /// Saved under the GameData base identifier plus this field's name, and set true as soon as the
    /// ad is requested in ShowAdForMoreCoins, not when it succeeds.
    /// </summary>
    bool hasPlayerEverClaimedThreeStartAdReward;
    /// <summary>
    /// Kept in memory only, so the three-star prompt can show at most once while this component
    /// lives.
    /// </summary>
    bool hasPlayerSeenThreeStartAdRewardThisSession;
    float timeToShowFreeAdPromt;
    public int minTimeToShownFreeCoinsPromt;
    public int maxTimeToShownFreeCoinsPromt;

    void Start()
    {
        AdManager.instance.OnAdShownOkEvent += AdShownOk;
        AdManager.instance.OnAdShownFailedEvent += AdShownFailed;
        extraCoinsBtnText.text = "+" + PickupManager.instance.GetExtraCoinThreeStarLevelAmount() + "c!";

        if (ES2.Exists(DataStore.GetBaseIdentifier(SaveId.GameData) + "hasPlayerEverClaimedThreeStartAdReward"))
        {
            hasPlayerEverClaimedThreeStartAdReward = ES2.Load<bool>(DataStore.GetBaseIdentifier(SaveId.GameData) + "hasPlayerEverClaimedThreeStartAdReward");
        }

        // Rolls the timer again, even though OnEnable, which Unity calls before Start, already
        // scheduled it on first activation.
        SetFreeExtraCoinsTimer();
    }

    void SetFreeExtraCoinsTimer()
    {
        if (minTimeToShownFreeCoinsPromt <= 0)
        {
            minTimeToShownFreeCoinsPromt = 0;
        }

        if (maxTimeToShownFreeCoinsPromt > 20)
        {
            maxTimeToShownFreeCoinsPromt = 20;
        }

        // Both bounds are minutes and the integer Range excludes its upper bound, so with min 2
        // and max 5 the prompt becomes eligible 120 to 299 seconds from now.
        timeToShowFreeAdPromt = Time.time + UnityEngine.Random.Range(60 * minTimeToShownFreeCoinsPromt, 60 * maxTimeToShownFreeCoinsPromt);
    }

    void OnDisable()
    {
        // threeStarRewardPromt is hidden only here, so the activeSelf test in OnEnable reflects
        // just the decision made earlier in that same call.
        noAdsPromt.SetActive(false);
        noAdsToShowPromt.SetActive(false);

        threeStarRewardPromt.SetActive(false);
    }


    void OnEnable()
    {
        // On first activation OnEnable runs before Start, so the timer is still zero and must be
        // scheduled here.
        if (timeToShowFreeAdPromt == 0)
        {
            SetFreeExtraCoinsTimer();
        }

		EventSystem.current.SetSelectedGameObject(defaultSelectedButton);
        CameraSmoothLookAt.instance.SetLevelWonCamera();

        coinRewardFX.SetActive(false);
        coinRewardFXForFreeExtraCoins.SetActive(false);
        noAdsPromt.SetActive(false);
        noAdsToShowPromt.SetActive(false);

        txtLevelObjectiveTitle_01.text = LevelManager.instance.GetActiveLevel().GetLevelObjectiveName(0);
        txtLevelObjectiveTitle_02.text = LevelManager.instance.GetActiveLevel().GetLevelObjectiveName(1);
        txtLevelObjectiveTitle_03.text = LevelManager.instance.GetActiveLevel().GetLevelObjectiveName(2);

        txtLevelObjectiveDesc_01.text = LevelManager.instance.GetActiveLevel().GetLevelObjectiveDesc(0);
        txtLevelObjectiveDesc_02.text = LevelManager.instance.GetActiveLevel().GetLevelObjectiveDesc(1);
        txtLevelObjectiveDesc_03.text = LevelManager.instance.GetActiveLevel().GetLevelObjectiveDesc(2);

        if (LevelManager.instance.GetActiveLevel().IsLevelGoalComplete(0))
        {
            imgLevelObjectiveStar_01.color = Color.yellow;
        }
        else
        {
            imgLevelObjectiveStar_01.color = Color.gray;
        }

        if (LevelManager.instance.GetActiveLevel().IsLevelGoalComplete(1))
        {
            imgLevelObjectiveStar_02.color = Color.yellow;
        }
        else
        {
            imgLevelObjectiveStar_02.color = Color.gray;
        }

        if (LevelManager.instance.GetActiveLevel().IsLevelGoalComplete(2))
        {
            imgLevelObjectiveStar_03.color = Color.yellow;
        }
        else
        {
            imgLevelObjectiveStar_03.color = Color.gray;
        }

		extraCoinsBtn.gameObject.SetActive(false);
		if (LevelManager.instance.GetActiveLevel().GetLevelStars () == 3)
		{
			// Integer Random.Range excludes Count, so any id can be picked, and goodJobTextIds
			// needs at least one entry or the indexing throws.
			levelCompleteThreeStarsTxt.text = ScriptLocalization.Get(goodJobTextIds[UnityEngine.Random.Range(0, goodJobTextIds.Count)]);
			levelCompleteThreeStarsTxt.enabled = true;
		
            // No coin offers of either kind are made on Amazon Underground.
            if (!Control.instance.PlatformIsAmazonUnderground())
            {
                // The button needs only that this level's extra coins were not yet claimed, while
                // the prompt below adds further gates.
                if (!LevelManager.instance.GetActiveLevel().HasDoubleCointPromtBeenShown())
                {
                    extraCoinsBtn.GetComponent<Button>().interactable = true;
                    extraCoinsBtn.gameObject.SetActive(true);
                }

                if
                    (
                    !LevelManager.instance.GetActiveLevel().HasDoubleCointPromtBeenShown() &&
                    LevelManager.instance.GetIndexOfCurrentLevel() > 3 &&          //don't show for first 3 levels
                    !hasPlayerEverClaimedThreeStartAdReward &&                         //don't show if the player has ever clicked the 3 star ad button before
                    !hasPlayerSeenThreeStartAdRewardThisSession &&                     //don't show if we've already seen this ad this session
                    AdManager.instance.CanShowAd()
                    )
                {
                    threeStarRewardPromt.SetActive(true);
                    // Marked when the prompt is shown, not when it is claimed, so a dismissed
                    // prompt still counts for this session.
                    hasPlayerSeenThreeStartAdRewardThisSession = true;
                }
            }
		}
		else 
		{
			levelCompleteThreeStarsTxt.enabled = false;
		}


        //just show one and reset the timer
        if (!Control.instance.PlatformIsAmazonUnderground())
        {
            // A three-star prompt opened above blocks this one, and the timer rolls again only
            // when this prompt actually appears.
            if (!threeStarRewardPromt.activeSelf && Time.time > timeToShowFreeAdPromt && AdManager.instance.CanShowAd())
            {
                extraFreeCoinsPromt.SetActive(true);
                SetFreeExtraCoinsTimer();
            }
        }
    }

    public void ShowAdForMoreCoins()
    {
        if (!LevelManager.instance.GetActiveLevel().HasDoubleCointPromtBeenShown())
        {
            if (!AdManager.instance.CanShowAd())
            {
                if (AdManager.instance.IsAdSystemActive())
                {
                    noAdsToShowPromt.SetActive(true);
                }
                else
                {
                    noAdsPromt.SetActive(true);
                }
            }
            else
            {
                AdManager.instance.ShowRewardedAd(AdRequestReason.ExtraCoins);

                // Saved before the ad result arrives, so the three-star prompt stays off for good
                // even if the ad fails.
                hasPlayerEverClaimedThreeStartAdReward = true;
                ES2.Save(hasPlayerEverClaimedThreeStartAdReward, DataStore.GetBaseIdentifier(SaveId.GameData) + "hasPlayerEverClaimedThreeStartAdReward");
            }
        }
    }

    public void AdShownOk(AdRequestReason reason)
    {
        // AdManager raises these events for every request reason, so only ExtraCoins results are
        // handled here.
        if (reason != AdRequestReason.ExtraCoins)
        {
            return;
        }

        coinRewardFX.SetActive(true);
        // Disabled at once so the reward cannot be requested again during the 1.75 second delay
        // before HideBtn removes the button.
        extraCoinsBtn.GetComponent<Button>().interactable = false;
        Invoke("HideBtn", 1.75f);
        PickupManager.instance.AwardPointsForThreeStarLevelsAdWatch();
        // Keeps both the button and the three-star prompt from returning for this level in later
        // OnEnable calls.
        LevelManager.instance.GetActiveLevel().SetDoubleCointPromtBeenShown();
    }

    void HideBtn()
    {
        extraCoinsBtn.gameObject.SetActive(false);
    }

    public void AdShownFailed(AdRequestReason reason)
    {
        if (reason != AdRequestReason.ExtraCoins)
        {
            return;
        }
    }
}
