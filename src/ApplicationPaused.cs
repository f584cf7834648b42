/*
 * Handles Unity focus and pause callbacks by muting or restoring audio and opening the pause menu
 * through the gameflow state machine. It also decides whether a pause request leads to that menu.
 * isPaused is a one-shot flag: each callback sets it, and ShowPauseScreen reads it and clears it.
 */
using UnityEngine;

public class ApplicationPaused : MonoBehaviour 
{
	public GameObject pauseMenu;
	public bool isPaused = false;

	void OnApplicationFocus(bool focusStatus) 
	{
		isPaused = focusStatus; 
		if (focusStatus) 
		{
			// On regaining focus, audio comes back only if the player wants it; losing focus
			// always mutes.
			if (Control.instance.doesPLayerWantAudioEnabled) 
			{
				Control.instance.EnableAudio(focusStatus);
			}
		}
		else
		{
			Control.instance.EnableAudio(focusStatus);
		}

		ShowPauseScreen ();
	}

	void OnApplicationPause(bool pauseStatus) 
	{
		isPaused = pauseStatus;
		ShowPauseScreen ();
	}


	void ShowPauseScreen()
	{
		if (isPaused && ActiveMenuManager.instance && 
			!ActiveMenuManager.instance.AreAnyGameplayBlockingScreensActive() && 
			!Control.instance.playerIsWaitingToBeBusted) 
		{
			Control.instance.gameflowFSM.SetState("PauseMenuScreen");
			pauseMenu.SetActive(true);
		}

		isPaused = false;
	}

	public void CheckIfCanShowPauseScreen()
	{
		// Exactly one event is sent, so the state machine always receives either the pause-menu
		// transition or FINISHED.
		if(	Control.instance.gameState == GameState.Playing && 
		   !ActiveMenuManager.instance.AreAnyGameplayBlockingScreensActive() && 
		   !Control.instance.HaveLevelGoalRequirementsBeenMet())
		{
			Control.instance.gameflowFSM.SendEvent("GoToPauseMenu");
		}
		else
		{
			Control.instance.gameflowFSM.SendEvent("FINISHED");
		}
	}
}
