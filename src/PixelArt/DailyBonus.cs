using System;

namespace PixelArt
{
    public static class DailyBonus
    {
        /// <summary>
        /// When the next daily bonus unlocks.
        /// </summary>
        public static DateTime TimeUnlock
        {
            get { return GameData.Instance.DailyBonusUnlock; }
        }

        /// <summary>
        /// A bonus is waiting to unlock.
        /// </summary>
        public static bool Exists
        {
            get { return TimeUnlock > DateTime.Now; }
        }

        /// <summary>
        /// Takes today's bonus, unless it was taken already; the next one unlocks a day later.
        /// </summary>
        public static bool Take()
        {
            if (Exists)
                return false;

            GameData.Instance.DailyBonusUnlock = DateTime.Now.AddDays(1);
            return true;
        }
    }
}
