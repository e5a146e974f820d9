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

    /// <summary>
    /// appId and apiKey are ignored and only a log line is written, where the SDK starts its ad
    /// service with them.
    /// </summary>
    public static void initMTGSDK(string appId, string apiKey) { Debug.Log("Mintegral stand-in: SDK started"); }

    public static void loadInterstitialVideoPluginsForAdUnits(MTGInterstitialVideoInfo[] adUnits) { foreach (var u in adUnits) registered.Add((Kind.InterstitialVideo, u.adUnitId)); }

    public static void loadInterstitialPluginsForAdUnits(MTGInterstitialInfo[] adUnits) { foreach (var u in adUnits) registered.Add((Kind.Interstitial, u.adUnitId)); }

    public static void loadRewardedVideoPluginsForAdUnits(string[] adUnitIds) { foreach (var u in adUnitIds) registered.Add((Kind.RewardedVideo, u)); }

    public static void loadInterActivePluginsForAdUnits(MTGInterActiveInfo[] adUnits) { foreach (var u in adUnits) registered.Add((Kind.InterActive, u.adUnitId)); }

    /// <summary>Loads a registered unit and raises its load events, or its failed event.</summary>
    static bool Request(Kind kind, string unit, Action<string> failed, params Action<string>[] loadEvents)
    {
        if (!registered.Contains((kind, unit)))
        {
            failed?.Invoke("unit not registered: " + unit);
            return false;
        }
        loaded.Add((kind, unit));
        foreach (var e in loadEvents) e?.Invoke(unit);
        return true;
    }

    /// <summary>Takes a loaded ad for showing, or raises the shown-failed event.</summary>
    static bool Show(Kind kind, string unit, Action<string> shownFailed)
    {
        if (!loaded.Remove((kind, unit)))
        {
            shownFailed?.Invoke(unit);
            return false;
        }
        Debug.Log("Mintegral stand-in: " + kind + " ad shown");
        return true;
    }

    public static void requestInterstitialVideoAd(string unit)
    {
        Request(Kind.InterstitialVideo, unit, MintegralManager.onInterstitialVideoFailedEvent, MintegralManager.onInterstitialVideoLoadSuccessEvent, MintegralManager.onInterstitialVideoLoadedEvent);
    }

    public static void requestRewardedVideo(string unit)
    {
        Request(Kind.RewardedVideo, unit, MintegralManager.onRewardedVideoFailedEvent, MintegralManager.onRewardedVideoLoadSuccessEvent, MintegralManager.onRewardedVideoLoadedEvent);
    }

    public static void requestInterActiveAd(string unit)
    {
        Request(Kind.InterActive, unit, MintegralManager.onInterActiveFailedEvent, MintegralManager.onInterActiveLoadedEvent, MintegralManager.onInterActiveMaterialLoadedEvent);
    }

    public static void requestInterstitialAd(string unit)
    {
        if (Request(Kind.Interstitial, unit, MintegralManager.onInterstitialFailedEvent)) MintegralManager.onInterstitialLoadedEvent?.Invoke();
    }

    public static bool isVideoReadyToPlay(string unit) { return loaded.Contains((Kind.RewardedVideo, unit)); }

    public static void showInterstitialVideoAd(string unit)
    {
        if (!Show(Kind.InterstitialVideo, unit, MintegralManager.onInterstitialVideoShownFailedEvent)) return;
        MintegralManager.onInterstitialVideoShownEvent?.Invoke(unit);
        MintegralManager.onInterstitialVideoPlayCompletedEvent?.Invoke(unit);
        MintegralManager.onInterstitialVideoDismissedEvent?.Invoke(unit);
    }

    public static void showInterstitialAd(string unit)
    {
        if (!Show(Kind.Interstitial, unit, MintegralManager.onInterstitialShownFailedEvent)) return;
        MintegralManager.onInterstitialShownEvent?.Invoke();
        MintegralManager.onInterstitialDismissedEvent?.Invoke();
    }

    public static void showRewardedVideo(string unit, string rewardId, string userId)
    {
        if (!Show(Kind.RewardedVideo, unit, MintegralManager.onRewardedVideoShownFailedEvent)) return;
        MintegralManager.onRewardedVideoShownEvent?.Invoke();
        MintegralManager.onRewardedVideoPlayCompletedEvent?.Invoke(unit);
        // rewardId and userId are ignored, and the close always reports converted, whereas the SDK
        // reports it only when the viewer earned the reward.
        MintegralManager.onRewardedVideoClosedEvent?.Invoke(new MintegralManager.MTGRewardData { converted = true });
    }

    public static void showInterActiveAd(string unit)
    {
        if (!Show(Kind.InterActive, unit, MintegralManager.onInterActiveShownFailedEvent)) return;
        MintegralManager.onInterActiveShownEvent?.Invoke(unit);
        MintegralManager.onInterActiveDismissedEvent?.Invoke(unit);
    }

    /// <summary>
    /// Does nothing in this stub; the SDK clears its cached video files.
    /// </summary>
    public static void cleanAllVideoFileCache(string unit) { }
}

public class MintegralManager
{
    public class MTGRewardData
    {
        public bool converted;

        public override string ToString() { return "converted: " + converted; }
    }

    public static Action<string> onInterstitialVideoLoadSuccessEvent;
    public static Action<string> onInterstitialVideoLoadedEvent;
    public static Action<string> onInterstitialVideoFailedEvent;
    public static Action<string> onInterstitialVideoShownEvent;
    public static Action<string> onInterstitialVideoShownFailedEvent;
    /// <summary>
    /// Never raised by this stub, like the other clicked, end-card and interactive playing-complete
    /// events; the SDK raises this one when the viewer taps the ad.
    /// </summary>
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
