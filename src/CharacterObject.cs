/*
 * A ScriptableObject describing one playable pug: its prefab, unlock rule, age and flags, plus a
 * saved unlocked state. That state is read from the ES2 save on first query and written back when
 * set. Name, likes and bio are localization terms built from the character enum name.
 */
using UnityEngine;
using I2.Loc;

public class CharacterObject : ScriptableObject
{
	private const string unlockedId = "_unlocked";

	public CharType character;
	public GameObject charPrefab;
	public GameObject charGameObject;
	public CharUnlockCondition unlockCondition;
	public CollectibleType collectilbeNeededToUnlock;
	public int numberOfCollectibleNeeded;
	public int numberOfThreeStarLevelsNeeded;
	public int charAge;
	public bool isMysteryPug;
	public bool isRare;

	private bool isUnlocked;
	private bool hasBeenInitialised;

	private string GetUnlockSaveKey()
	{
		// For Pug_001 the key is "GameData_Pug_001_unlocked".
		return DataStore.GetBaseIdentifier(SaveId.GameData) + character.ToString() + unlockedId;
	}

	//reads the unlocked state back from the save
	public void Ini()
	{
		isUnlocked = false;
		if(ES2.Exists(GetUnlockSaveKey()))
		{
			isUnlocked = ES2.Load<bool>(GetUnlockSaveKey());
		}
		hasBeenInitialised = true;
	}

	public bool IsUnlocked()
	{
		if(!hasBeenInitialised)
		{
			// The first query reads the save even if Ini was never called.
			Ini();
		}
		return isUnlocked;
	}

	public void SetAsUnlocked()
	{
		isUnlocked = true;
		hasBeenInitialised = true;
		ES2.Save(isUnlocked, GetUnlockSaveKey());
	}

	public string GetCharName()
	{
		return ScriptLocalization.Get(character.ToString());
	}

	public string GetCharLikes()
	{
		// The term is the enum name plus "_Likes", e.g. "Pug_001_Likes".
		return ScriptLocalization.Get(character.ToString() + "_Likes");
	}

	public string GetCharBio()
	{
		return ScriptLocalization.Get(character.ToString() + "_Bio");
	}

	public int GetCharAge()
	{
		return charAge;
	}

	public bool IsMysteryPug()
	{
		return isMysteryPug;
	}

	public bool IsPugRare()
	{
		return isRare;
	}
}
