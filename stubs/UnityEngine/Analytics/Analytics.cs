// Stand-in for Unity Analytics (no service): events go to the log and to Analytics.Events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        NotInitialized,
        AnalyticsDisabled,
        TooManyItems,
        SizeLimitReached,
        TooManyRequests,
        InvalidData,
        UnsupportedPlatform
    }

    public static class Analytics
    {
        public static readonly List<(string Name, Dictionary<string, object> Data)> Events = new List<(string, Dictionary<string, object>)>();

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency)
        {
            if (string.IsNullOrEmpty(productId))
                return AnalyticsResult.InvalidData;
            return Record("Transaction", new Dictionary<string, object> { { "productId", productId }, { "amount", amount }, { "currency", currency } });
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName))
                throw new ArgumentException("Cannot set custom event name to an empty or null string");
            if (eventData != null && eventData.Count > 10)
                return AnalyticsResult.TooManyItems;
            return Record(customEventName, eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData));
        }

        public static AnalyticsResult SetUserId(string userId)
        {
            return Record("SetUserId", new Dictionary<string, object> { { "userId", userId } });
        }

        static AnalyticsResult Record(string name, Dictionary<string, object> data)
        {
            Events.Add((name, data));
            Debug.Log("[Analytics] " + name + " {" + string.Join(", ", data.Select(kv => kv.Key + "=" + kv.Value)) + "}");
            // Every event answers Ok here and nothing is sent; Unity Analytics can also answer
            // NotInitialized or AnalyticsDisabled.
            return AnalyticsResult.Ok;
        }
    }
}
