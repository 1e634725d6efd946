// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing stand-in that lists the products and answers every purchase unpaid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider { }

    public class ProductDefinition
    {
        public string id;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase = true;
    }

    public class ProductCollection
    {
        public Product[] all;
        public Product WithID(string id) { return System.Array.Find(all, p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
        public PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class StandardPurchasingModule
    {
        // Test-only switch: when a test sets it, purchases answer paid. Nothing in the game or host sets it.
        public static bool TestAnswersPaid;
        // Prices the store reports, by product id; a product not listed costs $0.99.
        public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> defs = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        /// <summary>
        /// The product type is dropped; only the id is kept, so consumables and non-consumables act
        /// alike here.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            defs.Add(new ProductDefinition { id = id });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // A store answers once it has fetched the products: on a later frame, never inside Initialize.
        static System.Action answer;
        static int asked;

        static UnityPurchasing()
        {
            EngineHost.TweenUpdate += () =>
            {
                if (answer == null || EngineHost.frameCount <= asked) return;
                var due = answer;
                answer = null;
                due();
            };
            EngineHost.OnReset += () => answer = null;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var all = builder.defs.ConvertAll(d => new Product
            {
                definition = d,
                metadata = new ProductMetadata { localizedPriceString = StandardPurchasingModule.Prices.TryGetValue(d.id, out var price) ? price : "$0.99" }
            });
            asked = EngineHost.frameCount;
            // Initialization never fails here: OnInitializeFailed is never called, whereas Unity
            // IAP calls it when the store cannot be reached.
            answer = () => listener.OnInitialized(new Store { listener = listener, products = new ProductCollection { all = all.ToArray() } }, new Store());
        }

        class Store : IStoreController, IExtensionProvider
        {
            internal IStoreListener listener;
            public ProductCollection products { get; internal set; }
            public void InitiatePurchase(string productId) { InitiatePurchase(products.WithID(productId)); }
            /// <summary>
            /// Answers inside this call, with no store dialog, and the result ProcessPurchase
            /// returns is discarded; Unity IAP answers later, once the store's payment flow ends.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                if (StandardPurchasingModule.TestAnswersPaid) listener.ProcessPurchase(new PurchaseEventArgs(product));
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
