using System;
using System.Collections.Generic;
using Soomla.Store;

/// <summary>
/// A payment listener made from a callback: every market purchase is handed on to it.
/// </summary>
public class DummyPaymentListener : IPaymentListener
{
    readonly Action<PurchasableVirtualItem, string, Dictionary<string, string>> onPurchase;
    readonly string[] handledIds;

    public DummyPaymentListener(Action<PurchasableVirtualItem, string, Dictionary<string, string>> onPurchase, string[] handledIds)
    {
        this.onPurchase = onPurchase;
        this.handledIds = handledIds;
    }

    public string[] GetHandledIds()
    {
        return handledIds;
    }

    public void OnMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
    {
        onPurchase(item, payload, extra);
    }
}
