/*
 * Connects ads to two AOP join points. Starting gameplay shows an interstitial, and completing an
 * image shows one and passes its result to the given callback.
 */
using Hive.AopParadigm;
using PixelArt;
using PixelArt.JoinPoints;
using System;

namespace PixelArt
{ 
    public class AdsAspect : IAopAspect, OnStartGameplayJP, OnShowInterstitialCompleteImageJP
    {
        public string Id { get { return typeof(AdsAspect).Name; } }

        public void OnRegister()
        { }

        public void StartGameplay()
        {
            PixelArt.Ads.ShowInterstitial();
        }

        public void ShowInterstitialCompleteImage(Action<bool> cb)
        {
            PixelArt.Ads.ShowInterstitial(cb);
        }
    }
}
