/*
 * Shows, hides and labels the in-game rewind (undo) button, and runs the rewind itself. Start
 * subscribes to menu, level, move, rewind and ad events, and each of them leads into
 * IniScreenChanged. That method refreshes the label and video icon from the undo count, then hides
 * the button if any blocking condition holds. DoRewind performs an undo, dimming the sun light and
 * showing a dim overlay until RewindComplete restores them. When no undos are left, it instead
 * shows a one-time saved info popup and, on later presses, offers a rewarded ad. A successful
 * MoreRewinds ad replenishes undos and re-enables the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewindBtnHelper : MonoBehaviour
{
    private Light sun;
    /// <summary>
    /// Captured once in Start so RewindComplete can restore the light after DoRewind halves it.
    /// </summary>
    private float sunStartingIntensity;
    /// <summary>
    /// Cleared at every level start and set by the first completed move; while false the button
    /// stays hidden.
    /// </summary>
    private bool hasPlayerMadeMove;
    /// <summary>
    /// Becomes true and is saved once the rewind-ads info popup has been shown; DoRewind shows the
    /// popup only while this is false.
    /// </summary>
    private bool hasNeverShownPopupForRewindAds;
    public GameObject btn;
    public GameObject dimScreen;
    public GameObject videoImg;
    public Text btnTxt;
    public GameObject noAdsToShowPromt;
    public GameObject noAdsPromt;
    public GameObject rewindInfoPopup;
    public Text rewindPopupText;

    void Start ()
    {
        ActiveMenuManager.instance.OnActiveMenuElementChangeEvent += IniScreenChanged;
        Control.instance.OnLevelStartedEvent += OnLevelStarted;
        Control.instance.OnPlayerMoveCompleteEvent += OnPlayerMadeMove;
        // Refreshing at rewind start hides the button, because isUndoInProgress is true by then.
        UnitManager.instance.OnRewindStartedEvent += IniScreenChanged;
        UnitManager.instance.OnRewindCompleteEvent += RewindComplete;
        AdManager.instance.OnAdShownOkEvent += AdShownOk;
        AdManager.instance.OnAdShownFailedEvent += AdShownFailed;

        // The sun is looked up by name once; the if (sun) checks below let the rest run when that
        // object has no Light.
        sun = GameObject.Find("Sun").GetComponent<Light>();
        if(sun)
        {
            sunStartingIntensity = sun.intensity;
        }


        // The value is loaded only if the key exists; otherwise the field keeps its default of
        // false, so the popup is still due.
        if (ES2.Exists(DataStore.GetBaseIdentifier(SaveId.GameData) + "hasNeverShownPopupForRewindAds"))
        {
            hasNeverShownPopupForRewindAds = ES2.Load<bool>(DataStore.GetBaseIdentifier(SaveId.GameData) + "hasNeverShownPopupForRewindAds");
        }

        hasPlayerMadeMove = false;

        noAdsToShowPromt.SetActive(false);
        noAdsPromt.SetActive(false);
        rewindInfoPopup.SetActive(false);

        btn.SetActive(false);
        dimScreen.SetActive(false);
        videoImg.SetActive(false);
        // The first refresh sets the label from the current undo count; the button stays hidden
        // because hasPlayerMadeMove was just cleared.
        IniScreenChanged();
     }

    void OnPlayerMadeMove()
    {
        if (hasPlayerMadeMove == false)
        {
            hasPlayerMadeMove = true;
        }

        IniScreenChanged();
    }

    void OnLevelStarted()
    {
        hasPlayerMadeMove = false;
        IniScreenChanged();
    }

    void DisableRewindButton()
    {
        btn.SetActive(false);
    }

    void EnableRewindButton()
    {
        btn.SetActive(true);
    }

	/// <summary>
	/// The label is set first, whatever happens to the button. With 3 undos left and no
	/// unlimited-undo character, it reads the localized word in upper case plus " (3)". At 0 it
	/// drops the count and shows the video icon. The checks then run in order, and the first one
	/// that blocks hides the button and returns; the button is shown only if none applies.
	/// </summary>
	void IniScreenChanged ()
    {
        if(CharManager.instance.IsUnlimitedUndosCharUnlocked())
        {
            videoImg.SetActive(false);
            btnTxt.text = I2.Loc.ScriptLocalization.Get("Rewind").ToUpper();
        }
        else
        {
            if (UnitManager.instance.numberOfUndosAvailable <= 0)
            {
                videoImg.SetActive(true);
                btnTxt.text = I2.Loc.ScriptLocalization.Get("Rewind").ToUpper();
            }
            else
            {
                videoImg.SetActive(false);
                btnTxt.text = I2.Loc.ScriptLocalization.Get("Rewind").ToUpper() + " (" + UnitManager.instance.numberOfUndosAvailable.ToString() + ")";
            }
        }
        

        if (ActiveMenuManager.instance.AreAnyGameplayBlockingScreensActive() == true)
        {
            DisableRewindButton();
            return;
        }

        //if the player is waiting to be busted
        if(Control.instance.playerIsWaitingToBeBusted == true)
        {
            DisableRewindButton();
            return;
        }

        if (hasPlayerMadeMove == false)
        {
            DisableRewindButton();
            return;
        }

        if (UnitManager.instance.isUndoInProgress == true)
        {
            DisableRewindButton();
            return;
        }

        if (LevelManager.instance.movesTakenOnCurrentLevelPlay <= 0)
        {
            DisableRewindButton();
            return;
        }

        EnableRewindButton();
    }

    public void DoRewind()
    {
        // While the player unit is using the sandpit, pressing rewind does nothing at all.
        if (UnitManager.instance.GetPlayerUnitLogic().isUsingSandpit == false)
        {
            // The popup-or-ad branch applies only when undos are used up and the unlimited-undo
            // character is locked.
            if (UnitManager.instance.numberOfUndosAvailable <= 0 && CharManager.instance.IsUnlimitedUndosCharUnlocked() == false)
            {
                if (hasNeverShownPopupForRewindAds == false)
                {
                    // The {[VALUE]} placeholder in the localized help text is replaced with
                    // maxNumberOfUndos.
                    rewindPopupText.text = I2.Loc.ScriptLocalization.Get("RewindHelp_02").Replace("{[VALUE]}", UnitManager.instance.maxNumberOfUndos.ToString());
                    hasNeverShownPopupForRewindAds = true;
                    // The flag is saved before the popup opens, so it appears only once across
                    // sessions; later presses with no undos go straight to ShowAd.
                    ES2.Save(hasNeverShownPopupForRewindAds, DataStore.GetBaseIdentifier(SaveId.GameData) + "hasNeverShownPopupForRewindAds");
                    rewindInfoPopup.SetActive(true);
                   
                }
                else
                {
                    ShowAd();
                }
                
            }
            else
            {
                if (UnitManager.instance.CanDoUndo() == true)
                {
                    Control.instance.ResetInactivityTimer();
                    UnitManager.instance.PerformUndo();

                    if (sun)
                    {
                        // The intensity is halved on each undo, but RewindComplete sets it back to
                        // the stored starting value rather than doubling it.
                        sun.intensity = sun.intensity * 0.5f;
                    }

                    dimScreen.SetActive(true);
                    ActiveMenuManager.instance.SentMenuElementChangeEvent();
                }
            }
        }
    }

    /// <summary>
    /// There are three outcomes: play a rewarded ad if one can be shown, show one prompt if the ad
    /// system is active but has nothing to show, or show the other prompt otherwise.
    /// </summary>
    public void ShowAd()
    {
        if (AdManager.instance.CanShowAd() == true)
        {
            AdManager.instance.ShowRewardedAd(AdRequestReason.MoreRewinds);
        }
        else if (AdManager.instance.IsAdSystemActive() == true)
        {
            noAdsToShowPromt.SetActive(true);
        }
        else
        {
            noAdsPromt.SetActive(true);
        }
    }

    public void RewindComplete()
    {
        if(sun)
        {
            sun.intensity = sunStartingIntensity;
        }

        dimScreen.SetActive(false);
        ActiveMenuManager.instance.SentMenuElementChangeEvent();
    }

    public void AdShownOk(AdRequestReason reason)
    {
        // These ad events are shared with other callers, so results for any reason other than
        // MoreRewinds are ignored here.
        if(reason != AdRequestReason.MoreRewinds)
        {
            return;
        }

        UnitManager.instance.ReplenishUndos();
        AkSoundEngine.PostEvent(2039032228u, this.gameObject);
        IniScreenChanged();
        // This call comes after IniScreenChanged, so the button is shown even if that refresh had
        // just hidden it.
        EnableRewindButton();
    }

    public void AdShownFailed(AdRequestReason reason)
    {
        if (reason != AdRequestReason.MoreRewinds)
        {
            return;
        }

        // On failure only the label is refreshed; undos are not replenished.
        IniScreenChanged();
    }
}
