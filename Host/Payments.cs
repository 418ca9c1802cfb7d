using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The Splash's payment start-up: the Soomla store with its listeners, and the Unity IAP
        /// items from the price list; the analytics, a purchase listener too, on the initializer's
        /// object, which outlives the Splash.
        /// </summary>
        static partial void BuildPayments()
        {
            new GameObject("PaymentStartUp").AddComponent<PaymentStartUp>();
            GameObject initializer = new GameObject("PurchaseItemInitializer");
            initializer.AddComponent<PurchaseItemInitializer>();
            initializer.AddComponent<AnalyticsIntegration>();
        }

        /// <summary>
        /// The shop's gem tab: the six gem packs bought with real money, with their gems as
        /// PaymentItems has them and their prices (toman) as the price list has them.
        /// </summary>
        static partial void BuildPaymentsMenu(GameObject uiRoot)
        {
            GameObject gemTab = uiRoot.GetComponentInChildren<ShopPanel>(true).transform.Find("GemTab").gameObject;
            Soomla.Store.VirtualCurrencyPack[] packs = new PaymentItems().GetCurrencyPacks();
            int[] prices = { 999, 19999, 49999, 99999, 199999, 399999 };
            for (int i = 0; i < packs.Length; i++)
            {
                StoreBuyCard card = Prefabs.Child(gemTab, "GemPack" + (i + 1)).AddComponent<StoreBuyCard>();
                card.StoreID = packs[i].ItemId;
                card.typeOfItem = ResourceType.Gem;
                card.count = packs[i].CurrencyAmount;
                card.Price = prices[i];
                card.PriceLabel = Prefabs.Label(card.gameObject, "Price");
                card.CountLabel = Prefabs.Label(card.gameObject, "Count");
            }
        }
    }
}
