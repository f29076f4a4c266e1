using UnityEngine;
using System;

using UnityEngine.Purchasing;

using Melderel;
using I2.Loc;

/// <summary>
/// Lazily created Unity IAP listener. It survives scene loads, and its static store references mean
/// purchasing is set up once per process.
/// </summary>
public class IAP : MonoBehaviour, IStoreListener {
	public static string goPremiumID = "com.brarelia.mimpidreams.gopremium";

	// We might have different products watchout out for different display prices and different product IDs
	public static string goPremiumIDApple = "com.brarelia.mimpidreams.gopremium";
	public static string goPremiumGooglePlay = "com.brarelia.mimpidreams.gopremium";

	protected static IAP _instance;
	/// <summary>
	/// The getter only creates the object. Initialisation starts in Start, so a purchase before the
	/// store reports OnInitialized fails through onPurchaseComplete.
	/// </summary>
	public static IAP Instance {
		get {
			if(_instance == null) {
				GameObject go = new GameObject("IAP");
				_instance = go.AddComponent<IAP>();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Static so they outlive any one IAP instance. Both must be non-null for IsInitialized.
	/// </summary>
	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

	public Action<bool> onPurchaseComplete;
	public Action<IStoreController> onInitialized;

	void Awake() {
		DontDestroyOnLoad(this.gameObject);
	}

	// Use this for initialization
	void Start() {
		if(m_StoreController == null) {
			InitializePurchasing();
		}
	}

	public void InitializePurchasing() {
		if(IsInitialized())
			return;

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		// One product with the same ID on the Apple and Google Play stores.
		builder.AddProduct(goPremiumID, ProductType.NonConsumable, new IDs() {
			{goPremiumIDApple, AppleAppStore.Name },
			{goPremiumGooglePlay, GooglePlay.Name }
		});

		UnityPurchasing.Initialize(this, builder);
	}

	private bool IsInitialized() {
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}


	// Buy non consumable
	public void BuyNonConsumable() {
		BuyProductID(goPremiumID);
	}


	/// <summary>
	/// Every path that does not start a store purchase invokes onPurchaseComplete itself, so the
	/// caller is never left waiting. A started purchase reports through ProcessPurchase or
	/// OnPurchaseFailed.
	/// </summary>
	void BuyProductID(string productId) {
		try {
			// If Purchasing has been initialized ...
			if(IsInitialized()) {
				// ... look up the Product reference with the general product identifier and the Purchasing 
				// system's products collection.
				var product = m_StoreController.products.WithID(productId);

				// If the look up found a product for this device's store and that product is ready to be sold ... 
				if(product != null) {
					// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
					// asynchronously.

					// Don't allow purchase of product twice
					if(!product.hasReceipt) {
						// A receipt means the product is already owned, so success is reported
						// without calling the store.
						if(product.availableToPurchase) {
							Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
							m_StoreController.InitiatePurchase(product);
						} else {
							// The product is known but not for sale, so failure is reported.
							if(onPurchaseComplete != null) {
								onPurchaseComplete.Invoke(false);
							}
						}
					} else {
						Debug.Log("Product already purchased.");
						if(onPurchaseComplete != null) {
							onPurchaseComplete.Invoke(true);
						}
					}
				} else {
					if(onPurchaseComplete != null) {
						onPurchaseComplete.Invoke(false);
					}
					Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			} else {
				// Otherwise report that Purchasing is not initialized yet
				if(onPurchaseComplete != null) {
					onPurchaseComplete.Invoke(false);
				}
				Debug.Log("BuyProductID FAIL. Not initialized.");
			}
		}
		catch(Exception e) {
			// ... report the unavailability of Purchasing subsystem
			if(onPurchaseComplete != null) {
				onPurchaseComplete.Invoke(false);
			}
			Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
		}
	}


	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
	public void RestorePurchases() {
		// If Purchasing has not yet been set up ...
		if(!IsInitialized()) {
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// If we are running on an Apple device ... 
		if(Application.platform == RuntimePlatform.IPhonePlayer ||
											Application.platform == RuntimePlatform.OSXPlayer) {
			// ... begin restoring purchases
			Debug.Log("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		} else {
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}


	//  
	// --- IStoreListener
	//

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		Debug.Log("OnInitialized: PASS");

		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;

		// We don't want to use PURCHASE RESTORE api call in GooglePlay
		Product p = m_StoreController.products.WithID(goPremiumID);
		// An existing receipt grants premium at start-up without a restore call. Only the
		// in-memory flag is set; SaveManager.Save is not called here.
		if(p != null && p.hasReceipt) {
			SaveManager.globalSettings.premium = true;
		}

		if(onInitialized != null) {
			onInitialized.Invoke(controller);
		}
	}


	/// <summary>
	/// Only logged. IsInitialized stays false, so every later purchase reports failure.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error) {
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}




	/// <summary>
	/// Success goes to the caller for any product ID; the ID check below only logs. Returning
	/// Complete tells the store not to deliver this purchase again at next launch, so the callback
	/// must persist premium.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
		if(onPurchaseComplete != null) {
			onPurchaseComplete.Invoke(true);
		}

		// Non consumable
		if(String.Equals(args.purchasedProduct.definition.id, goPremiumID, StringComparison.Ordinal)) {
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
		} else {
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}

		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// Reports failure to the caller. The log uses the store-specific ID, not the general one.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
		if(onPurchaseComplete != null) {
			onPurchaseComplete.Invoke(false);
		}
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
