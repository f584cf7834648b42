/*
 * Loads the WorldArt, Scene and Menu scenes additively on Awake, in that order, so all three join
 * the scene holding this component.
 */
using UnityEngine;

public class GameIni : MonoBehaviour {
	void Awake(){
        Debug.Log("GAME STARTED. Loading World....");
        UnityEngine.SceneManagement.SceneManager.LoadScene("WorldArt", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        Debug.Log("GAME STARTED. Loading scene....");
		UnityEngine.SceneManagement.SceneManager.LoadScene("Scene", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        Debug.Log("GAME STARTED. Loading Menu....");
		UnityEngine.SceneManagement.SceneManager.LoadScene("Menu", UnityEngine.SceneManagement.LoadSceneMode.Additive);
	}
}
