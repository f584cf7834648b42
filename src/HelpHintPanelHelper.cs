using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Sets keyboard/controller focus to the default button each time the panel opens.
/// </summary>
public class HelpHintPanelHelper : MonoBehaviour {

	public GameObject defaultSelectedButton;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	// HACKY BS as we are supporting mouse lol!
	void OnEnable()
	{
		// Re-selecting on every enable keeps navigation working after a mouse click has cleared
		// the selection.
		EventSystem.current.SetSelectedGameObject(defaultSelectedButton);
	}
}
