// Stands in for Unity IAP (UnityEngine.Purchasing): a local store that initializes with the products the game
// configures and answers every purchase unpaid (OnPurchaseFailed, PaymentDeclined). Only a test may set
// UnityPurchasing.TestPaysPurchases; then a purchase is paid and ProcessPurchase gets a receipt this store issued.
// The store lists each product at its price in USD, from its own small price list of the game's gold packages.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		/// <summary>
		/// Unity IAP also has NonConsumable and Subscription product types; this stub offers
		/// Consumable only.
		/// </summary>
		Consumable
	}

	// Initialization does not fail here, so no reason is ever given.
	public enum InitializationFailureReason
	{
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IExtensionProvider
	{
	}

	public class ProductDefinition
	{
		public string id { get; private set; }

		internal ProductDefinition(string id)
		{
			this.id = id;
		}
	}

	public class ProductMetadata
	{
		public decimal localizedPrice { get; private set; }
		public string localizedPriceString { get; private set; }

		internal ProductMetadata(decimal price, string priceString)
		{
			localizedPrice = price;
			localizedPriceString = priceString;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		/// <summary>
		/// Always true here; Unity IAP sets it from what the store reports for the product.
		/// </summary>
		public bool availableToPurchase { get; private set; }
		public string receipt { get; internal set; }

		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
			availableToPurchase = true;
		}
	}

	public class ProductCollection
	{
		public Product[] all { get; private set; }

		internal ProductCollection(Product[] all)
		{
			this.all = all;
		}

		public Product WithID(string id)
		{
			return all.FirstOrDefault(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		StandardPurchasingModule()
		{
		}

		public static StandardPurchasingModule Instance()
		{
			return instance;
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<string> productIds = new List<string>();

		ConfigurationBuilder()
		{
		}

		/// <summary>
		/// Both module arguments are ignored here; in Unity IAP the builder is tied to the
		/// purchasing module it is given.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			if (!productIds.Contains(id))
				productIds.Add(id);
			return this;
		}
	}

	public abstract class UnityPurchasing
	{
		/// <summary>Set only by a test: purchases are then paid instead of declined.</summary>
		public static bool TestPaysPurchases;

		// the store's price of each product, in USD
		static readonly Dictionary<string, decimal> Prices = new Dictionary<string, decimal>
		{
			["goldpackage_1"] = 0.99m, ["goldpackage_2"] = 4.99m, ["goldpackage_3"] = 9.99m, ["goldpackage_4"] = 19.99m, ["goldpackage_5"] = 39.99m,
		};

		/// <summary>
		/// Calls OnInitialized before returning, whereas Unity IAP initializes asynchronously; an
		/// id missing from Prices throws KeyNotFoundException here.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Product[] products = builder.productIds.Select(id => new Product(new ProductDefinition(id),
				new ProductMetadata(Prices[id], "$" + Prices[id].ToString(CultureInfo.InvariantCulture)))).ToArray();
			Debug.Log("UnityPurchasing.Initialize: " + string.Join(", ", builder.productIds));
			StoreController controller = new StoreController(listener, new ProductCollection(products));
			listener.OnInitialized(controller, controller);
		}
	}

	internal class StoreController : IStoreController, IExtensionProvider
	{
		readonly IStoreListener listener;

		public ProductCollection products { get; private set; }

		internal StoreController(IStoreListener listener, ProductCollection products)
		{
			this.listener = listener;
			this.products = products;
		}

		public void InitiatePurchase(Product product)
		{
			if (!UnityPurchasing.TestPaysPurchases)
			{
				Debug.Log("Store: purchase of " + product.definition.id + " declined (unpaid)");
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			product.receipt = CrossPlatformValidator.Issue(product.definition.id);
			Debug.Log("Store: purchase of " + product.definition.id + " paid (test), receipt " + product.receipt);
			PurchaseProcessingResult result = listener.ProcessPurchase(new PurchaseEventArgs(product));
			Debug.Log("Store: purchase of " + product.definition.id + " processed: " + result);
		}

		/// <summary>
		/// Only logs; in Unity IAP this tells the store to finish the pending transaction.
		/// </summary>
		public void ConfirmPendingPurchase(Product product)
		{
			Debug.Log("Store: purchase of " + product.definition.id + " confirmed, receipt " + product.receipt);
		}
	}
}

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule
	{
	}
}
