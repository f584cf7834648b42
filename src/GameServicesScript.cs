using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Switches between the sign-in/out screen and the pause screen; exactly one of them is shown after
/// each call.
/// </summary>
public class GameServicesScript : MonoBehaviour {

	public GameObject signINOUTScreen;
	public GameObject pauseScreen;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ActivateSignInOutScreen()
	{
		signINOUTScreen.gameObject.SetActive(true);
		pauseScreen.gameObject.SetActive(false);
	}

	public void DeactivateSignInOutScreen()
	{
		signINOUTScreen.gameObject.SetActive(false);
		pauseScreen.gameObject.SetActive(true);
	}
}
