using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoTor.AdProject.Helper;

namespace ZenvoTor.Advertisment
{
    /// <summary>
    /// The game's one door to video ads. Init asks the server which ad networks are on for the
    /// store and makes them in priority order; a show goes to the first one that is ready, with
    /// BeganVideoAd before it and GlobalResultListener after it; a completed one is counted in the
    /// player's profile. An availability asked for before the config has come is answered when it
    /// comes.
    /// </summary>
    public static class VideoAdController
    {
        public static event Action BeganVideoAd;
        public static event Action<VideoAdResult, string> GlobalResultListener;

        static List<IVideoAdvertise> networks;
        static bool configReceived;
        static Action onConfig;
        static string currentZone = VideoAdZone.freeCoin.ToString();

        public static void Init(InitSetting setting, Action<bool> onDone)
        {
            AdUtilities.GetConfigFromServer(setting.confURL, setting.market, setting.version, config =>
            {
                configReceived = config != null;
                networks = new List<IVideoAdvertise>();
                if (config != null)
                {
                    foreach (AdsConfig.Network network in config.ads.Where(n => n.enable == "1").OrderBy(n => n.priority))
                    {
                        if (network.name == "Deema")
                            networks.Add(new DeemaIntegration());
                        else
                            Adlogger.Log("No integration for " + network.name);
                    }
                }
                foreach (IVideoAdvertise network in networks)
                    network.SetCurrentZone(currentZone);
                if (onDone != null)
                    onDone(networks.Count > 0);
                Action waiting = onConfig;
                onConfig = null;
                if (waiting != null)
                    waiting();
            });
        }

        public static void SetCurrentZone(VideoAdZone zone)
        {
            currentZone = zone.ToString();
            if (networks != null)
                foreach (IVideoAdvertise network in networks)
                    network.SetCurrentZone(currentZone);
        }

        public static void RefreshAvailability(Action<bool> callback)
        {
            if (networks == null)
                onConfig += () => Refresh(0, callback);
            else
                Refresh(0, callback);
        }

        /// <summary>
        /// Asks the networks in turn from index on; true once one is ready.
        /// </summary>
        static void Refresh(int index, Action<bool> callback)
        {
            if (index >= networks.Count)
            {
                if (callback != null)
                    callback(false);
                return;
            }
            networks[index].RefreshAvailability(ready =>
            {
                if (!ready)
                    Refresh(index + 1, callback);
                else if (callback != null)
                    callback(true);
            });
        }

        /// <summary>
        /// With no network ready it answers at once: NoInternet when the config never came,
        /// Unavailable otherwise.
        /// </summary>
        public static void ShowVideoAdUnskippable(Action<VideoAdResult, string> callback)
        {
            IVideoAdvertise network = networks == null ? null : networks.FirstOrDefault(n => n.IsReadyUnskippable);
            if (network == null)
            {
                callback(configReceived ? VideoAdResult.Unavailable : VideoAdResult.NoInternet, null);
                return;
            }
            Adlogger.Log("Showing a video of " + network.GetName());
            if (BeganVideoAd != null)
                BeganVideoAd();
            network.ShowVideoAdUnskippable((result, message) =>
            {
                if (result == VideoAdResult.Completed)
                {
                    UserManager.Instance.userProfile.IncreaseTotalVideoAdWatched();
                    UserManager.Instance.SaveToFile();
                }
                if (GlobalResultListener != null)
                    GlobalResultListener(result, message);
                callback(result, message);
            });
        }
    }
}
