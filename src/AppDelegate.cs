/*
 * Boots the app on launch: it registers three subscription purchases and one rewarded-video
 * booster purchase, then builds and runs the Hive host with the project's AOP aspects, in-app
 * purchases, Facebook, LLSdk and Fabric. After that it applies sound settings, sets up coloring
 * data, shaders and the banner, and opens the splash scene. The products collection created here
 * is shared by the purchase entries and the host's purchase module. SubscriptionMan is initialized
 * before the host is built, and ConfigureLLSdk reads its Consumed flag. Pausing saves coloring
 * progress and may schedule a daily-bonus notification, and resuming cancels pending
 * notifications.
 */
using Facebook.Unity;
using Hive;
using Hive.AopParadigm;
using Hive.Application;
using Hive.Fabric;
using Hive.InAppPurchases;
using Hive.IO;
using Hive.IO.StorageFiles;
using Hive.LLSdk;
using Hive.Market;
using PixelArt;
using PixelArt.Products;
using System.Collections.Generic;
using UnityEngine;

public class AppDelegate : AppDelegateBase
{
    protected override void OnLaunch()
    {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = true;

        // The same products collection goes to each InAppPurchase.Create call and to
        // AddInAppPurchase below, so both refer to one set of products.
        var products = new InAppProductsCollection();

        var market = PurchaseCollection.Instance;
        market.AddRange(new Purchase[] 
            {
                InAppPurchase.Create("SubscriptionFree", new SubscriptionProduct(), products, InAppProductLib.SubscriptionFree),
                InAppPurchase.Create("SubscriptionSmall", new SubscriptionProduct(), products, InAppProductLib.SubscriptionSmall),
                InAppPurchase.Create("SubscriptionBig", new SubscriptionProduct(), products, InAppProductLib.SubscriptionBig),
                RewardedVideoPurchase.Create("AllBoostersForVideo", new AllBoostersProduct(), Analytics.RewardedVideoStuff.Booster)
            });

        SubscriptionMan.Instance.Init();

        var hostBuilder = HiveFoundation.CreateHost()
                .AddAopAspects(PixelArtAop.GetAspects().ToArray())
                .AddAopJoinPoints(PixelArtAop.GetJoinPointDefinitions().ToArray())
                .AddInAppPurchase(products)
                .AddFacebook()
                .AddLLSdk(ConfigureLLSdk)
                .AddFabric();

        hostBuilder.BuildAndRun();
        
        // A single SfxEnabled flag drives muting of both music and effects.
        var muteSounds = !GameData.Instance.SfxEnabled;
        SoundManager.Instance.MuteMusic = muteSounds;
        SoundManager.Instance.MuteSfx = muteSounds;

        Game.DefaultButtonSfxs = new List<AudioClip>() { SoundManager.Instance.GetClip("Audio/Sound/pixel_art_menu_click_01") };

        ListColoring.Init();
        Materials.UpdateShaders();
        
        Banner.Init();

        LoadStartingScene();
    }

    void ConfigureLLSdk(LLSdkExtension settings)
    {
        settings.AnalyticsData = GameData.Instance.Analytics;
        var adsSettings = settings.AdvertisingManagerSettings;
        // Cross-promo shows automatically only when AppSessionsCount is above zero, so a count of
        // 0 leaves it off.
        adsSettings.AutoshowCrossPromoOnStart = settings.AnalyticsData.AppSessionsCount > 0;
        // When the subscription is marked consumed, cross-promo, interstitials and banners are all
        // switched off in the SDK settings.
        if (SubscriptionMan.Instance.Consumed)
        {
            adsSettings.EnableCrossPromo = false;
            adsSettings.EnableInterstitial = false;
            adsSettings.EnableBanner = false;
        }

        var socialSetting = settings.SocialMediaSubscriberSettings;
        socialSetting.DefaultUrls = new Dictionary<string, string>()
        {
            { "1", "http://instagram.com/sample_artist_one" },
            { "2", "http://instagram.com/sample_artist_two" }
        };
    }
    
    void LoadStartingScene()
    {
        // The splash scene loads first. Its animation handler shows the white mask, and when that
        // completes it swaps the splash out for the main menu, unloading the splash before loading
        // the menu.
        var sceneOpen = new AnimationInTransition("Splash", sceneAnimationHandler: (splash) =>
        {
            Singleton<WhiteMask>.Instance.Show(0, () =>
            {
                SceneManager.Instance.SwitchScene(new AnimationOutTransition(splash, "AnimationOut", null), new AnimationInTransition("MainMenu", sceneAnimationHandler: null), SceneManager.TransitionType.UnloadBeforeLoad);
            });
        });
        SceneManager.Instance.LoadScene(sceneOpen);
    }
    
    protected override void OnResume()
    {
        Hive.LocalNotifications.CancelAll();
        GameData.Instance.TryConsumeBoosterPack();
    }

    protected override void OnPause()
    {
        // Saving happens before the early return, so coloring progress is saved on every pause.
        ListColoring.Save();

        // A notification is scheduled only when daily notifications are enabled and a daily bonus
        // exists, and it fires at DailyBonus.TimeUnlock.
        if (!GameData.Instance.DailyLocalNotification || !DailyBonus.Exists)
            return;

        var text = SmartLocalization.LanguageManager.Instance.GetTextValue("DailyBonus.Notification");
        var notification = new Hive.LocalNotification("DailyBonus", AppProfile.Instance.ProductName, text);
        Hive.LocalNotifications.Schedule(notification, DailyBonus.TimeUnlock);
    }
}
