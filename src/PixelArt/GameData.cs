/*
 * Holds the player's saved settings and progress as one storage file reached through
 * GameData.Instance, which the daily bonus, the subscription manager and the purchase products
 * read and write. PremiumAccount tells listeners when it changes, and a delivered booster pack
 * sits in a flag until it is counted.
 */
using Hive.IO.StorageFiles;
using Hive.LLSdk;
using System;
using UnityEngine;

namespace PixelArt
{
    /// <summary>
    /// The player's saved data. A booster pack bought waits here until TryConsumeBoosterPack moves
    /// it into the stock.
    /// </summary>
    public class GameData : StorageFile<GameData>
    {
        public bool SfxEnabled = true;
        public bool DailyLocalNotification = true;
        public AnalyticsData Analytics = new AnalyticsData();

        [SerializeField]
        bool _premiumAccount;
        [SerializeField]
        internal bool BoosterPackWaiting;
        [SerializeField]
        internal int BoosterPacks;
        [SerializeField]
        internal DateTime DailyBonusUnlock;

        public event Action<bool> OnPremiumAccountChanged;

        public bool PremiumAccount
        {
            get { return _premiumAccount; }
            set
            {
                // An unchanged value returns early, so listeners hear only real changes: setting
                // true twice raises the event once.
                if (_premiumAccount == value)
                    return;

                _premiumAccount = value;
                if (OnPremiumAccountChanged != null)
                    OnPremiumAccountChanged(value);
            }
        }

        public bool TryConsumeBoosterPack()
        {
            if (!BoosterPackWaiting)
                return false;

            BoosterPackWaiting = false;
            BoosterPacks++;
            return true;
        }
    }
}
