/*
 * Shows the hint toggle group after a level's solution is activated, and clears the player's hints
 * at that point. A click hides the group and the solution for the rest of that level. On screen
 * changes, the group hides during blocking screens, pending busts or undo. Flags reset when a
 * level with a different name starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameHintBtnHelper : MonoBehaviour {

	public GameObject hintToggleGroup;
	public Button hintToggleBtn;

	public bool isHintEnabledForLevel = false;
	public bool hasBtnbeenPressed = false;
	public string currentLevel;

	// Use this for initialization
	void Start () {
		ActiveMenuManager.instance.OnActiveMenuElementChangeEvent += IniScreenChanged;
		Control.instance.OnLevelStartedEvent += OnLevelStarted;
		LevelManager.instance.OnLevelSolutionActivatedEvent += OnLevelHintActivated;
		// Syncs currentLevel and the flags with the level active at startup.
		OnLevelStarted();
	}

	public void OnClick() {
		hasBtnbeenPressed = true;
		// hasBtnbeenPressed keeps later screen changes from showing the group again in this level.
		hintToggleGroup.gameObject.SetActive(false);
		LevelManager.instance.HideSolutionInCurrentLevel();
		UnitManager.instance.ourPlayerUnit.clearHints();
	}

	void OnLevelHintActivated() {
		isHintEnabledForLevel = true;
		UnitManager.instance.ourPlayerUnit.clearHints();
		hintToggleGroup.gameObject.SetActive(true);
	}

	void OnLevelStarted() {
		if (currentLevel != LevelManager.instance.GetActiveLevelName()) {
			currentLevel = LevelManager.instance.GetActiveLevelName();
			hintToggleGroup.gameObject.SetActive(false);
			isHintEnabledForLevel = false;
			hasBtnbeenPressed = false;
		}
	}

	void IniScreenChanged() {
		if (ActiveMenuManager.instance.AreAnyGameplayBlockingScreensActive() || Control.instance.playerIsWaitingToBeBusted || UnitManager.instance.isUndoInProgress)  {
			hintToggleGroup.gameObject.SetActive(false);
		} else {
			if (isHintEnabledForLevel && !hasBtnbeenPressed) {
				hintToggleGroup.gameObject.SetActive(true);
			}
		}
	}
}
