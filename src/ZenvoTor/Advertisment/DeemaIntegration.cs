/*
 * Adapts the Deema video SDK to the IVideoAdvertise interface. A zone name is looked up to pick
 * the placement ID, and each show request builds a new video for that placement and plays it at
 * once. Every SDK callback funnels into the caller's single result callback. A shared flag lets at
 * most one outcome through per show, and each outcome path first resets audio volume and time
 * scale to 1.
 */
using UnityEngine;
using Deema;
using System.Collections.Generic;
using ZenvoTor.AdProject.Helper;

namespace ZenvoTor.Advertisment
{
    public class DeemaIntegration : IVideoAdvertise
    {
        Dictionary<string, BuilderVideo> AdIds = new Dictionary<string, BuilderVideo>();
        string CurrentZoneID;
        Dictionary<string, string> ZoneNameToZoneID;
        float PreviousUnavailableTime;
        float ReAvailableTime = 180;
        bool isReturn;
        bool CompleteView;
        Video video;
        private static BuilderVideo.OnVideoReadyDelegate uz;

        public DeemaIntegration()
        {
            Init();
        }
        public void Init()
        {
            // Default placement ID, kept until SetCurrentZone finds a mapped zone name.
            CurrentZoneID = "1094";
        }

        void IVideoAdvertise.SetCurrentZone(string zoneName)
        {
            // A null map or an unknown name leaves the current placement unchanged.
            if (ZoneNameToZoneID != null && ZoneNameToZoneID.ContainsKey(zoneName))
            {
                CurrentZoneID = ZoneNameToZoneID[zoneName];
            }
        }
        void IVideoAdvertise.RefreshAvailability(System.Action<bool> callback)
        {
            // Invokes the callback synchronously with the skippable readiness, which is always
            // true here.
            callback(((IVideoAdvertise)this).IsReadySkippable);
        }

        bool IVideoAdvertise.IsReadySkippable { get { return true; } }
        bool IVideoAdvertise.IsReadyUnskippable { get { return ((IVideoAdvertise)this).IsReadySkippable; } }
        /// <summary>
        /// Unskippable requests reuse the skippable path, so both share one placement and one
        /// callback flow.
        /// </summary>
        void IVideoAdvertise.ShowVideoAdUnskippable(System.Action<VideoAdResult, string> callback) { ((IVideoAdvertise)this).ShowVideoAdSkippable(callback); }
        void IVideoAdvertise.ShowVideoAdSkippable(System.Action<VideoAdResult, string> callback)
        {
            

            // Reset at the start of each show so the guards below let one result through for this
            // video. Left true from an earlier show, it would suppress every outcome.
            isReturn = false;
            Adlogger.Log("UnityDeema Start");

            video = DeemaSDK.Instance.CreateVideo().SetPlacementId(CurrentZoneID).SetPreloadDisabled(true).
                    SetVideoCallback(delegate (bool isCompleteView) {
                        
                        Adlogger.Log("UnityDeema onComplete "+ isCompleteView);
                        if (!isReturn)
                        {
                            AudioListener.volume = 1;
                            Time.timeScale = 1;
                            isReturn = true;
                            if (isCompleteView)
                            {
                                callback(VideoAdResult.Completed, null);
                            }
                            else
                            {
                                callback(VideoAdResult.Skipped, null);
                            }
                        }
                    }, delegate (System.Exception ex) {
                        Adlogger.Log("UnityDeema Exception");
                        Adlogger.LogError(ex.Message);
                        // The match ignores case, so any message containing "available", including
                        // "unavailable", is reported as Unavailable. Its time is recorded even if
                        // a result was already sent. Any other exception reports Error with the
                        // message text.
                        if(ex.Message.ToLower().Contains("available"))
                        {
                            PreviousUnavailableTime = Time.time;
                            if (!isReturn)
                            {
                                AudioListener.volume = 1;
                                Time.timeScale = 1;
                                isReturn = true;
                                callback(VideoAdResult.Unavailable, null);
                            }
                        }
                        else if (!isReturn)
                        {
                            AudioListener.volume = 1;
                            Time.timeScale = 1;
                            isReturn = true;
                            callback(VideoAdResult.Error, ex.Message);
                        }
                    }, delegate {
                        
                        Adlogger.Log("UnityDeema OnReady");
                    }, delegate {
                        Adlogger.Log("UnityDeema Dismiss");
                        // Dismissal counts as Skipped unless a completion or error has already
                        // been reported for this show.
                        if (!isReturn)
                        {
                            AudioListener.volume = 1;
                            Time.timeScale = 1;
                            isReturn = true;
                            callback(VideoAdResult.Skipped, null);
                        }
                    }, delegate {
                        Adlogger.Log("UnityDeema playCancel");
                        if (!isReturn)
                        {
                            AudioListener.volume = 1;
                            Time.timeScale = 1;
                            isReturn = true;
                            callback(VideoAdResult.Skipped, null);
                        }
                    }).Build();

            // Play runs right after Build. Results arrive only through the delegates above.
            video.Play();

        }

       

        string IVideoAdvertise.GetName()
        {
            return "Deema";
        }

        /// <summary>
        /// Ignored, so a bandwidth limit has no effect for this provider.
        /// </summary>
        void IVideoAdvertise.SetMaxBandwidthUsagePercentage(int maxPercentage)
        {
        }

        string IVideoAdvertise.appID { get; set; }
    }
}
