/*
 * Checks ADSManager's reward, readiness and interstitial flow, stepping time with Fresh.Frames and
 * firing the ad SDK's static events by hand. Each test resets the engine first, because the
 * manager is a singleton and the SDK events are static fields that Fresh.Engine clears.
 */
using UnityEngine;
using Xunit;

/// <summary>ADSManager with the shipped WeldaDorAppConfig, over the ad SDK.</summary>
public class AdsTests
{
    /// <summary>
    /// The engine is reset before the singleton is touched, so no instance or timers remain from an
    /// earlier test. InitADSManager then runs on the new instance.
    /// </summary>
    static ADSManager Ads()
    {
        Fresh.Engine();
        var ads = Singleton<ADSManager>.instance;
        ads.InitADSManager();
        return ads;
    }

    [Fact]
    public void ARewardedVideoIsReadyAfterTheFirstRequestAndShowingItGivesTheRewardOnce()
    {
        var ads = Ads();
        int given = 0, abandoned = 0;
        ads.RewardGivenCallback = () => given++;
        ads.RewardAbandonCallback = () => abandoned++;
        ads.OnShowRewardAd();
        // Showing before any load request gives no ready reward. After OnBeginLoadADS, about a
        // second of frames passes before isRewardCache turns true.
        Assert.False(ads.isRewardCache);
        ads.OnBeginLoadADS();
        Fresh.Frames(1.1f);
        Assert.True(ads.isRewardCache);
        ads.OnShowRewardAd();
        Assert.Equal(1, given);
        Assert.Equal(0, abandoned);
        // An interactive ad dismissed later gives no second reward.
        ads.OnShowActiveAd();
        Assert.Equal(1, given);
    }

    [Fact]
    public void AVideoClosedWithoutConversionAbandonsTheReward()
    {
        var ads = Ads();
        int given = 0, abandoned = 0;
        ads.RewardGivenCallback = () => given++;
        ads.RewardAbandonCallback = () => abandoned++;
        // This raises the SDK's closed event directly. With converted false, the manager calls
        // only the abandon callback.
        MintegralManager.onRewardedVideoClosedEvent(new MintegralManager.MTGRewardData { converted = false });
        Assert.Equal(0, given);
        Assert.Equal(1, abandoned);
    }

    [Fact]
    public void WithAdsOffARewardIsGivenAtOnceAndReadinessComesFromTheTimer()
    {
        Fresh.Engine();
        var config = Resources.Load<WeldaDorAppConfig>("WeldaDorAppConfig");
        // The config is a shared asset, so the finally block sets OpenADS back for the tests that
        // follow.
        config.OpenADS = false;
        try
        {
            var ads = Singleton<ADSManager>.instance;
            ads.InitADSManager();
            int given = 0;
            ads.RewardGivenCallback = () => given++;
            ads.OnShowRewardAd();
            Assert.Equal(1, given);
            // With ads off, readiness comes from a timer that turns it on between 4.9 s and 5.1 s
            // after the reward is shown.
            Fresh.Frames(4.9f);
            Assert.False(ads.isRewardCache);
            Fresh.Frames(0.2f);
            Assert.True(ads.isRewardCache);
        }
        finally
        {
            config.OpenADS = true;
        }
    }

    [Fact]
    public void AnInterstitialIsShownOnlyOnceOneHasLoaded()
    {
        var ads = Ads();
        int shown = 0;
        // This subscription lasts only until the next Fresh.Engine, which nulls MintegralManager's
        // static fields.
        MintegralManager.onInterstitialVideoShownEvent += unit => shown++;
        ads.OnShowInterstitialAd();
        Assert.Equal(0, shown);
        ads.OnBeginLoadADS();
        Fresh.Frames(1.1f);
        ads.OnShowInterstitialAd();
        Assert.Equal(1, shown);
    }
}
