/*
 * A collectable level object: a coin, or a powerup when isPowerup is set.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
	public bool isPowerup;
	public PowerupType powerupType;
}
