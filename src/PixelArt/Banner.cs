/*
 * Tracks whether the ad banner is shown and keeps it hidden for premium accounts. Init subscribes
 * to premium changes so that gaining premium hides the banner. The IsShowed setter raises
 * OnChangeShowed only when the value actually changes.
 */
using Hive.IO.StorageFiles;
using Hive.LLSdk;
using Hive.VersionControl;

namespace PixelArt
{ 
    public static class Banner
    {
        public delegate void OnChangeHandler(bool value);
        public static OnChangeHandler OnChangeShowed = null;

        static bool _isShowed = false;
        public static bool IsShowed
        {
            get { return _isShowed; }
            set
            {
                if (_isShowed != value)
                {
                    // A request to show the banner is refused silently for premium accounts, and
                    // no event is raised. Hiding is never blocked.
                    if (value && GameData.Instance.PremiumAccount)
                        return;

                    _isShowed = value;
                    if (_isShowed)
                        SingletonMonoBehaviour<AdvertisingManager>.Instance.ShowBanner();
                    else
                        SingletonMonoBehaviour<AdvertisingManager>.Instance.HideBanner();

                    if (OnChangeShowed != null)
                        OnChangeShowed(value);
                }
            }
        }

        public static void Init()
        {
            // Each call to Init adds another handler, so it is meant to run once.
            GameData.Instance.OnPremiumAccountChanged += (enabled) => RebuildPremiumAccount(enabled);
            RebuildPremiumAccount(GameData.Instance.PremiumAccount);
        }

        static void RebuildPremiumAccount(bool enabled)
        {
            // Only gaining premium has an effect here, and losing it does not bring the banner
            // back.
            if (enabled == true)
                IsShowed = false;
        }
    }
}
