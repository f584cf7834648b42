using UnityEngine;

/// <summary>
/// Once enabled, bobs its object up and down where it stood.
/// </summary>
public class BounceObject : MonoBehaviour
{
	private const float bounceHeight = 0.15f;
	private const float bouncesPerSecond = 1.5f;

	private bool isBouncing;
	private Vector3 restPosition;
	private float bounceTime;

	public void EnableBounce()
	{
		isBouncing = true;
		bounceTime = 0f;
		restPosition = transform.position;
	}

	void Update()
	{
		if(!isBouncing)
		{
			return;
		}

		bounceTime += Time.deltaTime;
		float height = Mathf.Abs(Mathf.Sin(bounceTime * bouncesPerSecond * Mathf.PI)) * bounceHeight;
		transform.position = restPosition + new Vector3(0f, height, 0f);
	}
}
