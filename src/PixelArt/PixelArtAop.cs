/*
 * Lists the project's join point definitions and aspects, which AppDelegate registers with the
 * Hive host. A new join point needs its definition added here, and a new aspect needs its instance
 * added.
 */
using Hive.AopParadigm;
using System.Collections.Generic;

namespace PixelArt
{
    public static class PixelArtAop
    {
        public static List<IAopJoinPointDefinition> GetJoinPointDefinitions()
        {
            var joinPoints = new List<IAopJoinPointDefinition>();
            joinPoints.Add(new PixelArt.JoinPoints.OnStartGameplayJPD());
            joinPoints.Add(new PixelArt.JoinPoints.OnShowInterstitialCompleteImageJPD());
            return joinPoints;
        }

        public static List<IAopAspect> GetAspects()
        {
            var aspects = new List<IAopAspect>();
            aspects.Add(new AdsAspect());
            return aspects;
        }
    }
}
