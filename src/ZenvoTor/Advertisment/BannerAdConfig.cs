/*
 * Defines an ad-provider contract for setting up, checking and showing interstitial or native
 * banners, plus enums for show outcomes and banner kinds.
 */
using UnityEngine;
using System;

namespace ZenvoTor.Advertisment {
    public interface IBannerAdvertise {
        string appID { get; set; }
        void Init();
        /// <summary>
        /// Availability comes back through the callback, not as a return value.
        /// </summary>
        void IsNativeBannerAvailable(Action<bool> callback);
        void ShowInterstitialBanner(Action<BannerAdResult> onShowResult);
        void ShowNativeBanner(Action<object> onShowResult);
        string GetName();
    }

    public enum BannerAdResult {
        Opened,
        Closed,
        Clicked,
        Error,
    }

    public enum BannerType {
        SelectTabe,
        Ranking,
        Resign,
        Clan,
    }
}
