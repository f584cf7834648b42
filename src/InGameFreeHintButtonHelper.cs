/*
 * Shows the free-hint group once the player has been busted at least once in the current level. It
 * hides the group while blocking screens, a pending bust or an undo are active, or after the
 * level's hint is activated. Bust count and hint flag reset only when a level with a different
 * name starts.
 */
using UnityEngine;

public class InGameFreeHintButtonHelper : MonoBehaviour {

	public GameObject hintToggleGroup;
	public bool isHintEnabledForLevel = false;
	public string currentLevel;
	public int timesBustedInActiveLevel;

	// Use this for initialization
	void Start () {
		ActiveMenuManager.instance.OnActiveMenuElementChangeEvent += IniScreenChanged;
		Control.instance.OnLevelStartedEvent += OnLevelStarted;
		LevelManager.instance.OnLevelSolutionActivatedEvent += OnLevelHintActivated;
		Control.instance.OnBustedEvent += OnPlayerBusted;
		timesBustedInActiveLevel = 0;
		// Syncs currentLevel and the counters with the level active at startup.
		OnLevelStarted();
	}

	public void OnPlayerBusted() {
		++timesBustedInActiveLevel;
		IniScreenChanged();
	}

	public void OnClick() {
		ActiveMenuManager.instance.SetLastScreenToGameplay();
		Control.instance.gameflowFSM.SendEvent("GoToWatchVideo");
	}

	void OnLevelHintActivated() {
		isHintEnabledForLevel = true;
		hintToggleGroup.SetActive(false);
		IniScreenChanged();
	}

	void OnLevelStarted() {
		if (currentLevel != LevelManager.instance.GetActiveLevelName()) {
			currentLevel = LevelManager.instance.GetActiveLevelName();
			hintToggleGroup.SetActive(false);
			isHintEnabledForLevel = false;
			timesBustedInActiveLevel = 0;
		}
	}

	void IniScreenChanged() {
		if (ActiveMenuManager.instance.AreAnyGameplayBlockingScreensActive() || Control.instance.playerIsWaitingToBeBusted || UnitManager.instance.isUndoInProgress || isHintEnabledForLevel)  {
			hintToggleGroup.SetActive(false);
		} else {
			// One bust is enough: with timesBustedInActiveLevel at 0 the group is left as it was,
			// and at 1 or more it is shown.
			if (timesBustedInActiveLevel >= 1) {
				hintToggleGroup.SetActive(true);
			} 
		}
	}
}
