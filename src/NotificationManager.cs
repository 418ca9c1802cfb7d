/*
 * On start, schedules the four inactivity reminders again, which resets their fire times.
 */
#region

using UnityEngine;

#endregion

public class NotificationManager : MonoBehaviour
{
    private void Start()
    {
        LocalNotificationManager.EnqueueAllInactiveNotifications();
    }
}
