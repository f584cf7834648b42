/*
 * Destroys its GameObject lifetime seconds after Start runs.
 */
using UnityEngine;

public class DestroyByTime : MonoBehaviour {

	public float lifetime;
	void Start () {
		Destroy(gameObject,lifetime);
	}

}
