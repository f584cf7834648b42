/*
 * Spends points from PickupManager on character prizes and hands out collectibles at random,
 * keeping a saved count per collectible type. ClaimPrize checks the total against prizeCost,
 * deducts it through AwardPoints, unlocks a character from CharManager and shows its name on the
 * prize panel when one is set. AwardCollectible indexes the list directly, so it needs at least
 * one entry; ShouldAwatdCollectible returns false for an empty list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PrizeManager : MonoBehaviour
{
	private const string collectibleCountId = "collectibleCount_";

	public static PrizeManager instance;

	public int prizeCost = 100;
	//chance between 0 and 1 that a dig finds a collectible
	public float collectibleChance = 0.5f;
	public List<Collectible> collectibles = new List<Collectible>();
	public GameObject prizePanel;
	public Text prizeText;

	void Awake()
	{
		if(instance == null)
			instance = this;
		else if(instance != this)
			Destroy(gameObject);
	}

	public bool EnoughPointsToAwardPrize()
	{
		return PickupManager.instance.GetTotalPoints() >= prizeCost;
	}

	public int PointsNeededToAwardPrize()
	{
		// Example: prizeCost 100 and 30 points gives 70; a total at or above the cost gives 0.
		return Mathf.Max(0, prizeCost - PickupManager.instance.GetTotalPoints());
	}

	//the prize button: pay for the prize and unlock a character with it
	public void ClaimPrize()
	{
		if(!EnoughPointsToAwardPrize())
		{
			return;
		}

		PickupManager.instance.AwardPoints(-prizeCost, TelemetryPointChangeReason.PURCHASE_ITEM);
		CharacterObject wonChar = CharManager.instance.UnlockChar();
		TelemetryManager.instance.PostPrizeWon(PrizeType.Character, wonChar.GetCharName());

		if(prizeText)
		{
			prizeText.text = wonChar.GetCharName();
		}
		if(prizePanel)
		{
			prizePanel.SetActive(true);
		}
	}

	public bool ShouldAwatdCollectible()
	{
		if(collectibles.Count == 0)
		{
			return false;
		}
		// With collectibleChance 0.5 about half of the calls return true; a chance of 0 never
		// does.
		return Random.value < collectibleChance;
	}

	public Collectible AwardCollectible()
	{
		// The integer Random.Range excludes its upper bound, so each list entry is equally likely.
		Collectible awarded = collectibles[Random.Range(0, collectibles.Count)];
		// The count is read, incremented and saved at once, so the stored value is the running
		// total for that type.
		int total = TotalCollectiblesAwarded(awarded.thisCollectible) + 1;
		ES2.Save(total, GetCollectibleSaveKey(awarded.thisCollectible));
		return awarded;
	}

	public int TotalCollectiblesAwarded(CollectibleType type)
	{
		if(ES2.Exists(GetCollectibleSaveKey(type)))
		{
			return ES2.Load<int>(GetCollectibleSaveKey(type));
		}
		return 0;
	}

	public int CollectiblesNeededToMeetRequirements(CollectibleType type, int numberNeeded)
	{
		return Mathf.Max(0, numberNeeded - TotalCollectiblesAwarded(type));
	}

	public bool DoesPlayerMeetCollectibleRequirements(CollectibleType type, int numberNeeded)
	{
		return TotalCollectiblesAwarded(type) >= numberNeeded;
	}

	public string GetCollectibleName(CollectibleType type)
	{
		// A type not in the list makes Find return null, and GetName then throws.
		return collectibles.Find(c => c.thisCollectible == type).GetName();
	}

	private string GetCollectibleSaveKey(CollectibleType type)
	{
		// Each type gets its own key: the game-data base identifier, then collectibleCount_, then
		// the enum member's name.
		return DataStore.GetBaseIdentifier(SaveId.GameData) + collectibleCountId + type.ToString();
	}
}
