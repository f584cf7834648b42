using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


using Lean; // We use LeanPool.cs for pooling the character pugs so each time we switch between them we don't constantly ReCreate them from scratch!.
using UnityEngine.EventSystems;

/// <summary>
/// Drives the character-select lineup: spawns each character once, keeps only those near the
/// highlighted one active, and fills in name, details and unlock text for the one in focus.
/// </summary>
public class CharSelectCreator : MonoBehaviour {

	public SimpleScrollSnap                scrollSnap;
	public Button                          selectCharBtn;
	public Button                          buyCharBtn;
	public Text                            buyCharText;

	public Button                          pageLeftButton;
	public Button                          pageRightButton;

	public GameObject                      lineupStartLocation;

	public Text                            totalUlockedPugs;
	public Text                            pugNameTxt;
	public Text                            pugReq;
	public Text                            pugDetails;
	public Text                            pugBio;

	public GameObject                      rareGroup;

	public int                             currentChar = 0;
	public CharType currentCharacter;

	public List<CharacterObject>           pugs = new List<CharacterObject>();
	public List<bool>                      pugUnlockedCache = new List<bool>();
	public Vector3                         baseCharSpaceOffset = new Vector3(0f, 0f, 1f);
	public Vector3                         baseCameraOffset    = new Vector3(5f, 0f, 0f);
	public Vector3                         selectedUnitScale   = new Vector3(1.5f, 1.5f, 1.5f);
	public Vector3                         defaltUnitScale     = new Vector3(1f, 1f, 1f);

	/// <summary>
	/// Set after the first OnEnable spawns the lineup, so later visits reuse the same objects and
	/// do not spawn them again.
	/// </summary>
	private bool                           CachedData = false;
	/// <summary>
	/// True only for the first CharHighlighted after OnEnable, so the character's voice plays on
	/// opening the screen and not on every scroll.
	/// </summary>
	private bool                           firstHighlightedPug = false;

	public GameObject                      popupSmartyAds;
	private bool                           hasBeenShownPartySmartyAdsBefore;

	public GameObject                      noAdsToShowPromt;
	public GameObject                      noAdsPromt;

	public GameObject                      unlockWithVideoBtn;

	// Used to un-highlight cameraneed whne we are on this screen
	public Light cameraLight;
	private bool hackyDidWePickAChar;
	public Material hiddenPugMaterial;
	public ParticleSystem pugUnlockedParticles;

	public Color specialTextColor;

	public GameObject shareBtn;

	/// <summary>
	/// Guards against starting a second rewarded ad, and makes CharHighlighted ignore scroll events
	/// while an ad is playing.
	/// </summary>
	private bool isWatchingVideoToUnlockPug;

	void Awake ()
	{
		cameraLight = Camera.main.GetComponentInChildren<Light>(true);
	}

	// Use this for initialization
	void Start () 
	{
		IAPManager.instance.OnPugPurchasedCompleteEvent += PugPurchaseComplete;
		IAPManager.instance.OnPugPurchasedSuccessfullyEvent += PugPurchaseCompleteSuccessfully;
		scrollSnap.OnScrollSnapItemSelectedEvent += CharHighlighted;
		AdManager.instance.OnAdShownOkEvent += AdShownOk;
		AdManager.instance.OnAdShownFailedEvent += AdShownFailed;
		popupSmartyAds.SetActive(false);
		noAdsToShowPromt.SetActive(false);
		noAdsPromt.SetActive(false);
		EventSystem.current.SetSelectedGameObject(selectCharBtn.gameObject);
	}

	/// <summary>
	/// Only one unlock ad at a time. When no ad can be shown, the prompt tells apart an ad system
	/// with no fill from one that is not active.
	/// </summary>
	public void WatchVideoAdToUnlockPug()
	{
		if(!isWatchingVideoToUnlockPug)
		{
			if(AdManager.instance.CanShowAd())
			{
				AdManager.instance.ShowRewardedAd(AdRequestReason.UnlockPug);
				// Set after the request, so a failed CanShowAd leaves it false and the player can
				// tap again.
				isWatchingVideoToUnlockPug = true;
			}
			else if(AdManager.instance.IsAdSystemActive())
			{
				noAdsToShowPromt.SetActive(true);
			}
			else
			{
				noAdsPromt.SetActive(true);
			}
		}
	}

	/// <summary>
	/// The ad manager reports every ad, so any other reason is ignored here. The unlock goes to
	/// pugs[currentChar], which cannot change while the flag blocks highlighting.
	/// </summary>
	public void AdShownOk(AdRequestReason reason)
	{
		if(reason != AdRequestReason.UnlockPug)
		{
			return;
		}
		isWatchingVideoToUnlockPug = false;
		unlockWithVideoBtn.SetActive(false);
		CharManager.instance.UnlockSpecificChar(pugs[currentChar].character);
		// The visual swap runs before PugPurchaseComplete, which calls CharHighlighted to redraw
		// the panel as unlocked.
		PugPurchaseCompleteSuccessfully();
		PugPurchaseComplete();
	}

	/// <summary>
	/// Only clears the flag; the unlock button stays visible, so the player can retry.
	/// </summary>
	public void AdShownFailed(AdRequestReason reason)
	{
		if(reason != AdRequestReason.UnlockPug)
		{
			return;
		}
		isWatchingVideoToUnlockPug = false;
	}

	// We need to disable the models that are offscreen, otherwise there is a render limit of 32 models.
	public void UpdateVisibleChars(int currentChar)
	{
		for(int i = 0; i < pugs.Count; i++)
		{
			// Just in case we haven't instantiated the object yet skip!
			if(!pugs[i].charGameObject)
			{
				continue;
			}

			// Just show the char we are currnetly looking at plus 5 either side and then hide the rest.!
			if(i == currentChar || i == (currentChar-5) || i == (currentChar-4) || i == (currentChar-3) || i == (currentChar-2) || 
				i == (currentChar-1) || i == (currentChar+1) || i == (currentChar+2) || i == (currentChar+3) || i == (currentChar+4) 
				|| i == (currentChar+5))
			{
				if(!pugs[i].charGameObject.activeSelf)
				{
					pugs[i].charGameObject.SetActive(true);
				}
			}
			else
			{
				// Deactivate the rest.!
				if(pugs[i].charGameObject.activeSelf)
				{
					pugs[i].charGameObject.SetActive(false);
				}
			}

		}
	}

	/// <summary>
	/// Called by the scroll snap and after purchases. It redraws everything for the selected index,
	/// so it must stay safe to call repeatedly.
	/// </summary>
	private void CharHighlighted()
	{
		// A negative index means nothing is selected; currentChar is left alone.
		if(scrollSnap.GetSelectItemIndex() < 0)
		{
			return;
		}

		if(isWatchingVideoToUnlockPug)
		{
			return;
		}

		AkSoundEngine.PostEvent(2698747613u, gameObject);
		// Shrinks the previously selected model before currentChar moves on; reversing the order
		// would leave two models enlarged.
		pugs[currentChar].charGameObject.transform.localScale = defaltUnitScale; // Resturn the old selected unit back to normal size
		currentChar = scrollSnap.GetSelectItemIndex();
		pugs[currentChar].charGameObject.transform.localScale = selectedUnitScale; // Make the current unit slightly bigger!

		CameraSmoothLookAt.instance.SetInterpCameraTargetPosition(GetCamTargetPosition());
		UpdateVisibleChars(currentChar);
		if(firstHighlightedPug)
		{
			PlayAudioForUnlockedPug();
		}

		shareBtn.SetActive(CharManager.instance.characters[currentChar].IsUnlocked());
		// Play the MUSIC bed for the Pug we are looking at.!
		CharManager.instance.PlayInGameMusicForSpecifcChar(CharManager.instance.characters[currentChar].character);

		if(CharManager.instance.characters[currentChar].IsMysteryPug())
		{
			pugNameTxt.text = I2.Loc.ScriptLocalization.Get("mystery_pug");
			pugDetails.text = I2.Loc.ScriptLocalization.Get("Unknown");
			pugBio.text = I2.Loc.ScriptLocalization.Get("Unknown");
		}
		else
		{
			pugNameTxt.text = CharManager.instance.characters[currentChar].GetCharName();
			pugDetails.text = I2.Loc.ScriptLocalization.Get("AgeText").Replace("{[CHAR_AGE]}",CharManager.instance.characters[currentChar].GetCharAge().ToString()) + " | " + I2.Loc.ScriptLocalization.Get("LikesText").Replace("{[CHAR_LIKES]}",CharManager.instance.characters[currentChar].GetCharLikes().ToString());
			pugBio.text = CharManager.instance.characters[currentChar].GetCharBio();
		}

		rareGroup.SetActive(CharManager.instance.characters[currentChar].IsPugRare());

		// Purchase - Unlock or In game level based task??

		// By default we should always show the section which shows if you meet requirements to unlock so it's styled the same way!.
		pugReq.gameObject.SetActive(true);
		pugReq.color = Color.black;
		unlockWithVideoBtn.SetActive(false);

		if(CharManager.instance.characters[currentChar].IsUnlocked())
		{
			// If the unit is already unlocked then just always show as "Select!"
			selectCharBtn.gameObject.SetActive(true);
			buyCharBtn.gameObject.SetActive(false);
			// No description needed.??
			pugReq.text = string.Empty;
		}
		// Mystery pug is unlocked but the first one in game level has not been won even if all stars have!
		else if(CharManager.instance.characters[currentChar].IsMysteryPug())
		{
			selectCharBtn.gameObject.SetActive(false);
			buyCharBtn.gameObject.SetActive(true);
			buyCharText.text = I2.Loc.ScriptLocalization.Get("Unknown");
			buyCharBtn.interactable = false;

			// Bassett
			if(CharManager.instance.characters[currentChar].unlockCondition == CharUnlockCondition.LevelsWithThreeStars)
			{
				// Remaining count = levels needed minus levels already three-starred. For example,
				// 10 needed with 7 done shows 3. It can go to zero or below if the character is
				// still locked.
				pugReq.text =  I2.Loc.ScriptLocalization.Get("GetThreeStarsText").Replace("{[LEVELS_REQ]}",(CharManager.instance.characters[currentChar].numberOfThreeStarLevelsNeeded - LevelManager.instance.LevelsWithThreeStars()).ToString());
			}
			else if(CharManager.instance.characters[currentChar].unlockCondition == CharUnlockCondition.Collectible)
			{
				// When one item is needed, or for c001, the name is used as is. c002 gets "es" and
				// every other type gets "s".
				if(CharManager.instance.characters[currentChar].numberOfCollectibleNeeded == 1 || CharManager.instance.characters[currentChar].collectilbeNeededToUnlock == CollectibleType.c001)
				{
					pugReq.text =  I2.Loc.ScriptLocalization.Get("CollectText").Replace("{[COLLECT_REQ]}",PrizeManager.instance.CollectiblesNeededToMeetRequirements(CharManager.instance.characters[currentChar].collectilbeNeededToUnlock, CharManager.instance.characters[currentChar].numberOfCollectibleNeeded).ToString()) + " " + I2.Loc.ScriptLocalization.Get("MoreText") + " " + PrizeManager.instance.GetCollectibleName(CharManager.instance.characters[currentChar].collectilbeNeededToUnlock);
				}
				else if(CharManager.instance.characters[currentChar].collectilbeNeededToUnlock == CollectibleType.c002)
				{
					pugReq.text =  I2.Loc.ScriptLocalization.Get("CollectText").Replace("{[COLLECT_REQ]}",PrizeManager.instance.CollectiblesNeededToMeetRequirements(CharManager.instance.characters[currentChar].collectilbeNeededToUnlock, CharManager.instance.characters[currentChar].numberOfCollectibleNeeded).ToString()) + " " + I2.Loc.ScriptLocalization.Get("MoreText") + " " + PrizeManager.instance.GetCollectibleName(CharManager.instance.characters[currentChar].collectilbeNeededToUnlock) + "es ";
				}
				else
				{
					pugReq.text =  I2.Loc.ScriptLocalization.Get("CollectText").Replace("{[COLLECT_REQ]}",PrizeManager.instance.CollectiblesNeededToMeetRequirements(CharManager.instance.characters[currentChar].collectilbeNeededToUnlock, CharManager.instance.characters[currentChar].numberOfCollectibleNeeded).ToString()) + " " + I2.Loc.ScriptLocalization.Get("MoreText") + " " + PrizeManager.instance.GetCollectibleName(CharManager.instance.characters[currentChar].collectilbeNeededToUnlock) + "s ";
				}
			}
			else
			{
				pugReq.text =  I2.Loc.ScriptLocalization.Get("mystery_pug_bio");
			}
		}
		// Nortie Show Good luck pug to win romeo!
		else if(CharManager.instance.characters[currentChar].unlockCondition == CharUnlockCondition.LevelsWithThreeStarsSpecifcChar)
		{
			selectCharBtn.gameObject.SetActive(false);
			buyCharBtn.gameObject.SetActive(true);
			buyCharText.text = I2.Loc.ScriptLocalization.Get("Unknown");
			buyCharBtn.interactable = false;

			// Write Good Luck you need to win this level with 3 stars to win!??
			if((CharManager.instance.characters[currentChar].numberOfThreeStarLevelsNeeded - LevelManager.instance.threeStarLevelsRomroHasComplete) <= 1)
			{
				pugReq.text =  I2.Loc.ScriptLocalization.Get("GetThreeStarsCharTextPlural").Replace("{[LEVELS_REQ]}",(CharManager.instance.characters[currentChar].numberOfThreeStarLevelsNeeded - LevelManager.instance.threeStarLevelsRomroHasComplete).ToString());
			}
			else
			{
				pugReq.text =  I2.Loc.ScriptLocalization.Get("GetThreeStarsCharText").Replace("{[LEVELS_REQ]}",(CharManager.instance.characters[currentChar].numberOfThreeStarLevelsNeeded - LevelManager.instance.threeStarLevelsRomroHasComplete).ToString());
			}
			pugReq.text = pugReq.text.Replace("{[PUG_NAME]}", CharManager.instance.characters[CharManager.instance.GetIndexForChar(CharManager.instance.GetRomeoPugCharType())].GetCharName());
		}
		// NORMAL just show the purchase option!
		else
		{
			selectCharBtn.gameObject.SetActive(false);
			buyCharBtn.gameObject.SetActive(true);
			// Handle not being initalised!.
			if(!IAPManager.instance.IsInitialized())
			{
				// Not ready yet!
				buyCharText.text = "----";
				buyCharBtn.interactable = false;
			}
			else if(IAPManager.instance.IsPurchaseInProgress())
			{
				// Purchase in progress!
				buyCharText.text = "---";
				buyCharBtn.interactable = false;
			}
			else if(IAPManager.instance.CanPugBePurchased(CharManager.instance.characters[currentChar].character)) // This puppy can be bought!
			{
				buyCharText.text = IAPManager.instance.GetPugPurchaseCost(CharManager.instance.characters[currentChar].character);
				buyCharBtn.interactable = true;
			}
			else
			{
				// This pug is not available to purchase
				if(!IAPManager.instance.AvailableToPurchase(CharManager.instance.characters[currentChar].character))
				{
					buyCharText.text = "--";
				}
				else // Never actually seen this pop up but left for completness
				{
					buyCharText.text = "-";
				}

				// Can't be bought and is not available to buy!.
				buyCharBtn.interactable = false;
			}

			// Different tasks needed to unlock this pug
			if(CharManager.instance.characters[currentChar].IsMysteryPug())// 1st Pug "Mystery Pug"
			{
				pugReq.text = I2.Loc.ScriptLocalization.Get("Unknown");
			}
			else if(CharManager.instance.characters[currentChar].unlockCondition == CharUnlockCondition.Collectible) // Basset
			{
				if(CharManager.instance.characters[currentChar].numberOfCollectibleNeeded == 1 || CharManager.instance.characters[currentChar].collectilbeNeededToUnlock == CollectibleType.c001)
				{
					pugReq.text =  I2.Loc.ScriptLocalization.Get("CollectText").Replace("{[COLLECT_REQ]}",PrizeManager.instance.CollectiblesNeededToMeetRequirements(CharManager.instance.characters[currentChar].collectilbeNeededToUnlock, CharManager.instance.characters[currentChar].numberOfCollectibleNeeded).ToString()) + " " + I2.Loc.ScriptLocalization.Get("MoreText") + " " + PrizeManager.instance.GetCollectibleName(CharManager.instance.characters[currentChar].collectilbeNeededToUnlock);
				}
				else if(CharManager.instance.characters[currentChar].collectilbeNeededToUnlock == CollectibleType.c002)
				{
					pugReq.text =  I2.Loc.ScriptLocalization.Get("CollectText").Replace("{[COLLECT_REQ]}",PrizeManager.instance.CollectiblesNeededToMeetRequirements(CharManager.instance.characters[currentChar].collectilbeNeededToUnlock, CharManager.instance.characters[currentChar].numberOfCollectibleNeeded).ToString()) + " " + I2.Loc.ScriptLocalization.Get("MoreText") + " " + PrizeManager.instance.GetCollectibleName(CharManager.instance.characters[currentChar].collectilbeNeededToUnlock) + "es ";
				}
				else
				{
					pugReq.text =  I2.Loc.ScriptLocalization.Get("CollectText").Replace("{[COLLECT_REQ]}",PrizeManager.instance.CollectiblesNeededToMeetRequirements(CharManager.instance.characters[currentChar].collectilbeNeededToUnlock, CharManager.instance.characters[currentChar].numberOfCollectibleNeeded).ToString()) + " " + I2.Loc.ScriptLocalization.Get("MoreText") + " " + PrizeManager.instance.GetCollectibleName(CharManager.instance.characters[currentChar].collectilbeNeededToUnlock) + "s ";
				}
			}
			else if(CharManager.instance.characters[currentChar].unlockCondition == CharUnlockCondition.LevelsWithThreeStars) // Basset
			{
				pugReq.text =  I2.Loc.ScriptLocalization.Get("GetThreeStarsText").Replace("{[LEVELS_REQ]}",(CharManager.instance.characters[currentChar].numberOfThreeStarLevelsNeeded - LevelManager.instance.LevelsWithThreeStars()).ToString());
			}
			// Nortie Pug
			else if(CharManager.instance.characters[currentChar].unlockCondition == CharUnlockCondition.LevelsWithThreeStarsSpecifcChar) // Nortie Pug
			{
				// Write Good Luck you need to win this level with 3 stars to win??
				if((CharManager.instance.characters[currentChar].numberOfThreeStarLevelsNeeded - LevelManager.instance.threeStarLevelsRomroHasComplete) <= 1)
				{
					pugReq.text =  I2.Loc.ScriptLocalization.Get("GetThreeStarsCharTextPlural").Replace("{[LEVELS_REQ]}",(CharManager.instance.characters[currentChar].numberOfThreeStarLevelsNeeded - LevelManager.instance.threeStarLevelsRomroHasComplete).ToString());
				}
				else
				{
					pugReq.text =  I2.Loc.ScriptLocalization.Get("GetThreeStarsCharText").Replace("{[LEVELS_REQ]}",(CharManager.instance.characters[currentChar].numberOfThreeStarLevelsNeeded - LevelManager.instance.threeStarLevelsRomroHasComplete).ToString());
				}
				pugReq.text = pugReq.text.Replace("{[PUG_NAME]}", CharManager.instance.characters[CharManager.instance.GetIndexForChar(CharManager.instance.GetRomeoPugCharType())].GetCharName());
			}
			else if(CharManager.instance.characters[currentChar].unlockCondition == CharUnlockCondition.Video)
			{ // Can be bought with video!!!
				// Video-unlock characters swap the buy button for the watch-video button.
				unlockWithVideoBtn.SetActive(true);
				buyCharBtn.gameObject.SetActive(false);
				pugReq.text =  I2.Loc.ScriptLocalization.Get("WatchVideoForPug").Replace("{[PUG_NAME]}",CharManager.instance.characters[currentChar].GetCharName());
			}
			else if(CharManager.instance.characters[currentChar].unlockCondition == CharUnlockCondition.BuyOnly)
			{ // Pugs with special perks
				// These checks are not exclusive; if one character matched several, the last match
				// would set the text.
				if(CharManager.instance.GetFreeHintCharType() == CharManager.instance.characters[currentChar].character)
				{
					pugReq.text = I2.Loc.ScriptLocalization.Get("UnlimitedHints");
				}

				if(CharManager.instance.GetDoubleCoinsCharType() == CharManager.instance.characters[currentChar].character)
				{
					pugReq.text = I2.Loc.ScriptLocalization.Get("Double_Coins");
				}

				if(CharManager.instance.GetUnlimitedRewindsCharType() == CharManager.instance.characters[currentChar].character)
				{
					pugReq.text = I2.Loc.ScriptLocalization.Get("Unlimited_Undos");
				}

				// Special colors
				pugReq.color = specialTextColor;
			}
			else
			{
				pugReq.text =  I2.Loc.ScriptLocalization.Get("PrizeText");
			}
		}

		// Cleared at the end, so only the first highlight after OnEnable plays the unlock voice.
		firstHighlightedPug = false;
	}

	// Clicked BUY!
	public void PurchaseCurrentSelectedChar()
	{
		// Disabled until the IAP manager raises its complete event, which re-enables the button
		// and redraws the panel.
		buyCharBtn.interactable = false;
		IAPManager.instance.InitiatePugPurchase(CharManager.instance.characters[currentChar].character);
	}

	public void PugPurchaseComplete()
	{
		buyCharBtn.interactable = true;
		CharHighlighted();
	}

	/// <summary>
	/// The order matters: the model is respawned before the particles are placed at its position.
	/// The voice line is delayed 1.65 s so it follows the unlock sound.
	/// </summary>
	public void PugPurchaseCompleteSuccessfully()
	{
		UpdateUnlockedPugVisual(currentChar);
		pugUnlockedParticles.transform.position = pugs[currentChar].charGameObject.transform.position;
		pugUnlockedParticles.Play();
		UpdatePugTotal();
		AkSoundEngine.PostEvent(448684906u, this.gameObject);
		Invoke("PlayAudioForUnlockedPug",1.65f);
	}

	public void PlayAudioForUnlockedPug()
	{
		// The Wwise event is named after the character enum value.
		AkSoundEngine.PostEvent(CharManager.instance.characters[currentChar].character.ToString(), this.gameObject);
	}

	/// <summary>
	/// Returns 0 and logs an error if the active character is not in the list.
	/// </summary>
	private int GetIndexOfCurrentCharInPugCharList()
	{
		for(int i = 0; i < pugs.Count; i++)
		{
			if(CharManager.instance.GetActiveChar().character == pugs[i].character)
			{
				return i;
			}
		}

		Debug.LogError("GetIndexOfCurrentCharInPugCharList Didn't find the right char!");
		return 0;
	}

	private void ToggleAllCharsActive(bool bActive)
	{
		for(int i = 0; i < pugs.Count; i++)
		{
			// Just in case we haven't instantiated the object yet skip!
			if(!pugs[i].charGameObject)
			{
				continue;
			}

			pugs[i].charGameObject.SetActive(bActive);
		}
	}

	/// <summary>
	/// If this happens mid-level, telemetry records the current level as ended by a character
	/// change before the restart.
	/// </summary>
	public void NewCharachterChosen()
	{
		if(Control.instance.gameState == GameState.Playing)
		{
			TelemetryManager.instance.PostLevelEndEvent(LevelManager.instance.GetActiveLevelName(), TelemetryLevelEndReason.ReloadWithDiffChar, Control.instance.timeSpentPlayingCurrentLevel, LevelManager.instance.movesTakenOnCurrentLevelPlay, string.Empty);
		}

		// Restart the level with this new pug!
		CharManager.instance.RestartLevelWithNewChar(pugs[currentChar]);
	}

	/// <summary>
	/// Read in OnDisable to skip the goal-tile sound when the player picked a character.
	/// </summary>
	public void PickedNewChar()
	{
		hackyDidWePickAChar = true;
	}

	private Vector3 GetCamTargetPosition()
	{
		return pugs[currentChar].charGameObject.transform.position + baseCameraOffset; 
	}

	/// <summary>
	/// Replaces the hidden-material model with a fresh spawn in the same position and rotation. It
	/// uses DestroyImmediate, so the old object is gone before the new one is stored.
	/// </summary>
	private void UpdateUnlockedPugVisual(int pugCharIndex)
	{
		// Switch the pug out for a 3d pug
		Vector3 pugPos = pugs[pugCharIndex].charGameObject.transform.position;
		Quaternion pugRot = pugs[pugCharIndex].charGameObject.transform.rotation;

		// Destroy the old one immedialty
		DestroyImmediate(pugs[pugCharIndex].charGameObject);

		// Create and add back to objects
		pugs[pugCharIndex].charGameObject = LeanPool.Spawn(CharManager.instance.characters[pugCharIndex].charPrefab, pugPos, pugRot) as GameObject;
	}

	private void UpdatePugTotal()
	{
		if(totalUlockedPugs && CharManager.instance)
		{
			totalUlockedPugs.text = CharManager.instance.GetTotalUnlockedChars() + " / " + CharManager.instance.GetTotalChars();
		}
	}

	/// <summary>
	/// Shows the free-hint character offer once per save, after at least one hint ad has been
	/// viewed. The flag is saved even when the character is already unlocked, so the offer is never
	/// shown again.
	/// </summary>
	private void HandleSmartyPantsPugHint()
	{
		hasBeenShownPartySmartyAdsBefore = false;
		// First time loaded ghet save data!
		if(ES2.Exists(DataStore.GetBaseIdentifier(SaveId.GameData) + "hasBeenShownBefore"))
		{
			// Load out save data if theres any there!
			hasBeenShownPartySmartyAdsBefore = ES2.Load<bool>(DataStore.GetBaseIdentifier(SaveId.GameData) + "hasBeenShownBefore");
		}

		// We have been shown this prompt before!
		if(hasBeenShownPartySmartyAdsBefore)
		{
			return;
		}

		if(AdManager.instance.GetCountOfHintAdViews() >= 1)
		{
			// If not already unlocked show the party smarty pop up!
			if(!CharManager.instance.IsFreeHintCharUnlocked())
			{
				// Read in OnEnable so the lineup opens on the free-hint character; it is cleared
				// right after.
				CharManager.instance.wantsToBuyHintPug = true;
				popupSmartyAds.SetActive(true);
			}

			// We have now shown party smarty just from inside the shop!
			hasBeenShownPartySmartyAdsBefore = true;
			ES2.Save<bool>(hasBeenShownPartySmartyAdsBefore,DataStore.GetBaseIdentifier(SaveId.GameData) + "hasBeenShownBefore");
		}
	}

	/// <summary>
	/// The whole lineup setup runs only when a LevelManager exists.
	/// </summary>
	void OnEnable()
	{
		// Make ourselves visible for this screen.??
		if(cameraLight != null)
		{
			cameraLight.gameObject.SetActive(true);
		}

		HandleSmartyPantsPugHint();

		if(LevelManager.instance)
		{
			if(!CachedData)
			{
				CameraSmoothLookAt.instance.SetupStaticCamera(CameraSmoothLookAt.instance.lineupCamera);

				// pugs refers to the manager's own list, so charGameObject assignments below land
				// on the shared character objects.
				pugs = CharManager.instance.characters;

				// Start point is the first one!
				Vector3 sourceMarkerPos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 3f));

				// Loop though each Pug and instantiate and cache the pug object for later!
				for(int i = 0; i < pugs.Count; i++)
				{
					// We dont instantiate the pugs elsewhere now, we do it here because only char select will need them???
					sourceMarkerPos.y = sourceMarkerPos.y + 0.05f;
					pugs[i].charGameObject = LeanPool.Spawn(CharManager.instance.characters[i].charPrefab, sourceMarkerPos + baseCharSpaceOffset*i, Quaternion.identity) as GameObject;
					pugs[i].charGameObject.transform.LookAt(sourceMarkerPos + baseCameraOffset + baseCharSpaceOffset * i);
					pugs[i].charGameObject.transform.Rotate(0,-35f,0); // Offset because blender pug is a little off lol!!!!!

					// Disable some stuff just for the char select menu.???
					if(pugs[i].charGameObject.GetComponent<CameraObjectOfInterest>())
					{
						pugs[i].charGameObject.GetComponent<CameraObjectOfInterest>().enabled = false;
					}
					
					if(pugs[i].charGameObject.GetComponent<BounceObject>())
					{
						pugs[i].charGameObject.GetComponent<BounceObject>().enabled = false;
					}

					// Turn off the projectors on the char select menu
					if(pugs[i].charGameObject.GetComponentInChildren<Projector>())
					{
						pugs[i].charGameObject.GetComponentInChildren<Projector>().enabled = false;
					}

					if(pugs[i].charGameObject.GetComponentInChildren<Projector>())
					{
						pugs[i].charGameObject.GetComponentInChildren<Projector>().enabled = false;
					}

					// Turn off any particles we dont want them on at CharSelect
					if(pugs[i].charGameObject.GetComponentInChildren<ParticleSystem>())
					{
						// Only the first ParticleSystem found in the children is stopped.
						pugs[i].charGameObject.GetComponentInChildren<ParticleSystem>().enableEmission = false;
					}

					// Turn off shadows as the camera gets shifted around all the time on the char select screen
					for(int j = 0; j < pugs[i].charGameObject.GetComponentsInChildren<MeshRenderer>().Length; j++)
					{
						// Disable casting shadows
						pugs[i].charGameObject.GetComponentsInChildren<MeshRenderer>()[j].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
						// Disable recieving shadows
						pugs[i].charGameObject.GetComponentsInChildren<MeshRenderer>()[j].receiveShadows = false;
					}

					// Hidden material for a locked MYSTERY PUG
					if(pugs[i].IsMysteryPug() && !pugs[i].IsUnlocked())
					{
						for(int j = 0; j < pugs[i].charGameObject.GetComponentsInChildren<Renderer>().Length; j++)
						{
							pugs[i].charGameObject.GetComponentsInChildren<Renderer>()[j].material = hiddenPugMaterial;
						}
					}

					// Records the unlock state at spawn time. Later visits compare against it to
					// respawn models for characters unlocked elsewhere. The cache is never
					// updated, so such a model is respawned on every visit.
					pugUnlockedCache.Add(pugs[i].IsUnlocked());
				}

				CachedData = true;
			}

			firstHighlightedPug = true;

			UpdatePugTotal();

			// Activate all the chars
			ToggleAllCharsActive(true);

			if(CharManager.instance.wantsToBuyHintPug)
			{
				currentChar = CharManager.instance.GetIndexForChar(CharManager.instance.GetFreeHintCharType());
				currentCharacter = CharManager.instance.GetFreeHintCharType();
			}
			else
			{
				currentChar = CharManager.instance.GetLastSavedCarachter();
				currentCharacter = CharManager.instance.GetActiveChar().character;
			}
			CharManager.instance.wantsToBuyHintPug = false;

			// Setup/Configure the scroll Snap
			scrollSnap.Setup(currentChar);

			// Move the camera to the new positions
			CameraSmoothLookAt.instance.SetupLineupCamera(GetCamTargetPosition());
			CameraSmoothLookAt.instance.SetInterpCameraTargetPosition(GetCamTargetPosition());

			if(ActiveMenuManager.instance.GetLastMenuScreen() == UiMenuElements.MenuMain)
			{
				AkSoundEngine.PostEvent(2902062114u, this.gameObject);
			}
			else if(ActiveMenuManager.instance.GetLastMenuScreen() == UiMenuElements.MenuLevelResults)
			{
				AkSoundEngine.PostEvent(3214590904u, this.gameObject); // Play the relevant level music
			}

			// Update cached visual state for unlocked chars so they do unlock immediately if they just bought them
			for(int i = 0; i < pugs.Count; i++)
			{
				// Handles characters unlocked while this screen was closed, such as purchases made
				// elsewhere.
				if(pugs[i].IsUnlocked() && !pugUnlockedCache[i])
				{
					UpdateUnlockedPugVisual(i);
				}
			}

			if(ActiveMenuManager.instance.GetLastMenuScreen() == UiMenuElements.MenuBusted)
			{
				AkSoundEngine.PostEvent(3632603688u,this.gameObject);
			}

			AkSoundEngine.SetRTPCValue("Pug_Distance",0.0f);

			AkSoundEngine.PostEvent(1043602492u, this.gameObject);
			hackyDidWePickAChar = false;

			// Must run after currentChar and the scroll snap are set; firstHighlightedPug is still
			// true here, so the voice plays.
			CharHighlighted();

			Application.targetFrameRate = 60;
		}
	}

	/// <summary>
	/// Restores the 30 fps cap set against the 60 used on this screen, and hands the music back to
	/// the active character.
	/// </summary>
	void OnDisable()
	{
		// For any menus that really need 60fps??
		Application.targetFrameRate = 30;

		// Clean up music (Finise 3d audio, fade out)
		if(CharManager.instance)
		{
			CharManager.instance.PlayInGameMusicForActiveChar();
		}
		// If we have swapped peeps then theres a boom as well!
		if(LevelManager.instance && LevelManager.instance.HasPlayerReachedGoalTile() && !hackyDidWePickAChar)
		{
			AkSoundEngine.PostEvent(3884663467u,this.gameObject);
		}

		// Hide the camera light again when leaving this screen
		if(cameraLight != null)
		{
			cameraLight.gameObject.SetActive(false);
		}

		if(LevelManager.instance)
		{
			ToggleAllCharsActive(false);
		}

		AkSoundEngine.PostEvent(3159102926u, this.gameObject);

		CameraSmoothLookAt.instance.DisableLineupCamera();
	}

}
