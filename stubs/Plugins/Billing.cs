// Stand-in for the store's billing (Unity IAP, UnityEngine.Purchasing): the store knows the products
// it was set up with and answers each purchase in the next frame. The billing answers unpaid (the
// purchase fails) unless a test's own call sets Paying; the engine's Reset sets it back.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { PaymentDeclined }

    public class Product
    {
        public string id { get; }
        internal Product(string id) { this.id = id; }
    }

    public interface IStoreListener
    {
        void ProcessPurchase(Product product);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StoreController
    {
        /// <summary>Stand-in only: whether purchases are paid; false unless a test sets it.</summary>
        public static bool Paying { get; set; }

        readonly Dictionary<string, Product> products = new Dictionary<string, Product>();
        readonly IStoreListener listener;

        public StoreController(IEnumerable<string> productIds, IStoreListener listener)
        {
            foreach (string id in productIds) products[id] = new Product(id);
            this.listener = listener;
        }

        public Product WithID(string id) => products.TryGetValue(id, out Product p) ? p : null;

        public void InitiatePurchase(Product product)
        {
            bool paid = Paying;
            Debug.Log($"[billing] {product.id}: {(paid ? "paid" : "unpaid")}");
            EngineHost.Post(() =>
            {
                if (paid) listener.ProcessPurchase(product);
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            });
        }
    }
}
