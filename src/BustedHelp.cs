/*
 * Counts how often the player is busted in the current level and, when a later level starts, shows
 * a help panel once enough busts have piled up. Start wires both handlers to Control events. The
 * counter resets when the level name changes or when the panel appears, and after one showing
 * neither handler changes anything again.
 */
using UnityEngine;

public class BustedHelp : MonoBehaviour 
{
	const int ALL_STARS = 3;

	public GameObject uiHelpPannel;
	public int FAIL_ATTEMPTS_TO_SHOW_PROMT = 3;

	bool hasHelpPannelBeenShownThisPlaythrough = false;
	public string lastActiveLevelName;
	public int timesBustedInActiveLevel;
	
	void Start()
	{
		Control.instance.OnLevelStartedEvent += OnLevelStarted;
		Control.instance.OnBustedEvent += OnPlayerBusted;

		uiHelpPannel.SetActive (false);
	}

	void OnLevelStarted()
	{
		if(!AdManager.instance.CanShowAd())
		{
			return;
		}

		if(hasHelpPannelBeenShownThisPlaythrough)
		{
			return;
		}

		if (LevelManager.instance.HasSolutionBeenActivatedInCurrentLevel ()) 
		{
			return;
		}

		if (LevelManager.instance.GetActiveLevel ().GetLevelStars () >= ALL_STARS) 
		{
			return;
		}

		// This runs before the blocking-screen check, so switching levels zeroes the count even
		// when the panel can't show. For example, three busts in one level, then a new level,
		// starts again from zero.
		if(lastActiveLevelName != LevelManager.instance.GetActiveLevelName() )
		{
			lastActiveLevelName = LevelManager.instance.GetActiveLevelName();
			timesBustedInActiveLevel = 0;
		}

		if (ActiveMenuManager.instance.AreAnyGameplayBlockingScreensActive ()) 
		{
			return;
		}

		if(timesBustedInActiveLevel >= FAIL_ATTEMPTS_TO_SHOW_PROMT)
		{
			uiHelpPannel.SetActive(true);
			timesBustedInActiveLevel = 0;
			hasHelpPannelBeenShownThisPlaythrough = true;
		}
	}

	void OnPlayerBusted ()
	{
		if(hasHelpPannelBeenShownThisPlaythrough)
		{
			return;
		}
	
		timesBustedInActiveLevel++;
	}

	
}
