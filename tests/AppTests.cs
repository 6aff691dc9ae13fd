/*
 * Drives the game's start-up, pause and resume, purchase and advertising flows end to end through
 * GameTest, which gives each test a fresh engine, its own save folder and a captured console log.
 * Most tests call Launch and then step the game with Engine.Pause, Frame or Restart. They then
 * check game state together with the order or count of the log lines the game writes. The tests
 * rely on saved data surviving Engine.Reset, so a test can seed and save GameData and then launch
 * to see what a returning player gets.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Hive;
using Hive.AopParadigm;
using Hive.InAppPurchases;
using Hive.Market;
using PixelArt;
using PixelArt.JoinPoints;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void TheStartLaunchesPausesAndResumes()
    {
        // Main is static and non-public, so it is reached by reflection through the
        // assembly-qualified name "Program, host". The test expects Main alone to launch the app,
        // pause it and resume it.
        Type.GetType("Program, host").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);

        // A save must be logged between the pause and the resume, and notifications are cancelled
        // only after the resume.
        AssertInOrder("App: launch", "Scene: MainMenu loaded", "App: pause", "Storage: GameData saved", "App: resume", "Notifications: all cancelled");
    }

    [Fact]
    public void LaunchRegistersEverythingAndShowsTheScenesInOrder()
    {
        Launch();

        Assert.Equal(60, Application.targetFrameRate);
        Assert.True(Input.multiTouchEnabled);
        // Purchases are enumerated in registration order, so this order is part of what the test
        // checks.
        Assert.Equal(new[] { "SubscriptionFree", "SubscriptionSmall", "SubscriptionBig", "AllBoostersForVideo" }, PurchaseCollection.Instance.Select(p => p.Id));
        // AOP registration must come before the store and the SDKs, and the splash sequence must
        // finish before MainMenu loads.
        AssertInOrder("AOP: aspect AdsAspect registered", "AOP: join point OnStartGameplayJPD registered", "AOP: join point OnShowInterstitialCompleteImageJPD registered",
            "Store: pixelart.subscription.free, pixelart.subscription.small, pixelart.subscription.big on sale", "Facebook: initialised",
            "LLSdk: session 1 started, social urls: http://instagram.com/sample_artist_one, http://instagram.com/sample_artist_two", "Fabric: crash reports started",
            "Scene: Splash loaded", "WhiteMask: shown", "Scene: Splash plays AnimationOut", "Scene: Splash unloaded", "Scene: MainMenu loaded");
        Assert.False(SoundManager.Instance.MuteSfx);
        Assert.Equal("pixel_art_menu_click_01", Game.DefaultButtonSfxs.Single().name);
        Assert.True(AdsManager.EnableInterstitial && AdsManager.EnableBanner && AdsManager.EnableCrossPromo);
        // A first session shows no cross-promo. Count matches substrings, so any line containing
        // the phrase would count.
        Assert.Equal(0, Count("cross-promo shown"));

        Restart();

        // The log is kept across Restart, so this single match belongs to the second session.
        Assert.Equal(1, Count("Ads: cross-promo shown"));
    }

    [Fact]
    public void ASavedSubscriptionAndMutedSoundLaunchWithoutAds()
    {
        GameData.Instance.PremiumAccount = true;
        GameData.Instance.SfxEnabled = false;
        // A session count above one shows that the missing cross-promo below comes from the
        // premium flag rather than from this being a first session.
        GameData.Instance.Analytics.AppSessionsCount = 3;
        GameData.Instance.Save();
        // Reset so that Launch has to read the saved file back.
        Engine.Reset();

        Launch();

        Assert.True(SubscriptionMan.Instance.Consumed);
        Assert.True(SoundManager.Instance.MuteMusic && SoundManager.Instance.MuteSfx);
        Assert.False(AdsManager.EnableInterstitial || AdsManager.EnableBanner || AdsManager.EnableCrossPromo);
        Assert.Equal(0, Count("cross-promo shown"));
    }

    [Fact]
    public void PauseSavesProgressAndSchedulesTheDailyBonus()
    {
        Launch();
        // Voxels is indexed [3,2,1], which is why the reloaded Size is (3,2,1). The zero cells
        // must survive the round trip.
        ListColoring.Colorings.Add(new ColoringMap { Voxels = new int[,,] { { { 1 }, { 0 } }, { { 2 }, { 3 } }, { { 0 }, { 4 } } } });
        Assert.True(DailyBonus.Take());
        // The second Take fails, which leaves a bonus pending. The pause then schedules a
        // notification at TimeUnlock.
        Assert.False(DailyBonus.Take());

        Engine.Pause(true);

        var notification = LocalNotifications.Scheduled.Single();
        Assert.Equal("DailyBonus", notification.Id);
        Assert.Equal("Pixel Art", notification.Title);
        Assert.Equal("Your daily bonus is ready! Come back and colour a new picture.", notification.Text);
        Assert.Equal(DailyBonus.TimeUnlock, notification.Date);
        // Init reloads the list from what the pause wrote to disk.
        ListColoring.Init();
        var map = ListColoring.Colorings.Single();
        Assert.Equal(new Vector3Int(3, 2, 1), map.Size);
        Assert.Equal(new int[,,] { { { 1 }, { 0 } }, { { 2 }, { 3 } }, { { 0 }, { 4 } } }, map.Voxels);
    }

    [Fact]
    public void PauseSchedulesNothingWithNotificationsOffOrNoBonusWaiting()
    {
        Launch();
        Engine.Pause(true);
        // The bonus has not been taken yet, so there is nothing to remind the player about.
        Assert.Empty(LocalNotifications.Scheduled);

        DailyBonus.Take();
        GameData.Instance.DailyLocalNotification = false;
        // The bonus is now pending, but the setting is off. The pause must still write both save
        // files, including the flag.
        Engine.Pause(true);

        Assert.Empty(LocalNotifications.Scheduled);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "ListColoring.bin")));
        Assert.Contains("\"DailyLocalNotification\":false", File.ReadAllText(Path.Combine(Application.persistentDataPath, "GameData.json")));
    }

    [Fact]
    public void ResumeCancelsNotificationsAndConsumesAWaitingPackOnce()
    {
        Launch();
        DailyBonus.Take();
        Engine.Pause(true);
        // The flag is set after the pause so that only the following resume can consume it.
        GameData.Instance.BoosterPackWaiting = true;

        Engine.Pause(false);
        // The second resume finds the flag cleared, so BoosterPacks stays at 1.
        Engine.Pause(false);

        Assert.Empty(LocalNotifications.Scheduled);
        Assert.Equal(1, GameData.Instance.BoosterPacks);
        Assert.False(GameData.Instance.BoosterPackWaiting);
    }
}

public class PurchaseTests : GameTest
{
    /// <summary>
    /// Returns null if the callback does not run synchronously, false for an unpaid result and true
    /// for a paid one.
    /// </summary>
    bool? Buy(string id)
    {
        bool? result = null;
        PurchaseCollection.Instance[id].Buy((paid) => result = paid);
        return result;
    }

    [Fact]
    public void AnUnpaidSubscriptionChangesNothing()
    {
        Launch();

        Assert.False(Buy("SubscriptionSmall"));

        Assert.False(GameData.Instance.PremiumAccount || SubscriptionMan.Instance.Consumed);
        Assert.True(AdsManager.EnableInterstitial);
    }

    [Fact]
    public void APaidSubscriptionMakesTheAccountPremiumAcrossRestarts()
    {
        Launch();
        // The banner starts shown so the test can see that becoming premium hides it.
        Banner.IsShowed = true;
        InAppStore.MarkPaid(InAppProductLib.SubscriptionBig);

        Assert.True(Buy("SubscriptionBig"));

        Assert.True(GameData.Instance.PremiumAccount && SubscriptionMan.Instance.Consumed);
        Assert.False(Banner.IsShowed);
        Assert.False(AdsManager.EnableInterstitial || AdsManager.EnableBanner || AdsManager.EnableCrossPromo);
        // Premium status must come back from the save file, not from memory.
        Restart();
        Assert.True(SubscriptionMan.Instance.Consumed);
        Assert.False(AdsManager.EnableInterstitial);
    }

    [Fact]
    public void AWatchedVideoLeavesABoosterPackForTheNextResume()
    {
        Launch();
        AdsManager.Ready = false;
        // With no video ready, the purchase fails and leaves no pack waiting.
        Assert.False(Buy("AllBoostersForVideo"));
        Assert.False(GameData.Instance.BoosterPackWaiting);

        AdsManager.Ready = true;
        Assert.True(Buy("AllBoostersForVideo"));
        Assert.Equal(1, Count("rewarded video shown for Booster"));
        // Pause(false) is a resume, and the resume consumes the pack left by the video.
        Engine.Pause(false);

        Assert.Equal(1, GameData.Instance.BoosterPacks);
    }
}

public class AdsTests : GameTest
{
    /// <summary>
    /// Stays null until some callback reports, which tells "never called" apart from false.
    /// </summary>
    bool? _result;

    void Done(bool result)
    {
        _result = result;
    }

    [Fact]
    public void ARewardedVideoIsShownOnlyWhenReady()
    {
        AdsManager.Ready = false;
        Assert.False(Ads.TryShowRewardVideo("key", Done));
        // A refused video must not call the callback at all.
        Assert.Null(_result);

        AdsManager.Ready = true;
        Assert.True(Ads.TryShowRewardVideo("key", Done));
        Assert.True(_result);
    }

    [Fact]
    public void AnInterstitialIsRefusedForPremiumWhenNoneIsReadyOrWhenDisabled()
    {
        Launch();
        Ads.ShowInterstitial(Done);
        Assert.True(_result);

        AdsManager.Ready = false;
        Ads.ShowInterstitial(Done);
        Assert.False(_result);

        AdsManager.Ready = true;
        GameData.Instance.PremiumAccount = true;
        Ads.ShowInterstitial(Done);
        Assert.False(_result);

        GameData.Instance.PremiumAccount = false;
        // DisableAds also switches off the banner and the cross-promo. Only the first interstitial
        // above was actually shown.
        Ads.DisableAds();
        Ads.ShowInterstitial(Done);
        Assert.False(_result);
        Assert.False(AdsManager.EnableBanner || AdsManager.EnableCrossPromo);
        Assert.Equal(1, Count("Ads: interstitial shown"));
    }

    [Fact]
    public void TheJoinPointsReachTheAdsAspectOnceRegistered()
    {
        var scope = new AOP.JoinPointsAdvicesScope();
        HiveFoundation.CreateHost().AddAopAspects(PixelArtAop.GetAspects().ToArray()).BuildAndRun();
        scope.ShowInterstitialCompleteImage(Done);
        // Before Launch, the advice does not reach the callback.
        Assert.Null(_result);

        Engine.Reset();
        Launch();
        scope.StartGameplay();
        scope.ShowInterstitialCompleteImage(Done);

        Assert.True(_result);
        // Two interstitial lines in total are expected from the join points called after Launch.
        Assert.Equal(2, Count("Ads: interstitial shown"));
    }

    [Fact]
    public void TheBannerFollowsIsShowedAndHidesForPremium()
    {
        Launch();
        Banner.IsShowed = false;
        int changes = 0;
        Banner.OnChangeShowed = (value) => changes++;

        Banner.IsShowed = true;
        // Setting the same value again must neither show the banner again nor raise the event.
        Banner.IsShowed = true;
        Assert.Equal(1, Count("Ads: banner shown"));
        Assert.Equal(1, changes);

        GameData.Instance.PremiumAccount = true;
        Assert.False(Banner.IsShowed);
        Banner.IsShowed = true;
        Assert.False(Banner.IsShowed);
        // Going premium forces the banner off and raises the event once. The later set to true is
        // ignored without an event.
        Assert.Equal(2, changes);
        // The handler is static, so it is cleared to keep it from outliving the test.
        Banner.OnChangeShowed = null;
    }
}
