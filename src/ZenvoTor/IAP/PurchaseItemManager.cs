/*
 * Initialize registers each item's product id and type with Unity IAP and passes a new manager to
 * UnityPurchasing as the store listener. Unity then calls OnInitialized, which publishes the store
 * controller through the static Controller property. For each purchase, ProcessPurchase looks the
 * product up by id and runs the validator. On success it calls the item's Give and returns
 * Pending, so Unity keeps the transaction open until it is confirmed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace ZenvoTor.IAP
{
    /// <summary>
    /// Sets up Unity IAP with the purchase items; a bought product that the validator accepts is
    /// given by its item, which then confirms it.
    /// </summary>
    public class PurchaseItemManager : IStoreListener
    {
        /// <summary>
        /// Null until Unity IAP reports a successful initialization, and it stays null after a
        /// failed one.
        /// </summary>
        internal static IStoreController Controller { get; private set; }

        readonly Dictionary<string, PurchaseItem> items = new Dictionary<string, PurchaseItem>();
        readonly IPurchaseValidator validator;

        PurchaseItemManager(PurchaseItem[] items, IPurchaseValidator validator)
        {
            // If two items share a product id, the later item is the one kept.
            foreach (PurchaseItem item in items)
                this.items[item.ProductId] = item;
            this.validator = validator;
        }

        public static void Initialize(PurchaseItem[] items, IPurchaseValidator validator)
        {
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (PurchaseItem item in items)
                builder.AddProduct(item.ProductId, item.GetProductType());
            UnityPurchasing.Initialize(new PurchaseItemManager(items, validator), builder);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Controller = controller;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogError("Unity IAP initialize failed: " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            PurchaseItem item;
            if (items.TryGetValue(e.purchasedProduct.definition.id, out item) && validator.Validate(e.purchasedProduct))
            {
                item.Give(e.purchasedProduct);
                return PurchaseProcessingResult.Pending;
            }
            Debug.LogError("Purchase not validated: " + e.purchasedProduct.definition.id);
            // An unknown id or a product the validator rejects is reported as Complete, so Unity
            // closes the transaction without anything being given.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            Debug.Log("Purchase of " + product.definition.id + " failed: " + reason);
        }
    }
}
