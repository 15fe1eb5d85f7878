// Stand-in for the game engine's in-app purchasing service. It answers unpaid: initialisation gives
// the builder's products, none with a receipt, and a purchase ends in OnPurchaseFailed. Only a
// test's own call to StoreCatalog.MarkPaid makes a product paid, so that buying it reaches
// ProcessPurchase. Written for this project from the game's calls; not the service's code.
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
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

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

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }

    public class ProductCollection
    {
        readonly Product[] products;
        internal ProductCollection(Product[] products) { this.products = products; }
        public Product[] all { get { return products; } }

        public Product WithID(string id)
        {
            foreach (Product p in products) if (p.definition.id == id) return p;
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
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
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// Both modules are ignored in this stub; Unity IAP builds its store from the given module.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, id, type));
            return this;
        }
    }

    /// <summary>What the stand-in store shows for each product, and which ones are paid.</summary>
    public static class StoreCatalog
    {
        internal static Dictionary<string, string[]> details = new Dictionary<string, string[]>();
        internal static HashSet<string> paid = new HashSet<string>();

        /// <summary>The store's title, price and description for a product, as its listing gives them.</summary>
        public static void Describe(string productId, string title, string price, string description)
        {
            details[productId] = new[] { title, price, description };
        }

        /// <summary>For tests only: the player has paid for this product.</summary>
        public static void MarkPaid(string productId) { paid.Add(productId); }

        internal static string Receipt(Product product)
        {
            product.transactionID = Guid.NewGuid().ToString("N");
            return "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\"}";
        }
    }

    public static class UnityPurchasing
    {
        sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal IStoreListener listener;
            internal ProductCollection collection;

            public ProductCollection products { get { return collection; } }

            public void InitiatePurchase(Product product)
            {
                Engine.Later(() =>
                {
                    if (!StoreCatalog.paid.Contains(product.definition.id))
                    {
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    product.receipt = StoreCatalog.Receipt(product);
                    // The returned PurchaseProcessingResult is ignored, so Pending acts like
                    // Complete; Unity IAP keeps a pending purchase open until
                    // ConfirmPendingPurchase is called.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                });
            }

            public T GetExtension<T>() where T : IStoreExtension { return this is T ? (T)(object)this : default(T); }

            /// <summary>
            /// Replays every product that holds a receipt and always reports true; on Apple, Unity
            /// IAP reports false when restoring fails.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback)
            {
                Engine.Later(() =>
                {
                    foreach (Product p in collection.all)
                        if (p.hasReceipt) listener.ProcessPurchase(new PurchaseEventArgs(p));
                    callback(true);
                });
            }
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.products)
            {
                string[] d;
                if (!StoreCatalog.details.TryGetValue(definition.id, out d)) d = new[] { definition.id, string.Empty, string.Empty };
                // The currency code is always USD here, whatever the price string says; Unity IAP
                // gives the store's own currency.
                Product product = new Product
                {
                    definition = definition,
                    availableToPurchase = true,
                    metadata = new ProductMetadata { localizedTitle = d[0], localizedPriceString = d[1], localizedDescription = d[2], isoCurrencyCode = "USD" }
                };
                if (StoreCatalog.paid.Contains(definition.id)) product.receipt = StoreCatalog.Receipt(product);
                products.Add(product);
            }
            Store store = new Store { listener = listener, collection = new ProductCollection(products.ToArray()) };
            // Initialisation always succeeds, and OnInitializeFailed is never called, unlike Unity
            // IAP, which reports problems such as purchasing being unavailable through it.
            Engine.Later(() => listener.OnInitialized(store, store));
        }

        internal static void Reset()
        {
            StoreCatalog.details = new Dictionary<string, string[]>();
            StoreCatalog.paid = new HashSet<string>();
        }
    }
}
