using UnityEngine;

/// <summary>
/// On "tile_sandpit" tiles: can be dug once per level play; digging hides the child "Sand".
/// </summary>
public class SandpitTile : MonoBehaviour
{
	private bool hasBeenDug;

	public bool HasBeenDug()
	{
		return hasBeenDug;
	}

	public void Dig()
	{
		hasBeenDug = true;
		SetSandShown(false);
	}

	public void ResetTile()
	{
		hasBeenDug = false;
		SetSandShown(true);
	}

	void SetSandShown(bool shown)
	{
		Transform sand = transform.Find("Sand");
		if(sand)
		{
			sand.gameObject.SetActive(shown);
		}
	}
}
