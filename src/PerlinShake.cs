using UnityEngine;
using System.Collections;

/// <summary>
/// Shakes its object (the camera) for duration seconds with Perlin noise, fading out; the offset
/// is added on top of wherever the camera moves meanwhile.
/// </summary>
public class PerlinShake : MonoBehaviour
{
	private const float noiseSpeed = 20f;

	public float duration = 0.5f;
	public float magnitude = 0.1f;

	private Vector3 currentOffset;

	public void PlayShake()
	{
		StopAllCoroutines();
		transform.position -= currentOffset;
		currentOffset = Vector3.zero;
		StartCoroutine(Shake());
	}

	IEnumerator Shake()
	{
		float elapsed = 0f;
		float seed = Random.Range(0f, 100f);

		while(elapsed < duration)
		{
			elapsed += Time.deltaTime;
			float damper = 1f - Mathf.Clamp01(elapsed / duration);
			float x = (Mathf.PerlinNoise(seed, elapsed * noiseSpeed) * 2f - 1f) * magnitude * damper;
			float y = (Mathf.PerlinNoise(seed + 50f, elapsed * noiseSpeed) * 2f - 1f) * magnitude * damper;
			Vector3 offset = transform.right * x + transform.up * y;
			transform.position += offset - currentOffset;
			currentOffset = offset;
			yield return null;
		}

		transform.position -= currentOffset;
		currentOffset = Vector3.zero;
	}
}
