/*
 * Runs in-app purchases of five consumable gold packages through Unity IAP. StartInit registers
 * the ids, and OnInitialized stores the controller and replaces the built-in prices with the
 * store's localized ones. BuyProduct remembers a callback and an origin, then starts the purchase.
 * ProcessPurchase validates the receipt: an invalid one shows an error and completes the
 * transaction, while a valid one leaves it pending. PurchaseSuccssesCallback then syncs the gold
 * and confirms the transaction only after the sync succeeds. The Instance property finds or
 * creates a single persistent object.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;

public class WStoreController : MonoBehaviour, IStoreListener
{
	// IAP Start
	private IStoreController controller;
	/// <summary>
	/// The controller and extensions stay null until OnInitialized, and IsStoreInitialized needs
	/// both of them.
	/// </summary>
	private IExtensionProvider extensions;
	/// <summary>
	/// These hold the state of one purchase in flight: a second BuyProduct before the first
	/// finishes overwrites them.
	/// </summary>
	private Action tempCallbackAction;
	private string tempOpenedFrom = string.Empty;

	/// <summary>
	/// Gift rewards per product id. PurchaseSuccssesCallback indexes this directly with the
	/// purchased id, so every id registered in StartInit needs an entry or that lookup throws
	/// KeyNotFoundException.
	/// </summary>
	Dictionary<string, Dictionary<string, int>> ProductGifts = new Dictionary<string, Dictionary<string, int>>(){
		{ "goldpackage_1", new Dictionary<string, int>{{"gold", 10}}},
		{ "goldpackage_2", new Dictionary<string, int>{{"gold", 55}}},
		{ "goldpackage_3", new Dictionary<string, int>{{"gold", 120}}},
		{ "goldpackage_4", new Dictionary<string, int>{{"gold", 260}}},
		{ "goldpackage_5", new Dictionary<string, int>{{"gold", 550}}},
	};
	/// <summary>
	/// These are fallback values until RefreshProductsValues overwrites each entry with the store's
	/// localized price.
	/// </summary>
	Dictionary<string, float> ProductPrices = new Dictionary<string, float>(){
		{ "goldpackage_1", 1.1f },
		{ "goldpackage_2", 5.49f },
		{ "goldpackage_3", 10.99f },
		{ "goldpackage_4", 22.99f },
		{ "goldpackage_5", 44.99f },
	};
	Dictionary<string, string> ProductPricesStrings = new Dictionary<string, string>(){
		{ "goldpackage_1", "1.1€" },
		{ "goldpackage_2", "5.49€" },
		{ "goldpackage_3", "10.99€" },
		{ "goldpackage_4", "22.99€" },
		{ "goldpackage_5", "44.99€" },
	};
	public List<string> ProductGoldPackages = new List<string>(){
		"goldpackage_1",
		"goldpackage_2",
		"goldpackage_3",
		"goldpackage_4",
		"goldpackage_5",
	};
	protected WStoreController()
	{
	}
	public string GetPackageValueByID(string packageID)
	{
		// On a missing id, TryGetValue sets currency to null, so callers get null rather than an
		// empty string.
		string currency = string.Empty;
		ProductPricesStrings.TryGetValue(packageID, out currency);
		return currency;
	}
	/// <summary>
	/// For example, goldpackage_3 yields 120, while an unknown id or a package without a gold entry
	/// yields 0.
	/// </summary>
	public int GetGoldAmountByPackageID(string packageID)
	{
		int value = 0;
		Dictionary<string, int> giftRewards = new Dictionary<string, int>();
		// On a miss, TryGetValue replaces the new dictionary with null, which is why the null
		// check follows.
		ProductGifts.TryGetValue(packageID, out giftRewards);
		if (giftRewards != null && giftRewards.Count != 0)
		{
			giftRewards.TryGetValue("gold", out value);
		}
		return value;
	}
	public void StartInit()
	{
		// This only turns true inside OnInitialized, so it reflects a finished initialization.
		if (!IsStoreInitialized())
		{
			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			builder.AddProduct("goldpackage_1", ProductType.Consumable);
			builder.AddProduct("goldpackage_2", ProductType.Consumable);
			builder.AddProduct("goldpackage_3", ProductType.Consumable);
			builder.AddProduct("goldpackage_4", ProductType.Consumable);
			builder.AddProduct("goldpackage_5", ProductType.Consumable);
			// Initialization is asynchronous, and the outcome arrives in OnInitialized or
			// OnInitializeFailed.
			UnityPurchasing.Initialize(this, builder);
		}
	}
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		this.controller = controller;
		this.extensions = extensions;
		// This must come after the controller is stored, because RefreshProductsValues reads
		// controller.products.
		RefreshProductsValues();
		WDebug.Log("UnityIAP Initialized");
	}
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		WDebug.Log("UnityIAP InitializeFAIL: " + error.ToString());
	} 
	public bool IsStoreInitialized()
	{
		return controller != null && extensions != null;
	}
	private void RefreshProductsValues()
	{
		foreach (Product product in controller.products.all)
		{
			// The localizedPrice decimal goes through double to float, for example 10.99m becomes
			// roughly 10.99f. Store ids missing from the dictionary are added as new keys.
			ProductPrices[product.definition.id] = (float)Convert.ToDouble(product.metadata.localizedPrice);
			ProductPricesStrings[product.definition.id] = product.metadata.localizedPriceString;
		}
	}
	// IAP Buy Methods
	public void BuyProduct(string itemID, string openedFrom, Action callbackAction = null)
	{
		tempCallbackAction = callbackAction;
		// These are stored before the store check, so they change even when BuyProductID then logs
		// a failure and buys nothing.
		tempOpenedFrom = openedFrom;
		BuyProductID(itemID);
	}
	private void BuyProductID(string productId)
	{
		if (IsStoreInitialized())
		{
			Product product = controller.products.WithID(productId);
			if (product != null && product.availableToPurchase)
			{
				WDebug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				// The outcome comes back later through ProcessPurchase or OnPurchaseFailed.
				controller.InitiatePurchase(product);
			}
			else
			{
				WDebug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
			WDebug.Log("BuyProductID FAIL. Not initialized.");
		}
	}
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		bool validPurchase = true;
		var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
		WDebug.Log("ProcessPurchase called");
		try
		{
			// Validate throws for a receipt that fails its checks. The catch below turns any
			// exception into an invalid purchase, and the logging loop only runs for receipts that
			// pass.
			IPurchaseReceipt[] results = validator.Validate(args.purchasedProduct.receipt);
			WDebug.Log("Receipt is valid. Contents:");
			foreach (IPurchaseReceipt productReceipt in results)
			{
				WDebug.Log("Receipt: ");
				WDebug.Log(productReceipt.productID);
				WDebug.Log(productReceipt.purchaseDate);
				WDebug.Log(productReceipt.transactionID);

				GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
				if (null != google)
				{
					WDebug.Log(google.transactionID);
					WDebug.Log(google.purchaseState);
					WDebug.Log(google.purchaseToken);
				}

				AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
				if (null != apple)
				{
					WDebug.Log(apple.originalTransactionIdentifier);
					WDebug.Log(apple.subscriptionExpirationDate);
					WDebug.Log(apple.cancellationDate);
					WDebug.Log(apple.quantity);
				}
			}
		}
		catch (Exception)
		{
			WDebug.Log("Invalid receipt, not unlocking content");
			validPurchase = false;
		}
		if (validPurchase)
		{
			WDebug.Log("IAP data valid - " + args.purchasedProduct.receipt);
			PurchaseSuccssesCallback(args, true);
		}
		else
		{
			WDebug.Log("IAP data invalid - " + args.purchasedProduct.receipt);
			WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLoading);
			WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, WLocalization.Get("purchase_fail_title"), WLocalization.Get("purchase_fail_error4"));
			// Complete closes the transaction with the store without granting gold, so it is not
			// delivered again.
			return PurchaseProcessingResult.Complete;
		}
		// Pending keeps the transaction open until ConfirmPendingPurchase runs in the successful
		// branch of the gold sync.
		return PurchaseProcessingResult.Pending;
	}
	public void PurchaseSuccssesCallback(PurchaseEventArgs args, bool isValid)
	{
		// The caller's callback runs before the gold sync starts, whatever its later outcome.
		if (tempCallbackAction != null)
		{
			tempCallbackAction();
		}
		// The delegate gets two flags: connect for reaching the database and sync for the gold
		// update. Only when both are true is the purchase recorded, confirmed with the store and
		// saved on the device.
		WPlayer.AddPlayerGold(GetGoldAmountByPackageID(args.purchasedProduct.definition.id), args.purchasedProduct.definition.id, delegate (bool connect, bool sync)
		{
			WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLoading);

			if (!connect)
			{
				WDebug.Log("goldsync Db connection failed");
				WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, WLocalization.Get("purchase_fail_title"), WLocalization.Get("purchase_fail_error2"));
				
			}
			else if (!sync)
			{
				WDebug.Log("goldsync Sync failed (probao da potrosi zlato koje nema)");
				WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, WLocalization.Get("purchase_fail_title"), WLocalization.Get("not_enough_gold"));
			}
			else
			{
				WDebug.Log("goldsync success");
				if (isValid)
				{
					WPlayer.RecordGoldPurchased(GetGoldAmountByPackageID(args.purchasedProduct.definition.id), args.purchasedProduct.definition.id, tempOpenedFrom);
				}
				WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupBuyGold);
				WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, WLocalization.Get("purchase_complete"), WLocalization.Get("purchase_complete_text") + " " + WLocalization.Get(args.purchasedProduct.definition.id), WPopupInfo.InfoType.PURCHASE);
				// Because confirmation happens only here, a failed connect or sync leaves the
				// transaction pending with the store.
				controller.ConfirmPendingPurchase(args.purchasedProduct);
				WPlayer.SaveOnDeviceAfterGoldChange();
			}
		});
		//gives gifts that go with product
		Dictionary<string, int> gifts = ProductGifts[args.purchasedProduct.definition.id];
		foreach (KeyValuePair<string, int> gift in gifts)
		{
			GiftAdder.AddGift(gift);
		}
	}
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// Each reason shows its own localized error key, while Unknown and any unlisted reason
		// share purchase_fail_error8. ExistingPurchasePending reuses purchase_fail_error2, the key
		// shown above for a failed database connection.
		switch (failureReason)
		{
			case PurchaseFailureReason.PurchasingUnavailable:
				WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, WLocalization.Get("purchase_fail_title"), WLocalization.Get("purchase_fail_error1"));
				break;
			case PurchaseFailureReason.ExistingPurchasePending:
				WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, WLocalization.Get("purchase_fail_title"), WLocalization.Get("purchase_fail_error2"));
				break;
			case PurchaseFailureReason.ProductUnavailable:
				WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, WLocalization.Get("purchase_fail_title"), WLocalization.Get("purchase_fail_error3"));
				break;
			case PurchaseFailureReason.SignatureInvalid:
				WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, WLocalization.Get("purchase_fail_title"), WLocalization.Get("purchase_fail_error4"));
				break;
			case PurchaseFailureReason.UserCancelled:
				WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, WLocalization.Get("purchase_fail_title"), WLocalization.Get("purchase_fail_error5"));
				break;
			case PurchaseFailureReason.PaymentDeclined:
				WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, WLocalization.Get("purchase_fail_title"), WLocalization.Get("purchase_fail_error6"));
				break;
			case PurchaseFailureReason.DuplicateTransaction:
				WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, WLocalization.Get("purchase_fail_title"), WLocalization.Get("purchase_fail_error7"));
				break;
			case PurchaseFailureReason.Unknown:
				WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, WLocalization.Get("purchase_fail_title"), WLocalization.Get("purchase_fail_error8"));
				break;
			default:
				WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, WLocalization.Get("purchase_fail_title"), WLocalization.Get("purchase_fail_error8"));
				break;
		}
	}
	// IAP End

	// SINGLETON START
	private static WStoreController _instance;
	private static object _lock = new object();
	public static WStoreController Instance
	{
		get
		{
			// Once OnDestroy has set this flag, the getter returns null instead of creating a new
			// object.
			if (applicationIsQuitting)
			{
				WDebug.LogWarning("[Singleton] Instance '" + typeof(WStoreController) +
					"' already destroyed on application quit." +
					" Won't create again - returning null.");
				return null;
			}
			// The lock serializes the find-or-create step, so callers on different threads see one
			// _instance.
			lock (_lock)
			{
				if (_instance == null)
				{
					_instance = (WStoreController)FindObjectOfType(typeof(WStoreController));
					// When several instances exist, the first one found is returned, without
					// logging it as reused or making it persistent.
					if (FindObjectsOfType(typeof(WStoreController)).Length > 1)
					{
						WDebug.LogError("[Singleton] Something went really wrong " +
							" - there should never be more than 1 singleton!" +
							" Reopening the scene might fix it.");
						return _instance;
					}
					// If the scene has no instance, a new named GameObject gets the component,
					// runs Initialize and is kept across scene loads.
					if (_instance == null)
					{
						GameObject singleton = new GameObject();
						_instance = singleton.AddComponent<WStoreController>();
						singleton.name = "(singleton) " + typeof(WStoreController);
						_instance.Initialize();
						DontDestroyOnLoad(singleton);
						WDebug.Log("[Singleton] An instance of " + typeof(WStoreController) +
							" has been created with DontDestroyOnLoad.");
					}
					else
					{
						WDebug.Log("[Singleton] Using instance already created: " +
							_instance.gameObject.name);
					}
				}
				return _instance;
			}
		}
	}
	protected virtual void Initialize()
	{
	}
	public void OnDestroy()
	{
		// Any instance being destroyed sets this, and from then on Instance stops creating
		// replacements.
		applicationIsQuitting = true;
	}
	private static bool applicationIsQuitting = false;
	// SINGLETON END
}
