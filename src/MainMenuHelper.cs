using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainMenuHelper : MonoBehaviour
{
    public GameObject iapHintPanel;
    public Text iapHintPanelText;
	public GameObject defaultSelectedButton;
    bool pastSplashScreens;
    void OnEnable()
    {
        if (pastSplashScreens)
        {
            AkSoundEngine.PostEvent(128126596u, this.gameObject);
            return;
        }
		EventSystem.current.SetSelectedGameObject (defaultSelectedButton);
        pastSplashScreens = true;

		bool hasSeenIapMsg = false;
		if (ES2.Exists(DataStore.GetBaseIdentifier(SaveId.GameData)+"HasSeenIAPMsg"))
		{
			hasSeenIapMsg = ES2.Load<bool>(DataStore.GetBaseIdentifier(SaveId.GameData)+"HasSeenIAPMsg");
		}
        
        if (hasSeenIapMsg || Control.instance.PlatformIsAmazonUnderground())
        {
            iapHintPanel.SetActive(false);
        }
        else
        {
            hasSeenIapMsg = true;

			ES2.Save(hasSeenIapMsg, DataStore.GetBaseIdentifier(SaveId.GameData)+"HasSeenIAPMsg");
            iapHintPanel.SetActive(true);

			#if UNITY_4_6 || UNITY_5
			if (Application.platform == RuntimePlatform.Android)
			#else
			if (Application.platform == RuntimePlatform.Android)
	        #endif
	        {
                iapHintPanelText.text = I2.Loc.ScriptLocalization.Get("IAPWarning");
	        }
	        else
	        {
                iapHintPanelText.text = I2.Loc.ScriptLocalization.Get("IAPWarningIOS");
	        }
        }
    }

    void OnDisable()
    {

    }
}
