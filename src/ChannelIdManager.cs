/*
 * Describes the Android notification channels the game posts to: a fixed internal default channel,
 * plus optional channels held as NotificationChannel data. CreateChannels registers both sets with
 * the notification center.
 */
using Unity.Notifications.Android;
using UnityEngine.Events;

public static class ChannelIdManager
{
    public const string DEFAULT_CHANNEL_ID = "default";

    /// <summary>
    /// Built in the static initializer, so the localized name and description are read once, when
    /// the class is first used. A later language change does not update them.
    /// </summary>
    public static AndroidNotificationChannel[] InternalChannels = new[]
    {
        new AndroidNotificationChannel
        {
            Id = DEFAULT_CHANNEL_ID,
            Name = Localization.Get("Default_Channel_Name"),
            Description = Localization.Get("Default_Channel_Description"),
            Importance = Importance.Default
        }
    };

    public static NotificationChannel[] ServerChannels;


    public static void GetServerChannels()
    {

    }
    private static void CreateChannels()
    {
        foreach (var internalChannel in InternalChannels)
        {
            AndroidNotificationCenter.RegisterNotificationChannel(internalChannel);
        }
        // ServerChannels stays null until something assigns it; in that case only the internal
        // channels are registered.
        if (ServerChannels != null)
        {
            foreach (var channel in ServerChannels)
            {
                AndroidNotificationCenter.RegisterNotificationChannel(new AndroidNotificationChannel(channel.id, channel.name, channel.desc, (Importance)channel.importance));
            }
        }
    }

    public class NotificationChannel
    {
        public string id;
        public virtual string name { get; set; }
        public virtual string desc { get; set; }
        /// <summary>
        /// Cast straight to Importance when registering, so the default 3 becomes
        /// Importance.Default; the value is not range-checked.
        /// </summary>
        public int importance = 3;
    }
}
