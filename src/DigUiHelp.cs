/*
 * Shows a dig hint when the player stands on a sandpit, but only after a level whose index equals
 * firstLevelWithSandpit has started. The hint hides when the player steps off and can reappear
 * later; using the sandpit switches the whole helper off.
 */
using UnityEngine;

public class DigUiHelp : MonoBehaviour
{
    public GameObject root;
    public bool uiHelperShown;
    public bool canShowUiHelper;
    public int firstLevelWithSandpit;

    // Use this for initialization
    void Start ()
    {
        Control.instance.OnLevelStartedEvent += OnLevelStarted;
        root.SetActive(false);
    }
	
    void OnLevelStarted()
    {
        // Levels past index 12, other than firstLevelWithSandpit, deactivate the helper; other
        // levels leave canShowUiHelper as it was.
        if (LevelManager.instance.GetIndexOfCurrentLevel() == firstLevelWithSandpit)
        {
            canShowUiHelper = true;
        }
        else if (LevelManager.instance.GetIndexOfCurrentLevel() > 12)
        {
            gameObject.SetActive(false);
        }

    }

	// Update is called once per frame
	void Update ()
    {
        if (!canShowUiHelper)
        {
            return;
        }

	    // uiHelperShown tracks whether root is currently on, so SetActive is called only when the
	    // standing state changes.
	    if(!uiHelperShown)
        {
            if(UnitManager.instance.GetPlayerUnitLogic().IsUnitStandingOnSandpit())
            {
                root.SetActive(true);
                uiHelperShown = true;
            }
        }
        else
        {
            if(!UnitManager.instance.GetPlayerUnitLogic().IsUnitStandingOnSandpit())
            {
                uiHelperShown = false;
                root.SetActive(false);
            }
            else
            {
                // Using the sandpit deactivates the whole helper, which also stops Update from
                // running.
                if(UnitManager.instance.GetPlayerUnitLogic().isUsingSandpit)
                {
                    gameObject.SetActive(false);
                }
            }
        }

	}
}
