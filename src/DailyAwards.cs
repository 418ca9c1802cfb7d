/*
 * Decides whether today's daily award is shown and with what multiplier. Awake hides the panel and
 * requests the server time; only when a time arrives is the timestamp stored, the panel shown and
 * ShowAward run, which loads saved TimeData, computes the multiplier from the gap in calendar days
 * and hides the panel again if it is zero. GiveItem, called from a clicked DailyAwardItem, rolls
 * one reward once and fades the other slots.
 */
using System;
using System.Linq;
using UnityEngine;

public class DailyAwards : MonoBehaviour, IEzSaver
{
    public DailyAwardItem[] Items;
    public int Multiplier = 1;
    public static bool GotFromServer;
    public GameObject DailyAwardUIObj;
    public UILabel MultiplierLabel;

    private TimeData data;

    private bool Done;

    private void Awake()
    {
        // Hidden until the server's time has come.
        DailyAwardUIObj.SetActive(false);
        new TimeRequest((code, time) =>
        {
            // A destroyed component compares equal to null in Unity, so a late callback does
            // nothing.
            if (this == null || time == null) return;
            GotFromServer = true;
            _timeStamp = new DateTimeOffset(time.time.ToUniversalTime()).ToUnixTimeSeconds();
            DailyAwardUIObj.SetActive(true);
            ShowAward();
        }).Fire(false, true);
    }

    private void ShowAward()
    {
        LoadData();

        CalcMultiplier();

        if (Multiplier <= 0)
        {
            DailyAwardUIObj.SetActive(false);
            return;
        }

        MultiplierLabel.text = Multiplier.ToString();
    }

    public static DateTime TimeStampToDateTime(long timeStamp)
    {
        DateTime baseTs = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return baseTs.AddSeconds(timeStamp).ToLocalTime();
    }

    public void GiveItem(DailyAwardItem item)
    {
        if (Done)
            return;

        Done = true;
        
        // Items is replaced with every DailyAwardItem in the scene, so the roll and the fading
        // cover all of them.
        Items = FindObjectsOfType<DailyAwardItem>();
        float randValue = UnityEngine.Random.Range(0f, 1f);
        // First item whose inclusive band holds the roll; found is used without a null check, so
        // the bands must cover 0 to 1.
        var found = Array.Find(Items, p => p.MinProbable <= randValue && p.MaxProbable >= randValue);
        item.IconName = found.IconName;
        item.logicType = found.logicType;
        item.InstantiateOnOpen = found.InstantiateOnOpen;

        // The int overload excludes its upper bound, hence +1: MinRange 1 and MaxRange 4 give 1 to
        // 4.
        int amount = UnityEngine.Random.Range(found.MinRange, found.MaxRange + 1);

        item.DoJob(amount , Multiplier);

        for (int i = 0; i < Items.Length; i++)
        {
            if (Items[i] == item) continue;

            Items[i].FadeOut();
        }
        
    }

    public void Close()
    {
        DailyAwardUIObj.SetActive(false);
    }

    private void CalcMultiplier()
    {
        if (!GotFromServer)
        {
            Multiplier = 0;
            return;
        }

        DateTime nextDate;
        nextDate = TimeStampToDateTime(GetTimeStamp()).Date;

        // On the first run the stored date becomes today, so diff is 0 and the multiplier is 0.
        if (data.LastGottenDailyAwardTime == default(DateTime))
        {
            data.LastGottenDailyAwardTime = nextDate;
        }

        // Both dates are midnights, so diff is whole days: exactly one day raises the streak up to
        // 5 (4 becomes 5, 5 stays 5), and any other gap resets it to 1.
        double diff = (nextDate - data.LastGottenDailyAwardTime).TotalDays;

        if (diff == 0)
        {
            Multiplier = 0;
        }
        else if (diff == 1)
        {
            Multiplier = Mathf.Min(5, data.LastMultiplier + 1);
            data.LastGottenDailyAwardTime = nextDate;
            data.LastMultiplier = Multiplier;
        }
        else
        {
            Multiplier = 1;
            data.LastGottenDailyAwardTime = nextDate;
            data.LastMultiplier = Multiplier;
        }

        SaveData();
    }

    /// <summary>
    /// Used only after the server callback overwrites it, since CalcMultiplier returns 0 while
    /// GotFromServer is false.
    /// </summary>
    public static long _timeStamp = 1426852556;

    private long GetTimeStamp()
    {
        return _timeStamp;
    }

    void LoadData()
    {
        try
        {
            data = this.ReadFromFile<TimeData>("DailyData");
        }
        catch (Exception e)
        {
            Debug.LogError("Error reading date from file: " + e.Message + " \n " + e.StackTrace);
            data = new TimeData();
        }
    }

    void SaveData()
    {
        this.WriteToFile(data, "DailyData");
    }

    [Serializable]
    class TimeData
    {
        public DateTime LastGottenDailyAwardTime = default(DateTime);
        public int LastMultiplier;
    }
}
