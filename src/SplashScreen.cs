/*
 * Shows one or two splash screens for screenTime seconds each, then hands over to the game. Start
 * hides the fade and blank start screen objects and schedules ShowSecondScreen, or Cleanup
 * directly when there is no second screen. Cleanup re-enables the SceneFadeInOut component and
 * fades it to clear at once. It also turns the fade object back on, hides the splash screens and
 * this object, and posts a sound event.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour
{
    public GameObject firstScreen;
    public GameObject secondScreen;

    private GameObject fade;
    private SceneFadeInOut fadeComponent;
    private GameObject blankStartScreen;
    public float screenTime = 2f;

    void Start()
    {
        //find the game objects
        fade = GameObject.Find("ScreenFadeObject");
        // The SceneFadeInOut component lives on ControlObject, which is found by name.
        fadeComponent = GameObject.Find("ControlObject").GetComponent<SceneFadeInOut>();
        blankStartScreen = GameObject.Find("BlankStartScreen");

        //deactivate them
        if(fade)
        {
            fade.SetActive(false);
        }

        if (blankStartScreen)
        {
            blankStartScreen.SetActive(false);
        }

        //activate the splash screens
        firstScreen.SetActive(true);

        if (secondScreen)
        {
            secondScreen.SetActive(false);
        }
      
        //invoke a change into the second screen
        if (secondScreen)
        {
            // With the default 2 seconds and two screens, Cleanup runs about 4 seconds after
            // Start.
            Invoke("ShowSecondScreen", screenTime);
        }
        else
        {
            Invoke("Cleanup", screenTime);
        }
       
    }

    void ShowSecondScreen()
    {
        firstScreen.SetActive(false);
        secondScreen.SetActive(true);
        Invoke("Cleanup", screenTime);
    }

    void Cleanup()
    {
        //Activate them
        if (fadeComponent)
        {
            fadeComponent.enabled = true;
            // A time of 0 makes the fade immediate.
            fadeComponent.FadeToClear(0);
        }

        if (fade)
        {
            fade.SetActive(true);
        }

        //deactivate the splash screens
        firstScreen.SetActive(false);

        if (secondScreen)
        {
            secondScreen.SetActive(false);
        }

        //deactivate this object
        this.gameObject.SetActive(false);
        
        // The sound event is posted with this object, which was just deactivated, as its game
        // object.
        AkSoundEngine.PostEvent(2755060707u, this.gameObject);
    }



   
}
