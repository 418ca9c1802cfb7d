// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid. Initialize succeeds a frame later
// with the configured products; a purchase started with InitiatePurchase never completes by itself, only a test's
// call to UnityPurchasing.StandInCompletePurchase reports its end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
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

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }

        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        // The stand-in store has no price details, so the metadata is empty.
        public ProductMetadata metadata { get; } = new ProductMetadata("", "", "", "", 0);
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }

        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        readonly Product[] products;

        internal ProductCollection(Product[] products) { this.products = products; }

        public Product[] all { get { return products; } }
        public Product WithID(string id) { return products.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static StandardPurchasingModule instance;
        public static StandardPurchasingModule Instance() { return instance ?? (instance = new StandardPurchasingModule()); }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> storeToId = new Dictionary<string, string>();

        internal string For(string store) { string id; return storeToId.TryGetValue(store, out id) ? id : null; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return storeToId.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ConfigurationBuilder
    {
        internal const string StoreName = "GooglePlay";
        public HashSet<ProductDefinition> products { get; } = new HashSet<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules are ignored and every builder targets the one store named by StoreName,
            // whereas Unity IAP picks the store from the modules it is given.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.RemoveWhere(p => p.id == id);
            // Here storeSpecificId always equals id, because this IDs class offers no way to add
            // entries. In Unity IAP, an ID listed for the active store would be used.
            products.Add(new ProductDefinition(id, storeIDs?.For(StoreName) ?? id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static StandInStoreController current;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StandInStoreController(listener, builder.products.Select(d => new Product(d)).ToArray());
            StandInSdkHost.NextFrame(() =>
            {
                if (controller.products.all.Length == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                current = controller;
                listener.OnInitialized(controller, controller);
            });
        }

        // Test hook: the store reports that productId was bought; payload is the store's purchase data in the receipt.
        public static bool StandInCompletePurchase(string productId, string payload, string transactionId = null)
        {
            return current != null && current.Complete(productId, payload, transactionId ?? Guid.NewGuid().ToString("N"));
        }

    }

    internal class StandInStoreController : IStoreController, IExtensionProvider
    {
        readonly IStoreListener listener;
        /// <summary>
        /// A product left Pending is only tracked here and never goes to ProcessPurchase again,
        /// whereas Unity IAP delivers unfinished purchases again on the next initialization.
        /// </summary>
        readonly HashSet<Product> pending = new HashSet<Product>();

        public ProductCollection products { get; private set; }

        public StandInStoreController(IStoreListener listener, Product[] products)
        {
            this.listener = listener;
            this.products = new ProductCollection(products);
        }

        public void ConfirmPendingPurchase(Product product)
        {
            pending.Remove(product);
        }

        internal bool Complete(string productId, string payload, string transactionId)
        {
            var product = products.WithID(productId);
            if (product == null)
                return false;
            product.transactionID = transactionId;
            product.receipt = new JObject { ["Store"] = ConfigurationBuilder.StoreName, ["TransactionID"] = transactionId, ["Payload"] = payload ?? "" }
                .ToString(Newtonsoft.Json.Formatting.None);
            if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
                pending.Add(product);
            return true;
        }

    }
}
