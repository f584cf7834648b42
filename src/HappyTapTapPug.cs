using UnityEngine;

public class HappyTapTapPug : MonoBehaviour 
{
	private Ray ray;
	private RaycastHit hit;

	public string objectToTestName = "DougThePug";

	void ShakeTheCamera()
	{
		// The result is used without a null check.
		PerlinShake shake = Camera.main.GetComponent<PerlinShake> ();
		shake.PlayShake();
	}

	void Update()
	{
	}
}
