using UnityEngine;

/// <summary>
/// Put first on a menu screen object: reports the screen shown and hidden to ActiveMenuManager.
/// </summary>
public class ActiveMenuElement : MonoBehaviour
{
	public UiMenuElements element;

	void OnEnable()
	{
		if(ActiveMenuManager.instance)
		{
			ActiveMenuManager.instance.UiMenuElementActivated(element);
		}
	}

	void OnDisable()
	{
		if(ActiveMenuManager.instance)
		{
			ActiveMenuManager.instance.UiMenuElementDisabled(element);
		}
	}
}
