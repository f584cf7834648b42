// Stand-in for the billing service (UnityEngine.Purchasing): lists the configured products and answers every purchase unpaid; only a test's own call approves one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// No store is reached: every purchase fails with PaymentDeclined one frame later, and only
    /// ApprovePurchaseForTest, which the real API lacks, hands a product with a receipt to
    /// ProcessPurchase.
    /// </summary>
    public enum ProductType { NonConsumable }
    public enum AndroidStore { NotSpecified, GooglePlay }
    public enum FakeStoreUIMode { StandardUser }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { UserCancelled, PaymentDeclined, DuplicateTransaction }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Every product shows the same fixed price and currency, not the store's localized values.
        /// </summary>
        public string localizedPriceString { get { return "$0.99"; } }
        public decimal localizedPrice { get { return 0.99m; } }
        public string isoCurrencyCode { get { return "USD"; } }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get { return true; } }
        public bool hasReceipt { get { return receipt != null; } }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all)
        {
            this.all = all;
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

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
                ids.Add(new KeyValuePair<string, string>(store, id));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class StandardPurchasingModule
    {
        internal static StandardPurchasingModule instance;

        public AndroidStore androidStore { get { return AndroidStore.NotSpecified; } }
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }

        public static StandardPurchasingModule Instance()
        {
            if (instance == null)
                instance = new StandardPurchasingModule();
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The store IDs are ignored, so each product's store-specific ID is its own ID.
            products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static IStoreListener listener;
        static StoreController controller;
        static int transactions;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreController store = new StoreController(builder.products.Select(d => new Product { definition = d }).ToArray());
            UnityPurchasing.listener = listener;
            controller = store;
            EngineHost.Defer(0f, () =>
            {
                if (controller == store)
                    listener.OnInitialized(store, store);
            });
        }

        public static void ApprovePurchaseForTest(string productId)
        {
            Product product = controller != null ? controller.products.WithID(productId) : null;
            if (product == null)
                throw new InvalidOperationException("No initialized product " + productId);
            product.transactionID = "transaction_" + ++transactions;
            product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + productId + "\"}";
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        internal static void Reset()
        {
            listener = null;
            controller = null;
            transactions = 0;
            StandardPurchasingModule.instance = null;
        }

        class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
        {
            public StoreController(Product[] products)
            {
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product == null)
                {
                    Debug.LogWarning("Unable to purchase unknown product with id: " + productId);
                    return;
                }
                IStoreListener buyer = listener;
                // Unlike a real store, the purchase always fails, one frame later, to the listener
                // that was set when it was started.
                EngineHost.Defer(0f, () => buyer.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }

            public T GetExtension<T>()
            {
                return (T)(object)this;
            }

            /// <summary>
            /// The callback is dropped, so no deferred purchase is ever reported.
            /// </summary>
            public void RegisterPurchaseDeferredListener(Action<Product> callback)
            {
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                // Restoring always reports failure one frame later.
                EngineHost.Defer(0f, () => callback(false));
            }
        }
    }
}
