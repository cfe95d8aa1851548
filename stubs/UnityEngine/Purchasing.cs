// Stand-in for Unity IAP (UnityEngine.Purchasing), the store. Initialize answers OnInitialized with a
// controller holding each added product (a price string in its metadata). The store answers unpaid:
// InitiatePurchase never pays, it calls OnPurchaseFailed(product, PaymentDeclined). Product,
// ProductDefinition and PurchaseEventArgs have public constructors so a test can build a purchase.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
	public enum InitializationFailureReason { }

	public static class GooglePlay { public const string Name = "GooglePlay"; }

	/// <summary>A product's ids in each store.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> ids = new Dictionary<string, string>();
		public void Add(string id, params string[] stores) { foreach (string s in stores) ids[s] = id; }
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string storeId = storeIDs?.Where(p => p.Key == GooglePlay.Name).Select(p => p.Value).FirstOrDefault() ?? id;
			products.Add(new ProductDefinition(id, storeId, type));
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
		public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
		public ProductDefinition(string id, ProductType type) : this(id, id, type) { }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; }
		public string localizedTitle { get; private set; }
		public ProductMetadata(string priceString, string title) { localizedPriceString = priceString; localizedTitle = title; }
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; private set; }

		public Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase = true)
		{
			this.definition = definition; this.metadata = metadata; this.availableToPurchase = availableToPurchase;
		}
	}

	public class ProductCollection
	{
		public Product[] all { get; private set; }
		public ProductCollection(Product[] all) { this.all = all; }
		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }
		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store(listener, builder.products.Select(d => new Product(d, new ProductMetadata(Price(d.id), d.id))).ToArray());
			listener.OnInitialized(store, store);
		}

		/// <summary>A made-up price: the digits in the id as cents, or $0.99.</summary>
		static string Price(string id)
		{
			string digits = new string(id.Where(char.IsDigit).ToArray());
			return digits.Length == 0 ? "$0.99" : "$" + (decimal.Parse(digits) / 100m).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>The store: no purchase is ever paid.</summary>
		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener listener;
			public ProductCollection products { get; private set; }

			public Store(IStoreListener listener, Product[] all) { this.listener = listener; products = new ProductCollection(all); }

			public void InitiatePurchase(Product product)
			{
				Debug.Log("[Store] " + (product == null ? "unknown product" : product.definition.id) + ": payment declined");
				listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
			}

			public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }

			/// <summary>Nothing was ever bought, so nothing is restored.</summary>
			public void RestoreTransactions(Action<bool> callback) { callback?.Invoke(true); }
		}
	}
}
