using UnityEngine;
using System;
using System.Collections.Generic;
using UnityToolbag;

public class CharManager : MonoBehaviour
{
	public delegate void OnNewCharSet();
	private int indexOfCurrentlySelectedChar;
	private int countOfUnlockedChars;
	[SortableArray]
	public List<CharacterObject> characters;
	[SortableArray]
	public List<CharacterObject> safeEarlyCharacters;
	private List<CharacterObject> lockedChars = new List<CharacterObject>();
	public static CharManager instance; 
	public bool wantsToBuyHintPug = false;
	public event OnNewCharSet OnNewCharSetEvent;
	
	/// <summary>
	/// Singleton. A duplicate is destroyed, but its character setup still runs before the destroy
	/// takes effect.
	/// </summary>
	void Awake()
	{
		//set the instance
		if(CharManager.instance == null)
			CharManager.instance = this;
		else if(CharManager.instance != this)
			Destroy(this.gameObject);	
		
		SetupCharachters();
	}
	
	void SetupCharachters()
	{
		//we have to make sure that the first pug is the default in the unitmanager, otherwise the other colliders will not work for the game, they will just be blank until we start the level!
		UnitManager.instance.UpdatePlayerUnitPrefab(characters[0].charPrefab);
		//see if we have a save already set
		//NOTE THIS IS NOT Abstracted
		if(ES2.Exists(DataStore.GetBaseIdentifier(SaveId.CurrentCharachter)))
		{
			//if it is, load which character will be active
			indexOfCurrentlySelectedChar = ES2.Load<int>(DataStore.GetBaseIdentifier(SaveId.CurrentCharachter));
			// A saved index outside the list, or a locked character, falls back to the default character.
			if(indexOfCurrentlySelectedChar < 0 || indexOfCurrentlySelectedChar >= characters.Count || !characters[indexOfCurrentlySelectedChar].IsUnlocked())
			{
				//send them to the default character
				indexOfCurrentlySelectedChar = GetIndexForChar(CharType.Pug_007);
			}
		}
		//no had a save, start back at default, which is just the first char in our list
		else
		{
			indexOfCurrentlySelectedChar = 0;
			Debug.Log("Unable to load save char!");
		}
		for(int t = 0; t < characters.Count; t++)
		{
			// Every character is initialised before AreAllCharsLocked reads IsUnlocked.
			characters[t].Ini();
		}
		
		// A fresh state with nothing unlocked gets the first character. On Amazon Underground,
		// every None, Video or BuyOnly character is unlocked too.
		if(AreAllCharsLocked())
		{
			Debug.Log("SetupCharachters Everything was locked so first char is the one we want");
			characters[0].SetAsUnlocked();
			if(Control.instance.PlatformIsAmazonUnderground())
			{
				for(int i = 0; i < characters.Count; i++)
				{
					if(characters[i].unlockCondition == CharUnlockCondition.None || characters[i].unlockCondition == CharUnlockCondition.Video || characters[i].unlockCondition == CharUnlockCondition.BuyOnly)
					{
						characters[i].SetAsUnlocked();
					}
				}
			}
		}
	}

	public CharType GetFreeHintCharType()
	{
		return CharType.Pug_019;
	}
		
	public CharType GetDoubleCoinsCharType()
	{
		return CharType.Pug_038;
	}
	
	public CharType GetRomeoPugCharType()
	{
		return CharType.Pug_037;
	}
	
	public CharType GetJulietPugCharType()
	{
		return CharType.Pug_039;
	}
	
	public CharType GetUnlimitedRewindsCharType()
	{
		return CharType.Pug_041;
	}
	public bool IsFreeHintCharUnlocked()
	{
		return IsCharUnlocked(GetFreeHintCharType());
	}
	
	public bool IsDoulbePointsCharUnlocked()
	{
		return IsCharUnlocked(GetDoubleCoinsCharType());
	}
	
	public bool IsUnlimitedUndosCharUnlocked()
	{
		return IsCharUnlocked(GetUnlimitedRewindsCharType());		
	}

	//return the index of the last character the player has equipped to
	public int GetLastSavedCarachter()
	{
		return indexOfCurrentlySelectedChar;
	}

	public void SetLastSavedCarachter(int indexOfCharToSave)
	{
		indexOfCurrentlySelectedChar = indexOfCharToSave;
		//save it
		ES2.Save(indexOfCurrentlySelectedChar, DataStore.GetBaseIdentifier(SaveId.CurrentCharachter));
	}

	public int GetTotalChars()
	{
		return characters.Count;
	}
	
	public int GetTotalUnlockedChars()
	{
		int count = 0;
		for(int i = 0; i < characters.Count; i++)
		{
			if(characters[i].IsUnlocked())
			{
				count++;
			}
		}
		return count;
	}

	//NOTE return the prefab we want for when we are setting up the unit to play, this should match whatever the current most reset character requested was.
	public GameObject GetPrefabForActiveChar()
	{
		return characters[indexOfCurrentlySelectedChar].charPrefab;
	}
	
	public GameObject GetPrefabForChar(CharType theChar)
	{
		int index = GetIndexForChar(theChar);
		return characters[index].charPrefab;
	}

	public CharacterObject GetActiveChar()
	{
		return characters[indexOfCurrentlySelectedChar];
	}

	//index refers to if the char (which can be found in the list by index) is unlocked
	private bool IsLCharUnlocked(int charIndex)
	{
		return characters[charIndex].IsUnlocked();
	}
	
	//NOTE these used to be an overloaded function, but we cannot pass the ints to seperate functions because of the way the ui uses them, thus we need different functions

	//find the index from a char scriptable
	private int GetIndexForCharObject(CharacterObject theChar)
	{
		//loop through all of the chars that we've got in the game
		for(int i = 0; i < characters.Count; i++)
		{
			//be sure to check by string because we could be checking against a char from seperate script that may not be equal if checked against with the == operator
			if(characters[i].GetCharName() == theChar.GetCharName())
			{
				//return the index for what we need
				return i;
			}
		}
		Debug.LogError("GetIndexForCharObject char not found! " + theChar);
		
		return -1;
	}

	//find the index from a enum char type
	public int GetIndexForChar(CharType theChar)
	{
		//loop through all of the chars that we've got in the game
		for(int i = 0; i < characters.Count; i++)
		{
			if(characters[i].character == theChar)
			{
				//return the index for what we need
				return i;
			}
		}
		Debug.LogError("GetIndexForChar char not found! " + theChar);
		return -1;
	}
	//here we are just going through our list of chars and seeing if they are all in their unlocked state, of so return true
	public bool AreAllCharsUnlocked()
	{
		for(int i = 0; i < characters.Count; i++)
		{
			if(!characters[i].IsUnlocked())
			{
				return false;
			}
		}
		return true;
	}
	
	//NOTE this is for when we don't want to count how many but if all of the level type is unlocked
	public bool AreAllCharsUnlocked(CharUnlockCondition unlock)
	{
		for(int i = 0; i < characters.Count; i++)
		{
			// Characters with other unlock conditions are ignored. If none use this condition, the
			// result is true.
			if(characters[i].unlockCondition == unlock)
			{
				if(!characters[i].IsUnlocked())
				{
					return false;
				}
			}
		}
		return true;
	}
	
	public bool AreAllCharsLocked()
	{
		for(int i = 0; i < characters.Count; i++)
		{
			if(characters[i].IsUnlocked())
			{
				return false;
			}
		}
		return true;
	}
	
	public int TotalUnlockedChars()
	{
		// Same count as GetTotalUnlockedChars, but it is also kept in countOfUnlockedChars.
		countOfUnlockedChars = 0;
		for(int i = 0; i < characters.Count; i++)
		{
			if(characters[i].IsUnlocked())
			{
				countOfUnlockedChars++;
			}
		}
		return countOfUnlockedChars;
	}
	
	//here we are just going through our list of chars and seeing if any of them is in its unlocked state, if so return true
	public bool HasAnyCharBeenUnlocked()
	{
		for(int i = 0; i < characters.Count; i++)
		{
			if(characters[i].IsUnlocked())
			{
				return true;
			}
		}
		return false;
	}
	
	public void UnlockSpecificChar(CharType theChar)
	{
		Debug.Log("UnlockSpecificChar unlocking....." + theChar);
		for(int i = 0; i < characters.Count; i++)
		{
			if(characters[i].character == theChar)
			{
				//try to debug here
				if(characters[i].IsUnlocked())
				{
					Debug.Log("UnlockSpecificChar This char was already unlocked! " + theChar);
				}
				characters[i].SetAsUnlocked();
			}
		}

		// Achievements fire only when the count equals exactly 10 or 25 at this moment.
		// Re-unlocking an already unlocked character at that count reports again.
		if(GetTotalUnlockedChars() == 10)
		{
			Debug.Log("if the user is logged in they just got the 10 pugs unlocked achievements");
		}
		else if(GetTotalUnlockedChars() == 25)
		{
			Debug.Log("if the user is logged in they just got the 25 pugs unlocked achievements");
		}

		if(AchievementsManager.instance.getIsSignedIn())
		{
			//with the pug unlocked we've got the following achievements to unlock too
			if(GetTotalUnlockedChars() == 10)
			{
				// The 10-pug achievement is reported with progress 10, while the 25-pug one is
				// reported with 1.
				AchievementsManager.instance.ReportProgressWithGlobalID("10PugsUnlocked", 10);
			}
			else if(GetTotalUnlockedChars() == 25)
			{
				AchievementsManager.instance.ReportProgressWithGlobalID("25PugsUnlocked", 1);
			}
		}
	}

	private bool IsCharSafeEarlyChar(CharType theChar)
	{
		for(int i = 0; i < safeEarlyCharacters.Count; i++)
		{
			if(safeEarlyCharacters[i].character == theChar)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsCharUnlocked(CharType theChar)
	{
		for(int i = 0; i < characters.Count; i++)
		{
			if(characters[i].character == theChar)
			{
				return characters[i].IsUnlocked();
			}
		}
		return false;
	}

	public bool AreAllSafeEarlyCharsUnlocked()
	{
		for(int i = 0; i < safeEarlyCharacters.Count; i++)
		{
			if(!IsCharUnlocked(safeEarlyCharacters[i].character))
			{
				return false;
			}
		}

		return true;
	}
	//unlocks 1 random char each time it is called
	public CharacterObject UnlockChar()
	{
		if(AreAllCharsUnlocked())
		{
			Debug.LogError("UnlockRandomChar called but we have nothing to unlock!");
		}

		if(CanAnyCharsBeUnlockedFromCollectibles())
		{
			return UnlockEligableCharFromCollectibles();
		}
		else if(CanAnyCharsBeUnlockedFromThreeStarLevels())
		{
			return UnlockEligableCharFromThreeStars();
		}

		//first we need to see which chars are locked
		int randomIndex = -1;
		lockedChars.Clear();
		//now we need to randomly pick between the chars we haven't unlocked
		if(!AreAllSafeEarlyCharsUnlocked())
		{
			for(int i = 0; i < characters.Count; i++)
			{
				if(!IsCharUnlocked(characters[i].character) && characters[i].unlockCondition == CharUnlockCondition.None)
				{
					if(IsCharSafeEarlyChar(characters[i].character))
					{
						lockedChars.Add(characters[i]);
					}
				}
			}
		}
		else
		{
			for(int i = 0; i < characters.Count; i++)
			{
				if(!IsCharUnlocked(characters[i].character) && characters[i].unlockCondition == CharUnlockCondition.None)
				{
					lockedChars.Add(characters[i]);
				}
			}
		}

		if(lockedChars.Count > 0)
		{
			// The int overload of Random.Range excludes its max, so every index in the pool is
			// equally likely.
			randomIndex = UnityEngine.Random.Range(0, lockedChars.Count);
			UnlockSpecificChar(lockedChars[randomIndex].character);
			return lockedChars[randomIndex];
		}
		//using ugly defaults and errors should be avoided in larger projects, this is a pretty niche case though
		else
		{
			Debug.LogError("UnlockRandomChar Trying to return empy char!");
			Debug.Break();
			// A blank instance is returned instead of null so callers that read fields do not
			// throw. Debug.Break pauses only in the editor.
			return ScriptableObject.CreateInstance<CharacterObject>();
		}
	}
	
	//this is called when a video or other game event unlocks a pug randomly instead of using the unlock magic
	public void RestartLevelWithNewChar(CharacterObject newChar)
	{
		//NOTE this no longer unlocks bools of the char i believe
		SetNewChar(newChar);
		Control.instance.ReplayCurrentLevelWithNewCharachter();
	}
	
	public void UpdatePlayerUnitInPlace(CharacterObject newChar)
	{
		SetNewChar(newChar);
		UnitManager.instance.UpdatePlayerUnit();
		PlayInGameMusicForActiveChar();
	}
	
	//this grabs the index of what our char that we are teleporting to is
	public void SetNewChar(CharacterObject newChar)
	{
		//set the active char for the scripts to lookat
		SetLastSavedCarachter(GetIndexForCharObject(newChar));
		//we also need to make sure that the active prefab is made the unitmanager is set to use when we instantiate it
		//so prefabs were causing all kinds of bugs here because we dynamically populating the unity manager, so in the future we should just have the array always be pre populated so we don't need to keep track when doing outside of playing the game stuff, it's a nightmare.
		UnitManager.instance.UpdatePlayerUnitPrefab(characters[GetIndexForCharObject(newChar)].charPrefab);
		// Listeners are raised after the prefab is updated, so they see the new character.
		if(OnNewCharSetEvent != null)
		{
			OnNewCharSetEvent();
		}
	}

	//if the pug has custom audio play the custom track
	public void PlayInGameMusicForSpecifcChar(CharType theChar)
	{
		// The switch is set on this manager's GameObject. Characters not listed fall back to the
		// Default track.
		switch (theChar) {
		case CharType.Pug_005:
				AkSoundEngine.SetSwitch("Radio_Music", "Soul", gameObject);
				break;
		case CharType.Pug_012:
				AkSoundEngine.SetSwitch("Radio_Music", "Punk", gameObject);
				break;
		case CharType.Pug_029:
			AkSoundEngine.SetSwitch("Radio_Music", "Surf", gameObject);
			break;
		case CharType.Pug_030:
			AkSoundEngine.SetSwitch("Radio_Music", "Halloween", gameObject);
			break;			
		case CharType.Pug_036:
			AkSoundEngine.SetSwitch("Radio_Music", "Surf", gameObject);
			break;
		case CharType.Pug_037:
			AkSoundEngine.SetSwitch("Radio_Music", "Soul", gameObject);
			break;
		case CharType.Pug_040:
			AkSoundEngine.SetSwitch("Radio_Music", "Noir", gameObject);
			break;
		case CharType.Pug_043:
			AkSoundEngine.SetSwitch("Radio_Music", "Kung_Fu", gameObject);
			break;
		case CharType.Pug_045:
			AkSoundEngine.SetSwitch("Radio_Music", "EDM", gameObject);
			break;	
		case CharType.Pug_049:
			AkSoundEngine.SetSwitch("Radio_Music", "Pirate", gameObject);
			break;	
		case CharType.Pug_050:
			AkSoundEngine.SetSwitch("Radio_Music", "Halloween", gameObject);
			break;	
		default:
			AkSoundEngine.SetSwitch("Radio_Music", "Default", gameObject);
			break;
		}

	}
	//whatever our current char is, play their custome music
	public void PlayInGameMusicForActiveChar()
	{
		PlayInGameMusicForSpecifcChar(GetActiveChar().character);
	}
	
	
	//unlock certain pugs from collectible types	
	
	//true if any pugs can unlock from collectbibles
	public bool CanAnyCharsBeUnlockedFromCollectibles()
	{
		for(int i = 0; i < characters.Count; i++)
		{
			if(!characters[i].IsUnlocked() && characters[i].unlockCondition == CharUnlockCondition.Collectible)
			{
				if(PrizeManager.instance.DoesPlayerMeetCollectibleRequirements(characters[i].collectilbeNeededToUnlock, characters[i].numberOfCollectibleNeeded))
				{
					return true;
				}
			}
		}
		return false;
	}
	
	public bool CanAnyCharsBeUnlockedFromThreeStarLevels()
	{
		for(int i = 0; i < characters.Count; i++)
		{
			if(!characters[i].IsUnlocked())
			{
				//two different types of three star unlocks
				if(characters[i].unlockCondition == CharUnlockCondition.LevelsWithThreeStars)
				{
					if(LevelManager.instance.LevelsWithThreeStars() >= characters[i].numberOfThreeStarLevelsNeeded)
					{
						return true;
					}
				}
				else if(characters[i].unlockCondition == CharUnlockCondition.LevelsWithThreeStarsSpecifcChar)
				{
					// Among LevelsWithThreeStarsSpecifcChar characters only the Juliet pug is
					// checked, against the count tracked for the Romeo pug. Any other such
					// character never qualifies here.
					if(characters[i].character == GetJulietPugCharType())
					{
						if(LevelManager.instance.threeStarLevelsRomroHasComplete >= characters[i].numberOfThreeStarLevelsNeeded)
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}
	
	public CharacterObject GetCharThatCanBeUnlockedFromThreeStarLevels()
	{
		for(int i = 0; i < characters.Count; i++)
		{
			if(!characters[i].IsUnlocked())
			{
				//two different types of three star unlocks
				if(characters[i].unlockCondition == CharUnlockCondition.LevelsWithThreeStars)
				{
					if(LevelManager.instance.LevelsWithThreeStars() >= characters[i].numberOfThreeStarLevelsNeeded)
					{
						return characters[i];
					}
				}
				else if(characters[i].unlockCondition == CharUnlockCondition.LevelsWithThreeStarsSpecifcChar)
				{
					if(characters[i].character == GetJulietPugCharType())
					{
						if(LevelManager.instance.threeStarLevelsRomroHasComplete >= characters[i].numberOfThreeStarLevelsNeeded)
						{
							return characters[i];
						}
					}
				}
			}
		}
		
		// A blank instance is returned when nothing qualifies, without logging.
		return ScriptableObject.CreateInstance<CharacterObject>();
	}
	
	public CharacterObject UnlockEligableCharFromCollectibles()
	{
		// The first eligible character in list order is unlocked, so list order decides which
		// collectible pug comes first.
		for(int i = 0; i < characters.Count; i++)
		{
			if(!characters[i].IsUnlocked() && characters[i].unlockCondition == CharUnlockCondition.Collectible)
			{
				if(PrizeManager.instance.DoesPlayerMeetCollectibleRequirements(characters[i].collectilbeNeededToUnlock, characters[i].numberOfCollectibleNeeded))
				{
					UnlockSpecificChar(characters[i].character);
					return characters[i];
				}
			}
		}
		Debug.LogError("GetCharUnlockedFromCollectibles Trying to return empy char!");
		Debug.Break();
		return ScriptableObject.CreateInstance<CharacterObject>();
	}
	
	public CharacterObject UnlockEligableCharFromThreeStars()
	{
		for(int i = 0; i < characters.Count; i++)
		{
			if(!characters[i].IsUnlocked())
			{
				//two different types of three star unlocks
				if(characters[i].unlockCondition == CharUnlockCondition.LevelsWithThreeStars)
				{
					if(LevelManager.instance.LevelsWithThreeStars() >= characters[i].numberOfThreeStarLevelsNeeded)
					{
						UnlockSpecificChar(characters[i].character);
						return characters[i];
					}
				}
				else if(characters[i].unlockCondition == CharUnlockCondition.LevelsWithThreeStarsSpecifcChar)
				{
					if(characters[i].character == GetJulietPugCharType())
					{
						if(LevelManager.instance.threeStarLevelsRomroHasComplete >= characters[i].numberOfThreeStarLevelsNeeded)
						{
							UnlockSpecificChar(characters[i].character);
							return characters[i];
						}
					}
				}
			}
		}
		
		Debug.LogError("UnlockEligableCharFromThreeStars Trying to return empy char!");
		Debug.Break();
		return ScriptableObject.CreateInstance<CharacterObject>();
	}
	
	public CharacterObject GetCharUnlockedWithCollectilbe(CollectibleType theCollectible)
	{
		for(int i = 0; i < characters.Count; i++)
		{	
			// Lock state is not checked, and the first match in list order is returned.
			if(characters[i].unlockCondition == CharUnlockCondition.Collectible && characters[i].collectilbeNeededToUnlock == theCollectible)
			{
				return characters[i];
			}
		}
		Debug.LogError("GetCharUnlockedWithCollectilbe Can't find a char that unlocks with collectilbe " + theCollectible);
		Debug.Break();
		return ScriptableObject.CreateInstance<CharacterObject>();
	}
}
