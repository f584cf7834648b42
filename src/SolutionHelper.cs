/*
 * Each time the object is enabled, this selects the default button for navigation. It hides the
 * hint button group when the current level's solution is active and not hidden, or when the level
 * has 3 stars, and shows it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SolutionHelper : MonoBehaviour {

	public GameObject parentPanel;
	public GameObject hintBtnUiGroup;
	public Button showSolutionBtn;
    public GameObject defaultSelectedButton;

    void OnEnable()
	{
        if (defaultSelectedButton != null)
        {
            EventSystem.current.SetSelectedGameObject(defaultSelectedButton);
        }

        if ((LevelManager.instance.HasSolutionBeenActivatedInCurrentLevel() == true && LevelManager.instance.IsActiveSolutionHidden() == false) || LevelManager.instance.GetActiveLevel().GetLevelStars() == 3)
        {
            hintBtnUiGroup.SetActive(false);
        }
        else
        {
            hintBtnUiGroup.SetActive(true);
        }
    }
}
