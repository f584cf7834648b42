/*
 * Offers a rewarded ad that doubles the daily free coins. ShowAdForMoreCoins requests the ad, and
 * AdManager's result events, filtered to the FreeCoinDouble reason, either award the coins with an
 * effect or just close the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class DoubleDailyCoinsHelper : MonoBehaviour {

	public GameObject popup;
	public GameObject coinRewardFX;
	public GameObject defaultSelectedButton;

	// Use this for initialization
	void Start () {
		AdManager.instance.OnAdShownOkEvent += AdShownOk;
		AdManager.instance.OnAdShownFailedEvent += AdShownFailed;
		coinRewardFX.SetActive(false);
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(defaultSelectedButton );
	}

	public void ShowAdForMoreCoins() {
		AdManager.instance.ShowRewardedAd(AdRequestReason.FreeCoinDouble);
	}

	public void AdShownOk(AdRequestReason reason) {
		// Results for other ad reasons are ignored here.
		if (reason != AdRequestReason.FreeCoinDouble) return;
		coinRewardFX.SetActive(true);
		AdManager.instance.shownAdForExtraFreeCoinsThisSession = true;
		PickupManager.instance.AwardPointsForDoubleFreeDailyCoins();
		popup.SetActive(false);
	}

	public void AdShownFailed(AdRequestReason reason) {
		if (reason != AdRequestReason.FreeCoinDouble) return;
		// On failure the effect stays hidden, and the popup still closes.
		coinRewardFX.SetActive(false);
		popup.SetActive(false);
	}
}
