/*
 * Shows goals for the active level's three objectives, indexed 0 to 2. OnLevelStarted colours the
 * button stars yellow for complete goals and gray otherwise, and UpdatePopup fills the popup's
 * titles, descriptions and stars the same way. Screen changes show the button group only while no
 * blocking screen, pending bust or undo is active and no move has been made. The first move hides
 * it until the next level starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelGoalsPopup : MonoBehaviour {

	public GameObject uiPannel;
	public GameObject btnGroup;

	/// <summary>
	/// Set by the first completed move and cleared on level start; while true, screen changes keep
	/// the button group hidden.
	/// </summary>
	private bool playerHasMadeMove;

	public Text txtLevelObjectiveTitle_01;
	public Text txtLevelObjectiveTitle_02;
	public Text txtLevelObjectiveTitle_03;

	public Text txtLevelObjectiveDesc_01;
	public Text txtLevelObjectiveDesc_02;
	public Text txtLevelObjectiveDesc_03;

	public Image imgLevelObjectiveStar_01;
	public Image imgLevelObjectiveStar_02;
	public Image imgLevelObjectiveStar_03;

	public Image imgLevelObjectiveStarOnBtn_01;
	public Image imgLevelObjectiveStarOnBtn_02;
	public Image imgLevelObjectiveStarOnBtn_03;

	// Use this for initialization
	void Start () {
		Control.instance.OnLevelStartedEvent += OnLevelStarted;
		Control.instance.OnPlayerMoveCompleteEvent += OnPlayerMadeMove;
		ActiveMenuManager.instance.OnActiveMenuElementChangeEvent += OnScreenChanged;
		// Starts hidden; only a screen change can show it.
		btnGroup.SetActive(false);
	}

	void OnScreenChanged() {
		if (ActiveMenuManager.instance.AreAnyGameplayBlockingScreensActive() || playerHasMadeMove || Control.instance.playerIsWaitingToBeBusted || UnitManager.instance.isUndoInProgress)  {
			btnGroup.SetActive(false);
		} else {
			btnGroup.SetActive(true);
		}
	}

	void  OnPlayerMadeMove() {
		playerHasMadeMove = true;
		// Hides the group at once rather than waiting for the next screen change.
		btnGroup.SetActive(false);
	}

	void OnLevelStarted() {
		// Resetting this lets the next screen change show the button group again.
		playerHasMadeMove = false;
		//objective 1
		if (LevelManager.instance.GetActiveLevel().IsLevelGoalComplete(0)) {
			imgLevelObjectiveStarOnBtn_01.color = Color.yellow;
		} else {
			imgLevelObjectiveStarOnBtn_01.color = Color.gray;
		}
		//objective 2
		if (LevelManager.instance.GetActiveLevel().IsLevelGoalComplete(1)) {
			imgLevelObjectiveStarOnBtn_02.color = Color.yellow;
		} else {
			imgLevelObjectiveStarOnBtn_02.color = Color.gray;
		}
		//objective 3
		if (LevelManager.instance.GetActiveLevel().IsLevelGoalComplete(2)) {
			imgLevelObjectiveStarOnBtn_03.color = Color.yellow;
		} else {
			imgLevelObjectiveStarOnBtn_03.color = Color.gray;
		}
	}

	public void UpdatePopup() {
		// Text and star colours are read from the active level on each call, so calling this again
		// refreshes the popup.
		txtLevelObjectiveTitle_01.text = LevelManager.instance.GetActiveLevel().GetLevelObjectiveName(0);
		txtLevelObjectiveTitle_02.text = LevelManager.instance.GetActiveLevel().GetLevelObjectiveName(1);
		txtLevelObjectiveTitle_03.text = LevelManager.instance.GetActiveLevel().GetLevelObjectiveName(2);

		txtLevelObjectiveDesc_01.text = LevelManager.instance.GetActiveLevel().GetLevelObjectiveDesc(0);
		txtLevelObjectiveDesc_02.text = LevelManager.instance.GetActiveLevel().GetLevelObjectiveDesc(1);
		txtLevelObjectiveDesc_03.text = LevelManager.instance.GetActiveLevel().GetLevelObjectiveDesc(2);
		//objective 1
		if (LevelManager.instance.GetActiveLevel().IsLevelGoalComplete(0)) {
			imgLevelObjectiveStar_01.color = Color.yellow;
		} else {
			imgLevelObjectiveStar_01.color = Color.gray;
		}
		//objective 2
		if (LevelManager.instance.GetActiveLevel().IsLevelGoalComplete(1)) {
			imgLevelObjectiveStar_02.color = Color.yellow;
		} else {
			imgLevelObjectiveStar_02.color = Color.gray;
		}
		//objective 3
		if (LevelManager.instance.GetActiveLevel().IsLevelGoalComplete(2)) {
			imgLevelObjectiveStar_03.color = Color.yellow;
		} else {
			imgLevelObjectiveStar_03.color = Color.gray;
		}
	}
}
