// Stand-in for Unity IAP (UnityEngine.Purchasing): the codeless IAP button that the scene buys with.
// There is no store here: every purchase is answered unpaid, through onPurchaseFailed.
using System;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public class Product { }

    public enum PurchaseFailureReason { PaymentDeclined }

    public class IAPButton : MonoBehaviour
    {
        public Action<Product> onPurchaseComplete;
        public Action<Product, PurchaseFailureReason> onPurchaseFailed;

        void Start()
        {
            GetComponent<Button>().onClick.AddListener(() => onPurchaseFailed(new Product(), PurchaseFailureReason.PaymentDeclined));
        }
    }
}
