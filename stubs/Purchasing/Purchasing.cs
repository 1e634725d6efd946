// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing stand-in that lists the products and answers every purchase unpaid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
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
        public ProductType type;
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
        // Prices the store reports, by product id; a product not listed costs DefaultPrice.
        public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();
        public static string DefaultPrice = "$0.99";
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> defs = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            defs.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // A store answers once it has fetched the products: on a later frame, never inside Initialize.
        static readonly List<System.Action> answers = new List<System.Action>();
        static int asked;

        static UnityPurchasing()
        {
            EngineHost.TweenUpdate += () =>
            {
                if (answers.Count == 0 || EngineHost.frameCount <= asked) return;
                var due = answers.ToArray();
                answers.Clear();
                foreach (var answer in due) answer();
            };
            EngineHost.OnReset += answers.Clear;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var all = builder.defs.ConvertAll(d => new Product
            {
                definition = d,
                metadata = new ProductMetadata { localizedPriceString = StandardPurchasingModule.Prices.TryGetValue(d.id, out var price) ? price : StandardPurchasingModule.DefaultPrice }
            });
            asked = EngineHost.frameCount;
            answers.Add(() => listener.OnInitialized(new Store { listener = listener, products = new ProductCollection { all = all.ToArray() } }, new Store()));
        }

        class Store : IStoreController, IExtensionProvider
        {
            internal IStoreListener listener;
            public ProductCollection products { get; internal set; }
            public void InitiatePurchase(string productId) { InitiatePurchase(products.WithID(productId)); }
            public void InitiatePurchase(Product product)
            {
                if (StandardPurchasingModule.TestAnswersPaid) listener.ProcessPurchase(new PurchaseEventArgs(product));
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
