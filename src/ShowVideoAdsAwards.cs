/*
 * Free-coin button that offers a rewarded video once every DelayInHour hours. On enable it works
 * out the time since the last reward; past the delay it asks VideoAdController about the free-coin
 * zone and enables the button or shows why not, otherwise it disables the button and counts down
 * until the delay ends. A finished unskippable video waits for focus, gives AwardCount coins,
 * saves the time, refreshes the button, plays the shop effect, logs an event and schedules a
 * reminder notification.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZenvoTor.Advertisment;
using System;

public class ShowVideoAdsAwards : MonoBehaviour, IEzSaver
{
    public const float DelayInHour = 3f;
    public const string FileName = "FreeAwardVideo.data";


    public UILabel statusLable;
    public UILabel TimeLabel;

    public safeInt AwardCount = 1000;

    public UnityEngine.Color disableColor;
    private bool _videoAvailable = false;

    public UISprite sprite;

    public TweenScale PlaySpriteTween;

    private bool _hideIfDisable;

    /// <summary>
    /// Static, so every instance shares one elapsed time; RefreshTime sets it from the clock and
    /// the countdown advances it.
    /// </summary>
    private static TimeSpan PassedTime;

    [Serializable]
    public class FreeAward
    {
        /// <summary>
        /// A new record dates eight hours back, past the three-hour delay, so a first run offers
        /// the video at once.
        /// </summary>
        public DateTime lastGottenTime = DateTime.Now.Subtract(TimeSpan.FromHours(8));
    }

    private static FreeAward data;
    private bool _gameFocused = true;

    public bool HideIfDisable
    {
        get { return _hideIfDisable; }
        set
        {
            _hideIfDisable = value;
            // Re-running OnEnable applies the new hide setting right away.
            OnEnable();
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        // ShowingVideoAds reads this and waits until focus returns before giving the reward.
        _gameFocused = hasFocus;
    }

    private Color _spriteFirstColor;

    void Awake()
    {
        if (sprite != null)
            _spriteFirstColor = sprite.color;
    }

    public void OnEnable()
    {
        // Alphas are set back to 1 because DisableButton may have hidden the widgets while
        // HideIfDisable was on.
        if (GetComponent<UIButton>() != null) GetComponent<UIButton>().enabled = true;
        sprite.alpha = 1;
        statusLable.alpha = 1;
        TimeLabel.alpha = 1;
        RefreshTime();
        // The test is strictly greater: at exactly three hours the countdown path runs, and its
        // loop ends after the next frame.
        if (PassedTime > TimeSpan.FromHours(DelayInHour))
        {
            StopAllCoroutines();
            TimeLabel.text = string.Empty;
            VideoAdController.SetCurrentZone(VideoAdZone.freeCoin);

            // Only an available video re-enables the button, color and play tween; otherwise the
            // button is disabled at once and the message is set when the connection check answers.
            VideoAdController.RefreshAvailability((available) =>
            {
                _videoAvailable = available;
                if (available)
                {
                    Debug.Log("Video available");
                    statusLable.text = Localization.Get("FREE_COIN");
                    if (sprite != null)
                        sprite.color = _spriteFirstColor;
                    if (GetComponent<UIButton>() != null) GetComponent<UIButton>().isEnabled = true;
                    if (PlaySpriteTween != null) PlaySpriteTween.enabled = true;
                }
                else
                {
                    CheckInternetConnection.Instance.Check((connection) =>
                    {
                        if (connection)
                        {
                            Debug.Log("Video is not available");
                            statusLable.text = Localization.Get("NO_ADD");
                        }
                        else
                        {
                            Debug.Log("No Internet Connection.");
                            statusLable.text = Localization.Get("NO_INTERNET_CONNECTION");
                        }
                    });
                    DisableButton();
                }
            });
        }
        else
        {
            DisableButton();
            StopAllCoroutines();
            StartCoroutine(CountingTime());
        }
    }

    IEnumerator CountingTime()
    {
        // With 2h 59m 30s passed, diff is 30 seconds and is shown as 0 hours, 0 minutes, 30
        // seconds; the hour cast truncates.
        while (PassedTime <= TimeSpan.FromHours(DelayInHour))
        {
            var diff = TimeSpan.FromHours(DelayInHour) - PassedTime;


            TimeLabel.text = Utilities.TimeToString((int) diff.TotalHours, diff.Minutes, diff.Seconds);
            // Unscaled frame time keeps the countdown running while game time is paused or slowed.
            PassedTime += TimeSpan.FromSeconds(Time.unscaledDeltaTime);
            yield return null;
        }

        // OnEnable rereads the saved time, so the countdown's estimate is replaced by the clock
        // before the video is offered.
        OnEnable();
    }

    public void ShowVideoAds()
    {
        Debug.Log("ShowVideoAds was called");

        if (_videoAvailable)
        {
            VideoAdController.SetCurrentZone(VideoAdZone.freeCoin);


            if (CommonPanel.Instance != null) CommonPanel.Instance.ShowLoadingSprite();
            VideoAdController.ShowVideoAdUnskippable((result, message) =>
            {
                if (CommonPanel.Instance != null) CommonPanel.Instance.HideLoadingSprite();
                // Coins are given only for VideoAdResult.Ok; any other result just hides the
                // loading sprite.
                if (result == VideoAdResult.Ok) StartCoroutine(ShowingVideoAds());
            });
        }
        else
        {
            Debug.Log("Video is not available");
        }
    }

    public IEnumerator ShowingVideoAds()
    {
        while (!_gameFocused)
        {
            yield return null;
        }

        ItemMaster.GiveCoin(AwardCount);
        SaveTime();
        // Run after SaveTime, OnEnable sees almost no passed time, so the button turns off and the
        // countdown starts.
        OnEnable();

        ShopMenu.Instance.UpdateResourceWithEffect(ResourceType.Coin, transform.position);

        var adsButton = GetComponentInParent<AdsAwardButton>();
        if (adsButton != null) adsButton.CheckForVideoAvailable();


        if (AnalyticsIntegration.Instance != null)
            AnalyticsIntegration.Instance.LogCustomEvent("VideoAd", new Dictionary<string, object>
            {
                { "Context", "Free-Coin-Menu" }
            });
        ScheduleNotif();
    }

    private void ScheduleNotif()
    {
        if (Application.isEditor) return;
        // Any earlier reminder with id 1003 is cancelled before scheduling a new one one
        // millisecond after the delay.
        AndroidHelper.Instance.CancelDelayedNotif(Localization.Get("FREE_COIN_NOTIF_TITLE"), Localization.Get("FREE_COIN_VIDEO"), 1003);
        AndroidHelper.Instance.ShowNotificationWithDelay(Localization.Get("FREE_COIN_NOTIF_TITLE"), Localization.Get("FREE_COIN_VIDEO"), "FreeCoin", 1003, (long)TimeSpan.FromHours(DelayInHour).TotalMilliseconds + 1);
    }

    void RefreshTime()
    {
        // The file is read only once; after that every instance uses the shared data, which
        // SaveTime keeps current.
        if (data == null)
            data = this.ReadFromFile<FreeAward>(FileName);

        // Local DateTime.Now is used here and in SaveTime, so both times share one clock.
        PassedTime = DateTime.Now - data.lastGottenTime;
    }

    void SaveTime()
    {
        if (data == null)
            data = new FreeAward();

        data.lastGottenTime = DateTime.Now;
        // Written under FileName, the file RefreshTime reads when data is still null.
        this.WriteToFile(data, FileName);
    }

    void DisableButton()
    {
        UIButton button = this.GetComponent<UIButton>();
        if (button != null)
            button.isEnabled = false;
        if (PlaySpriteTween != null) PlaySpriteTween.enabled = false;

        // With HideIfDisable set, the widgets are hidden instead of just disabled.
        if (HideIfDisable)
        {
            sprite.alpha = 0;
            statusLable.alpha = 0f;
            TimeLabel.alpha = 0f;
        }
    }
}
