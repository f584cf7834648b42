/*
 * A collectible asset: its type, its sprite, and a name localized by the type's name.
 */
using UnityEngine;
using I2.Loc;

public class Collectible : ScriptableObject
{
	public CollectibleType thisCollectible;
	public Sprite collectibleImg;

	public string GetName()
	{
		return ScriptLocalization.Get(thisCollectible.ToString());
	}
}
