// Stand-in for UnityEngine.Purchasing (Unity IAP plug-in): a billing stand-in with no store behind it.
// Initialize hands the listener a controller holding the products the builder registered. A purchase is
// unpaid (OnPurchaseFailed with PaymentDeclined) unless a test has set UnityPurchasing.approveNextPurchase;
// then that one purchase goes to ProcessPurchase with a Google Play receipt:
// {"Store":"GooglePlay","TransactionID":"...","Payload":"{\"json\":\"{...productId, purchaseToken...}\",\"signature\":\"\"}"}
using System;
using System.Collections.Generic;
using LitJson;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

	public enum InitializationFailureReason
	{
	}

	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		private StandardPurchasingModule()
		{
		}

		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> m_listProduct = new List<ProductDefinition>();

		private ConfigurationBuilder()
		{
		}

		/// <summary>
		/// Both modules are ignored here, whereas in Unity IAP they decide which store the builder
		/// is set up for.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		/// <summary>
		/// The product type is dropped, so no ProductDefinition in this stub keeps one, unlike
		/// Unity IAP, where the definition records it.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			m_listProduct.Add(new ProductDefinition(id));
			return this;
		}
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string id)
		{
			this.id = id;
		}

		public string id { get; private set; }

		public string storeSpecificId
		{
			get { return id; }
		}
	}

	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
		}

		public ProductDefinition definition { get; private set; }

		/// <summary>
		/// Always true here, whereas in Unity IAP it is true only once the store has returned the
		/// product's metadata.
		/// </summary>
		public bool availableToPurchase
		{
			get { return true; }
		}

		public string receipt { get; internal set; }

		public string transactionID { get; internal set; }
	}

	public class ProductCollection
	{
		private readonly Dictionary<string, Product> m_dicProduct = new Dictionary<string, Product>();

		internal ProductCollection(List<ProductDefinition> definitions)
		{
			foreach (ProductDefinition definition in definitions)
			{
				m_dicProduct[definition.id] = new Product(definition);
			}
		}

		public Product WithID(string id)
		{
			Product product;
			return m_dicProduct.TryGetValue(id, out product) ? product : null;
		}
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public static class UnityPurchasing
	{
		/// <summary>
		/// Set by a test: the next purchase is paid (then it clears). Otherwise every purchase is unpaid.
		/// </summary>
		public static bool approveNextPurchase;

		/// <summary>
		/// The listener hears back before Initialize returns and always through OnInitialized,
		/// whereas Unity IAP answers later, asynchronously, and may call OnInitializeFailed
		/// instead.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StoreController controller = new StoreController(listener, new ProductCollection(builder.m_listProduct));
			listener.OnInitialized(controller, controller);
		}

		private class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
		{
			private readonly IStoreListener m_listener;

			public StoreController(IStoreListener listener, ProductCollection products)
			{
				m_listener = listener;
				this.products = products;
			}

			public ProductCollection products { get; private set; }

			/// <summary>
			/// The listener is called before InitiatePurchase returns and the ProcessPurchase
			/// result is never read, whereas in Unity IAP the outcome arrives later from the store.
			/// </summary>
			public void InitiatePurchase(Product product)
			{
				if (!approveNextPurchase)
				{
					m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				approveNextPurchase = false;

				string token = Guid.NewGuid().ToString("N");
				JsonData purchaseData = new JsonData();
				purchaseData["orderId"] = "GPA." + token.Substring(0, 20);
				purchaseData["productId"] = product.definition.id;
				purchaseData["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				purchaseData["purchaseState"] = 0;
				purchaseData["purchaseToken"] = token;
				JsonData payload = new JsonData();
				payload["json"] = purchaseData.ToJson();
				payload["signature"] = "";
				JsonData receipt = new JsonData();
				receipt["Store"] = "GooglePlay";
				receipt["TransactionID"] = token;
				receipt["Payload"] = payload.ToJson();

				product.transactionID = token;
				product.receipt = receipt.ToJson();
				m_listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				return (T)(object)this;
			}

			public void RestoreTransactions(Action<bool> callback)
			{
				// No purchase of this stand-in is left to deliver again.
				callback(true);
			}
		}
	}
}
