/*
 * After each level load, creates an EventSystem with a force-activated StandaloneInputModule if
 * the scene has none.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemChecker : MonoBehaviour {

	void OnLevelWasLoaded()
	{
		// Check if EventSystem is present
		if (!FindObjectOfType<EventSystem>())
		{
			GameObject obj = new GameObject("EventSystem");
			obj.AddComponent<EventSystem>();
			obj.AddComponent<StandaloneInputModule>().forceModuleActive = true;
		}
	}
}
