// Stand-in for the Soomla store SDK (Soomla.Store): the game's catalogue and a billing service that answers unpaid.
// BuyItem starts a market purchase that never completes by itself; only a test's call to
// SoomlaStore.StandInCompletePurchase (or StandInCancelPurchase) ends it. Store events arrive a frame later.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Soomla.Billing
{
    internal static class BillingNamespaceMarker { }
}

namespace Soomla.Store
{
    public class VirtualItem
    {
        public string ItemId;

        /// <summary>
        /// Name and description are ignored here; Soomla's VirtualItem keeps them in its Name and
        /// Description fields.
        /// </summary>
        protected VirtualItem(string name, string description, string itemId)
        {
            ItemId = itemId;
        }

        public string ID { get { return ItemId; } }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType;

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public int CurrencyAmount;
        public string CurrencyItemId;

        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
        }
    }

    public class VirtualCategory { }

    public abstract class PurchaseType { }

    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem;

        public PurchaseWithMarket(string productId, double price) : this(new MarketItem(productId, price)) { }
        public PurchaseWithMarket(MarketItem marketItem) { MarketItem = marketItem; }
    }

    public class MarketItem
    {
        public string ProductId;
        // Filled by the market's price details; the stand-in market has none, so it stays empty.
        public string MarketPriceAndCurrency = "";

        /// <summary>
        /// The price is ignored here; Soomla's MarketItem keeps it in its Price field.
        /// </summary>
        public MarketItem(string productId, double price)
        {
            ProductId = productId;
        }
    }

    public interface IStoreAssets
    {
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
    }

    public class VirtualItemNotFoundException : Exception
    {
        public VirtualItemNotFoundException(string lookupBy, string lookupVal)
            : base("Virtual item was not found when searching with " + lookupBy + "=" + lookupVal) { }
    }

    public static class StoreSettings
    {
        // The market's public key (XML or base64 X.509) used to check purchase signatures; set by the app.
        public static string XmlPublicKey { get; set; } = "";
    }

    public static class StoreInfo
    {
        static readonly Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();

        internal static void SetStoreAssets(IStoreAssets assets)
        {
            items.Clear();
            var all = new List<VirtualItem>();
            all.AddRange(assets.GetCurrencies() ?? new VirtualCurrency[0]);
            all.AddRange(assets.GetGoods() ?? new VirtualGood[0]);
            all.AddRange(assets.GetCurrencyPacks() ?? new VirtualCurrencyPack[0]);
            foreach (var item in all)
                items[item.ItemId] = item;
        }

        public static VirtualItem GetItemByItemId(string itemId)
        {
            VirtualItem item;
            if (itemId != null && items.TryGetValue(itemId, out item))
                return item;
            throw new VirtualItemNotFoundException("itemId", itemId);
        }

        public static PurchasableVirtualItem GetPurchasableItemWithProductId(string productId)
        {
            foreach (var item in items.Values)
            {
                var market = (item as PurchasableVirtualItem)?.PurchaseType as PurchaseWithMarket;
                if (market != null && market.MarketItem.ProductId == productId)
                    return (PurchasableVirtualItem)item;
            }
            throw new VirtualItemNotFoundException("productId", productId);
        }
    }

    public static class StoreEvents
    {
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
        public static Action<PurchasableVirtualItem, string> OnMarketPurchaseDeferred = delegate { };
        public static Action OnRestoreTransactionsStarted = delegate { };
        public static Action<bool> OnRestoreTransactionsFinished = delegate { };
        public static Action OnBillingSupported = delegate { };
        public static Action OnBillingNotSupported = delegate { };
        public static Action<int> OnUnexpectedStoreError = delegate { };
    }

    public static class StoreInventory
    {
        public static void BuyItem(string itemId, string payload)
        {
            var market = (StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem)?.PurchaseType as PurchaseWithMarket;
            if (market == null)
                throw new VirtualItemNotFoundException("itemId", itemId);
            SoomlaStore.BuyMarketItem(market.MarketItem.ProductId, payload);
        }
    }

    public static class SoomlaStore
    {
        static bool restored;
        static readonly Dictionary<string, string> purchasing = new Dictionary<string, string>();

        public static bool Initialize(IStoreAssets storeAssets)
        {
            StoreInfo.SetStoreAssets(storeAssets);
            // The billing service connects, then refreshes the inventory (a restore), as the SDK does on start.
            StandInSdkHost.NextFrame(() =>
            {
                StoreEvents.OnBillingSupported();
                Restore();
            });
            return true;
        }

        public static bool TransactionsAlreadyRestored()
        {
            return restored;
        }

        public static void RestoreTransactions()
        {
            StandInSdkHost.NextFrame(Restore);
        }

        static void Restore()
        {
            StoreEvents.OnRestoreTransactionsStarted();
            // The stand-in market holds no owned purchases, so nothing is restored.
            StandInSdkHost.NextFrame(() =>
            {
                restored = true;
                StoreEvents.OnRestoreTransactionsFinished(true);
            });
        }

        public static void BuyMarketItem(string productId, string payload)
        {
            var item = StoreInfo.GetPurchasableItemWithProductId(productId);
            purchasing[item.ItemId] = payload;
            Debug.Log("[Soomla stand-in] purchase of " + productId + " started; it stays unpaid unless a test completes it");
        }

        // Test hook: the market reports the purchase of itemId (orderId and purchaseToken are read from originalJson).
        public static bool StandInCompletePurchase(string itemId, string payload, string originalJson = "", string signature = "")
        {
            var item = FindMarketItem(itemId);
            if (item == null)
                return false;
            purchasing.Remove(itemId);
            var extra = new Dictionary<string, string> { { "originalJson", originalJson ?? "" }, { "signature", signature ?? "" } };
            if (originalJson != null && originalJson.TrimStart().StartsWith("{"))
            {
                var json = JObject.Parse(originalJson);
                foreach (var key in new[] { "orderId", "purchaseToken" })
                    if (json[key] != null)
                        extra[key] = (string)json[key];
            }
            StoreEvents.OnMarketPurchase(item, payload, extra);
            return true;
        }

        // Test hook: the player cancels the purchase of itemId that BuyItem started.
        public static bool StandInCancelPurchase(string itemId)
        {
            var item = FindMarketItem(itemId);
            if (item == null || !purchasing.Remove(itemId))
                return false;
            StoreEvents.OnMarketPurchaseCancelled(item);
            return true;
        }

        static PurchasableVirtualItem FindMarketItem(string itemId)
        {
            try
            {
                var item = StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem;
                return item != null && item.PurchaseType is PurchaseWithMarket ? item : null;
            }
            catch (VirtualItemNotFoundException)
            {
                return null;
            }
        }
    }
}
