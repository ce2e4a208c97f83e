// Stand-in for the engine's in-app purchasing package (UnityEngine.Purchasing): the store answers unpaid; only a test marks a product bought.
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

	public class ProductDefinition
	{
		public string id { get; }
		public string storeSpecificId { get; }
		public ProductType type { get; }

		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			storeSpecificId = id;
			this.type = type;
		}
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; }
		public string localizedTitle { get; }
		public string localizedDescription { get; }
		public string isoCurrencyCode { get; }
		public decimal localizedPrice { get; }

		public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
		{
			localizedPriceString = priceString;
			localizedTitle = title;
			localizedDescription = description;
			isoCurrencyCode = currencyCode;
			this.localizedPrice = localizedPrice;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; }
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }

		public Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
		}
	}

	public class ProductCollection
	{
		private readonly Dictionary<string, Product> _products = new Dictionary<string, Product>();

		public Product[] all { get { return _products.Values.ToArray(); } }

		public Product WithID(string id)
		{
			_products.TryGetValue(id, out Product product);
			return product;
		}

		internal void Add(Product product)
		{
			_products[product.definition.id] = product;
		}
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public class CodelessIAPStoreListener : IStoreController
	{
		private static CodelessIAPStoreListener _instance;

		public static CodelessIAPStoreListener Instance
		{
			get
			{
				if (_instance == null)
					_instance = new CodelessIAPStoreListener();
				return _instance;
			}
		}

		public IStoreController StoreController { get { return this; } }
		public ProductCollection products { get; } = new ProductCollection();

		private readonly List<IAPButton> _buttons = new List<IAPButton>();
		private int _transactions;

		public static void Reset()
		{
			_instance = null;
		}

		public void AddProduct(string productId, ProductType type, decimal price, string currencyCode = "USD")
		{
			string priceString = price.ToString(System.Globalization.CultureInfo.InvariantCulture);
			products.Add(new Product(new ProductDefinition(productId, type), new ProductMetadata(priceString, productId, string.Empty, currencyCode, price)));
		}

		public Product GetProduct(string productId)
		{
			return products.WithID(productId);
		}

		public void InitiatePurchase(string productId)
		{
			Product product = GetProduct(productId);
			PurchaseFailureReason reason = product == null ? PurchaseFailureReason.ProductUnavailable
				: product.hasReceipt ? PurchaseFailureReason.DuplicateTransaction : PurchaseFailureReason.PaymentDeclined;
			foreach (IAPButton button in _buttons.ToArray())
			{
				if (button.productId == productId)
					button.OnPurchaseFailed(product, reason);
			}
		}

		public static void MarkBought(string productId)
		{
			Product product = Instance.GetProduct(productId);
			if (product == null)
				throw new ArgumentException("No product " + productId + " in the catalog");
			product.transactionID = "test-" + (++Instance._transactions);
			product.receipt = "{\"Store\":\"test\",\"TransactionID\":\"" + product.transactionID + "\"}";
			foreach (IAPButton button in Instance._buttons.ToArray())
			{
				if (button.productId == productId)
					button.OnPurchaseComplete(product);
			}
		}

		internal void AddButton(IAPButton button)
		{
			_buttons.Add(button);
		}

		internal void RemoveButton(IAPButton button)
		{
			_buttons.Remove(button);
		}
	}

	public class IAPButton : MonoBehaviour
	{
		public string productId;

		public event Action<Product> onPurchaseComplete;
		public event Action<Product, PurchaseFailureReason> onPurchaseFailed;

		private void Start()
		{
			GetComponent<UI.Button>().onClick.AddListener(PurchaseProduct);
		}

		private void OnEnable()
		{
			CodelessIAPStoreListener.Instance.AddButton(this);
		}

		private void OnDisable()
		{
			CodelessIAPStoreListener.Instance.RemoveButton(this);
		}

		public void PurchaseProduct()
		{
			CodelessIAPStoreListener.Instance.InitiatePurchase(productId);
		}

		internal void OnPurchaseComplete(Product product)
		{
			onPurchaseComplete?.Invoke(product);
		}

		internal void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
		{
			onPurchaseFailed?.Invoke(product, reason);
		}
	}
}
