using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows and hides the menu panels. The options and pause panels share one tint.
/// </summary>
public class ShowPanels : MonoBehaviour {

	public GameObject optionsPanel;			//Store a reference to the Game Object OptionsPanel 
	public GameObject optionsTint;			//Store a reference to the Game Object OptionsTint 
	public GameObject menuPanel;			//Store a reference to the Game Object MenuPanel 
	public GameObject pausePanel;			//Store a reference to the Game Object PausePanel 
	public GameObject levelCompletePanel;	//Store a reference to the Game Object LevelCompletePanel 
    public GameObject bustedPanel;          //Store a reference to the Game Object BustedPanel 

    public void ShowOptionsPanel()
	{
		//Enable the game object optionsPanel
		optionsPanel.SetActive(true);
		// optionsTint is shared with the pause panel; hiding the options keeps it while the pause
		// panel is still open.
		optionsTint.SetActive(true);
	}

    public void HideOptionsPanel()
    {
        optionsPanel.SetActive(false);
        optionsTint.SetActive(pausePanel.activeSelf);
    }
	public void ShowMenu()
	{
		//Enable the game object menuPanel
		menuPanel.SetActive(true);
	}

	public void HideMenu()
	{
		//Disable the game object menuPanel
		menuPanel.SetActive(false);
	}	

	public void ShowPausePanel()
	{
		//Enable the game object pausePanel
		pausePanel.SetActive(true);
		optionsTint.SetActive(true);
	}
	
	public void HidePausePanel()
	{
		//Disable the game object pausePanel
		pausePanel.SetActive(false);
		optionsTint.SetActive(false);
	}	

	public void ShowBustedPanel()
	{
		//Enable the game object bustedPanel
		bustedPanel.SetActive(true);
	}
	
	public void HideBustedPanel()
	{
		//Disable the game object bustedPanel
		bustedPanel.SetActive(false);
	}

	public void ShowLevelCompletePanel()
	{
		//Enable the game object levelCompletePanel
		levelCompletePanel.SetActive(true);
		
	}
	
	public void HideLevelCompletePanel()
	{
		//Disable the game object levelCompletePanel
		levelCompletePanel.SetActive(false);
		
	}

	public bool IsLevelCompletePanelActive()
	{
		// activeSelf ignores parents, so this returns true even when a parent object is inactive.
		if (levelCompletePanel.activeSelf == true)
		{
			return true;
		}

		return false;
	}

	public void SetLevelCompletePickupValue(int pickupsCollected)
	{
        // By default only active children are searched. The label is matched by the exact name
        // "Txt_ItemsCollected", and every match gets the text.
        Text[] texts = levelCompletePanel.GetComponentsInChildren<Text>();
        foreach (Text txt in texts)
        {
            if(txt.name == "Txt_ItemsCollected")
            {
                txt.text = "Pickups Collected: " + pickupsCollected.ToString();
            }
        }

    }

	public void SetLevelCompleteMovesTakenValue(int turnsTaken)
	{
    }
}
