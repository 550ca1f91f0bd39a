// Stand-in for Unity IAP: IAPButton, written from the game's calls (src/Miscellaneous/SuperCats/CatBuyButton.cs).
// The billing stand-in answers unpaid: Purchase() ends in onPurchaseFailed (PaymentDeclined, or
// ProductUnavailable without a product id). Only a test's own code may set TestOnlyApprovePurchases,
// which makes the purchase complete (onPurchaseComplete) with a transaction id and a receipt.
// Purchase() is the button press; a disabled or inactive IAPButton does nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Purchasing
{
    public class IAPButton : MonoBehaviour
    {
        [Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product>
        {
        }

        [Serializable]
        public class OnPurchaseFailedEvent : UnityEventBase
        {
            [SerializeField] private List<Action<Product, PurchaseFailureReason>> listeners = new List<Action<Product, PurchaseFailureReason>>();

            public void AddListener(Action<Product, PurchaseFailureReason> call)
            {
                listeners.Add(call);
            }

            internal override void ClearListeners()
            {
                listeners.Clear();
            }

            public void Invoke(Product product, PurchaseFailureReason reason)
            {
                foreach (Action<Product, PurchaseFailureReason> call in listeners.ToArray())
                    call(product, reason);
            }
        }

        /// <summary>For tests only: while true, purchases are paid. Nothing in the game or host sets it.</summary>
        public static bool TestOnlyApprovePurchases = false;

        static int transactionCount;

        public string productId;

        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();

        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        public void Purchase()
        {
            if (!isActiveAndEnabled)
                return;

            var product = new Product(productId);
            if (string.IsNullOrEmpty(productId))
            {
                onPurchaseFailed.Invoke(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (!TestOnlyApprovePurchases)
            {
                onPurchaseFailed.Invoke(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }

            transactionCount++;
            product.transactionID = "test-" + productId + "-" + transactionCount;
            product.receipt = "{\"Store\":\"TestStore\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
            onPurchaseComplete.Invoke(product);
        }
    }
}
