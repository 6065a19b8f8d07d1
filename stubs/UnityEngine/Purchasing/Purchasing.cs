// Stand-in for Unity IAP's codeless IAPButton and its store. The stand-in store answers unpaid: a tap
// on an IAPButton fails the purchase. Only a test's own call to StandInStore.Complete pays.
using System;
using UnityEngine.Events;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public class Product
    {
        readonly string m_Id;
        internal Product(string id) { m_Id = id; }
        public override string ToString() => m_Id;
    }

    public enum PurchaseFailureReason { PaymentDeclined }

    public class IAPButton : MonoBehaviour
    {
        [Serializable] public class OnPurchaseCompletedEvent : UnityEvent<Product> { }
        [Serializable] public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        void Start()
        {
            var button = GetComponent<UI.Button>();
            if (button != null) button.onClick.AddListener(() => StandInStore.Purchase(this));
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    /// <summary>The store stand-in: no payment can be made here, so every purchase fails.</summary>
    public static class StandInStore
    {
        internal static void Purchase(IAPButton button)
        {
            Console.WriteLine("[store] " + button.productId + ": purchase failed, not paid");
            button.onPurchaseFailed.Invoke(new Product(button.productId), PurchaseFailureReason.PaymentDeclined);
        }

        /// <summary>For tests only: completes the button's purchase as a paid one.</summary>
        public static void Complete(IAPButton button)
        {
            button.onPurchaseComplete.Invoke(new Product(button.productId));
        }
    }
}
