using UnityEngine;

public class HappyTapTapPug : MonoBehaviour 
{
	private Ray ray;
	private RaycastHit hit;

	public string objectToTestName = "DougThePug";

	void ShakeTheCamera()
	{
		// Looks the shake component up by type name; the result is used without a null check.
		PerlinShake components = Camera.main.GetComponent ("PerlinShake") as PerlinShake;
		components.PlayShake();
	}

	void Update()
	{
	}
}
