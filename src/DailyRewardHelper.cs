/*
 * Drives the daily coin reward button. When TimeRewardManager reports the award ready, the button
 * shows the coin amount, animates and is enabled; otherwise it shows a countdown and is disabled.
 * Update keeps the countdown current and re-runs OnEnable once after the award becomes ready and
 * the unbiased time update completes. Clicking claims the reward, shows the coin effect, and then
 * opens either a one-time notification popup or, if an ad can be shown, an extra-coin offer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DailyRewardHelper : MonoBehaviour
{
    /// <summary>
    /// Appended to the GameData base identifier to form the save key for the popup flag.
    /// </summary>
    const string hasBeenShownNotificationPopup = "hasBeenShownNotificationPopup";

    public Button btn;
    public Text btnText;
    Animator anim;
    int lastTimeCheck;
    bool btnUpdated;
    /// <summary>
    /// Set once Setup gets past its manager checks; after that Setup returns at once, so the calls
    /// from Update and OnEnable cost only the checks.
    /// </summary>
    bool setup;

    public GameObject coinRewardFX;
    public GameObject askPopUp;
    bool hasBeenShownPopUp;
    public GameObject extraCoinBonous;

    Vector3 defautlScale = new Vector3(1.0f, 1.0f, 1.0f);

    void Awake()
    {
        anim = gameObject.GetComponentInChildren<Animator>();
    }

    void Start()
    {
        // On this platform the object deactivates before Setup runs, so no reward UI appears.
        if(Control.instance.PlatformIsAmazonUnderground())
        {
            this.gameObject.SetActive(false);
            return;
        }

        Setup();
        askPopUp.SetActive(false);
        extraCoinBonous.SetActive(false);
        coinRewardFX.SetActive(false);

        // With no saved key, hasBeenShownPopUp stays false, and the popup appears on the first
        // claim.
        if (ES2.Exists(DataStore.GetBaseIdentifier(SaveId.GameData) + hasBeenShownNotificationPopup))
        {
            hasBeenShownPopUp = ES2.Load<bool>(DataStore.GetBaseIdentifier(SaveId.GameData) + hasBeenShownNotificationPopup);
        }
    }

    void Setup()
    {
        if (!TimeRewardManager.instance)
        {
            return;
        }

        if (!PickupManager.instance)
        {
            return;
        }

        if (setup)
        {
            return;
        }

        gameObject.transform.localScale = defautlScale;
        btn.image.color = Color.white;

        if (TimeRewardManager.instance.IsAwardReady())
        {
            btnText.text = "+" + PickupManager.instance.GetDailyRewardAmount() + "c";
            anim.enabled = true;
            btn.interactable = true;
        }
        else
        {
            btnText.text = TimeRewardManager.instance.GetReadableTimeToNextReward();
            anim.enabled = false;
            btn.interactable = false;
        }

        setup = true;

    }

    void OnEnable()
    {
        Setup();

		// Setup may already have returned early, so the managers are checked again before use.
		if (!TimeRewardManager.instance)
		{
			return;
		}

		if (!PickupManager.instance)
		{
			return;
		}

        // reset the size of the object because this gets messed up when tweening the obj and taking it from the stack
        gameObject.transform.localScale = defautlScale;
        btn.image.color = Color.white;

        coinRewardFX.SetActive(false);

        if (TimeRewardManager.instance.IsAwardReady())
        {
            btnText.text = "+" + PickupManager.instance.GetDailyRewardAmount() + "c";
            anim.enabled = true;
            btn.interactable = true;
        }
        else
        {
            btnText.text = TimeRewardManager.instance.GetReadableTimeToNextReward();
            anim.enabled = false;
            btn.interactable = false;
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        Setup();
    }

    void Update()
    {
        Setup();

		if (!TimeRewardManager.instance)
		{
			return;
		}

		if (!UnbiasedTime.Instance)
		{
			return;
		}

        // btnUpdated lets the ready branch call OnEnable only once; OnClick clears it so that the
        // next ready period refreshes again.
        if (TimeRewardManager.instance.IsAwardReady() && (UnbiasedTime.Instance.updateComplete))
        {

            if (btnUpdated == false)
            {
                btnUpdated = true;
                OnEnable();
            }
        }
        else 
        {

            btn.interactable = false;

            // The text is rewritten only when the seconds value changes, for example from 3600 to
            // 3599, not on every frame.
            if(TimeRewardManager.instance.GetTimeToRewardInSeconds() != lastTimeCheck)
            {
                lastTimeCheck = TimeRewardManager.instance.GetTimeToRewardInSeconds();
                btnText.text = TimeRewardManager.instance.GetReadableTimeToNextReward();
            }
        }
    }

    public void OnClick()
    {
        TimeRewardManager.instance.RewardClaimed();
        btnUpdated = false;
        OnEnable();
        coinRewardFX.SetActive(true);

        // show popup
        if (!hasBeenShownPopUp)
        {
            // The flag is saved before the popup opens, so later sessions load true and skip the
            // popup.
            hasBeenShownPopUp = true;
            ES2.Save<bool>(hasBeenShownPopUp, DataStore.GetBaseIdentifier(SaveId.GameData) + hasBeenShownNotificationPopup);

            askPopUp.SetActive(true);
        }
        else if(AdManager.instance.CanShowAd() && !AdManager.instance.shownAdForExtraFreeCoinsThisSession)
        {
            extraCoinBonous.SetActive(true);
        }
    }
}
