/*
 * Shows the pause group from level start until the player's first move, hiding it while blocking
 * screens, a pending bust or undo are active. After a move, screen changes leave it hidden until
 * the next level starts.
 */
using UnityEngine;

public class InGamePauseBtnHelper : MonoBehaviour {

	public GameObject pauseBtnGroup;
	public bool hasPlayerMadeMove;

	// Use this for initialization
	void Start () {
		ActiveMenuManager.instance.OnActiveMenuElementChangeEvent += IniScreenChanged;
		Control.instance.OnLevelStartedEvent += OnLevelStarted;
		Control.instance.OnPlayerMoveCompleteEvent += OnPlayerMadeMove;
		hasPlayerMadeMove = false;
		pauseBtnGroup.gameObject.SetActive(false);
		IniScreenChanged();
	}

	void OnPlayerMadeMove() {
		pauseBtnGroup.gameObject.SetActive(false);
		hasPlayerMadeMove = true;
	}

	void OnLevelStarted() {
		hasPlayerMadeMove = false;
		pauseBtnGroup.gameObject.SetActive(true);
		IniScreenChanged();
	}

	void IniScreenChanged() {
		// Once a move has been made, this returns early so the group stays hidden.
		if (hasPlayerMadeMove) return;

		if (ActiveMenuManager.instance.AreAnyGameplayBlockingScreensActive() || Control.instance.playerIsWaitingToBeBusted || UnitManager.instance.isUndoInProgress)  {
			pauseBtnGroup.gameObject.SetActive(false);
		} else {
			pauseBtnGroup.gameObject.SetActive(true);
		}
	}
}
