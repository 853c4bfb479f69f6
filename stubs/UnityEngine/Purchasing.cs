// Stand-in for Unity IAP (UnityEngine.Purchasing and .Security), a billing service that is not
// rebuilt: the store initializes the listener, gives no prices, declines every purchase and
// restores nothing. Only a test's own call to TestStoreSells makes a store sell; the receipts it then
// issues are the only ones its validator accepts. The tangle classes hold no key.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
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

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreExtension
	{
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; } = string.Empty;
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string id)
		{
			this.id = id;
		}

		public string id { get; private set; }
	}

	public class Product
	{
		internal Product(string id)
		{
			definition = new ProductDefinition(id);
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }

		public bool hasReceipt
		{
			get { return !string.IsNullOrEmpty(receipt); }
		}
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product>();

		public Product WithID(string id)
		{
			return all.FirstOrDefault(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}

		public Product purchasedProduct { get; private set; }
	}

	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<string> productIds = new List<string>();

		public static ConfigurationBuilder Instance(IPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			// The product type is dropped, whereas Unity keeps it in the product's definition.
			productIds.Add(id);
			return this;
		}
	}

	public static class UnityPurchasing
	{
		static string testPrice;
		internal static readonly HashSet<string> issuedReceipts = new HashSet<string>();

		/// <summary>
		/// For a test's own call only: a store set up after this sells at that price (null: unpaid).
		/// </summary>
		public static void TestStoreSells(string price)
		{
			testPrice = price;
		}

		internal static void ResetState()
		{
			testPrice = null;
			issuedReceipts.Clear();
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store(listener, testPrice != null);
			foreach (string id in builder.productIds)
			{
				Product product = new Product(id);
				product.metadata.localizedPriceString = testPrice ?? string.Empty;
				store.products.all.Add(product);
			}
			GameObject go = new GameObject("Unity Purchasing");
			Object.DontDestroyOnLoad(go);
			go.AddComponent<Initializer>().store = store;
		}

		/// <summary>The store answers on the next frame, as the real one answers later.</summary>
		sealed class Initializer : MonoBehaviour
		{
			internal Store store;

			void Update()
			{
				store.listener.OnInitialized(store, store);
				Destroy(gameObject);
			}
		}

		sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			internal readonly IStoreListener listener;
			readonly bool sells;

			public Store(IStoreListener listener, bool sells)
			{
				this.listener = listener;
				this.sells = sells;
			}

			public ProductCollection products { get; } = new ProductCollection();

			public void InitiatePurchase(string productId)
			{
				Product product = products.WithID(productId);
				if (product == null || !sells)
				{
					listener.OnPurchaseFailed(product ?? new Product(productId), PurchaseFailureReason.PaymentDeclined);
					return;
				}
				product.transactionID = Guid.NewGuid().ToString("N");
				// The receipt is plain "productId:transactionID" text, where Unity's receipt is a
				// JSON object with Store, TransactionID and Payload fields.
				product.receipt = productId + ":" + product.transactionID;
				issuedReceipts.Add(product.receipt);
				// The returned result is ignored, so Pending holds nothing back, whereas in Unity
				// a pending purchase waits for ConfirmPendingPurchase.
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				return (T)(object)this;
			}

			public void RestoreTransactions(Action<bool> callback)
			{
				// The callback runs at once with true and restores nothing, while Unity's Apple
				// store first replays restored purchases through ProcessPurchase.
				callback(true);
			}
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message)
		{
		}
	}

	public interface IPurchaseReceipt
	{
		string productID { get; }
	}

	public static class GooglePlayTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	public static class AppleTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	/// <summary>Accepts only the receipts that the stand-in store issued in this run.</summary>
	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
		}

		public IPurchaseReceipt[] Validate(string receipt)
		{
			if (receipt == null || !UnityPurchasing.issuedReceipts.Contains(receipt))
			{
				throw new IAPSecurityException("Receipt not issued by the store");
			}
			return new IPurchaseReceipt[] { new Receipt(receipt.Substring(0, receipt.IndexOf(':'))) };
		}

		sealed class Receipt : IPurchaseReceipt
		{
			public Receipt(string productID)
			{
				this.productID = productID;
			}

			public string productID { get; private set; }
		}
	}
}
