using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the menu screens that are showing. Any active screen blocks gameplay input.
/// </summary>
public class ActiveMenuManager : MonoBehaviour
{
	public delegate void OnActiveMenuElementsChangeEvent();

	public static ActiveMenuManager instance;

	// One entry per showing screen; a screen type shown twice is listed twice.
	public List<UiMenuElements> activeMenuScreens = new List<UiMenuElements>();

	private UiMenuElements lastMenuScreen = UiMenuElements.Gameplay;

	public event OnActiveMenuElementsChangeEvent OnActiveMenuElementChangeEvent;

	void Awake()
	{
		if(instance == null)
			instance = this;
		else if(instance != this)
			Destroy(gameObject);
	}

	public void UiMenuElementActivated(UiMenuElements element)
	{
		activeMenuScreens.Add(element);
		SentMenuElementChangeEvent();
	}

	public void UiMenuElementDisabled(UiMenuElements element)
	{
		bool wasActive = activeMenuScreens.Remove(element);

		// The fade is not a menu screen, so it never becomes the last screen.
		if(wasActive && element != UiMenuElements.Fade)
		{
			lastMenuScreen = element;
		}

		SentMenuElementChangeEvent();
	}

	public void SentMenuElementChangeEvent()
	{
		if(OnActiveMenuElementChangeEvent != null)
		{
			OnActiveMenuElementChangeEvent();
		}
	}

	public bool AreAnyGameplayBlockingScreensActive()
	{
		return activeMenuScreens.Count > 0;
	}

	public bool IsUiElementAcitve(UiMenuElements element)
	{
		return activeMenuScreens.Contains(element);
	}

	public UiMenuElements GetLastMenuScreen()
	{
		return lastMenuScreen;
	}

	public void SetLastScreenToGameplay()
	{
		lastMenuScreen = UiMenuElements.Gameplay;
	}
}
