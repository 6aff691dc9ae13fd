namespace PixelArt
{
    public class SubscriptionMan
    {
        public static readonly SubscriptionMan Instance = new SubscriptionMan();

        public bool Consumed { get; set; }

        /// <summary>
        /// A consumed subscription is saved as the premium account, so it is restored from there.
        /// </summary>
        public void Init()
        {
            Consumed = GameData.Instance.PremiumAccount;
        }
    }
}
