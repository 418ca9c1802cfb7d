/*
 * At start, looks up the localized title and description and, on Android only, asks AndroidHelper
 * to start an alarm with them.
 */
using UnityEngine;
using System;

public class StartAlarmService : MonoBehaviour
{
    private const int NOTIF_ID = 23;
    // Use this for initialization
    private void Start()
    {
        String Title = Localization.Get("GAME_NAME");
        String Description = Localization.Get("ALARM_NOTIF_DESC");

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidHelper.Instance.StartAlarm(Title, Description);
        }
    }

}
