/*
 * Sells each playable character as a non-consumable Unity IAP product and unlocks it when the
 * store reports a purchase. Start registers one product per character in CharManager, with the
 * store ID taken from the lowercased character name, and passes the configuration to
 * UnityPurchasing, which answers through OnInitialized or OnInitializeFailed. InitiatePugPurchase
 * sets an in-progress flag that ProcessPurchase or OnPurchaseFailed clears. Both of those raise
 * the completion event, while only an actual unlock raises the success event. On iOS and Google
 * Play the receipt is validated before unlocking, and a saved flag records that some purchase was
 * ever made.
 */
using System;
using Lean;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[AddComponentMenu("Unity IAP/Demo")]
public class IAPManager : MonoBehaviour, IStoreListener
{
	public delegate void OnPugPurchased();

	public delegate void OnPugPurchasedSuccessfully();

	/// <summary>
	/// Singleton set by the first Awake; any later copy destroys its own GameObject.
	/// </summary>
	public static IAPManager instance;

	private IStoreController m_StoreController;

	private IAppleExtensions m_AppleExtensions;

	private bool m_IsInitialized;

	/// <summary>
	/// Set by InitiatePugPurchase and cleared by ProcessPurchase or OnPurchaseFailed, so only one
	/// purchase can be pending at a time.
	/// </summary>
	private bool m_PurchaseInProgress;

	/// <summary>
	/// Loaded from save data in Start and again in HasAnyPugBeenPurchased; ProcessPurchase writes
	/// the saved value but does not set this field.
	/// </summary>
	private bool hasPurchasedEverBeenMade;

	public bool forceFail;

	public GameObject iapPurchaseFailedPopup;

	public Text iapPurchaseFailedPopupFailReason;

	public GameObject restorePopupOk;

	public GameObject restorePopupFail;

	/// <summary>
	/// Product last looked up by HasPugBeenPurchased, overwritten on each call.
	/// </summary>
	private Product product;

	private CrossPlatformValidator validator;

	/// <summary>
	/// True only on iPhone or when the Android store is Google Play; elsewhere purchases unlock
	/// with no receipt check.
	/// </summary>
	private bool useReceiptValidation;

	/// <summary>
	/// Lets InitUI add the restore listener at most once.
	/// </summary>
	private bool haveHookedUpRestorePurchaseBtn;

	/// <summary>
	/// Raised after a purchase ends, from both ProcessPurchase and OnPurchaseFailed, so listeners
	/// hear about it whether or not a character was unlocked.
	/// </summary>
	public event OnPugPurchased OnPugPurchasedCompleteEvent;

	/// <summary>
	/// Raised only when a character has actually been unlocked.
	/// </summary>
	public event OnPugPurchasedSuccessfully OnPugPurchasedSuccessfullyEvent;

	public void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	/// <summary>
	/// On Kindle, store IDs for pug_002 to pug_005 carry a trailing 'a', so 'pug_003' becomes
	/// 'pug_003a'. Other names, and all names on other platforms, pass through unchanged. Because
	/// Contains is used, any name that includes one of these substrings also gets the suffix.
	/// </summary>
	private string GetFixedUpIapName(string iapName)
	{
		if (Control.instance.PlatformIsKindle())
		{
			if (iapName.Contains("pug_002"))
			{
				return iapName + "a";
			}
			if (iapName.Contains("pug_003"))
			{
				return iapName + "a";
			}
			if (iapName.Contains("pug_004"))
			{
				return iapName + "a";
			}
			if (iapName.Contains("pug_005"))
			{
				return iapName + "a";
			}
		}
		return iapName;
	}

	public void Start()
	{
		StandardPurchasingModule standardPurchasingModule = StandardPurchasingModule.Instance();
		Debug.Log("PPIAP Starting 6...." + standardPurchasingModule.androidStore);
		standardPurchasingModule.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
		ConfigurationBuilder configurationBuilder = ConfigurationBuilder.Instance(standardPurchasingModule);
		Debug.Log("PPIAP building products for " + Application.bundleIdentifier);
		// One non-consumable product per character, with the same derived ID used as the generic
		// ID and the Mac App Store ID; the purchase and query methods below rebuild the ID the
		// same way.
		for (int i = 0; i < CharManager.instance.characters.Count; i++)
		{
			configurationBuilder.AddProduct(GetFixedUpIapName(CharManager.instance.characters[i].character.ToString().ToLower()), ProductType.NonConsumable, new IDs
			{
				{
					GetFixedUpIapName(CharManager.instance.characters[i].character.ToString().ToLower()),
					"MacAppStore"
				}
			});
		}
		// Restores the flag that ProcessPurchase saves; if the key is absent the flag stays false.
		if (ES2.Exists(DataStore.GetBaseIdentifier(SaveId.GameData) + "hasPurchasedEverBeenMade"))
		{
			hasPurchasedEverBeenMade = ES2.Load<bool>(DataStore.GetBaseIdentifier(SaveId.GameData) + "hasPurchasedEverBeenMade");
		}
		validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
		useReceiptValidation = Application.platform == RuntimePlatform.IPhonePlayer || standardPurchasingModule.androidStore == AndroidStore.GooglePlay;
		Debug.Log("PPIAP Starting ....Initialize");
		// Initialization runs asynchronously; its result arrives in OnInitialized or
		// OnInitializeFailed.
		UnityPurchasing.Initialize(this, configurationBuilder);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("PPIAP OnInitialized");
		m_StoreController = controller;
		m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
		CacheRestoreIAPPopups();
		// Deferred purchases are only logged, and the in-progress flag stays set until the store
		// reports success or failure.
		m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
		// Stays false if the store returned no products, which makes HasPugBeenPurchased,
		// AvailableToPurchase and InitUI bail out.
		if (m_StoreController.products.all.Length > 0)
		{
			m_IsInitialized = true;
		}
	}

	private void CachePurchaseFailPopup()
	{
		if (!iapPurchaseFailedPopup)
		{
			// The popup is the first child of the active scene object IAP_Purchase_Failed, and the
			// reason label is its second Text. Inactive children are included so the lookup works
			// while the popup is hidden.
			iapPurchaseFailedPopup = GameObject.Find("IAP_Purchase_Failed").transform.GetChild(0).gameObject;
			if ((bool)iapPurchaseFailedPopup)
			{
				iapPurchaseFailedPopupFailReason = iapPurchaseFailedPopup.GetComponentsInChildren<Text>(true)[1];
			}
		}
	}

	public void CacheRestoreIAPPopups()
	{
		Debug.Log("CacheRestoreIAPPopups");
		// Each popup is looked up only while not yet cached and only if its holder exists in the
		// active scene; the popup itself is the holder's first child.
		if (!restorePopupOk && (bool)GameObject.Find("IAP_Restore_Ok"))
		{
			restorePopupOk = GameObject.Find("IAP_Restore_Ok").transform.GetChild(0).gameObject;
			Debug.Log("CacheRestoreIAPPopups restorePopupOk");
		}
		if (!restorePopupFail && (bool)GameObject.Find("IAP_Restore_Fail"))
		{
			restorePopupFail = GameObject.Find("IAP_Restore_Fail").transform.GetChild(0).gameObject;
			Debug.Log("CacheRestoreIAPPopups restorePopupFail");
		}
	}

	/// <summary>
	/// Caches the popup on first use; if the scene has none, nothing is shown.
	/// </summary>
	private void ShowPurchaseFailPopup(string textToShow)
	{
		if (iapPurchaseFailedPopup == null)
		{
			CachePurchaseFailPopup();
		}
		if ((bool)iapPurchaseFailedPopup)
		{
			iapPurchaseFailedPopup.SetActive(true);
			iapPurchaseFailedPopupFailReason.text = textToShow;
		}
	}

	/// <summary>
	/// Strips every non-digit from the decimal's text and parses the rest, which drops the
	/// separator: 0.99 gives 99 and 4.99 gives 499. Trailing zeros kept by the decimal count, so
	/// 1.50 gives 150 while 1.5 gives 15. If no digits remain or the result exceeds int range,
	/// TryParse fails and 0 is returned.
	/// </summary>
	private int GetPriceDigits(decimal price)
	{
		string text = price.ToString();
		string s = string.Empty;
		for (int i = 0; i < text.Length; i++)
		{
			if (char.IsDigit(text[i]))
			{
				s += text[i];
			}
		}
		int result;
		int.TryParse(s, out result);
		return result;
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		CachePurchaseFailPopup();
		Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
		Debug.Log("Receipt: " + e.purchasedProduct.receipt);
		// Cleared first so a new purchase can start whatever the validation outcome.
		m_PurchaseInProgress = false;
		Debug.Log("currentAsInt: " + GetPriceDigits(e.purchasedProduct.metadata.localizedPrice) + " prize was " + e.purchasedProduct.metadata.localizedPrice);
		// Transaction ID sent to telemetry; it stays "-1" when no matching receipt carries one.
		string text = "-1";
		if (useReceiptValidation)
		{
			Debug.Log("Attempting to validate receipt...");
			try
			{
				// Validate throws IAPSecurityException for a receipt that fails the check, which
				// skips the unlock and shows the failure popup. A receipt may hold several
				// entries, and only those whose product ID equals this product's store-specific ID
				// unlock anything.
				IPurchaseReceipt[] array = validator.Validate(e.purchasedProduct.receipt);
				Debug.Log("Receipt is valid. Contents:");
				foreach (IPurchaseReceipt purchaseReceipt in array)
				{
					Debug.Log("productReceipt.productID " + purchaseReceipt.productID);
					Debug.Log("productReceipt.purchaseDate" + purchaseReceipt.purchaseDate);
					Debug.Log("productReceipt.transactionID" + purchaseReceipt.transactionID);
					if (e.purchasedProduct.definition.storeSpecificId == purchaseReceipt.productID)
					{
						GooglePlayReceipt googlePlayReceipt = purchaseReceipt as GooglePlayReceipt;
						if (googlePlayReceipt != null)
						{
							Debug.Log("google.purchaseState " + googlePlayReceipt.purchaseState);
							Debug.Log("google.purchaseToken " + googlePlayReceipt.purchaseToken);
							Debug.Log("google.transactionID " + googlePlayReceipt.transactionID);
							if (googlePlayReceipt.transactionID != string.Empty && googlePlayReceipt.transactionID != null)
							{
								text = googlePlayReceipt.transactionID;
							}
						}
						AppleInAppPurchaseReceipt appleInAppPurchaseReceipt = purchaseReceipt as AppleInAppPurchaseReceipt;
						if (appleInAppPurchaseReceipt != null)
						{
							Debug.Log("apple.originalTransactionIdentifier " + appleInAppPurchaseReceipt.originalTransactionIdentifier);
							Debug.Log("apple.cancellationDate  " + appleInAppPurchaseReceipt.cancellationDate);
							Debug.Log("apple.quantity) " + appleInAppPurchaseReceipt.quantity);
							Debug.Log("apple.transactionID) " + appleInAppPurchaseReceipt.transactionID);
							if (appleInAppPurchaseReceipt.transactionID != string.Empty && appleInAppPurchaseReceipt.transactionID != null)
							{
								text = appleInAppPurchaseReceipt.transactionID;
							}
						}
						// Maps the product ID back to a CharType by undoing the Kindle suffix and
						// capitalizing the first letter, since Enum.Parse is case-sensitive; for
						// example, 'pug_002' becomes 'Pug_002'.
						CharManager.instance.UnlockSpecificChar((CharType)Enum.Parse(typeof(CharType), FirstLetterToUpper(e.purchasedProduct.definition.id)));
						TelemetryManager.instance.PostTransactionEvent(e.purchasedProduct.definition.id.ToString(), e.purchasedProduct.metadata.isoCurrencyCode, GetPriceDigits(e.purchasedProduct.metadata.localizedPrice), text);
						ES2.Save(true, DataStore.GetBaseIdentifier(SaveId.GameData) + "hasPurchasedEverBeenMade");
						if (this.OnPugPurchasedSuccessfullyEvent != null)
						{
							this.OnPugPurchasedSuccessfullyEvent();
						}
					}
					else
					{
						Debug.Log("purchasedProduct.definition.storeSpecificId != productReceipt.productID!" + e.purchasedProduct.definition.storeSpecificId + " " + purchaseReceipt.productID);
					}
				}
			}
			catch (IAPSecurityException)
			{
				Debug.Log("Invalid receipt, not unlocking content");
				ShowPurchaseFailPopup("Invalid receipt.");
			}
		}
		else
		{
			Debug.Log("Unlocking pug. Not on Google or iOS");
			// Off iOS and Google Play, the store's own transaction ID is reported and the
			// character is unlocked without a receipt check.
			TelemetryManager.instance.PostTransactionEvent(e.purchasedProduct.definition.id.ToString(), e.purchasedProduct.metadata.isoCurrencyCode, GetPriceDigits(e.purchasedProduct.metadata.localizedPrice), e.purchasedProduct.transactionID);
			CharManager.instance.UnlockSpecificChar((CharType)Enum.Parse(typeof(CharType), FirstLetterToUpper(e.purchasedProduct.definition.id)));
			ES2.Save(true, DataStore.GetBaseIdentifier(SaveId.GameData) + "hasPurchasedEverBeenMade");
			if (this.OnPugPurchasedSuccessfullyEvent != null)
			{
				this.OnPugPurchasedSuccessfullyEvent();
			}
		}
		// Raised on every path, including an invalid receipt.
		if (this.OnPugPurchasedCompleteEvent != null)
		{
			this.OnPugPurchasedCompleteEvent();
		}
		// Complete tells Unity IAP that this purchase needs no further processing.
		return PurchaseProcessingResult.Complete;
	}

	public string FirstLetterToUpper(string str)
	{
		if (str == null)
		{
			return null;
		}
		// Undoes GetFixedUpIapName on Kindle. Replace removes every lowercase 'a' in the string,
		// not only the suffix; for example, 'pug_004a' becomes 'pug_004'.
		if (Control.instance.PlatformIsKindle() && str.EndsWith("a"))
		{
			str = str.Replace("a", string.Empty);
		}
		// A one-character string is just uppercased, and an empty string comes back empty.
		if (str.Length > 1)
		{
			return char.ToUpper(str[0]) + str.Substring(1);
		}
		return str.ToUpper();
	}

	/// <summary>
	/// Clears the in-progress flag and raises the completion event, then shows the popup. A
	/// duplicate transaction gets a localized message, a user cancel gets fixed text, and any other
	/// reason shows its enum name.
	/// </summary>
	public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
	{
		Debug.Log("Purchase failed: " + item.definition.id);
		Debug.Log(r);
		m_PurchaseInProgress = false;
		if (this.OnPugPurchasedCompleteEvent != null)
		{
			this.OnPugPurchasedCompleteEvent();
		}
		if (r == PurchaseFailureReason.DuplicateTransaction)
		{
			ShowPurchaseFailPopup(I2.Loc.ScriptLocalization.Get("IAPFailUnknown"));
		}
		else if (r == PurchaseFailureReason.UserCancelled)
		{
			ShowPurchaseFailPopup("User Cancelled");
		}
		else
		{
			ShowPurchaseFailPopup(r.ToString());
		}
	}

	/// <summary>
	/// Only logs; m_IsInitialized stays false, so CanPugBePurchased and InitUI keep returning
	/// false.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("PPIAP Billing failed to initialize! " + error);
		switch (error)
		{
		case InitializationFailureReason.AppNotKnown:
			Debug.LogError("PP IAP Is your App correctly uploaded on the relevant publisher console?");
			break;
		case InitializationFailureReason.PurchasingUnavailable:
			Debug.Log("PP IAP Billing disabled!");
			break;
		case InitializationFailureReason.NoProductsAvailable:
			Debug.Log("PP IAP No products available for purchase!");
			break;
		}
	}

	/// <summary>
	/// Restore result from the Apple extension. A popup is shown only if both the success and
	/// failure popups were found; otherwise the result is only logged.
	/// </summary>
	private void OnTransactionsRestored(bool success)
	{
		Debug.Log("Transactions restored.");
		CacheRestoreIAPPopups();
		if ((bool)restorePopupOk && (bool)restorePopupFail)
		{
			if (success)
			{
				restorePopupOk.SetActive(true);
			}
			else
			{
				restorePopupFail.SetActive(true);
			}
		}
	}

	private void OnDeferred(Product item)
	{
		Debug.Log("Purchase deferred: " + item.definition.id);
	}

	/// <summary>
	/// On iPhone and macOS players, wires the button to Apple's restore call and returns true the
	/// one time that succeeds. Before initialization it returns false and leaves the flag clear, so
	/// a later call can try again. On other platforms it hides the button, and after a hookup every
	/// call returns false.
	/// </summary>
	public bool InitUI(Button restoreBtn)
	{
		Debug.Log("InitUI called");
		if (!restoreBtn)
		{
			Debug.Log("InitUI: restoreBtn not found, bailing!");
			return false;
		}
		if (!restoreBtn.gameObject)
		{
			Debug.Log("InitUI: restoreBtn gameObject not found, bailing!");
			return false;
		}
		if (haveHookedUpRestorePurchaseBtn)
		{
			Debug.Log("InitUI: haveHookedUpRestorePurchaseBtn = true");
			return false;
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			CacheRestoreIAPPopups();
			if (m_IsInitialized)
			{
				Debug.Log("InitUI AddListener setting up... ");
				try
				{
					restoreBtn.onClick.AddListener(delegate
					{
						m_AppleExtensions.RestoreTransactions(OnTransactionsRestored);
					});
				}
				catch (Exception ex)
				{
					Debug.Log("InitUI Ex when trying to call m_AppleExtensions.RestoreTransactions(" + ex.Message);
					return false;
				}
				restoreBtn.gameObject.SetActive(true);
				haveHookedUpRestorePurchaseBtn = true;
				return true;
			}
			Debug.Log("InitUI: m_IsInitialized = false");
		}
		else
		{
			Debug.Log("InitUI: restoreBtn.gameObject.SetActive(false);");
			if ((bool)restoreBtn.gameObject)
			{
				restoreBtn.gameObject.SetActive(false);
			}
		}
		return false;
	}

	/// <summary>
	/// True once InitUI has hooked up the restore button.
	/// </summary>
	public bool IsRestoreOkToDo()
	{
		return haveHookedUpRestorePurchaseBtn;
	}

	/// <summary>
	/// Ignored while another purchase is pending; the store ID is built the same way Start
	/// registered it.
	/// </summary>
	public void InitiatePugPurchase(CharType theChar)
	{
		if (m_PurchaseInProgress)
		{
			Debug.Log("InitiatePugPurchase: m_PurchaseInProgress == true, returning.");
			return;
		}
		m_PurchaseInProgress = true;
		Debug.Log("InitiatePugPurchase: " + GetFixedUpIapName(theChar.ToString().ToLower()));
		m_StoreController.InitiatePurchase(GetFixedUpIapName(theChar.ToString().ToLower()));
	}

	public bool IsPurchaseInProgress()
	{
		return m_PurchaseInProgress;
	}

	public bool IsInitialized()
	{
		return m_IsInitialized;
	}

	public bool HasPugBeenPurchased(CharType theChar)
	{
		return HasPugBeenPurchased(GetFixedUpIapName(theChar.ToString().ToLower()));
	}

	/// <summary>
	/// Ownership comes from the store's receipt, so an unknown ID or a product without a receipt
	/// returns false.
	/// </summary>
	public bool HasPugBeenPurchased(string storeID)
	{
		if (!m_IsInitialized)
		{
			return false;
		}
		if (m_StoreController.products.all.Length <= 0)
		{
			return false;
		}
		product = m_StoreController.products.WithID(storeID);
		return product != null && product.hasReceipt;
	}

	/// <summary>
	/// Rereads the saved flag on every call; if it is true, the per-character receipt check is
	/// skipped.
	/// </summary>
	public bool HasAnyPugBeenPurchased()
	{
		if (ES2.Exists(DataStore.GetBaseIdentifier(SaveId.GameData) + "hasPurchasedEverBeenMade"))
		{
			hasPurchasedEverBeenMade = ES2.Load<bool>(DataStore.GetBaseIdentifier(SaveId.GameData) + "hasPurchasedEverBeenMade");
		}
		if (hasPurchasedEverBeenMade)
		{
			return true;
		}
		for (int i = 0; i < CharManager.instance.characters.Count; i++)
		{
			if (HasPugBeenPurchased(CharManager.instance.characters[i].character))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Purchasable means the store is initialized, the character is not yet owned and the store
	/// offers it.
	/// </summary>
	public bool CanPugBePurchased(CharType theChar)
	{
		if (!IsInitialized())
		{
			return false;
		}
		if (HasPugBeenPurchased(theChar))
		{
			return false;
		}
		return AvailableToPurchase(theChar);
	}

	public bool AvailableToPurchase(CharType theChar)
	{
		if (!m_IsInitialized)
		{
			return false;
		}
		if (m_StoreController.products.all.Length <= 0)
		{
			return false;
		}
		return m_StoreController.products.WithID(GetFixedUpIapName(theChar.ToString().ToLower())).availableToPurchase;
	}

	/// <summary>
	/// Returns the store-formatted price text, not the digits that GetPriceDigits reports to
	/// telemetry.
	/// </summary>
	public string GetPugPurchaseCost(CharType theChar)
	{
		return m_StoreController.products.WithID(GetFixedUpIapName(theChar.ToString().ToLower())).metadata.localizedPriceString;
	}
}
