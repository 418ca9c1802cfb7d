// Stand-in for the IranApps in-app billing SDK: the service holds no purchases, so it answers unpaid.
// PurchaseItem and InAppError are the SDK's types that its SimpleJSON-based PurchaseSerializer reads.
using UnityEngine;

public class IranAppsInAppBillingHelper
{
    // 0: setup started.
    public int SetupInAppBilling()
    {
        return 0;
    }

    public void GetPurchases()
    {
        Debug.Log("[IranApps stand-in] no owned purchases to report");
    }
}

namespace SimpleJSON
{
    public class PurchaseItem
    {
        string productId;
        string developerPayload;

        public static PurchaseItem FromJson(JSONNode node)
        {
            return new PurchaseItem { productId = (string)node["productId"], developerPayload = (string)node["developerPayload"] };
        }

        public string GetProductId() { return productId; }
        public string GetDeveloperPayload() { return developerPayload; }
    }

    public class InAppError
    {
        public string Message { get; private set; }

        public static InAppError Create(string message)
        {
            return new InAppError { Message = message };
        }
    }
}
