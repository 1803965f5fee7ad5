// Plain stand-in for the engine's in-app purchasing package (namespace UnityEngine.Purchasing), written from the scripts' calls.
// Billing answers unpaid: pressing the button never completes a purchase; only a test's CompletePurchaseForTest does.
using System;
using UnityEngine.Events;

namespace UnityEngine.Purchasing {
	public class ProductDefinition {
		public readonly string storeSpecificId;
		public ProductDefinition (string storeSpecificId) { this.storeSpecificId = storeSpecificId; }
	}

	public class Product {
		public readonly ProductDefinition definition;
		public Product (ProductDefinition definition) { this.definition = definition; }
	}

	public class IAPButton : MonoBehaviour {
		[Serializable] public class OnPurchaseCompletedEvent : UnityEvent<Product> {}

		public string productId;
		public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent ();

		// What the button's click calls: the store is asked and answers unpaid, so nothing completes.
		public void PurchaseProduct () {}

		// Test side: completes a purchase of productId (store id = productId), invoking onPurchaseComplete.
		public void CompletePurchaseForTest () {
			onPurchaseComplete.Invoke (new Product (new ProductDefinition (productId)));
		}
	}
}
