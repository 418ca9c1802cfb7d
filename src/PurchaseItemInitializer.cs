/*
 * Builds the store's purchase catalogue once the price list is available, and holds the shared set
 * of payment listeners. Awake keeps the object across scene loads and calls Init. Init waits on
 * ShopPrices.CheckPricelist, turns every store ID in the nested PriceList into a
 * PaymentListenerItem, and initializes the purchase manager with a validator that accepts every
 * product.
 */
#region using

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

#endregion

public class PurchaseItemInitializer : MonoBehaviour
{
    private bool isInit;

    /// <summary>
    /// Initialized from PaymentHelper.paymentListeners when the type is first used;
    /// PaymentListenerItem reads this same field.
    /// </summary>
    public static HashSet<IPaymentListener> paymentListeners = PaymentHelper.paymentListeners;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        Init();
    }

    void Init()
    {
        // isInit becomes true only inside the price-list callback, so a second Init call before
        // that callback has run requests the list again.
        if (isInit)
            return;

        ShopPrices.CheckPricelist(() =>
        {
            var items = new List<ZenvoTor.IAP.PurchaseItem>();
            foreach (var key in ShopPrices.PriceList)
            {
                foreach (var key2 in key.Value)
                {
                    foreach (var item in key2.Value)
                    {
                        // Adds one item per third-level PriceList entry; the store ID is the only
                        // value taken from that entry.
                        items.Add(new PaymentListenerItem(item.Value.itemStoreId));
                        Debug.Log("item store id " + item.Value.itemStoreId);
                    }
                }
            }

            ZenvoTor.IAP.PurchaseItemManager.Initialize(items.ToArray(),
                new DummyPurchaseValidator());

            isInit = true;
        });
    }

    public static void RegisterPaymentListener(IPaymentListener listener)
    {
        if (listener == null) throw new ArgumentNullException("listener");
        if (!paymentListeners.Contains(listener))
        {
            paymentListeners.Add(listener);
        }
        else
        {
            // A duplicate registration is logged and ignored, so each listener appears once in the
            // set.
            Debug.LogError("You tried to register a IPaymentListener that is already registered!");
        }
    }

    public static void UnregisterPaymentListener(IPaymentListener listener)
    {
        if (listener == null) throw new ArgumentNullException("listener");

        if (paymentListeners.Contains(listener))
        {
            paymentListeners.Remove(listener);
        }
    }

    public class DummyPurchaseValidator : ZenvoTor.IAP.IPurchaseValidator
    {
        public bool Validate(Product product)
        {
            return true;
        }
    }
}
