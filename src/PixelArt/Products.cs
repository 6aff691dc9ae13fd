using Hive.Market;

namespace PixelArt
{
    public static class InAppProductLib
    {
        public const string SubscriptionFree = "pixelart.subscription.free";
        public const string SubscriptionSmall = "pixelart.subscription.small";
        public const string SubscriptionBig = "pixelart.subscription.big";
    }

    public static class Analytics
    {
        public enum RewardedVideoStuff { Booster }
    }
}

namespace PixelArt.Products
{
    /// <summary>
    /// A consumed subscription makes the account premium and switches the ads off.
    /// </summary>
    public class SubscriptionProduct : Product
    {
        public override void Deliver()
        {
            SubscriptionMan.Instance.Consumed = true;
            GameData.Instance.PremiumAccount = true;
            Ads.DisableAds();
        }
    }

    /// <summary>
    /// A booster pack waits in GameData until the next resume.
    /// </summary>
    public class AllBoostersProduct : Product
    {
        public override void Deliver()
        {
            GameData.Instance.BoosterPackWaiting = true;
        }
    }
}
