/*
 * Keeps a three-level price table (category, then collection, then item key) that Start seeds from
 * the inspector JSON and that is replaced by the server's reply to a POST request. UpdateData
 * clears the final flag and raises the splash lock level. Whichever comes first, the reply
 * callback or the Timer coroutine, calls PriceListFinal. That lowers the lock level, sets the flag
 * and runs the callbacks queued through CheckPricelist. Lookups turn an item ID into a market ID
 * and scan every item for a matching store id.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections;


public class ShopPrices : MonoBehaviour
{
    public class ForSerialze
    {
        public string data;
    }

    public class ItemPrices
    {
        /// <summary>
        /// JsonProperty lets Newtonsoft fill these private fields. Discount stays 0 when the JSON
        /// leaves it out.
        /// </summary>
        [JsonProperty]
        float discount = 0f;
        [JsonProperty]
        string price;
        [JsonProperty]
        string priceafterdiscount;

        public string Price
        {
            get
            {
                // Both price getters put a space in front, so a stored "1000" is returned as "
                // 1000".
                return " " + price;
            }
        }

        public string PriceAfterDiscount
        {
            get
            {
                return " " + priceafterdiscount;
            }
        }

        public float Discount
        {
            get
            {
                return discount;
            }
        }

        public string itemStoreId;
    }
    public class Collection
    {
        public Dictionary<string, ItemPrices> Items;
    }

    public class Category
    {
        public Dictionary<string, Collection> Collections = null;
    }

    /// <summary>
    /// The table is static and shared by every instance, and each successful parse replaces it
    /// whole rather than merging.
    /// </summary>
    public static Dictionary<string,Dictionary<string, Dictionary<string,ItemPrices> > > PriceList = new Dictionary<string, Dictionary<string, Dictionary<string, ItemPrices>>>();

    public string DefualtJson;
    /// <summary>
    /// Once true, CheckPricelist runs a callback at once instead of queuing it.
    /// </summary>
    static bool HandledTimeout = false;
    static System.Action OnPriceListFinal;
    public float TimeOut = 5f;

    /// <summary>
    /// Calls back once PriceList is final: when the server's reply or the timeout has come.
    /// </summary>
    public static void CheckPricelist(System.Action onFinal)
    {
        if (HandledTimeout)
            onFinal();
        else
            OnPriceListFinal += onFinal;
    }

    static void PriceListFinal()
    {
        // Balances the increment in UpdateData so the splash lock drops once the price list is
        // settled.
        SplashController.LockLevel--;
        HandledTimeout = true;
        if (OnPriceListFinal != null)
            OnPriceListFinal();
        // Cleared after invoking so each queued callback runs only once.
        OnPriceListFinal = null;
    }

    public static void UpdateData()
    {    
        // Each update waits for its own reply or timeout.
        HandledTimeout = false;
        HttpWebRequestSender.Instance.SendPostRequest("users/shop",
                                                      "storename=" + VersionCheck.marketName,
                                                      GetshopData, true, false, HttpWebRequestSender.DefaultTimeOut);
        SplashController.LockLevel++;
    }

    public static ItemPrices GetItemPriceBySoomlaItemID(string soomlaId)
    {
        string marketId;
        try
        {
            // The indexer throws on an unknown ID. The catch turns that into a logged null result.
            marketId = PaymentHelper.ItemIDToMarketID[soomlaId];
        }catch
        {
            Debug.LogError("MarketId Not Found for SoomlaID: " + soomlaId);
            return null;
        }
        // Linear scan over every item, returning the first whose store id matches, in dictionary
        // enumeration order.
        foreach (KeyValuePair<string, Dictionary<string, Dictionary<string, ItemPrices>>> category in PriceList)
        {
            foreach (KeyValuePair<string, Dictionary<string, ItemPrices>> coll in category.Value)
            {
                foreach(KeyValuePair<string, ItemPrices> item in coll.Value)
                {
                    if (item.Value.itemStoreId.Equals(marketId))
                        return item.Value;
                }
            }
        }
        Debug.LogError("No Item In ShopPrices found for: " + marketId);
        return null;
    }

    void Start()
    {
        // The default table is loaded first so lookups work before any reply arrives.
        PriceList = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, Dictionary<string, ItemPrices>>>>(DefualtJson);
        UpdateData();
        StartCoroutine(Timer());
    }

    static void GetshopData(HttpPostResponseData data)
    {
        // A non-OK reply keeps the current table, whether that is the default or an earlier reply,
        // but still finalizes below.
        if (data.StatusCode == System.Net.HttpStatusCode.OK)
        {
            try
            {
                // Parsed into a local first so a failed parse leaves the current table untouched.
                var newPriceList = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, Dictionary<string, ItemPrices>>>>(data.Response);
                PriceList = newPriceList;
            }
            catch
            {
                Debug.LogError("Can not parse '" + data.Response + "' in getShopPriceList");
            }
        }

        // Only the first of reply and timeout finalizes. A reply arriving after the timeout may
        // still replace the table.
        if (!HandledTimeout)
        {
            PriceListFinal();
        }
    }

    IEnumerator Timer()
    {
        yield return new WaitForSeconds(TimeOut);
        if (!HandledTimeout)
        {
            PriceListFinal();
        }
    }

}
