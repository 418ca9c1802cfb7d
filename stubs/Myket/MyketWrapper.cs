// Stand-in for the Myket billing wrapper: it holds no purchases and answers unpaid.

public class MyketWrapper
{
    public class PurchaseInfo
    {
        public string productId;
        public string purchaseToken;
        public string orderID;
        public string developerPayload;
    }
}
