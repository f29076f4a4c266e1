// Stand-in for Unity IAP (UnityEngine.Purchasing): the store answers unpaid; products have no receipt and purchases fail, unless a test marks one owned.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IPurchasingModule { }
    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => instance;
    }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, params string[] stores)
        {
            foreach (var s in stores) ids.Add(new KeyValuePair<string, string>(s, id));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        /// <summary>
        /// Always true here; in Unity it comes from the store's answer for the product.
        /// </summary>
        public bool availableToPurchase => true;
        public bool hasReceipt => StoreStandIn.IsOwned(definition.id);

        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        private readonly List<Product> list;
        internal ProductCollection(List<Product> list) { this.list = list; }

        public Product WithID(string id)
        {
            foreach (var p in list) if (p.definition.id == id) return p;
            return null;
        }

    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored here, whereas Unity uses them to pick the store.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = id;
            if (storeIDs != null)
                foreach (var kv in storeIDs) { storeId = kv.Value; break; }
            products.Add(new ProductDefinition(id, storeId, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Initialization succeeds, answered on the next frame, with every configured product listed and none owned.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var list = new List<Product>();
            foreach (var d in builder.products) list.Add(new Product(d));
            var store = new StoreStandIn(listener, new ProductCollection(list));
            Debug.Log("UnityPurchasing.Initialize: store stand-in ready with " + list.Count + " product(s)");
            // The store answers on a later frame, as Unity IAP's initialization is asynchronous.
            var runner = listener as MonoBehaviour;
            if (runner != null) runner.StartCoroutine(AnswerLater(listener, store));
            else listener.OnInitialized(store, store);
        }

        static IEnumerator AnswerLater(IStoreListener listener, StoreStandIn store)
        {
            yield return null;
            listener.OnInitialized(store, store);
        }
    }

    // The store stand-in. Purchases fail with PurchasingUnavailable; SetOwnedForTest is the only way to own a product.
    public class StoreStandIn : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private static readonly HashSet<string> owned = new HashSet<string>();

        // Test hook: the product gets a receipt and its next purchase completes through ProcessPurchase.
        public static void SetOwnedForTest(string productId) => owned.Add(productId);

        // Test hook: forget every product marked owned.
        public static void ResetForTest() => owned.Clear();

        internal static bool IsOwned(string productId) => owned.Contains(productId);

        private readonly IStoreListener listener;
        public ProductCollection products { get; private set; }

        internal StoreStandIn(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null) return;
            if (IsOwned(product.definition.id))
            {
                Debug.Log("Store stand-in: purchase of " + product.definition.id + " completes (marked owned by a test)");
                // The returned result is ignored here; in Unity, Pending keeps the purchase open
                // until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                Debug.Log("Store stand-in: purchase of " + product.definition.id + " fails, no store here");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
            }
        }

        public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default(T);

        public void RestoreTransactions(Action<bool> callback)
        {
            // Reports failure at once here; Unity calls back after asking the App Store.
            if (callback != null) callback(false);
        }
    }
}
