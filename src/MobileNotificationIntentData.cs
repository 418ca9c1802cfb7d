/*
 * Payload carried as notification intent data; LocalNotificationManager serializes its Title and
 * Data fields to JSON.
 */
using Newtonsoft.Json;

public class MobileNotificationIntentData
{
    public string Title;
    public string Data;
    public MobileNotificationIntentData(string title, string data)
    {
        this.Title = title;
        this.Data = data;
    }
}
