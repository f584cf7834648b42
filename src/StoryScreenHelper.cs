/*
 * Shows a story popup once per level menu page, and only when the active level is the first on its
 * page. Whether it has been shown is stored with ES2 under a key made from the base identifier,
 * "storySave" and the page index. The title combines the localized beach label with the 1-based
 * page out of the total pages. The body text is looked up by "StoryScreen_" plus the 0-based page
 * index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StoryScreenHelper : MonoBehaviour {
    private const string storyLocKey = "StoryScreen_";
    private const string storySave = "storySave";
    public GameObject root;
    public Text storyText;
    public Text titleText;
    public GameObject defaultSelectedButton;
    private bool hasBeenShownBefore;

	void Start ()
    {
        root.gameObject.SetActive(false);

    }
    public void SetupAndShow()
    {
        if(LevelPageHelper.IsActiveLevelFirstOnPage() == false)
        {
            
            return;
        }

        hasBeenShownBefore = false;

        if (ES2.Exists(GetSaveString()))
        {
            hasBeenShownBefore = ES2.Load<bool>(GetSaveString());
        }

        if (hasBeenShownBefore == false)
        {
            // The shown flag is saved as soon as the popup is about to be displayed, so it never
            // appears again for this page.
            ES2.Save(true, GetSaveString());
            EventSystem.current.SetSelectedGameObject(defaultSelectedButton);

            // For page index 0 of 5 pages, the title reads the localized beach label followed by
            // "1/5", and the story key is StoryScreen_0.
            titleText.text =  I2.Loc.ScriptLocalization.Get("BEACH") + " " + (LevelPageHelper.GetCurrentLevelMenuPage() + 1).ToString() + "/" + LevelPageHelper.GetTotalPages().ToString();
            
           storyText.text = I2.Loc.ScriptLocalization.Get( storyLocKey + LevelPageHelper.GetCurrentLevelMenuPage().ToString());
            root.gameObject.SetActive(true);
        }
    }

    string GetSaveString()
    {
        return DataStore.GetBaseIdentifier(SaveId.GameData) + storySave + LevelPageHelper.GetCurrentLevelMenuPage().ToString();
    }
}
