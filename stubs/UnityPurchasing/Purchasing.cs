// Stand-in for Unity Purchasing (UnityEngine.Purchasing): a store of the products the game configures, priced from its own price list (StorePrices.json), where every purchase answers unpaid, unless a test approves one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined,
        Unknown
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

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

        void InitiatePurchase(Product product);

        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> _idsByStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores)
            {
                _idsByStore[store] = id;
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _idsByStore.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return _instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The stand-in store is Google Play: a product goes by its Google Play id where the game gives one.
            var storeId = storeIDs.Where(p => p.Key == GooglePlay.Name && !string.IsNullOrEmpty(p.Value)).Select(p => p.Value).FirstOrDefault();
            Products.Add(new ProductDefinition(id, storeId ?? id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }

        public string storeSpecificId { get; private set; }

        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        [JsonProperty]
        public decimal localizedPrice { get; private set; }

        [JsonProperty]
        public string isoCurrencyCode { get; private set; } = "";
    }

    public class Product
    {
        // The store's price list: the price and currency of each product it sells, by its store id.
        private static readonly Dictionary<string, ProductMetadata> _prices = JsonConvert.DeserializeObject<Dictionary<string, ProductMetadata>>(
            new System.IO.StreamReader(typeof(Product).Assembly.GetManifestResourceStream("StorePrices.json")).ReadToEnd());

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            ProductMetadata listed;
            metadata = _prices.TryGetValue(definition.storeSpecificId, out listed) ? listed : new ProductMetadata();
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        // A product that the store's price list does not hold is not sold.
        public bool availableToPurchase
        {
            get { return _prices.ContainsKey(definition.storeSpecificId); }
        }

        public string receipt { get; internal set; }

        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product[] all { get; private set; }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public static class UnityPurchasing
    {
        private static readonly List<string> _approved = new List<string>();
        private static readonly List<Product> _pending = new List<Product>();

        // For a test only: the next purchase of this product is paid.
        public static void ApproveNextPurchaseForTests(string productId)
        {
            _approved.Add(productId);
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.Products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var store = new Store(listener, new ProductCollection(builder.Products.Select(d => new Product(d)).ToArray()));
            // OnInitialized is called before Initialize returns. Unity Purchasing answers later,
            // after the store replies.
            listener.OnInitialized(store, store);
            // A paid purchase that was never confirmed is delivered again.
            foreach (var paid in _pending.Where(p => store.products.WithID(p.definition.id) != null).ToList())
            {
                _pending.Remove(paid);
                var product = store.products.WithID(paid.definition.id);
                product.transactionID = paid.transactionID;
                product.receipt = paid.receipt;
                store.Deliver(product);
            }
        }

        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener _listener;

            public Store(IStoreListener listener, ProductCollection products)
            {
                _listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                if (!products.all.Contains(product))
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                // Without a test approval, every purchase fails as declined. Unity Purchasing
                // instead hands the purchase to the store's payment flow.
                if (!_approved.Remove(product.definition.id))
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = Guid.NewGuid().ToString("N");
                var purchase = JsonConvert.SerializeObject(new Dictionary<string, object>
                {
                    { "orderId", "GPA." + product.transactionID },
                    { "productId", product.definition.storeSpecificId },
                    { "purchaseToken", product.transactionID }
                });
                // The signature is empty, where a Google Play receipt carries the store's
                // signature of the purchase data.
                var payload = JsonConvert.SerializeObject(new Dictionary<string, object> { { "json", purchase }, { "signature", "" } });
                product.receipt = JsonConvert.SerializeObject(new Dictionary<string, object>
                {
                    { "Store", GooglePlay.Name },
                    { "TransactionID", product.transactionID },
                    { "Payload", payload }
                });
                Deliver(product);
            }

            public void Deliver(Product product)
            {
                if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
                {
                    _pending.Add(product);
                }
            }

            public void ConfirmPendingPurchase(Product product)
            {
                _pending.Remove(product);
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T ? (T)(object)this : default(T);
            }

            /// <summary>
            /// Restoring reports success at once and delivers nothing again. Unity asks the store
            /// and processes each restored purchase.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback)
            {
                // Nothing is owned that is not already delivered or pending.
                callback(true);
            }
        }
    }
}
