// Stand-in for the engine's in-app purchasing package (UnityEngine.Purchasing): the store answers unpaid; only a test marks a product bought.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum PurchaseFailureReason
	{
		ProductUnavailable,
		PaymentDeclined,
		DuplicateTransaction
	}

	public class ProductDefinition
	{
		public string id { get; }

		internal ProductDefinition(string id)
		{
			this.id = id;
		}
	}

	public class ProductMetadata
	{
		public decimal localizedPrice { get; }

		internal ProductMetadata(decimal localizedPrice)
		{
			this.localizedPrice = localizedPrice;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; }
		public bool hasReceipt { get; internal set; }

		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
		}
	}

	internal class ProductCollection
	{
		private readonly Dictionary<string, Product> _products = new Dictionary<string, Product>();

		internal Product WithID(string id)
		{
			_products.TryGetValue(id, out Product product);
			return product;
		}

		internal void Add(Product product)
		{
			_products[product.definition.id] = product;
		}
	}

	public class CodelessIAPStoreListener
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

		private readonly ProductCollection _products = new ProductCollection();

		private readonly List<IAPButton> _buttons = new List<IAPButton>();

		public static void Reset()
		{
			_instance = null;
		}

		public void AddProduct(string productId, decimal price)
		{
			_products.Add(new Product(new ProductDefinition(productId), new ProductMetadata(price)));
		}

		public Product GetProduct(string productId)
		{
			return _products.WithID(productId);
		}

		public void InitiatePurchase(string productId)
		{
			Product product = GetProduct(productId);
			// A product missing from the catalog fails with ProductUnavailable, one that already
			// has a receipt fails with DuplicateTransaction, and any other fails with
			// PaymentDeclined; the real store would run the purchase instead.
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
			product.hasReceipt = true;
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

		/// <summary>
		/// These are C# events here; in the package both are UnityEvent fields set in the
		/// Inspector.
		/// </summary>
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
