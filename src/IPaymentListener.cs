using System.Collections.Generic;
using Soomla.Store;

public interface IPaymentListener
{
    string[] GetHandledIds();

    void OnMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra);

    /// <summary>
    /// The Unity IAP route's form: hands the bought product on as its store item.
    /// </summary>
    void OnMarketPurchase(string productId)
    {
        OnMarketPurchase((PurchasableVirtualItem)PaymentHelper.GetItemByID(PaymentHelper.MarketIDToItemID[productId]), string.Empty, new Dictionary<string, string>());
    }
}
