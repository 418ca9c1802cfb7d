// Stand-in for Fabric Answers (no service): events go to the log and to Answers.Events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fabric.Answers
{
    public static class Answers
    {
        public static readonly List<(string Name, Dictionary<string, object> Data)> Events = new List<(string, Dictionary<string, object>)>();

        public static void LogPurchase(decimal? price = null, string currency = null, bool? success = null, string itemName = null,
            string itemType = null, string itemId = null, Dictionary<string, object> customAttributes = null)
        {
            Record("Purchase", customAttributes, ("itemPrice", price), ("currency", currency), ("success", success),
                ("itemName", itemName), ("itemType", itemType), ("itemId", itemId));
        }

        public static void LogLevelStart(string level = null, Dictionary<string, object> customAttributes = null)
        {
            Record("Level Start", customAttributes, ("levelName", level));
        }

        public static void LogLevelEnd(string level = null, double? score = null, bool? success = null, Dictionary<string, object> customAttributes = null)
        {
            Record("Level End", customAttributes, ("levelName", level), ("score", score), ("success", success));
        }

        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                Debug.LogWarning("Answers' Custom Events require event names. Skipping this event.");
                return;
            }
            Record(eventName, customAttributes);
        }

        /// <summary>
        /// Each event is only kept in Events and written to the Unity log, whereas Fabric Answers
        /// sends events to its service. Null fields are left out, and a field overrides a custom
        /// attribute with the same key.
        /// </summary>
        static void Record(string name, Dictionary<string, object> customAttributes, params (string Key, object Value)[] fields)
        {
            var data = customAttributes == null ? new Dictionary<string, object>() : new Dictionary<string, object>(customAttributes);
            foreach (var field in fields)
                if (field.Value != null)
                    data[field.Key] = field.Value;
            Events.Add((name, data));
            Debug.Log("[Answers] " + name + " {" + string.Join(", ", data.Select(kv => kv.Key + "=" + kv.Value)) + "}");
        }
    }
}
