// Stand-in for the engine's store service (UnityEngine.Purchasing): the listener types MyStoreClass
// names and the codeless purchase button a scene puts on a currency-pack button. No store can be
// had here: a press answers unpaid through onPurchaseFailed. Only a test's own call makes the next
// press pay (onPurchaseComplete).
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
	public interface IStoreController { }

	public interface IExtensionProvider { }

	public enum InitializationFailureReason
	{
		PurchasingUnavailable
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id) { this.id = id; }

		public string id { get; private set; }
	}

	public class Product
	{
		public Product(ProductDefinition definition) { this.definition = definition; }

		public ProductDefinition definition { get; private set; }
	}

	public class PurchaseEventArgs { }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product item, PurchaseFailureReason r);
	}

	[RequireComponent(typeof(Button))]
	public class IAPButton : MonoBehaviour
	{
		public string productId;
		public UnityEvent<Product> onPurchaseComplete = new UnityEvent<Product>();
		public UnityEvent<Product, PurchaseFailureReason> onPurchaseFailed = new UnityEvent<Product, PurchaseFailureReason>();

		bool payNext;

		/// <summary>For a test: the next press is paid.</summary>
		public void PayNextPress() { payNext = true; }

		void Start()
		{
			GetComponent<Button>().onClick.AddListener(Purchase);
		}

		void Purchase()
		{
			var product = new Product(new ProductDefinition(productId));
			if (payNext)
			{
				payNext = false;
				onPurchaseComplete.Invoke(product);
			}
			else
			{
				onPurchaseFailed.Invoke(product, PurchaseFailureReason.PurchasingUnavailable);
			}
		}
	}
}
