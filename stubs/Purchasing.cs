// Stand-in for Unity's in-app purchasing (UnityEngine.Purchasing): the products asked for, every purchase answered unpaid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing {
	public enum ProductType { NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PaymentDeclined }
	public enum InitializationFailureReason { }

	public interface IExtensionProvider { }
	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public class ProductDefinition { public string id, storeSpecificId; }

	public class ProductMetadata {
		internal string id;
		public string localizedPriceString => UnityPurchasing.prices.GetValueOrDefault(id, "");
	}

	public class Product {
		public ProductDefinition definition = new ProductDefinition();
		public ProductMetadata metadata = new ProductMetadata();
		public bool availableToPurchase = true;
		public Product(string id) => definition.id = definition.storeSpecificId = metadata.id = id;
	}

	public class ProductCollection {
		internal List<Product> all;
		public Product WithID(string id) => all.Find(p => p.definition.id == id);
	}

	public class PurchaseEventArgs { public Product purchasedProduct; }

	public class StandardPurchasingModule {
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder {
		internal List<string> ids = new List<string>();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

		public void AddProduct(string id, ProductType type) => ids.Add(id);
	}

	public static class UnityPurchasing {
		public static Dictionary<string, string> prices = new Dictionary<string, string>();

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			Store store = new Store { listener = listener, products = new ProductCollection { all = builder.ids.ConvertAll(id => new Product(id)) } };
			// The listener is told at once, inside Initialize, whereas Unity IAP answers later,
			// once the store replies.
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider {
			internal IStoreListener listener;
			public ProductCollection products { get; internal set; }
			/// <summary>
			/// Every purchase fails as declined here, whereas Unity IAP asks the store and may
			/// complete it through ProcessPurchase.
			/// </summary>
			public void InitiatePurchase(Product product) => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
		}
	}
}
