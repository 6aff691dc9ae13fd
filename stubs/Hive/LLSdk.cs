// Stand-in for the LLSdk ads and analytics SDK: an ads manager that shows every ad at once and logs it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Hive.LLSdk
{
    public class LLSdkExtension
    {
        public LLSdkExtension()
        {
            AnalyticsData = new AnalyticsData();
            AdvertisingManagerSettings = new AdvertisingManagerSettings();
            SocialMediaSubscriberSettings = new SocialMediaSubscriberSettings();
        }

        public AnalyticsData AnalyticsData { get; set; }
        public AdvertisingManagerSettings AdvertisingManagerSettings { get; private set; }
        public SocialMediaSubscriberSettings SocialMediaSubscriberSettings { get; private set; }
    }

    public class AnalyticsData
    {
        public int AppSessionsCount;
    }

    public class AdvertisingManagerSettings
    {
        public AdvertisingManagerSettings()
        {
            EnableCrossPromo = EnableInterstitial = EnableBanner = true;
        }

        public bool AutoshowCrossPromoOnStart { get; set; }
        public bool EnableCrossPromo { get; set; }
        public bool EnableInterstitial { get; set; }
        public bool EnableBanner { get; set; }
    }

    public class SocialMediaSubscriberSettings
    {
        public Dictionary<string, string> DefaultUrls { get; set; }
    }

    public class AdvertisingManager : MonoBehaviour
    {
        public AdvertisingManager()
        {
            Ready = EnableCrossPromo = EnableInterstitial = EnableBanner = true;
        }

        // Whether the ad network has an ad ready; a test may make none ready.
        public bool Ready { get; set; }
        public bool EnableCrossPromo { get; set; }
        public bool EnableInterstitial { get; set; }
        public bool EnableBanner { get; set; }

        internal void Apply(AdvertisingManagerSettings settings)
        {
            EnableCrossPromo = settings.EnableCrossPromo;
            EnableInterstitial = settings.EnableInterstitial;
            EnableBanner = settings.EnableBanner;
            if (settings.AutoshowCrossPromoOnStart && EnableCrossPromo)
                Debug.Log("Ads: cross-promo shown");
        }

        public bool IsVideoAvailable(string placement)
        {
            return Ready;
        }

        public void ShowVideo(string placement, string analyticKey, Action<bool> done)
        {
            Debug.Log("Ads: rewarded video shown for " + analyticKey);
            done(true);
        }

        public bool IsInterstitialAvailable(string placement)
        {
            return Ready && EnableInterstitial;
        }

        public void ShowInterstitial(string placement, Action<bool> done)
        {
            Debug.Log("Ads: interstitial shown");
            done(true);
        }

        public void ShowBanner()
        {
            if (EnableBanner)
                Debug.Log("Ads: banner shown");
        }

        public void HideBanner()
        {
            Debug.Log("Ads: banner hidden");
        }
    }

    public static class LLSdkHostExtensions
    {
        // Default settings, then the game's configuration, then the ads manager made from them.
        public static HostBuilder AddLLSdk(this HostBuilder builder, Action<LLSdkExtension> configure)
        {
            return builder.Add(() =>
            {
                var settings = new LLSdkExtension();
                configure(settings);
                settings.AnalyticsData.AppSessionsCount++;
                SingletonMonoBehaviour<AdvertisingManager>.Instance.Apply(settings.AdvertisingManagerSettings);
                var urls = settings.SocialMediaSubscriberSettings.DefaultUrls;
                Debug.Log("LLSdk: session " + settings.AnalyticsData.AppSessionsCount + " started, social urls: "
                    + (urls == null ? "none" : string.Join(", ", urls.Values)));
            });
        }
    }
}
