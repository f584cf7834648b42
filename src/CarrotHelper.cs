using UnityEngine;

/// <summary>
/// Holds a popup panel that can be hidden from code.
/// </summary>
public class CarrotHelper : MonoBehaviour
{
	public GameObject uiPannel;

	public void Disable()
	{
		uiPannel.SetActive(false);
	}
}
