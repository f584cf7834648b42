/*
 * Backs the credits screen. Each time it is enabled, it refreshes the audio and data-tracking
 * labels, selects the default button and sets whether the restore button can be used from
 * IAPManager. The toggle methods flip the player's choice, hand it to Control or TelemetryManager,
 * and then rewrite the matching label from localized text.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CreditsHelper : MonoBehaviour 
{
    public Button restoreBtn;
    public Button dataTrackingBtn;

    public Text dataTrackingBtnTxt;
    public Text audioTxt;

    public GameObject defaultSelectedButton;

	void Start () 
    {
        SetupResetoreButton();
        SetupAudioButton();
    }

    void OnEnable()
    {
        SetupDataTrackingButton();
        SetupAudioButton();

        EventSystem.current.SetSelectedGameObject(defaultSelectedButton);

        // When a restore is not allowed, the button is disabled first, and SetupResetoreButton may
        // enable it again if InitUI returns true.
        if (!IAPManager.instance.IsRestoreOkToDo())
        {
            restoreBtn.GetComponent<Button>().interactable = false;
            SetupResetoreButton();
        }
        else
        {
            restoreBtn.GetComponent<Button>().interactable = true;
        }
    }

    public void SetupAudioButton()
    {
        if(Control.instance.doesPLayerWantAudioEnabled)
        {
            // Audio labels are upper-cased localized strings; the data-tracking labels are used as
            // the localization returns them.
            audioTxt.text = I2.Loc.ScriptLocalization.Get("Audio_On").ToUpper();
        }
        else
        {
            audioTxt.text = I2.Loc.ScriptLocalization.Get("Audio_Off").ToUpper();
        }
    
    }

    public void ToggleAudio()
    {
        Control.instance.doesPLayerWantAudioEnabled = !Control.instance.doesPLayerWantAudioEnabled;

        // Both saving and applying receive the value after it has been flipped.
        Control.instance.SaveAudioStatus(Control.instance.doesPLayerWantAudioEnabled);

        Control.instance.EnableAudio(Control.instance.doesPLayerWantAudioEnabled);

        if(Control.instance.doesPLayerWantAudioEnabled)
        {
            audioTxt.text = I2.Loc.ScriptLocalization.Get("Audio_On").ToUpper();
        }
        else
        {
            audioTxt.text = I2.Loc.ScriptLocalization.Get("Audio_Off").ToUpper();
        }

    }

    public void SetupResetoreButton()
    {
        // This only ever enables the button; a false result leaves interactable unchanged.
        if(IAPManager.instance.InitUI(restoreBtn))
        {
            restoreBtn.GetComponent<Button>().interactable = true;
        }
    }

    public void SetupDataTrackingButton()
    {
        if (TelemetryManager.instance.IsTrackingEnabled())
        {
            dataTrackingBtnTxt.text = I2.Loc.ScriptLocalization.Get("DataTrackingOn");
        }
        else
        {
            dataTrackingBtnTxt.text = I2.Loc.ScriptLocalization.Get("DataTrackingOff");
        }
    }

    public void ToggleDataTracking()
    {
        // Reads the current state and requests the opposite; the label is then rebuilt from the
        // resulting state, not from the request.
        if (TelemetryManager.instance.IsTrackingEnabled())
        {
            TelemetryManager.instance.PlayersWantsTrackingOff();
        }
        else
        {
            TelemetryManager.instance.PlayersWantsTrackingOn();
        }

        SetupDataTrackingButton();
    }

}
