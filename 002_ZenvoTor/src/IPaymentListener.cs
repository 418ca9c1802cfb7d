using System.Collections.Generic;
using Soomla.Store;

public interface IPaymentListener
{
    string[] GetHandledIds();

    void OnMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra);
}
