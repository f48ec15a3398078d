// Stand-in for Unity IAP (UnityEngine.Purchasing). There is no store here, so billing answers unpaid: the store
// initialises with the configured products (each priced "$0.01", as Unity's fake store does) and every purchase fails
// (PurchasingUnavailable).
// FOR TESTS ONLY: UnityPurchasing.TestStoreSucceeds (default false) makes InitiatePurchase succeed with a Google Play
// style receipt. Nothing else (no key, setting or date) changes this.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled,
        PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IGooglePlayConfiguration
    {
        void SetPublicKey(string key);
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }

        public ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }

        public override string ToString() { return id + " (" + type + ")"; }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// The price is always "$0.01" whatever product it is, while Unity's metadata carries the
        /// localised price the store returns.
        /// </summary>
        public string localizedPriceString { get; } = "$0.01";
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Every product reports that it can be bought, while in Unity this flag depends on whether
        /// the store actually offers the product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }

        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        readonly List<Product> all = new List<Product>();

        internal ProductCollection(IEnumerable<ProductDefinition> definitions)
        {
            foreach (ProductDefinition d in definitions) all.Add(new Product(d));
        }

        public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        readonly TestStore store = new TestStore(null);

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules passed in are ignored here, while Unity builds its store from them.
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// Each builder holds its own store with no listener, and that store is not the one that
        /// Initialize later creates.
        /// </summary>
        public T Configure<T>() { return store is T t ? t : default(T); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>FOR TESTS ONLY: lets purchases succeed. Default false (unpaid).</summary>
        public static bool TestStoreSucceeds = false;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new TestStore(listener) { products = new ProductCollection(builder.products) };
            // OnInitialized is always called, and it runs before Initialize returns, while Unity
            // initialises asynchronously and can report a failure instead.
            listener.OnInitialized(store, store);
        }
    }

    // The test store: the controller, the extensions and the Google Play configuration in one.
    class TestStore : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayConfiguration
    {
        readonly IStoreListener listener;

        public TestStore(IStoreListener listener) { this.listener = listener; }

        public ProductCollection products { get; set; }

        public void InitiatePurchase(Product product, string payload)
        {
            if (!UnityPurchasing.TestStoreSucceeds)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                return;
            }
            string orderId = "TEST." + Guid.NewGuid().ToString("N");
            var json = new Dictionary<string, object>
            {
                ["orderId"] = orderId, ["productId"] = product.definition.id,
                ["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["purchaseState"] = 0,
                ["developerPayload"] = payload, ["purchaseToken"] = orderId,
            };
            string payloadJson = Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                ["json"] = Newtonsoft.Json.JsonConvert.SerializeObject(json), ["signature"] = "TEST",
            });
            product.transactionID = orderId;
            product.receipt = Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                ["Store"] = "GooglePlay", ["TransactionID"] = orderId, ["Payload"] = payloadJson,
            });
            // The result of ProcessPurchase is ignored here, so Pending is treated like Complete,
            // while Unity keeps a pending purchase open until it is confirmed.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() { return this is T t ? t : default(T); }

        /// <summary>
        /// The callback always gets true and no purchases are replayed, while Unity's restore calls
        /// ProcessPurchase for the products the account owns.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) { callback?.Invoke(true); }

        /// <summary>
        /// The key is discarded here, while Unity's Google Play configuration keeps it.
        /// </summary>
        public void SetPublicKey(string key) { }
    }
}
