// Stand-in for the Deema video ads SDK: every request succeeds; a played video reports ready and completes
// (watched to the end) a frame later.
using System;
using UnityEngine;

namespace Deema
{
    public class DeemaSDK
    {
        public static DeemaSDK Instance { get; } = new DeemaSDK();

        public BuilderVideo CreateVideo()
        {
            return new BuilderVideo();
        }
    }

    public class BuilderVideo
    {
        public delegate void OnVideoReadyDelegate();

        internal string placementId;
        internal Action<bool> onComplete;
        internal OnVideoReadyDelegate onReady;

        public BuilderVideo SetPlacementId(string placementId)
        {
            this.placementId = placementId;
            return this;
        }

        public BuilderVideo SetPreloadDisabled(bool disabled)
        {
            return this;
        }

        public BuilderVideo SetVideoCallback(Action<bool> onComplete, Action<Exception> onError, OnVideoReadyDelegate onReady, Action onDismiss, Action onCancel)
        {
            this.onComplete = onComplete;
            this.onReady = onReady;
            return this;
        }

        public Video Build()
        {
            return new Video(this);
        }
    }

    public class Video
    {
        readonly BuilderVideo settings;

        internal Video(BuilderVideo settings)
        {
            this.settings = settings;
        }

        public void Play()
        {
            settings.onReady?.Invoke();
            Debug.Log("[Deema stand-in] showing video for placement " + settings.placementId);
            StandInSdkHost.NextFrame(() => settings.onComplete?.Invoke(true));
        }
    }
}
