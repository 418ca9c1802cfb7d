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
        /// The shop's gem tab: a gem pack bought with real money.
        /// </summary>
        static partial void BuildPaymentsMenu(GameObject uiRoot)
        {
            GameObject gemTab = uiRoot.GetComponentInChildren<ShopPanel>(true).transform.Find("GemTab").gameObject;
            StoreBuyCard card = Prefabs.Child(gemTab, "GemPack1").AddComponent<StoreBuyCard>();
            card.StoreID = PaymentItems.GEM_PACK_1_ID;
            card.typeOfItem = ResourceType.Gem;
            card.count = 80;
            card.Price = 2450;
            card.PriceLabel = Prefabs.Label(card.gameObject, "Price");
            card.CountLabel = Prefabs.Label(card.gameObject, "Count");
        }
    }
}
