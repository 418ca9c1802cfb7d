/*
 * Card that buys StoreID through PaymentHelper instead of with gems. It is registered as a payment
 * listener from Awake to OnDestroy and records the last clicked card in a static field. When a
 * purchase of its StoreID completes and it was that card, it shows a completion message whose
 * button plays the gem effect. UpdateUI only writes count and price and skips missing labels.
 */
using UnityEngine;
using Soomla.Store;
using System.Collections.Generic;

public class StoreBuyCard : GlobalBuyCard, IPaymentListener
{
    [Header("StoreID")]
    public string StoreID;

    /// <summary>
    /// Static, so among several cards only the last clicked one reacts to a purchase.
    /// </summary>
    private static int _lastClickedItem;

    protected override void UpdateUI()
    {
        if (CountLabel != null)
        {
            // Plain ToString, unlike the thousands grouping in the base card.
            CountLabel.text = count.ToString();
        }

        if (PriceLabel != null)
        {
            PriceLabel.text = Price.ToString();
        }
    } 

    void Awake()
    {
        PaymentHelper.RegisterPaymentListener(this);
    }

    void OnDestroy()
    {
        PaymentHelper.UnregisterPaymentListener(this);
    }

    protected override void OnClick()
    {
        if (Deactive) return;

        // The instance id tells cards apart even when several share one store item.
        _lastClickedItem = GetInstanceID();
        PaymentHelper.BuyItem(StoreID);
    }
    public string[] GetHandledIds()
    {
        return null;
    }

    public void OnMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
    {
        // Both the clicked card and the item id must match, so a purchase from another card or
        // product is ignored.
        if (_lastClickedItem == GetInstanceID() && StoreID == item.ID)
        {
            EzMessageBox.Show(Localization.Get("PURCHASE_COMPLETED"), string.Empty,
                EzMessageBox.ButtonsModes.OkOnly).OnResult =
                button =>
                {
                    ShopMenu.Instance.UpdateResourceWithEffect(ResourceType.Gem, transform.position);
                };
        }
    }
}
