// Stand-in for the billing library (UnityEngine.Purchasing), written from its callers. It answers
// unpaid: the store (Google Play on Android) lists each product the app configures, under its id
// and with no price, while the network is reachable; a purchase fails with PaymentDeclined and a
// restore restores nothing. Only a test's own call, UnityPurchasing.StandInApproveNextPurchase,
// makes the store approve a purchase. The store answers at the next frame. Obfuscator decodes
// nothing: the receipt data stays hidden.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.Purchasing
{
	public enum ProductType { NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class GooglePlay { public const string Name = "GooglePlay"; }

	/// <summary>A product's id in each store.</summary>
	public class IDs : IEnumerable
	{
		readonly Dictionary<string, string> ids = new Dictionary<string, string>();

		public void Add(string id, params string[] stores) { foreach (string store in stores) ids[store] = id; }
		internal string In(string store) { string id; return ids.TryGetValue(store, out id) ? id : null; }
		IEnumerator IEnumerable.GetEnumerator() { return ids.GetEnumerator(); }
	}

	public interface IGooglePlayConfiguration { void SetPublicKey(string key); }

	public class StandardPurchasingModule
	{
		/// <summary>The platform's store.</summary>
		internal readonly string store = Application.platform == RuntimePlatform.IPhonePlayer ? AppleAppStore.Name : GooglePlay.Name;

		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder : IGooglePlayConfiguration
	{
		internal readonly List<Product> products = new List<Product>();
		internal readonly string store;

		ConfigurationBuilder(StandardPurchasingModule module) { store = module.store; }

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(module); }

		/// <summary>The store's settings; Google Play's is the only one.</summary>
		public T Configure<T>() { return (T)(object)this; }

		/// <summary>The stand-in store signs no purchase, so the key checks nothing.</summary>
		void IGooglePlayConfiguration.SetPublicKey(string key) { }

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			products.Add(new Product(new ProductDefinition(id, storeIDs.In(store) ?? id)));
			return this;
		}
	}

	public class ProductDefinition
	{
		public readonly string id;
		public readonly string storeSpecificId;

		internal ProductDefinition(string id, string storeSpecificId)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
		}
	}

	/// <summary>What the store lists for a product: its id as title, no description and no price.</summary>
	public class ProductMetadata
	{
		public readonly string localizedTitle;
		public readonly string localizedDescription = "";
		public readonly string isoCurrencyCode = "";
		public readonly decimal localizedPrice;
		public readonly string localizedPriceString = "";

		internal ProductMetadata(string title) { localizedTitle = title; }
	}

	public class Product
	{
		public readonly ProductDefinition definition;
		public readonly ProductMetadata metadata;
		public bool availableToPurchase { get { return true; } }
		/// <summary>The receipt of an approved purchase; null before.</summary>
		public string receipt { get; internal set; }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata(definition.storeSpecificId);
		}
	}

	public class ProductCollection
	{
		public Product[] all { get; private set; }

		internal ProductCollection(Product[] all) { this.all = all; }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider { T GetExtension<T>(); }

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
		void RegisterPurchaseDeferredListener(Action<Product> callback);
	}

	public static class UnityPurchasing
	{
		static readonly HashSet<string> approved = new HashSet<string>();

		/// <summary>Connects to the store, which answers at the next frame: OnInitialized, or OnInitializeFailed when offline or with no products.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store(listener, builder.store, builder.products.ToArray());
			Player.Post(() =>
			{
				if (Application.internetReachability == NetworkReachability.NotReachable)
					listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
				else if (store.products.all.Length == 0)
					listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				else
					listener.OnInitialized(store, store);
			});
		}

		/// <summary>
		/// Test control, for tests only (nothing in the app, the host or the settings calls it): the
		/// store approves the next purchase of the product with this id, as if paid.
		/// </summary>
		public static void StandInApproveNextPurchase(string productId) { lock (approved) approved.Add(productId); }

		internal static bool TakeApproval(string productId) { lock (approved) return approved.Remove(productId); }
	}

	/// <summary>The store the app is connected to: its controller and its (Apple) extension.</summary>
	class Store : IStoreController, IExtensionProvider, IAppleExtensions
	{
		readonly IStoreListener listener;
		readonly string name;

		public ProductCollection products { get; private set; }

		internal Store(IStoreListener listener, string name, Product[] products)
		{
			this.listener = listener;
			this.name = name;
			this.products = new ProductCollection(products);
		}

		/// <summary>The store's purchase sheet: declined (unpaid) unless a test approved it; an approved one gets a receipt and goes to ProcessPurchase.</summary>
		public void InitiatePurchase(Product product)
		{
			Device.Show("store: buy " + product.definition.storeSpecificId);
			Player.Post(() =>
			{
				if (!products.all.Contains(product))
					listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				else if (!UnityPurchasing.TakeApproval(product.definition.id))
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				else
				{
					product.receipt = "{\"Store\":\"" + name + "\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") + "\"}";
					listener.ProcessPurchase(new PurchaseEventArgs(product));
				}
			});
		}

		public T GetExtension<T>() { return (T)(object)this; }

		/// <summary>Restores nothing: the callback reports success at the next frame, with no purchase processed.</summary>
		public void RestoreTransactions(Action<bool> callback) { Player.Post(() => callback(true)); }

		/// <summary>No purchase is ever deferred here, so the listener is never called.</summary>
		public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
	}
}

namespace UnityEngine.Purchasing.Security
{
	/// <summary>The receipt data's unscrambler: decodes nothing, so the receipt data stays hidden.</summary>
	public static class Obfuscator
	{
		public static byte[] DeObfuscate(byte[] data, int[] order, int key)
		{
			throw new NotSupportedException("The billing stand-in decodes no receipt data.");
		}
	}
}
