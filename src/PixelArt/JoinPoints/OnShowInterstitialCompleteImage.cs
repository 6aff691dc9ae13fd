/*
 * Defines the join point for showing an interstitial after an image is completed. It includes the
 * listener interface, a definition that passes the callback argument to a listener, and an
 * extension method that raises the join point through AOP.
 */
using System;
using Hive.AopParadigm;
using PixelArt.JoinPoints;
using SmartLocalization;

namespace PixelArt.JoinPoints
{ 
    public interface OnShowInterstitialCompleteImageJP
    {
        void ShowInterstitialCompleteImage(Action<bool> cb);
    }

    public class OnShowInterstitialCompleteImageJPD : JoinPointDefinition<OnShowInterstitialCompleteImageJP>
    {
        protected override void invokeListener(OnShowInterstitialCompleteImageJP listener, object[] args)
        {
            // A first argument that is not an Action<bool> becomes null instead of throwing.
            listener.ShowInterstitialCompleteImage(args[0] as Action<bool>);
        }
    }

    public static class OnShowInterstitialCompleteImageJPA
    {
        public static void ShowInterstitialCompleteImage(this AOP.JoinPointsAdvicesScope aopAdvice, Action<bool> cb)
        {
            AOP.ProcessAdvice<OnShowInterstitialCompleteImageJP>(cb);
        }
    }
}
