/*
 * Wraps the advertising manager for the game. It reports on and shows rewarded videos, shows
 * interstitials unless the account is premium, and turns all ad kinds off. Every call passes an
 * empty string as the placement.
 */
using Hive.IO.StorageFiles;
using Hive.LLSdk;
using System;

namespace PixelArt
{
    public static class Ads
    {        
        public static bool IsRewardedVideoAvailable
        {
            get { return SingletonMonoBehaviour<AdvertisingManager>.Instance.IsVideoAvailable(string.Empty); }
        }

        /// <summary>
        /// Returns false without calling OnDone when no video is available. Otherwise it returns
        /// true at once, and OnDone later receives the video result.
        /// </summary>
        public static bool TryShowRewardVideo(string analyticKey, Action<bool> OnDone)
        {
            if (!SingletonMonoBehaviour<AdvertisingManager>.Instance.IsVideoAvailable(string.Empty))
                return false;

            SingletonMonoBehaviour<AdvertisingManager>.Instance.ShowVideo(string.Empty, analyticKey, (result) =>
            {
                if (OnDone != null)
                    OnDone(result);
            });

            return true;
        }

        public static void ShowInterstitial(Action<bool> OnDone = null)
        {
            var provider = SingletonMonoBehaviour<AdvertisingManager>.Instance;

            // Premium accounts and unavailable interstitials both report false to OnDone right
            // away, so callers get a callback even when nothing is shown.
            if (GameData.Instance.PremiumAccount || 
                !provider.IsInterstitialAvailable(string.Empty))
            {
                if (OnDone != null)
                    OnDone(false);

                return;
            }

            provider.ShowInterstitial(string.Empty, (result) =>
            {
                if (OnDone != null)
                    OnDone(result);
            });
        }

        public static void DisableAds()
        {
            SingletonMonoBehaviour<AdvertisingManager>.Instance.HideBanner();
            SingletonMonoBehaviour<AdvertisingManager>.Instance.EnableCrossPromo = false;
            SingletonMonoBehaviour<AdvertisingManager>.Instance.EnableInterstitial = false;
            SingletonMonoBehaviour<AdvertisingManager>.Instance.EnableBanner = false;
        }
    }
}
