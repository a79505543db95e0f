// Stand-in for the billing service (UnityEngine.Purchasing): the store is not there, so it answers
// unpaid. Initialize reports every added product as available with no receipt and no price ("-", 0);
// InitiatePurchase always ends in OnPurchaseFailed one frame later. Only a test's own call
// (UnityPurchasing.DeliverPurchaseForTest) delivers a purchase.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing.Extension
{
	public interface IStoreConfiguration { }
}

namespace UnityEngine.Purchasing
{
	public enum FakeStoreUIMode { Default }
	/// <summary>
	/// Holds only NonConsumable, whereas Unity IAP also has Consumable and Subscription.
	/// </summary>
	public enum ProductType { NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	/// <summary>
	/// Only two of Unity IAP's failure reasons exist here; the library also has others, such as
	/// UserCancelled and PaymentDeclined.
	/// </summary>
	public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public interface IGooglePlayConfiguration : Extension.IStoreConfiguration { void SetPublicKey(string key); }
	public interface IExtensionProvider { }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public class StandardPurchasingModule
	{
		/// <summary>
		/// This stub has no fake store dialog, so this field has no effect; in Unity IAP it chooses
		/// how the fake store's purchase dialog behaves.
		/// </summary>
		public FakeStoreUIMode useFakeStoreUIMode;
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	/// <summary>Store-specific ids of one product: store-specific id -> store names.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();
		public void Add(string id, params string[] stores) { foreach (string s in stores) ids.Add(new KeyValuePair<string, string>(s, id)); }
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class ConfigurationBuilder
	{
		class GooglePlayConfiguration : IGooglePlayConfiguration
		{
			public void SetPublicKey(string key) { }   // no receipt is verified here
		}

		readonly GooglePlayConfiguration googlePlay = new GooglePlayConfiguration();
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		/// <summary>
		/// The module argument is ignored here; in Unity IAP the module decides which store the
		/// builder configures.
		/// </summary>
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		public T Configure<T>() where T : Extension.IStoreConfiguration
		{
			if (googlePlay is T) return (T)(object)googlePlay;
			throw new System.NotSupportedException("billing stand-in: no store configuration " + typeof(T).Name);
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string storeId = id;
			// Only a GooglePlay entry replaces the product id, and the last such entry wins; ids
			// for other stores are dropped.
			foreach (var p in storeIDs) if (p.Key == "GooglePlay") storeId = p.Value;
			products.Add(new ProductDefinition(id, storeId));
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductDefinition(string id, string storeSpecificId) { this.id = id; this.storeSpecificId = storeSpecificId; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; }
		public string localizedTitle { get; private set; }
		public string localizedDescription { get; private set; }
		public decimal localizedPrice { get; private set; }
		public ProductMetadata(string priceString, string title, string description, decimal price)
		{ localizedPriceString = priceString; localizedTitle = title; localizedDescription = description; localizedPrice = price; }
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; private set; }
		public string receipt { get; internal set; }
		internal Product(ProductDefinition definition, bool available)
		{
			this.definition = definition;
			availableToPurchase = available;
			// The service is not reachable: no store title, description or price.
			metadata = new ProductMetadata("-", string.Empty, string.Empty, 0m);
		}
	}

	public class ProductCollection
	{
		public Product[] all { get; private set; }
		internal ProductCollection(Product[] all) { this.all = all; }
		internal Product Find(string id) { return System.Array.Find(all, p => p.definition.id == id || p.definition.storeSpecificId == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public static class UnityPurchasing
	{
		class Controller : IStoreController, IExtensionProvider
		{
			public ProductCollection products { get; internal set; }
			public void InitiatePurchase(string productId)
			{
				Product p = products.Find(productId);
				PurchaseFailureReason reason = PurchaseFailureReason.PurchasingUnavailable;
				if (p == null) { p = new Product(new ProductDefinition(productId, productId), false); reason = PurchaseFailureReason.ProductUnavailable; }
				Later(() => listener.OnPurchaseFailed(p, reason));
			}
		}

		static IStoreListener listener;
		static Controller controller;
		static int transactions;

		internal static void ResetState() { listener = null; controller = null; transactions = 0; }

		public static void Initialize(IStoreListener storeListener, ConfigurationBuilder builder)
		{
			listener = storeListener;
			var c = new Controller();
			c.products = new ProductCollection(builder.products.ConvertAll(d => new Product(d, true)).ToArray());
			controller = c;
			Later(() => storeListener.OnInitialized(c, c));
		}

		/// <summary>Test-only: the store delivers a bought product (with a receipt) to the listener at once.</summary>
		public static PurchaseProcessingResult DeliverPurchaseForTest(string productId)
		{
			if (controller == null) throw new System.InvalidOperationException("billing stand-in: Initialize was not called");
			Product p = controller.products.Find(productId);
			if (p == null) throw new System.ArgumentException("billing stand-in: unknown product " + productId);
			p.receipt = "{\"Store\":\"TestStore\",\"TransactionID\":\"test-" + (++transactions) + "\",\"ProductId\":\"" + p.definition.storeSpecificId + "\"}";
			return listener.ProcessPurchase(new PurchaseEventArgs(p));
		}

		// The service answers asynchronously: on the next frame when the listener is a live
		// MonoBehaviour, at once otherwise.
		static void Later(System.Action answer)
		{
			var mb = listener as MonoBehaviour;
			if (mb != null && mb.gameObject.activeInHierarchy) mb.StartCoroutine(NextFrame(answer));
			else answer();
		}

		static IEnumerator NextFrame(System.Action answer)
		{
			yield return null;
			answer();
		}
	}
}
