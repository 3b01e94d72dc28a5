// A stand-in of the billing service (in-app purchases): it lists the products it is given at a dummy
// price and answers unpaid, so every purchase fails, unless a test's own call sets StandInPays.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined }

    public class ProductDefinition
    {
        public string id;
    }

    public class ProductMetadata
    {
        public string localizedPriceString = "$0.99";
        public string isoCurrencyCode = "USD";
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata = new ProductMetadata();
    }

    public class ProductCollection
    {
        public Product[] all;
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> Products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new Product { definition = new ProductDefinition { id = id } });
            return this;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public static class UnityPurchasing
    {
        /// <summary>Set only by a test's own call; no start, setting or game code sets it.</summary>
        public static bool StandInPays;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // OnInitialized is called at once, before Initialize returns, and the store never
            // fails to start. Unity IAP starts asynchronously and can report OnInitializeFailed
            // instead.
            listener.OnInitialized(new StandInStore(listener, builder.Products.ToArray()));
        }

        private class StandInStore : IStoreController
        {
            private readonly IStoreListener _listener;

            public ProductCollection products { get; }

            public StandInStore(IStoreListener listener, Product[] all)
            {
                _listener = listener;
                products = new ProductCollection { all = all };
            }

            public void InitiatePurchase(string productId)
            {
                // An unknown id is not rejected here: Find gives null and that null product is
                // passed to the listener. Unity IAP fails such a purchase with ProductUnavailable.
                Product product = System.Array.Find(products.all, p => p.definition.id == productId);
                if (StandInPays)
                    _listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
