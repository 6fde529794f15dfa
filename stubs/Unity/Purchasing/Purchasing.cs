// Stand-in of the store (billing), UnityEngine.Purchasing: it answers unpaid - every purchase fails unless a test's own call to StandInStore.ApproveNextPurchase has approved it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IPurchasingModule { }

    public interface IExtensionProvider { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        StandardPurchasingModule() { }
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        ConfigurationBuilder() { }
        /// <summary>
        /// Both module arguments are ignored and a blank builder comes back, while Unity's builder
        /// takes its store setup from the modules.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        /// <summary>
        /// The type is dropped, since ProductDefinition here keeps only the id, while Unity's
        /// definition keeps the type as well.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id) { this.id = id; }
        public string id { get; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string localizedPriceString) { this.localizedPriceString = localizedPriceString; }
        public string localizedPriceString { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
        /// <summary>Every product of the stand-in costs the same plain price.</summary>
        public ProductMetadata metadata { get; } = new ProductMetadata("$0.99");
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        readonly List<Product> list;
        internal ProductCollection(List<Product> list) { this.list = list; }
        public Product WithID(string id) { return list.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public static class UnityPurchasing
    {
        /// <summary>The store answers on a later frame, as the engine's does: every product is available.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.products.Select(d => new Product(d)).ToList());
            Engine.completions.Enqueue(() => listener.OnInitialized(store, new StandInExtensions()));
        }
    }

    class StandInExtensions : IExtensionProvider { }

    /// <summary>
    /// The store's controller. A purchase is declined (OnPurchaseFailed, PaymentDeclined) on a later
    /// frame, unless ApproveNextPurchase was called: then that one purchase succeeds
    /// (ProcessPurchase with a made-up receipt).
    /// </summary>
    public class StandInStore : IStoreController
    {
        static bool approveNext;

        readonly IStoreListener listener;

        internal StandInStore(IStoreListener listener, List<Product> products)
        {
            this.listener = listener;
            this.products = new ProductCollection(products);
        }

        /// <summary>For tests only: makes the next purchase, and only that one, succeed.</summary>
        public static void ApproveNextPurchase() { approveNext = true; }

        public ProductCollection products { get; }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            if (product == null)
            {
                Debug.Log("Unable to purchase unknown product with id: " + productId);
                return;
            }
            bool paid = approveNext;
            approveNext = false;
            if (!paid)
            {
                Engine.completions.Enqueue(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
                return;
            }
            product.transactionID = "StandInStore." + System.Guid.NewGuid().ToString("N");
            product.receipt = "{\"Store\":\"StandInStore\",\"TransactionID\":\"" + product.transactionID
                + "\",\"Payload\":\"paid " + productId + " " + product.transactionID + "\"}";
            Engine.completions.Enqueue(() => listener.ProcessPurchase(new PurchaseEventArgs(product)));
        }

        /// <summary>Nothing is kept pending by the stand-in.</summary>
        public void ConfirmPendingPurchase(Product product) { }
    }
}
