/*
 * Drives Mintegral ads for four placements from one singleton: interstitial video, interstitial
 * picture, rewarded video and interactive. InitADSManager must run first: it loads the shared
 * config, starts the SDK, registers each placement and subscribes the SDK event handlers.
 * OnBeginLoadADS then keeps requesting any ad whose ready flag is false. SDK load events set the
 * isRewardCache, isActiveCache and isInterstitialCache flags and fire the public callbacks, while
 * shown events clear the flag and request the next ad. A rewarded-video close sets rewardState,
 * which OnRewardDealWith turns into the given or abandon callback. With OpenADS off no ad is
 * shown, a timer fakes readiness and rewards are granted at once.
 */
using Framework;
using UnityEngine;

public class ADSManager : Singleton<ADSManager>
{
    /// <summary>
    /// Outcome of the latest rewarded video close. OnRewardDealWith sets it back to Waiting once
    /// the outcome is dealt with.
    /// </summary>
    enum RewardState
    {
        Given,
        Abandon,
        Waiting
    }
    RewardState rewardState = RewardState.Waiting;
    /// <summary>
    /// Copy of AppConfig.myWeldaDorAppConfig taken in InitADSManager. Every show and request method
    /// reads ad unit IDs from it, so they throw a null reference if called before that init.
    /// </summary>
    WeldaDorAppConfig myWeldaDorAppConfig;
    /// <summary>奖励赠送时的回调</summary>
    public System.Action RewardGivenCallback;
    /// <summary>奖励废弃时的回调</summary>
    public System.Action RewardAbandonCallback;
    /// <summary>奖励加载完成时的回调</summary>
    public System.Action RewardCompleteCallback;
    /// <summary>激励观看后的回调</summary>
    public System.Action WaitingRewardCallback;
    /// <summary>试玩加载完成时的回调</summary>
    public System.Action ActiveCompleteCallback;
    /// <summary>试玩观看后的回调</summary>
    public System.Action WaitingActiveCompleteCallback;
    /// <summary>是否能够奖励观看</summary>
    [HideInInspector] public bool isRewardCache;
    /// <summary>是否能够试玩观看</summary>
    [HideInInspector] public bool isActiveCache;
    /// <summary>是否能插屏视频</summary>
    [HideInInspector] public bool isInterstitialCache;
    /// <summary>
    /// 广告初始化
    /// </summary>
    public void InitADSManager()
    {
        // The asset must sit in a Resources folder under the name WeldaDorAppConfig, or
        // Resources.Load returns null and the SDK init below throws. Storing it in AppConfig lets
        // other code read the same instance.
        AppConfig.myWeldaDorAppConfig = Resources.Load<WeldaDorAppConfig>("WeldaDorAppConfig");
        myWeldaDorAppConfig = AppConfig.myWeldaDorAppConfig;
        Mintegral.setConsentStatusInfoType(1);//设置 GDPR 状态
        Debug.Log("ConsentStatus:" + Mintegral.getConsentStatusInfoType());
        // SDK init has to come before any placement is registered or requested below.
        Mintegral.initMTGSDK(myWeldaDorAppConfig.AppID, myWeldaDorAppConfig.ApiKey);//初始化Mintegral插件

        // Each placement is registered once with a one-element array holding its config ad unit
        // ID. Later requests and shows pass the same ID, so the config fields must stay
        // consistent.
        MTGInterstitialVideoInfo[] InersVideoAds = new MTGInterstitialVideoInfo[1];
        InersVideoAds[0].adUnitId = myWeldaDorAppConfig.InterstitialAdID;
        //initInterstitialVideo
        Mintegral.loadInterstitialVideoPluginsForAdUnits(InersVideoAds);
        MTGInterstitialInfo[] InersAds = new MTGInterstitialInfo[1];
        InersAds[0].adUnitId = myWeldaDorAppConfig.InterstitialPictureAdID;
        //initInterstitial
        Mintegral.loadInterstitialPluginsForAdUnits(InersAds);
        //initRewardVideo
        var AdUnitIds = new string[] { myWeldaDorAppConfig.RewardAdID };
        Mintegral.loadRewardedVideoPluginsForAdUnits(AdUnitIds);
        //initInterActive
        MTGInterActiveInfo[] InterActiveAds = new MTGInterActiveInfo[1];
        InterActiveAds[0].adUnitId = myWeldaDorAppConfig.ActiveAdID;
        Mintegral.loadInterActivePluginsForAdUnits(InterActiveAds);


        // Handlers are added with +=, so calling InitADSManager a second time subscribes them
        // again and each SDK event then runs its handler twice.
        MintegralManager.onInterstitialVideoLoadSuccessEvent += onInterstitialVideoLoadSuccessEvent;
        MintegralManager.onInterstitialVideoLoadedEvent += onInterstitialVideoLoadedEvent;
        MintegralManager.onInterstitialVideoFailedEvent += onInterstitialVideoFailedEvent;
        MintegralManager.onInterstitialVideoShownEvent += onInterstitialVideoShownEvent;
        MintegralManager.onInterstitialVideoShownFailedEvent += onInterstitialVideoShownFailedEvent;
        MintegralManager.onInterstitialVideoClickedEvent += onInterstitialVideoClickedEvent;
        MintegralManager.onInterstitialVideoPlayCompletedEvent += onInterstitialVideoPlayCompletedEvent;
        MintegralManager.onInterstitialVideoEndCardShowSuccessEvent += onInterstitialVideoEndCardShowSuccessEvent;
        MintegralManager.onInterstitialVideoDismissedEvent += onInterstitialVideoDismissedEvent;

        MintegralManager.onInterstitialLoadedEvent += onInterstitialLoadedEvent;
        MintegralManager.onInterstitialFailedEvent += onInterstitialFailedEvent;
        MintegralManager.onInterstitialShownEvent += onInterstitialShownEvent;
        MintegralManager.onInterstitialShownFailedEvent += onInterstitialShownFailedEvent;
        MintegralManager.onInterstitialClickedEvent += onInterstitialClickedEvent;
        MintegralManager.onInterstitialDismissedEvent += onInterstitialDismissedEvent;

        MintegralManager.onRewardedVideoLoadSuccessEvent += onRewardedVideoLoadSuccessEvent;
        MintegralManager.onRewardedVideoLoadedEvent += onRewardedVideoLoadedEvent;
        MintegralManager.onRewardedVideoFailedEvent += onRewardedVideoFailedEvent;
        MintegralManager.onRewardedVideoShownFailedEvent += onRewardedVideoShownFailedEvent;
        MintegralManager.onRewardedVideoShownEvent += onRewardedVideoShownEvent;
        MintegralManager.onRewardedVideoClickedEvent += onRewardedVideoClickedEvent;
        MintegralManager.onRewardedVideoPlayCompletedEvent += onRewardedVideoPlayCompletedEvent;
        MintegralManager.onRewardedVideoEndCardShowSuccessEvent += onRewardedVideoEndCardShowSuccessEvent;
        MintegralManager.onRewardedVideoClosedEvent += onRewardedVideoClosedEvent;

        MintegralManager.onInterActiveLoadedEvent += onInterActiveLoadedEvent;
        MintegralManager.onInterActiveFailedEvent += onInterActiveFailedEvent;
        MintegralManager.onInterActiveShownEvent += onInterActiveShownEvent;
        MintegralManager.onInterActiveShownFailedEvent += onInterActiveShownFailedEvent;
        MintegralManager.onInterActiveClickedEvent += onInterActiveClickedEvent;
        MintegralManager.onInterActiveDismissedEvent += onInterActiveDismissedEvent;
        MintegralManager.onInterActiveMaterialLoadedEvent += onInterActiveMaterialLoadedEvent;
        MintegralManager.onInterActivePlayingCompleteEvent += onInterActivePlayingCompleteEvent;
        // With ads off, the two complete callbacks get handlers that set the ready flags, and a
        // TimerSystem timer fires those callbacks. UI listening for readiness therefore sees
        // rewards and interactive ads as available without the SDK. Any handlers other code has
        // added to these callbacks also run each time the timer fires.
        if (!myWeldaDorAppConfig.OpenADS)
        {
            RewardCompleteCallback += () =>
            {
                isRewardCache = true;
            };
            ActiveCompleteCallback += () =>
            {
                isActiveCache = true;
            };
            TimerSystem.Start(arg =>
            {
                RewardCompleteCallback?.Invoke();
                ActiveCompleteCallback?.Invoke();
            }, false, 5, 5, -1);
        }
    }
    /// <summary>
    /// 开始生成ADS奖励，并反复检查缓存是否有值
    /// </summary>
    public void OnBeginLoadADS()
    {
        // Both waiting callbacks fire first so listeners start from the not-ready state. The timer
        // then calls OnRequestADS, whose object argument is unused.
        WaitingRewardCallback?.Invoke();
        WaitingActiveCompleteCallback?.Invoke();
        TimerSystem.Start(OnRequestADS, false, 1, 3, -1);
    }
    /// <summary>
    /// 请求ADS广告
    /// </summary>
    private void OnRequestADS(object obj)
    {
        // Video, reward and interactive requests are skipped while their ready flag is true, so a
        // loaded ad is not requested again. The picture interstitial has no flag and is requested
        // every time the timer fires.
        if (!isInterstitialCache) Mintegral.requestInterstitialVideoAd(myWeldaDorAppConfig.InterstitialAdID);
        if (!isRewardCache) Mintegral.requestRewardedVideo(myWeldaDorAppConfig.RewardAdID);
        if (!isActiveCache) Mintegral.requestInterActiveAd(myWeldaDorAppConfig.ActiveAdID);
        Mintegral.requestInterstitialAd(myWeldaDorAppConfig.InterstitialPictureAdID);
    }
    /// <summary>
    /// 显示插屏视频广告
    /// </summary>
    public void OnShowInterstitialAd(string typeName = "默认")
    {
        if (!myWeldaDorAppConfig.OpenADS) return;//打开广告
        // Shows only after onInterstitialVideoLoadedEvent has set isInterstitialCache; otherwise
        // the call does nothing. The reported string joins a fixed label with typeName, e.g.
        // typeName "Level1" gives "插屏视频 - Level1".
        if (isInterstitialCache)
        {
            Mintegral.showInterstitialVideoAd(myWeldaDorAppConfig.InterstitialAdID);
            Singleton<PhonePluginHelper>.instance.OnPurchase("插屏视频 - " + typeName);
        }
    }
    /// <summary>
    /// 显示插屏图片广告
    /// </summary>
    public void OnShowInterstitialPictureAd(string typeName = "默认")
    {
        if (!myWeldaDorAppConfig.OpenADS) return;//打开广告
        // There is no ready check here: the show goes to the SDK and the event is reported whether
        // or not a picture ad has loaded.
        Mintegral.showInterstitialAd(myWeldaDorAppConfig.InterstitialPictureAdID);
        Singleton<PhonePluginHelper>.instance.OnPurchase("插屏图片 - " + typeName);
    }
    /// <summary>
    /// 显示奖励广告
    /// </summary>
    public void OnShowRewardAd(string typeName = "默认")
    {
        // With ads off the reward is granted at once. RewardGivenCallback runs, the ready flag is
        // cleared and WaitingRewardCallback fires, mirroring what the shown and close handlers do
        // on a real view. The fake timer from InitADSManager later sets the flag true again.
        if (!myWeldaDorAppConfig.OpenADS)
        {
            RewardGivenCallback?.Invoke();
            isRewardCache = false;
            WaitingRewardCallback?.Invoke();
            return;
        }
        // Readiness is asked of the SDK rather than read from isRewardCache. If the SDK is not
        // ready, nothing happens and no callback fires. Whether the reward is given or abandoned
        // is decided later, in onRewardedVideoClosedEvent.
        if (Mintegral.isVideoReadyToPlay(myWeldaDorAppConfig.RewardAdID))
        {
            Mintegral.showRewardedVideo(myWeldaDorAppConfig.RewardAdID, "rewardid", "userId");
            Singleton<PhonePluginHelper>.instance.OnPurchase("激励开启 -" + typeName);
        }
    }
    /// <summary>
    /// 显示试玩广告
    /// </summary>
    public void OnShowActiveAd(string typeName = "默认")
    {
        if (!myWeldaDorAppConfig.OpenADS) return;//打开广告
        // Like the picture ad, this shows without checking isActiveCache.
        Mintegral.showInterActiveAd(myWeldaDorAppConfig.ActiveAdID);
        Singleton<PhonePluginHelper>.instance.OnPurchase("试玩开启 -" + typeName);
    }
    /// <summary>
    /// 当奖励广告加载完成时的回调
    /// </summary>
    private void OnRewardCompleteCallback()
    {
        // The flag is set before the callback so listeners that read isRewardCache already see it
        // true.
        isRewardCache = true;
        RewardCompleteCallback?.Invoke();
    }
    /// <summary>
    /// 当试玩广告加载完成时的回调
    /// </summary>
    private void OnActiveCompleteCallback()
    {
        isActiveCache = true;
        ActiveCompleteCallback?.Invoke();
    }
    /// <summary>
    /// 处理奖励广告的回调
    /// </summary>
    void OnRewardDealWith()
    {
        // Given and Abandon each run their own callback, and Waiting runs neither. The state goes
        // back to Waiting, so a later call does not repeat the last outcome.
        if(rewardState == RewardState.Given) RewardGivenCallback?.Invoke();
        if (rewardState == RewardState.Abandon) RewardAbandonCallback?.Invoke();
        rewardState = RewardState.Waiting;
    }
    /// <summary>
    /// 相应广告函数
    /// </summary>
    void onInterstitialVideoLoadSuccessEvent(string adUnitId)
    {
        Debug.Log("onInterstitialVideoLoadSuccessEvent: " + adUnitId);
    }
    void onInterstitialVideoLoadedEvent(string adUnitId)
    {
        // Only this Loaded event marks the interstitial video ready for OnShowInterstitialAd; the
        // LoadSuccess event only logs.
        isInterstitialCache = true;
        Debug.Log("onInterstitialVideoLoadedEvent: " + adUnitId);
    }
    void onInterstitialVideoFailedEvent(string errorMsg)
    {
        Debug.Log("onInterstitialVideoFailedEvent: " + errorMsg);
    }
    void onInterstitialVideoShownEvent(string errorMsg)
    {
        Singleton<PhonePluginHelper>.instance.OnPurchase("插屏填充完成");
        // The flag clears first so OnShowInterstitialAd cannot show the same ad again. The unit's
        // video file cache is then cleaned and the next ad requested at once, without waiting for
        // OnRequestADS. The string parameter is only logged.
        isInterstitialCache = false;
        Mintegral.cleanAllVideoFileCache(myWeldaDorAppConfig.InterstitialAdID);
        Mintegral.requestInterstitialVideoAd(myWeldaDorAppConfig.InterstitialAdID);
        Debug.Log("onInterstitialVideoShownEvent: " + errorMsg);
    }
    void onInterstitialVideoShownFailedEvent(string adUnitId)
    {
        Debug.Log("onInterstitialVideoShownFailedEvent: " + adUnitId);
    }
    void onInterstitialVideoClickedEvent(string adUnitId)
    {
        Debug.Log("onInterstitialVideoClickedEvent: " + adUnitId);
    }
    void onInterstitialVideoDismissedEvent(string errorMsg)
    {
        Debug.Log("onInterstitialVideoDismissedEvent: " + errorMsg);
    }
    void onInterstitialVideoPlayCompletedEvent(string adUnitId)
    {
        Debug.Log("onInterstitialVideoPlayCompletedEvent: " + adUnitId);
    }
    void onInterstitialVideoEndCardShowSuccessEvent(string adUnitId)
    {
        Debug.Log("onInterstitialVideoEndCardShowSuccessEvent: " + adUnitId);
    }
    void onInterstitialLoadedEvent()
    {
        Debug.Log("onInterstitialLoadedEvent");
    }
    void onInterstitialFailedEvent(string errorMsg)
    {
        Debug.Log("onInterstitialFailedEvent: " + errorMsg);
    }
    void onInterstitialShownEvent()
    {
        Singleton<PhonePluginHelper>.instance.OnPurchase("插屏图片填充完成");
        // The picture ad has no ready flag to clear, so showing one only cleans its unit's cache
        // and requests the next picture ad.
        Mintegral.cleanAllVideoFileCache(myWeldaDorAppConfig.InterstitialPictureAdID);
        Mintegral.requestInterstitialAd(myWeldaDorAppConfig.InterstitialPictureAdID);
        Debug.Log("onInterstitialShownEvent");
    }
    void onInterstitialShownFailedEvent(string adUnitId)
    {
        Debug.Log("onInterstitialShownFailedEvent: " + adUnitId);
    }
    void onInterstitialClickedEvent()
    {
        Debug.Log("onInterstitialClickedEvent");
    }
    void onInterstitialDismissedEvent()
    {
        Debug.Log("onInterstitialDismissedEvent");
    }
    void onRewardedVideoLoadSuccessEvent(string adUnitId)
    {
        Debug.Log("onRewardedVideoLoadSuccessEvent: " + adUnitId);
    }
    void onRewardedVideoLoadedEvent(string adUnitId)
    {
        // The Loaded event, not LoadSuccess, sets isRewardCache and fires RewardCompleteCallback.
        OnRewardCompleteCallback();
        Debug.Log("onRewardedVideoLoadedEvent: " + adUnitId);
    }
    void onRewardedVideoFailedEvent(string errorMsg)
    {
        Debug.Log("onRewardedVideoFailedEvent: " + errorMsg);
    }
    void onRewardedVideoShownFailedEvent(string adUnitId)
    {
        Debug.Log("onRewardedVideoShownFailedEvent: " + adUnitId);
    }
    void onRewardedVideoShownEvent()
    {
        Singleton<PhonePluginHelper>.instance.OnPurchase("激励填充完成");
        // Being shown does not grant the reward yet. The ready flag clears, WaitingRewardCallback
        // fires, the cache is cleaned and the next video requested; the grant or abandon comes on
        // close.
        isRewardCache = false;
        WaitingRewardCallback?.Invoke();
        Mintegral.cleanAllVideoFileCache(myWeldaDorAppConfig.RewardAdID);
        Mintegral.requestRewardedVideo(myWeldaDorAppConfig.RewardAdID);
        Debug.Log("onRewardedVideoShownEvent");
    }
    void onRewardedVideoClickedEvent(string errorMsg)
    {
        Debug.Log("onRewardedVideoClickedEvent: " + errorMsg);
    }
    void onRewardedVideoClosedEvent(MintegralManager.MTGRewardData rewardData)
    {
        // The SDK's converted flag decides the outcome. True sets Given, so OnRewardDealWith runs
        // RewardGivenCallback; false sets Abandon, so it runs RewardAbandonCallback.
        if (rewardData.converted == true)
        {
            rewardState = RewardState.Given;
            Debug.Log("onRewardedVideoClosedEvent: " + rewardData);
        }
        else
        {
            rewardState = RewardState.Abandon;
            Debug.Log("onRewardedVideoClosedEvent: No Reward");
        }
        OnRewardDealWith();
    }
    void onRewardedVideoPlayCompletedEvent(string adUnitId)
    {
        Debug.Log("onRewardedVideoPlayCompletedEvent: " + adUnitId);
    }
    void onRewardedVideoEndCardShowSuccessEvent(string adUnitId)
    {
        Debug.Log("onRewardedVideoEndCardShowSuccessEvent: " + adUnitId);
    }
    void onInterActiveLoadedEvent(string adUnitId)
    {
        Debug.Log("onInterActiveLoadedEvent: " + adUnitId);
    }
    void onInterActiveFailedEvent(string errorMsg)
    {
        Debug.Log("onInterActiveFailedEvent: " + errorMsg);
    }
    void onInterActiveShownEvent(string errorMsg)
    {
        Singleton<PhonePluginHelper>.instance.OnPurchase("试玩填充完成");
        // Mirrors the rewarded shown handler: the flag is cleared, the waiting callback fires and
        // a new ad is requested, but no file cache is cleaned here.
        isActiveCache = false;
        WaitingActiveCompleteCallback?.Invoke();
        Mintegral.requestInterActiveAd(myWeldaDorAppConfig.ActiveAdID);
        Debug.Log("onInterActiveShownEvent: " + errorMsg);
    }
    void onInterActiveShownFailedEvent(string adUnitId)
    {
        Debug.Log("onInterActiveShownFailedEvent: " + adUnitId);
    }
    void onInterActiveClickedEvent(string adUnitId)
    {
        Debug.Log("onInterActiveClickedEvent: " + adUnitId);
    }
    void onInterActiveDismissedEvent(string errorMsg)
    {
        // Runs OnRewardDealWith with the state left by a rewarded video close that is not yet dealt
        // with; once dealt with the state is Waiting and nothing fires.
        OnRewardDealWith();
        Debug.Log("onInterActiveDismissedEvent: " + errorMsg);
    }
    void onInterActiveMaterialLoadedEvent(string adUnitId)
    {
        // Interactive readiness comes from MaterialLoaded, not from onInterActiveLoadedEvent,
        // which only logs.
        OnActiveCompleteCallback();
        Debug.Log("onInterActiveMaterialLoadedEvent: " + adUnitId);
    }
    void onInterActivePlayingCompleteEvent(string completeOrNot)
    {
        Debug.Log("onInterActivePlayingCompleteEvent: " + completeOrNot);
    }
}
