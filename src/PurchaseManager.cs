/*
 * Sets up Unity IAP with a single non-consumable remove-ads product. Buying it turns off ads in
 * PlayerInfo, saves, and updates the UI. Initialization is asynchronous: InitializePurchasing
 * hands this listener to UnityPurchasing, and OnInitialized stores the controller and extensions
 * that RemoveAds and GetPrice need. The controller fields are static, so they outlive this
 * component.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseManager : MonoBehaviour, IStoreListener {
	public static PurchaseManager purchaseManager;

	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;

	string removeAdsID = "remove_ads";

	void Awake() {
		purchaseManager = this;
	}

	void Start() {
		if( m_StoreController == null ) {
			InitializePurchasing();
		}
	}

	public void InitializePurchasing() {
		// Repeat calls after a successful initialization do nothing.
		if(IsInitialized())
			return;

		var module = StandardPurchasingModule.Instance();
		var builder = ConfigurationBuilder.Instance(module);

		builder.AddProduct(removeAdsID, ProductType.NonConsumable);

		UnityPurchasing.Initialize(this, builder);
	}

	bool IsInitialized() {
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public void RemoveAds() {
		if(IsInitialized()) {
			Product product = m_StoreController.products.WithID(removeAdsID);

			// A product the store did not return, or one marked unavailable, is only logged.
			if(product != null && product.availableToPurchase) {
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				m_StoreController.InitiatePurchase(product);
			} else {
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		} else {
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}


	public void OnInitialized( IStoreController controller, IExtensionProvider extensions ) {
		Debug.Log ("OnInitialized: PASS");

		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
	}

	public void OnInitializeFailed( InitializationFailureReason error ) {
		Debug.Log ("OnInitializeFailed InitializationFailureReason:" + error);
	}

	public PurchaseProcessingResult ProcessPurchase( PurchaseEventArgs args ) {

		bool validPurchase = false;

		// Ordinal comparison, so the id must match the configured one exactly.
		if(string.Equals(args.purchasedProduct.definition.id, removeAdsID, System.StringComparison.Ordinal)) {
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

			PlayerInfo.info.ads = false;
			PlayerInfo.info.Save();
			UIManager.ui.IndicateAdsRemoved();

			validPurchase = true;

		}

		if(!validPurchase) {
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}

		// Complete is returned for every product, recognized or not, which marks the transaction
		// as finished with the store.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed( Product product, PurchaseFailureReason failureReason ) {
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}

	public string GetPrice(string productId) {
		// Reads the store's localized price text, which exists only after OnInitialized has stored
		// the controller.
		Product p = m_StoreController.products.WithID(productId);

		return p.metadata.localizedPriceString;
	}

}
