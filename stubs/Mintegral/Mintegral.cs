// Stand-in for the Mintegral ad SDK: no ad service is reached. A request for a registered unit
// fills it at once; showing a loaded ad raises its shown events and, for a rewarded video, a close
// with converted true. Events are raised at once, in the SDK's order.
using System;
using System.Collections.Generic;
using UnityEngine;

public struct MTGInterstitialVideoInfo
{
    public string adUnitId;
}

public struct MTGInterstitialInfo
{
    public string adUnitId;
}

public struct MTGInterActiveInfo
{
    public string adUnitId;
}

public static class Mintegral
{
    enum Kind { InterstitialVideo, Interstitial, RewardedVideo, InterActive }

    static readonly HashSet<(Kind, string)> registered = new HashSet<(Kind, string)>();
    static readonly HashSet<(Kind, string)> loaded = new HashSet<(Kind, string)>();
    static int consent;

    public static void setConsentStatusInfoType(int status) { consent = status; }

    public static int getConsentStatusInfoType() { return consent; }

    public static void initMTGSDK(string appId, string apiKey) { Debug.Log("Mintegral stand-in: SDK started"); }

    public static void loadInterstitialVideoPluginsForAdUnits(MTGInterstitialVideoInfo[] adUnits) { foreach (var u in adUnits) registered.Add((Kind.InterstitialVideo, u.adUnitId)); }

    public static void loadInterstitialPluginsForAdUnits(MTGInterstitialInfo[] adUnits) { foreach (var u in adUnits) registered.Add((Kind.Interstitial, u.adUnitId)); }

    public static void loadRewardedVideoPluginsForAdUnits(string[] adUnitIds) { foreach (var u in adUnitIds) registered.Add((Kind.RewardedVideo, u)); }

    public static void loadInterActivePluginsForAdUnits(MTGInterActiveInfo[] adUnits) { foreach (var u in adUnits) registered.Add((Kind.InterActive, u.adUnitId)); }

    static bool Request(Kind kind, string unit)
    {
        if (!registered.Contains((kind, unit))) return false;
        loaded.Add((kind, unit));
        return true;
    }

    /// <summary>True when a loaded ad was taken for showing.</summary>
    static bool Take(Kind kind, string unit) { return loaded.Remove((kind, unit)); }

    public static void requestInterstitialVideoAd(string unit)
    {
        if (!Request(Kind.InterstitialVideo, unit)) { MintegralManager.Raise(MintegralManager.onInterstitialVideoFailedEvent, "unit not registered: " + unit); return; }
        MintegralManager.Raise(MintegralManager.onInterstitialVideoLoadSuccessEvent, unit);
        MintegralManager.Raise(MintegralManager.onInterstitialVideoLoadedEvent, unit);
    }

    public static void requestRewardedVideo(string unit)
    {
        if (!Request(Kind.RewardedVideo, unit)) { MintegralManager.Raise(MintegralManager.onRewardedVideoFailedEvent, "unit not registered: " + unit); return; }
        MintegralManager.Raise(MintegralManager.onRewardedVideoLoadSuccessEvent, unit);
        MintegralManager.Raise(MintegralManager.onRewardedVideoLoadedEvent, unit);
    }

    public static void requestInterActiveAd(string unit)
    {
        if (!Request(Kind.InterActive, unit)) { MintegralManager.Raise(MintegralManager.onInterActiveFailedEvent, "unit not registered: " + unit); return; }
        MintegralManager.Raise(MintegralManager.onInterActiveLoadedEvent, unit);
        MintegralManager.Raise(MintegralManager.onInterActiveMaterialLoadedEvent, unit);
    }

    public static void requestInterstitialAd(string unit)
    {
        if (!Request(Kind.Interstitial, unit)) { MintegralManager.Raise(MintegralManager.onInterstitialFailedEvent, "unit not registered: " + unit); return; }
        MintegralManager.onInterstitialLoadedEvent?.Invoke();
    }

    public static bool isVideoReadyToPlay(string unit) { return loaded.Contains((Kind.RewardedVideo, unit)); }

    public static void showInterstitialVideoAd(string unit)
    {
        if (!Take(Kind.InterstitialVideo, unit)) { MintegralManager.Raise(MintegralManager.onInterstitialVideoShownFailedEvent, unit); return; }
        Debug.Log("Mintegral stand-in: interstitial video shown");
        MintegralManager.Raise(MintegralManager.onInterstitialVideoShownEvent, unit);
        MintegralManager.Raise(MintegralManager.onInterstitialVideoPlayCompletedEvent, unit);
        MintegralManager.Raise(MintegralManager.onInterstitialVideoDismissedEvent, unit);
    }

    public static void showInterstitialAd(string unit)
    {
        if (!Take(Kind.Interstitial, unit)) { MintegralManager.Raise(MintegralManager.onInterstitialShownFailedEvent, unit); return; }
        Debug.Log("Mintegral stand-in: interstitial picture shown");
        MintegralManager.onInterstitialShownEvent?.Invoke();
        MintegralManager.onInterstitialDismissedEvent?.Invoke();
    }

    public static void showRewardedVideo(string unit, string rewardId, string userId)
    {
        if (!Take(Kind.RewardedVideo, unit)) { MintegralManager.Raise(MintegralManager.onRewardedVideoShownFailedEvent, unit); return; }
        Debug.Log("Mintegral stand-in: rewarded video shown");
        MintegralManager.onRewardedVideoShownEvent?.Invoke();
        MintegralManager.Raise(MintegralManager.onRewardedVideoPlayCompletedEvent, unit);
        MintegralManager.onRewardedVideoClosedEvent?.Invoke(new MintegralManager.MTGRewardData { converted = true });
    }

    public static void showInterActiveAd(string unit)
    {
        if (!Take(Kind.InterActive, unit)) { MintegralManager.Raise(MintegralManager.onInterActiveShownFailedEvent, unit); return; }
        Debug.Log("Mintegral stand-in: interactive ad shown");
        MintegralManager.Raise(MintegralManager.onInterActiveShownEvent, unit);
        MintegralManager.Raise(MintegralManager.onInterActiveDismissedEvent, unit);
    }

    public static void cleanAllVideoFileCache(string unit) { }
}

public class MintegralManager
{
    public class MTGRewardData
    {
        public bool converted;

        public override string ToString() { return "converted: " + converted; }
    }

    internal static void Raise(Action<string> e, string arg) { e?.Invoke(arg); }

    public static Action<string> onInterstitialVideoLoadSuccessEvent;
    public static Action<string> onInterstitialVideoLoadedEvent;
    public static Action<string> onInterstitialVideoFailedEvent;
    public static Action<string> onInterstitialVideoShownEvent;
    public static Action<string> onInterstitialVideoShownFailedEvent;
    public static Action<string> onInterstitialVideoClickedEvent;
    public static Action<string> onInterstitialVideoPlayCompletedEvent;
    public static Action<string> onInterstitialVideoEndCardShowSuccessEvent;
    public static Action<string> onInterstitialVideoDismissedEvent;

    public static Action onInterstitialLoadedEvent;
    public static Action<string> onInterstitialFailedEvent;
    public static Action onInterstitialShownEvent;
    public static Action<string> onInterstitialShownFailedEvent;
    public static Action onInterstitialClickedEvent;
    public static Action onInterstitialDismissedEvent;

    public static Action<string> onRewardedVideoLoadSuccessEvent;
    public static Action<string> onRewardedVideoLoadedEvent;
    public static Action<string> onRewardedVideoFailedEvent;
    public static Action<string> onRewardedVideoShownFailedEvent;
    public static Action onRewardedVideoShownEvent;
    public static Action<string> onRewardedVideoClickedEvent;
    public static Action<string> onRewardedVideoPlayCompletedEvent;
    public static Action<string> onRewardedVideoEndCardShowSuccessEvent;
    public static Action<MTGRewardData> onRewardedVideoClosedEvent;

    public static Action<string> onInterActiveLoadedEvent;
    public static Action<string> onInterActiveFailedEvent;
    public static Action<string> onInterActiveShownEvent;
    public static Action<string> onInterActiveShownFailedEvent;
    public static Action<string> onInterActiveClickedEvent;
    public static Action<string> onInterActiveDismissedEvent;
    public static Action<string> onInterActiveMaterialLoadedEvent;
    public static Action<string> onInterActivePlayingCompleteEvent;
}
