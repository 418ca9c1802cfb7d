// Stand-in for Unity Mobile Notifications (Android): channels, scheduled and cancelled notifications are
// kept in AndroidNotificationCenter's lists; nothing is shown.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Unity.Notifications.Android
{
    public enum Importance { None = 0, Low = 2, Default = 3, High = 4 }

    public enum NotificationStyle { None = 0, BigTextStyle = 2 }

    public struct AndroidNotificationChannel
    {
        public AndroidNotificationChannel(string id, string name, string description, Importance importance)
        {
            Id = id;
            Name = name;
            Description = description;
            Importance = importance;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Importance Importance { get; set; }
    }

    public struct AndroidNotification
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string SmallIcon { get; set; }
        public string LargeIcon { get; set; }
        public DateTime FireTime { get; set; }
        public NotificationStyle Style { get; set; }
        public bool ShouldAutoCancel { get; set; }
        public string IntentData { get; set; }
    }

    public static class AndroidNotificationCenter
    {
        static readonly Dictionary<string, AndroidNotificationChannel> channels = new Dictionary<string, AndroidNotificationChannel>();
        /// <summary>
        /// Scheduled and Cancelled exist only in this stub: the real center posts notifications to
        /// the device and keeps no such lists. Here, sending again with the same ID replaces the
        /// earlier entry.
        /// </summary>
        public static readonly List<(int Id, string ChannelId, AndroidNotification Notification)> Scheduled = new List<(int, string, AndroidNotification)>();
        public static readonly List<int> Cancelled = new List<int>();

        public static void RegisterNotificationChannel(AndroidNotificationChannel channel)
        {
            if (string.IsNullOrEmpty(channel.Id))
                throw new ArgumentException("Cannot register notification channel, the channel ID is not specified.");
            channels[channel.Id] = channel;
        }

        public static void SendNotificationWithExplicitID(AndroidNotification notification, string channelId, int id)
        {
            if (!channels.ContainsKey(channelId ?? ""))
                Debug.LogWarning("Notification channel " + channelId + " is not registered.");
            Scheduled.RemoveAll(n => n.Id == id);
            Scheduled.Add((id, channelId, notification));
            Debug.Log("[Notifications] scheduled " + id + " at " + notification.FireTime + ": " + notification.Title);
        }

        public static void CancelNotification(int id)
        {
            Scheduled.RemoveAll(n => n.Id == id);
            // Each cancel is recorded, even for an ID that was never scheduled.
            Cancelled.Add(id);
        }
    }
}
