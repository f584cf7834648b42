using UnityEngine;

/// <summary>
/// Something the follow camera keeps in view, in proportion to its weight.
/// </summary>
public class CameraObjectOfInterest : MonoBehaviour
{
	public float weight = 1f;

	public float GetWieght()
	{
		return weight;
	}
}
