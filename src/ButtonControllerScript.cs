/*
 * Drives the game-services panel. It shows or hides the sign-in and sign-out buttons, sets
 * localized status and description text, and starts sign-in or sign-out through the native
 * plugin's game services. toggleLogin chooses which action to run from AchievementsManager's
 * signed-in flag. A successful sign-out and any completed sign-in attempt refresh the panel
 * through setUI, which also runs each time the object is enabled. Sign-in results are saved with
 * ES2 under a "DeclinedLogin" key built from the game-data identifier.
 */
using UnityEngine;
using UnityEngine.UI;


using I2.Loc;

using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

//BUTTON CONTROLLER SCRIPT CONTROLS THE FUNCTION OF THE GAME SERVICE BUTTONS (Like Game Center and Google Play)
public class ButtonControllerScript : MonoBehaviour {

    public GameObject GameServicesButton;
    public GameObject AchievementsButton;

    public GameObject signInButton, signOutButton;

    public Button achievementButton;

    public Text statusText;
    public Text descriptionText;
    /// <summary>
    /// Refreshes the panel whenever the object becomes active, so it reflects any sign-in change
    /// made while it was hidden.
    /// </summary>
    void OnEnable()
    {
        setUI();
    }
    /// <summary>
    /// Shows exactly one of the sign-in and sign-out buttons, chosen by the manager's signed-in
    /// flag; setUI does not call this.
    /// </summary>
    public void determineButton()
    {
        if (AchievementsManager.instance.getIsSignedIn())
        {
            signInButton.gameObject.SetActive(false);
            signOutButton.gameObject.SetActive(true);
            descriptionText.text = ScriptLocalization.Get("GameServicesTextOut");
        }
        else
        {
            signInButton.gameObject.SetActive(true);
            signOutButton.gameObject.SetActive(false);
            descriptionText.text = ScriptLocalization.Get("GameServicesTextIn");
        }

    }
    public void SignOut()
    {
        // The callback runs asynchronously, and the UI is refreshed only on success, so a failed
        // sign-out leaves the panel unchanged.
        NPBinding.GameServices.LocalUser.SignOut((_success, _error) => {
            if (_success)
            {
                Debug.Log("Local user is signed out successfully!");

                setUI();
            }
            else
            {
                Debug.Log("Request to signout local user failed.");
                Debug.Log(string.Format("Error= {0}.", _error.GetPrintableString()));
            }

        });
    }

    public void SignIn()
    {
        bool _isAvailable  = false,
                _isAuthenticated = false;

        // Check whether game services are available
        if ( _isAvailable = NPBinding.GameServices.IsAvailable() )
        {
            // Check whether local player is already authenticated
            if ( _isAuthenticated = NPBinding.GameServices.LocalUser.IsAuthenticated )
            {
                // An already authenticated user saves nothing and triggers no UI refresh.
                Debug.Log("ACHIEVEMENTMANAGER user authenitcated");
            }
            else
            {
                // Prompts local player to login to game services
                NPBinding.GameServices.LocalUser.Authenticate((_success, _error) => {
        if ( _success )
        {
            Debug.Log("ACHIEVEMENTMANAGER Sign-In Successfully");
            Debug.Log("ACHIEVEMENTMANAGER Local User Details : " + NPBinding.GameServices.LocalUser.ToString());

            // Saving false records that login was not declined; the failure branch below saves
            // true under the same key.
            ES2.Save(false, DataStore.GetBaseIdentifier(SaveId.GameData) + "DeclinedLogin");//no need to bother the user again :)


            setUI();
        }
        else
        {
            Debug.Log("ACHIEVEMENTMANAGER Sign-In Failed with error " + _error);

            ES2.Save(true, DataStore.GetBaseIdentifier(SaveId.GameData) + "DeclinedLogin");

            setUI();
        }
            });
            }

        }
        else
        {
            Debug.Log("ACHIEVEMENTMANAGER game services not available");
            // An unavailable service is also stored as a decline, but this path does not refresh
            // the UI.
            ES2.Save(true, DataStore.GetBaseIdentifier(SaveId.GameData) + "DeclinedLogin");

        }
    }
    /// <summary>
    /// Lets a single control act as both sign-in and sign-out, depending on the current signed-in
    /// flag.
    /// </summary>
    public void toggleLogin()
    {
        if (AchievementsManager.instance.getIsSignedIn())
        {
            SignOut();
        }
        else
        {
            SignIn();
        }
    }
    public void setUI()
    {
        
        // On Kindle, the status text and both service buttons are hidden and no sign-in state is
        // checked.
        bool kindle = Control.instance.PlatformIsKindle();

        if (kindle)
        {
            statusText.gameObject.SetActive(false);
            GameServicesButton.SetActive(false);
            AchievementsButton.SetActive(false);
        }
        else
        {
            if (AchievementsManager.instance.getIsSignedIn())
            {
                // The achievement button can only be pressed while the user is signed in.
                achievementButton.interactable = true;
                statusText.text = ScriptLocalization.Get("GameServicesTextIn");
            }
            else
            {
                achievementButton.interactable = false;
                statusText.text = ScriptLocalization.Get("GameServicesTextOut");
            }
        }
        
    }
}
