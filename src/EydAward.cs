/*
 * Offers a gem reward once per hour, timed by the server clock. Start loads the last claim time,
 * disables the button and asks the server: on the first run the server time is recorded and an
 * hour's countdown starts; otherwise the button is enabled if more than an hour has passed, or the
 * rest is counted down. The countdown runs on the local clock, updates once a minute, schedules an
 * Android notification for its end and asks the server again when it finishes. OnClaimButton
 * checks server time again before granting gemCount gems and restarting the hour.
 */
using System;
using System.Net;
using UnityEngine;

public class EydAward : MonoBehaviour, IEzSaver {
    public UILabel timeLabel;
    public UIButton button;
    public UITweener clamingTween;

    private class EydAwardData {
        public DateTime lastGottenTime = default(DateTime);
    }

    private EydAwardData data;

    private bool isActive;
    private const float INTERVAL = 1.0f;
    TimeRequest timeRequest;
    public safeInt gemCount = 2;

    DateTime startingCountTime;
    TimeSpan remainingTime;

    private void Start()
    {
        data = this.ReadFromFile<EydAwardData>("EydAward.data");

        Disable();

        StopCounting();
        RefreshServerTime();
    }

    void OnDestroy()
    {
        // Cancels a pending request so its callback does not run against this destroyed component.
        if (timeRequest != null)
        {
            timeRequest.Cancel();
        }
    }

    void RefreshServerTime()
    {
        timeRequest = new TimeRequest((code, serverTime) =>
        {
            if (this == null) return;
            if (serverTime == null) return;
            // Cleared so OnDestroy no longer cancels a request that has already answered.
            timeRequest = null;

            if (code == HttpStatusCode.OK)
            {

                // No gems on the very first run: the hour starts from now.
                if (data.lastGottenTime == default(DateTime))
                {
                    data.lastGottenTime = serverTime.time;
                    SaveData();

                    Disable();
                    StartCounting(TimeSpan.FromHours(1));
                }
                else
                {
                    TimeSpan elapsedTime = (serverTime.time - data.lastGottenTime);
                    // More than one hour enables the claim; otherwise only the rest is counted,
                    // e.g. 40 minutes elapsed starts a 20-minute countdown.
                    if (elapsedTime.TotalHours > 1)
                    {
                        StopCounting();
                        Enable();
                    }
                    else
                    {
                        Disable();
                        StartCounting(TimeSpan.FromHours(1) - elapsedTime);
                    }
                }
            }
            else
            {
                Debug.unityLogger.Log("EydAward TimeRequest : failed");
            }
        }).Fire() as TimeRequest;
    }

    void Disable()
    {
        isActive = false;
        button.isEnabled = isActive;
        clamingTween.enabled = false;
        clamingTween.Sample(0, false);
    }

    void Enable()
    {
        isActive = true;
        button.isEnabled = isActive;
        clamingTween.tweenFactor = 0;
        clamingTween.PlayForward();
    }

    void SaveData()
    {
        this.WriteToFile(data, "EydAward.data");
    }

    void StartCounting(TimeSpan remainingTime)
    {
        // StopCounting cancels any earlier repeating UpdateTime, so countdowns do not stack.
        StopCounting();

        this.remainingTime = remainingTime;
        startingCountTime = DateTime.Now;

        timeLabel.enabled = true;
        UpdateTime();
        // First tick after 60 seconds, then every 60; the label was already set by the direct call
        // above.
        this.InvokeRepeating("UpdateTime", 60, 60);

        // Any pending notification with id 1004 is cancelled before the new one is scheduled; the
        // delay is the remaining time in milliseconds plus 1.
        AndroidHelper.Instance.CancelDelayedNotif(Localization.Get("EYDI_NOTIF_TITLE"), Localization.Get("EYDI_NOTIF_CONTENT"), 1004);
        AndroidHelper.Instance.ShowNotificationWithDelay(Localization.Get("EYDI_NOTIF_TITLE"), Localization.Get("EYDI_NOTIF_CONTENT"), "EydAward", 1004, (long)remainingTime.TotalMilliseconds + 1);
    }

    void StopCounting()
    {
        if (this != null)
        {
            this.CancelInvoke();
            timeLabel.enabled = false;
        }
    }

    void UpdateTime()
    {

        var now = DateTime.Now;
        var passingTimeSpan = now - startingCountTime;
        // When the local countdown ends the button is not enabled here; a fresh server request
        // decides.
        if (passingTimeSpan > remainingTime)
        {
            timeLabel.text = "00:00";
            RefreshServerTime();
            this.CancelInvoke();
        }
        else
        {
            TimeSpan newRemainingTime = remainingTime - passingTimeSpan;
            // Minutes are shown as at least 1, so 30 seconds left displays 0 hours and 1 minute.
            timeLabel.text = Utilities.TimeToString((int)newRemainingTime.TotalHours, Mathf.Max(newRemainingTime.Minutes, 1));
        }
    }

    void GiveAward()
    {
        ItemMaster.GiveGem(gemCount);
        if (ShopMenu.Instance != null)
            ShopMenu.Instance.UpdateResourceWithEffect(ResourceType.Gem, transform.position);
    }

    private bool claiming;
    public void OnClaimButton()
    {
        if (!isActive)
        {
            return;
        }

        // claiming blocks further requests until the callback of the one in flight runs.
        if (!claiming)
        {
            timeLabel.enabled = true;
            timeLabel.text = Localization.Get("CLAIMING");
            claiming = true;

            new TimeRequest((code, serverTime) =>
            {
                if (this == null) return;
                claiming = false;
                if (code == HttpStatusCode.OK)
                {
                    // The hour is checked against the server time again, not the local countdown,
                    // before gems are given.
                    TimeSpan elapsedTime = (serverTime.time - data.lastGottenTime);
                    if (elapsedTime.TotalHours > 1)
                    {
                        GiveAward();

                        data.lastGottenTime = serverTime.time;
                        SaveData();

                        Disable();
                        StartCounting(TimeSpan.FromHours(1));
                    }
                    else
                    {
                        Disable();
                        StartCounting(TimeSpan.FromHours(1) - elapsedTime);
                    }
                }
            }).Fire();
        }
    }
}
