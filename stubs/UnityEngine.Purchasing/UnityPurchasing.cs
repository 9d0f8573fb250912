// Stand-in for Unity IAP: a store that answers unpaid. Products come from the builder, priced from StandInStore.Prices
// (default "$0.99"), without receipts; purchases end in OnPurchaseFailed(PaymentDeclined). Only ids a test puts in
// StandInStore.PaidProducts answer paid (receipt at initialisation, ProcessPurchase on purchase).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, UserCancelled, PaymentDeclined, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    // The stand-in store's own settings. Nothing but a test's own code fills them.
    public static class StandInStore
    {
        public const string Name = "GooglePlay";
        public const string DefaultPrice = "$0.99";
        public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();
        public static readonly HashSet<string> PaidProducts = new HashSet<string>();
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
    }

    public interface IExtensionProvider { }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> _idByStore = new Dictionary<string, string>();
        public void Add(string id, string store) => _idByStore[store] = id;
        internal string IdFor(string store) => _idByStore.TryGetValue(store, out var id) ? id : null;
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => _idByStore.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; }
        public string localizedPriceString { get; }
        public ProductMetadata(string title, string price)
        {
            localizedTitle = title;
            localizedPriceString = price;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        public bool hasReceipt => receipt != null;
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; }
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        /// <summary>
        /// In this stub the module argument is ignored and an empty builder is returned, whereas
        /// Unity IAP sets the builder up from the modules it is given.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id, storeIDs?.IdFor(StandInStore.Name) ?? id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// This stub calls the listener before Initialize returns, on the caller's thread. Unity
        /// IAP answers asynchronously, after the store replies, so here code right after Initialize
        /// already finds the store set up.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            // Titles and prices come from the id and StandInStore.Prices, not from a store
            // catalogue as in Unity IAP, and every product is marked available.
            var products = builder.products.Select(d => new Product(d, new ProductMetadata(Title(d.id),
                StandInStore.Prices.TryGetValue(d.id, out var price) ? price : StandInStore.DefaultPrice))
            { availableToPurchase = true }).ToArray();
            foreach (var p in products.Where(p => StandInStore.PaidProducts.Contains(p.definition.id)))
                StoreController.GiveReceipt(p);
            listener.OnInitialized(new StoreController(listener, new ProductCollection(products)), new ExtensionProvider());
        }

        // "com.studio.game.booster1" -> "Booster1"
        private static string Title(string id)
        {
            var last = id.Substring(id.LastIndexOf('.') + 1);
            return last.Length == 0 ? id : char.ToUpperInvariant(last[0]) + last.Substring(1);
        }

        private class ExtensionProvider : IExtensionProvider { }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener _listener;
            public ProductCollection products { get; }

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                _listener = listener;
                this.products = products;
            }

            /// <summary>
            /// The purchase is settled before InitiatePurchase returns, and the result of
            /// ProcessPurchase is ignored, so Pending never leaves a purchase open. In Unity IAP
            /// the answer comes later, and Pending keeps the transaction unfinished until it is
            /// confirmed.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                if (product == null || !products.all.Contains(product))
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!StandInStore.PaidProducts.Contains(product.definition.id))
                {
                    Debug.Log($"IAP stand-in: purchase of {product.definition.id} declined");
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                GiveReceipt(product);
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            internal static void GiveReceipt(Product product)
            {
                product.transactionID = Guid.NewGuid().ToString("N");
                product.receipt = $"{{\"Store\":\"{StandInStore.Name}\",\"TransactionID\":\"{product.transactionID}\","
                    + $"\"Payload\":\"{product.definition.storeSpecificId}\"}}";
            }
        }
    }
}
