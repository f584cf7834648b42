/*
 * Shows a hand hint only on level "001" and hides it while gameplay-blocking screens are up. Once
 * a move is made while playing, the helper switches itself off.
 */
using UnityEngine;

public class ControlsUiHelper : MonoBehaviour
{
    public GameObject handImage;

    void Start()
    {
        handImage.SetActive(false);
    }

    void Update()
    {

        if (LevelManager.instance.GetActiveLevelName() != "001")
        {
            this.gameObject.SetActive(false);

        }

        if (ActiveMenuManager.instance.AreAnyGameplayBlockingScreensActive())
        {
            handImage.SetActive(false);
        }
        else
        {
            handImage.SetActive(true);

        }


        // The Playing state overrides the blocking-screen check above.
        if (Control.instance.gameState == GameState.Playing)
        {
            handImage.SetActive(true);

            if (LevelManager.instance.movesTakenOnCurrentLevelPlay >= 1)
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
