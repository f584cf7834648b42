/*
 * Attaches a click-sound listener to every Button that exists when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnPressHandler : MonoBehaviour
{
	Button[] buttons;

	// Use this for initialization
	void Start ()
	{
		// FindObjectsOfTypeAll includes inactive buttons, but buttons created after Start get no
		// sound.
		buttons = Resources.FindObjectsOfTypeAll(typeof(Button)) as Button[];

        foreach (Button btn in buttons)
        {
            btn.onClick.AddListener(() => 
                { 
                PlayBtnClickedAudio(); 
                }
            ); 
        }
	}

    void PlayBtnClickedAudio()
    {
        AkSoundEngine.PostEvent (2698747613u, gameObject); 
    }
}
