// Stand-in for the IranApps in-app billing SDK: the service connects a frame after setup and holds no purchases,
// so it answers unpaid; only a test's call to StandInCompletePurchase reports a purchase (as the SDK's BuyResult JSON).
// PurchaseItem and InAppError are the SDK's types that its SimpleJSON-based PurchaseSerializer reads.
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class IranAppsInAppBillingHelper
{
    public event Action<bool> SetupFinished;
    public event Action<string> PurchaseFinished;

    // 0: setup started; the connection result follows through SetupFinished.
    public int SetupInAppBilling()
    {
        StandInSdkHost.NextFrame(() => SetupFinished?.Invoke(true));
        return 0;
    }

    public void GetPurchases()
    {
        Debug.Log("[IranApps stand-in] no owned purchases to report");
    }

    // Test hook: the market reports the purchase of productId.
    public void StandInCompletePurchase(string productId, string developerPayload)
    {
        var item = new JObject { ["productId"] = productId, ["developerPayload"] = developerPayload ?? "" };
        PurchaseFinished?.Invoke(new JObject { ["success"] = true, ["item"] = item }.ToString(Newtonsoft.Json.Formatting.None));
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
