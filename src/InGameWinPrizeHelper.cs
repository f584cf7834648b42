/*
 * Shows the win-prize group only when no gameplay-blocking screen is active, no bust is pending
 * and PrizeManager reports enough points. The check reruns on screen changes, level starts and
 * coin pickups.
 */
using UnityEngine;

public class InGameWinPrizeHelper : MonoBehaviour {

	public GameObject btnGroup;

	// Use this for initialization
	void Start () {
		ActiveMenuManager.instance.OnActiveMenuElementChangeEvent += UpdateBtnShown;
		Control.instance.OnLevelStartedEvent += UpdateBtnShown;
		PickupManager.instance.OnPlayerGotCoinsEvent += UpdateBtnShown;
		btnGroup.gameObject.SetActive(false);
		UpdateBtnShown();
	}

	void UpdateBtnShown() {
		if (ActiveMenuManager.instance.AreAnyGameplayBlockingScreensActive()) {
			btnGroup.gameObject.SetActive(false);
			return;
		}
		if (Control.instance.playerIsWaitingToBeBusted) {
			btnGroup.gameObject.SetActive(false);
			return;
		}
		if (!PrizeManager.instance.EnoughPointsToAwardPrize()) {
			btnGroup.gameObject.SetActive(false);
			return;
		}
		btnGroup.gameObject.SetActive(true);
	}

	public void OnWinPrizeButtonPressed() {
		// Only records gameplay as the last screen in ActiveMenuManager.
		ActiveMenuManager.instance.SetLastScreenToGameplay();
	}
}
