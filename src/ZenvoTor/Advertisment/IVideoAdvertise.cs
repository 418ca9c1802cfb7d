/*
 * Skippable and unskippable videos have separate readiness flags and show methods. The show
 * callbacks receive a VideoAdResult and a string, and RefreshAvailability reports a bool.
 */
using System;

namespace ZenvoTor.Advertisment
{
    /// <summary>
    /// One video ad network, as VideoAdController drives it.
    /// </summary>
    public interface IVideoAdvertise
    {
        string appID { get; set; }
        bool IsReadySkippable { get; }
        bool IsReadyUnskippable { get; }
        void Init();
        void SetCurrentZone(string zoneName);
        void RefreshAvailability(Action<bool> callback);
        void ShowVideoAdSkippable(Action<VideoAdResult, string> callback);
        void ShowVideoAdUnskippable(Action<VideoAdResult, string> callback);
        string GetName();
        void SetMaxBandwidthUsagePercentage(int maxPercentage);
    }
}
