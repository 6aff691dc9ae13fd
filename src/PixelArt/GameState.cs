/*
 * Holds two small components: GameState makes the handheld device vibrate, and Booster runs a
 * two-step tween sequence on its ViewIcon's transform.
 */
using Tween;
using UnityEngine;

namespace PixelArt
{
    public class GameState : MonoBehaviour
    {
        public void DoTaptic()
        {
            Handheld.Vibrate();
        }
    }
}

namespace PixelArt.Gameplay
{
    public class Booster : MonoBehaviour
    {
        public GameObject ViewIcon;

        /// <summary>
        /// The icon pops: scaled up and back.
        /// </summary>
        public void EndAnimation()
        {
            ViewIcon.transform.RunTween(new Sequence(new ScaleTo(1.2f, 0.1f), new ScaleTo(1f, 0.1f)));
        }
    }
}
