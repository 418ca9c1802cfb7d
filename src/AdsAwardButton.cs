/*
 * Fades a "video ready" indicator in or out for the free-coin rewarded video. During the garage
 * tutorial the indicator is always faded out. Otherwise CheckForVideoAvailable reads the last
 * reward time from the saved ShowVideoAdsAwards file. Only once more than DelayInHour hours have
 * passed does it pick the free-coin ad zone and ask the ad controller for availability. The
 * availability callback then plays the tween forward or in reverse.
 */
using UnityEngine;
using ZenvoTor.Advertisment;
using System;

public class AdsAwardButton : MonoBehaviour, IEzSaver
{
    public TweenAlpha VideoReady;
    TimeSpan _passedTime;
    public void TurnOffVideoReady()
    {
        // A tween factor above zero means the indicator is at least partly shown, so reversing it
        // hides it.
        if (VideoReady.tweenFactor > 0)
        {
            VideoReady.PlayReverse();
        }
    }

    public void CheckForVideoAvailable()
    {
        if (GarageTutorial.Instance != null)
        {
            TurnOffVideoReady();
            return;
        }
        RefreshTime();
        if (_passedTime > TimeSpan.FromHours(ShowVideoAdsAwards.DelayInHour))
        {
            VideoAdController.SetCurrentZone(VideoAdZone.freeCoin);
            VideoAdController.RefreshAvailability((available) =>
            {
                if (available)
                {
                    if (VideoReady.value < 1)
                    {
                        VideoReady.PlayForward();
                    }
                }
                else
                {
                    if (VideoReady.value > 0)
                    {
                        VideoReady.PlayReverse();
                    }
                }
            });
        }
        else
        {
            TurnOffVideoReady();
        }
    }

    void RefreshTime()
    {
        ShowVideoAdsAwards.FreeAward _savedRewardedTime = this.ReadFromFile<ShowVideoAdsAwards.FreeAward>(ShowVideoAdsAwards.FileName);
        // The elapsed time is measured against the local clock, because both sides use local
        // DateTime values.
        _passedTime = DateTime.Now - _savedRewardedTime.lastGottenTime;
    }

}
