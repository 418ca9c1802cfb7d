// Stand-in for the Myket billing wrapper: it holds no purchases and answers unpaid; only a test's call to
// StandInCompletePurchase reports a purchase through PurchaseSucceeded.
using System;

public class MyketWrapper
{
    public class PurchaseInfo
    {
        public string productId;
        public string purchaseToken;
        public string orderID;
        public string developerPayload;
    }

    public static event Action<PurchaseInfo> PurchaseSucceeded;

    // Test hook: the market reports the purchase described by info.
    public static void StandInCompletePurchase(PurchaseInfo info)
    {
        PurchaseSucceeded?.Invoke(info);
    }
}
