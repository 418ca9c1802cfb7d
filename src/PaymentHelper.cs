using System.Collections;
using System.Collections.Generic;
using System;
using Soomla.Store;
using Soomla;
using UnityEngine;
using System.Reflection;
using System.Collections;
using System.Globalization;
using System.Security.Cryptography;
using PaymentProtocol;
using System.Web;
using SimpleJSON;
using System.Linq;
using ServerEvents;

public static class PaymentHelper
{
    public class ProveAnswer
    {
        public string ok;
        public bool response;
        public string token;
        public ProveAnswer() { }
    }
    private class PaymentBackUp
    {
        public List<PaymentBuyInfo> items = new List<PaymentBuyInfo>();
    }
    private class PaymentBuyInfo
    {
        public PurchasableVirtualItem Item;
        public string Payload;
        public Dictionary<string, string> extra;
        public PaymentBuyInfo(PurchasableVirtualItem Item, string Payload, Dictionary<string, string> extra)
        {
            this.Item = Item;
            this.Payload = Payload;
            this.extra = extra;
        }
    }

    public static Dictionary<string, string> ItemIDToMarketID;
    public static Dictionary<string, string> MarketIDToItemID;

    private static IranAppsInAppBillingHelper iranAppsHelper;

    public static void AddItems(IEnumerable items)
    {
        if (ItemIDToMarketID == null)
        {
            ItemIDToMarketID = new Dictionary<string, string>();
            MarketIDToItemID = new Dictionary<string, string>();
            _items = new Dictionary<string, VirtualItem>();
        }

        foreach (VirtualItem VItem in items)
        {
            if (!_items.ContainsKey(VItem.ID))
            {
                _items.Add(VItem.ID, VItem);

                PurchasableVirtualItem PItem = (PurchasableVirtualItem)VItem;
                PurchaseWithMarket PMItem = PItem.PurchaseType as PurchaseWithMarket;
                ItemIDToMarketID.Add(VItem.ID, PMItem.MarketItem.ProductId);
                MarketIDToItemID.Add(PMItem.MarketItem.ProductId, VItem.ID);
            }
        }
    }



    static Dictionary<string, VirtualItem> _items;


    public static int InitIranApps(IranAppsInAppBillingHelper helper)
    {
        iranAppsHelper = helper;
        return iranAppsHelper.SetupInAppBilling();
    }

    public static Action OnPurchaseFlowStarted = () => { };
    public static Action<bool> OnPurchaseFlowEnded = (bool a) => { };

    public static bool initialized = false;

    internal static HashSet<IPaymentListener> paymentListeners = new HashSet<IPaymentListener>();

    public static void OnIranAppsInitStatus(bool connected)
    {
        if (!connected)
            iranAppsHelper.SetupInAppBilling();
        else
        {
            initialized = true;
            iranAppsHelper.GetPurchases();
        }
    }

    public static void OnIranAppsRecovery(string MartketID, string payLoad, string Token, string orderId)
    {
        VirtualItem pitem = GetItemByID(PaymentHelper.MarketIDToItemID[MartketID]);
        Dictionary<string, string> extra = new Dictionary<string, string>();
        extra.Add("purchaseToken", Token);
        extra.Add("orderId", orderId);
        AndroidHelper.Instance.Toast("خرید انجام شد");
        OnSoomlaRecovery(pitem, payLoad, extra);
    }
    public static void RegisterPaymentListener(IPaymentListener listener)
    {
        if (listener == null)
        {
            throw new ArgumentNullException("listener");
        }

        if (!paymentListeners.Contains(listener))
        {
            paymentListeners.Add(listener);
        }
        else
        {
            UnityEngine.Debug.LogError("You tried to register a IPaymentListener that is already registered!");
        }
    }

    public static void UnregisterPaymentListener(IPaymentListener listener)
    {
        if (listener == null)
        {
            throw new ArgumentNullException("listener");
        }

        if (paymentListeners.Contains(listener))
        {
            paymentListeners.Remove(listener);
        }
    }
    public static void OnSoomlaRecovery(VirtualItem item, string payLoad, Dictionary<string, string> extra)
    {
        foreach (var type in Assembly.GetExecutingAssembly().GetTypes())
        {
            if (type.GetCustomAttributes(typeof(RecoveryAttribute), true).Length > 0)
            {
                var method = type.GetMethod("OnRecovery");
                if (method == null || !method.IsStatic || method.ReturnType != typeof(void) || method.GetParameters()[0].ParameterType != typeof(VirtualItem))
                {
                    UnityEngine.Debug.LogError("The class marked with RecoveryAttribute but doesn't have OnRecovery method , OnRecovery must be a STATIC VOID method having only one parameter of type Soomla.Store.VirtualItem");
                    continue;
                }
                method.Invoke(null, new object[] { item, payLoad, extra });
            }
        }
    }

    public static void OnMyketBuy(MyketWrapper.PurchaseInfo info)
    {
        string MartketID = info.productId;
        PurchasableVirtualItem pitem = (PurchasableVirtualItem)GetItemByID(PaymentHelper.MarketIDToItemID[MartketID]);
        Dictionary<string, string> extra = new Dictionary<string, string>();
        extra.Add("purchaseToken", info.purchaseToken);
        extra.Add("orderId", info.orderID);
        OnSoomlaBuy(pitem, info.developerPayload, extra);
    }
    public static void OnIranAppsBuy(BuyResult result)
    {
        string MartketID = result.GetPurchaseItem().GetProductId();
        PurchasableVirtualItem pitem = (PurchasableVirtualItem)GetItemByID(PaymentHelper.MarketIDToItemID[MartketID]);
        OnSoomlaBuy(pitem, result.GetPurchaseItem().GetDeveloperPayload(), null);
    }

    public static void OnSoomlaBuy(PurchasableVirtualItem pItem, string payLoad, Dictionary<string, string> extra)
    {


        Debug.Log(" OnSoomlaBuy : " + pItem.ID);

        if (PaymentSecurity.verify(extra["originalJson"], extra["signature"], StoreSettings.XmlPublicKey))
        {
            Debug.Log("Payment Verified");
            OnMarketPurchase(pItem, payLoad, extra);
        }
        else
        {
            Debug.Log("Verification failed");
        }
        OnPurchaseFlowEnded(true);
    }

    private static PaymentBuyInfo CacheBuyInfoRecovery = null;
    private static PaymentBuyInfo CacheBuyInfo = null;

    private static int TriedCount = 0;


    public static bool BuyItem(string ItemID)
    {




        Debug.Log("BuyItem Called");
        if (!Application.genuine)
        {
            return false;
        }

        Debug.Log("BuyItem Prcedure");

        string payLoad = GameManager.Instance.UserName + ItemID;

        if (!initialized)
        {
            ShowToast("برای خرید نیاز به برنامه کافه بازار دارید");
            return false;
        }
        else
        {
#if UNITY_ANDROID
            OnPurchaseFlowStarted();
            StoreInventory.BuyItem(ItemID, payLoad);

#elif UNITY_IOS
            OnPurchaseFlowStarted();
            StoreInventory.BuyItem(ItemID, payLoad);
#endif
            return true;
        }

    }

    public static VirtualItem GetItemByID(string ID)
    {
        try
        {
            return _items[ID];
        }
        catch (Exception)
        {
            throw new Exception("Virtual Item not found by ID: " + ID);
        }
    }

    //Gets the price and currency code of the item in Local Language and Local Currency.  
    public static string GetGooglePlayPriceAndCurrency(string ItemID)
    {
        PurchasableVirtualItem PFItem = null;
        try
        {
            PFItem = (PurchasableVirtualItem)(StoreInfo.GetItemByItemId(ItemID));
        }
        catch (VirtualItemNotFoundException e)
        {
            Debug.LogError(e.Message + "  \n  " + e.StackTrace);
            return "Buy";
        }
        PurchaseWithMarket PWMFItem = PFItem.PurchaseType as PurchaseWithMarket;

        //Checking if the Property is Empty

        if (string.IsNullOrEmpty(PWMFItem.MarketItem.MarketPriceAndCurrency))
        {
            return "Buy";
        }
        return PWMFItem.MarketItem.MarketPriceAndCurrency;
    }

    //Parse the local google Play currency format to decimal type   
    public static float GetGooglePlayPrice(string ItemID)
    {

        string LocalPriceAndCurrency = GetGooglePlayPriceAndCurrency(ItemID);

        string OnlyPrice = string.Empty;

        //Parse the local google Play currency format to decimal type   
        for (int i = 0; i < LocalPriceAndCurrency.Length; i++)
        {
            if ((LocalPriceAndCurrency[i] >= '0' && LocalPriceAndCurrency[i] <= '9') || LocalPriceAndCurrency[i] == ',' || LocalPriceAndCurrency[i] == '.')
            {
                OnlyPrice += LocalPriceAndCurrency[i];
            }
        }
        return float.Parse(OnlyPrice, CultureInfo.InvariantCulture);
    }


    //Parse the local google Play currency format to currency code type   

    public static string GetGooglePlayCurrency(string ItemID)
    {
        string LocalPriceAndCurrency = GetGooglePlayPriceAndCurrency(ItemID);

        string CurrencyCode = string.Empty;

        //Keep every character that is not part of the price
        for (int i = 0; i < LocalPriceAndCurrency.Length; i++)
        {
            if (!IsDigit(LocalPriceAndCurrency[i]))
            {
                CurrencyCode += LocalPriceAndCurrency[i];
            }
        }
        if (string.IsNullOrEmpty(CurrencyCode))
        {
            CurrencyCode = "$";
        }
        return CurrencyCode;
    }
    static bool IsDigit(char c)
    {
        return (c >= '0' && c <= '9') || c == '.' || c == ',';
    }

    static void ShowToast(string Message)
    {
#if UNITY_ANDROID && !UNITY_EDITOR
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidHelper.Instance.Toast(Message);
        }
#endif
    }

    //recevies the payment has been received from google play.
    private static void OnMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
    {
        // flag to determine if there are proper payment handler within the listeners
        bool isNotHandled = false;
        foreach (IPaymentListener listener in paymentListeners)
        {
            // check for certain ids within the listener, if it shoulde be handled by game's local payment
            string[] handledIds = listener.GetHandledIds();
            if (handledIds != null && handledIds.Length > 0 && !isNotHandled)
            {
                for (int i = 0, size = handledIds.Length; i < size; i++)
                {
                    // set the flag
                    if (handledIds[i].Equals(item.ID))
                    {
                        isNotHandled = true;
                        break;
                    }
                }
            }
            listener.OnMarketPurchase(item, payload, extra);
        }

        // if not handled by the game's listeners, pass the purchase to the recovery handlers
        if (!isNotHandled)
        {
            OnSoomlaRecovery(item, payload, extra);
        }


        Achievements.Instance.CheckFirstDeal();

    }
}
