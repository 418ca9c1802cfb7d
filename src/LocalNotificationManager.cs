/*
 * Schedules the game's local Android notifications on the default channel. Each public Enqueue
 * method builds a LocalNotificationInfo with a fixed ID and a localized title and body.
 * EnqueueLocalNotification then cancels whatever is pending under that ID before sending the new
 * notification. As a result, each kind of notification has at most one pending instance, and
 * enqueueing it again moves it later. The static constructor registers the channel before any of
 * these calls can send.
 */
#region

using System;
using Newtonsoft.Json;
using Unity.Notifications.Android;
using UnityEngine;

#endregion

public static class LocalNotificationManager
{
    private static bool showedFormulaNotification;

    /// <summary>
    /// Each kind of notification owns one ID, and reusing an ID makes a new notification replace
    /// the old one.
    /// </summary>
    private const int FORMULA_NOTIFICATION_ID = 100,
                                            FORMULA_NO_DELAY_NOTIFICATION_ID = 101,
                                            INACTIVE_1_DAY_NOTIFICATION_ID = 200,
                                            INACTIVE_3_DAY_NOTIFICATION_ID = 201,
                                            INACTIVE_7_DAY_NOTIFICATION_ID = 202,
                                            INACTIVE_30_DAY_NOTIFICATION_ID = 203,
                                            PROMOTION_NOTIFICATION_ID = 300,
                                            DAILY_AWARD_NOTIFICATION_ID = 400,
                                            FULL_FUEL_NOTIFICATION_ID = 500,
                                            JAIL_EFFECT_OVER_NOTIFICATION_ID = 600,
                                            AID_AWARD_NOTIFICATION_ID = 610,
                                            FREE_GEM_NOTIF_ID = 611;

    /// <summary>
    /// Runs once, on first use of the class, so the default channel is registered before the first
    /// send. It uses the same channel ID that ChannelIdManager publishes.
    /// </summary>
    static LocalNotificationManager()
    {
        AndroidNotificationCenter.RegisterNotificationChannel(new AndroidNotificationChannel
        {
            Id = ChannelIdManager.DEFAULT_CHANNEL_ID,
            Name = "Vaneti",
            Importance = Importance.Default,
            Description = "Generic notifications"
        });
    }

    public static void EnqueueFreeGemNotification(TimeSpan delay)
    {
        EnqueueLocalNotification(new LocalNotificationInfo(FREE_GEM_NOTIF_ID, delay, Localization.Get("FREE_GEM"),
            Localization.Get("FREE_GEM_READY")));
    }

    public static void EnqueueAidAwardNotification(TimeSpan delay)
    {
        EnqueueLocalNotification(new LocalNotificationInfo(AID_AWARD_NOTIFICATION_ID, delay,
            Localization.Get("EYDI_NOTIF_TITLE"), Localization.Get("EYDI_NOTIF_CONTENT")));
    }

    public static void EnqueueDailyAwardNotification(TimeSpan delay)
    {
        EnqueueLocalNotification(new LocalNotificationInfo(DAILY_AWARD_NOTIFICATION_ID, delay,
            Localization.Get("DAILY_AWARD"), Localization.Get("DAILY_AWARD_NOTIF_DESC")));
    }

    /// <summary>
    /// Schedules four reminders at 1, 3, 7 and 30 days from now, each under its own ID, so all four
    /// stay pending together. Calling this again, as NotificationManager does on start, cancels all
    /// four and restarts their clocks. A reminder therefore fires only if nothing calls this again
    /// before it falls due.
    /// </summary>
    public static void EnqueueAllInactiveNotifications()
    {
        EnqueueLocalNotification(new LocalNotificationInfo(INACTIVE_1_DAY_NOTIFICATION_ID, TimeSpan.FromDays(1),
         Localization.Get("INACTIVE_1_DAY_NOTIFICATION_TITTLE"),
         Localization.Get("INACTIVE_1_DAY_NOTIFICATION_CONTENT"),
         new MobileNotificationIntentData("INACTIVE_1_DAY_NOTIFICATION_CONTENT", "-1")));

        EnqueueLocalNotification(new LocalNotificationInfo(INACTIVE_3_DAY_NOTIFICATION_ID, TimeSpan.FromDays(3),
          Localization.Get("INACTIVE_3_DAY_NOTIFICATION_TITTLE"),
          Localization.Get("INACTIVE_3_DAY_NOTIFICATION_CONTENT"), new MobileNotificationIntentData("INACTIVE_3_DAY_NOTIFICATION_CONTENT", "-1")));

        EnqueueLocalNotification(new LocalNotificationInfo(INACTIVE_7_DAY_NOTIFICATION_ID, TimeSpan.FromDays(7),
          Localization.Get("INACTIVE_7_DAY_NOTIFICATION_TITTLE"),
          Localization.Get("INACTIVE_7_DAY_NOTIFICATION_CONTENT"), new MobileNotificationIntentData("INACTIVE_7_DAY_NOTIFICATION_CONTENT", "-1")));

        EnqueueLocalNotification(new LocalNotificationInfo(INACTIVE_30_DAY_NOTIFICATION_ID, TimeSpan.FromDays(30),
          Localization.Get("INACTIVE_30_DAY_NOTIFICATION_TITTLE"),
          Localization.Get("INACTIVE_30_DAY_NOTIFICATION_CONTENT"), new MobileNotificationIntentData("INACTIVE_30_DAY_NOTIFICATION_CONTENT", "-1")));
    }
    public static void EnqueuePromotionNotification(TimeSpan delay)
    {
        EnqueueLocalNotification(new LocalNotificationInfo(PROMOTION_NOTIFICATION_ID, delay,
           Localization.Get("NotificationPromotionTitle"),
           Localization.Get("NotificationPromotionContent"), new MobileNotificationIntentData("NotificationPromotionContent", "0")));
    }

    /// <summary>
    /// Cancels any notification pending or shown under this ID, then sends the new one under the
    /// same ID.
    /// </summary>
    private static void EnqueueLocalNotification(LocalNotificationInfo notificationInfo)
    {
        AndroidNotificationCenter.CancelNotification(notificationInfo.Id);
        // FireTime adds the delay's TotalMinutes as a double, so sub-minute parts survive: a
        // 90-second delay fires 1.5 minutes after DateTime.Now, in local time. ShouldAutoCancel
        // removes the notification when it is tapped, and BigTextStyle lets a long body expand.
        // The two icon names refer to icon resources the app build must provide.
        AndroidNotification notification = new AndroidNotification
        {
            Title = notificationInfo.MessageTitle,
            Text = notificationInfo.MessageBody,
            FireTime = DateTime.Now.AddMinutes(notificationInfo.Delay.TotalMinutes),
            SmallIcon = "smallnotif",
            LargeIcon = "largenotif",
            IntentData = notificationInfo.IntentData,
            Style = NotificationStyle.BigTextStyle,
            ShouldAutoCancel = true
        };

        AndroidNotificationCenter.SendNotificationWithExplicitID(
            notification: notification,
            channelId: ChannelIdManager.DEFAULT_CHANNEL_ID,
            id: notificationInfo.Id);
    }

    private class LocalNotificationInfo
    {
        public int Id { get; }

        public TimeSpan Delay { get; }

        public string MessageTitle { get; }

        public string MessageBody { get; }

        public string IntentData { get; }

        public LocalNotificationInfo(int id, TimeSpan delay, string messageTitle, string messageBody, MobileNotificationIntentData intentData = null)
        {
            this.Id = id;
            this.Delay = delay;
            this.MessageTitle = messageTitle;
            this.MessageBody = messageBody;
            // Stored as JSON text. With no intent data, JsonConvert writes the string "null", so
            // IntentData is never a C# null.
            IntentData = JsonConvert.SerializeObject(intentData);
        }
    }
}
