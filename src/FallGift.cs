/*
 * Drives one falling gift button that drifts down the screen along a randomized path and pays out
 * when tapped. Init must run first: it caches the three gift buttons and ties their interactable
 * state to the ad manager's waiting and complete callbacks. StartFall shows only the button
 * matching the gift type and starts a 10 second path tween. PauseFall and CheckFall hide and
 * resume that tween around ad availability. A tap either pays money at once or routes a rewarded
 * ad's result to OnCarAdsComplete or OnDiamondAdsComplete, and each payout path finishes the
 * tween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Framework;
public class FallGift : MonoBehaviour
{
    Transform tran;
    RectTransform rectTransform;
    Button carBtn;
    Button moneyBtn;
    Button diamondBtn;
    Tween pathTween;
    TimerObject fallGiftTimer;
    /// <summary>
    /// Waypoints from above the screen (y 900) to below it (y -800); only the x values are
    /// rewritten per fall, so the vertical course stays fixed.
    /// </summary>
    private Vector3[] paths = new Vector3[5]
    {
        new Vector3(0,900,0),
        new Vector3(0,500,0),
        new Vector3(0,100,0),
        new Vector3(0,-300,0),
        new Vector3(0,-800,0),
    };
    float fallCd;
    GiftType type;
    public void Init(GiftType type)
    {
        this.type = type;
        tran = transform;
        rectTransform = GetComponent<RectTransform>();

        carBtn = tran.Find("Car").GetComponent<Button>();
        moneyBtn = tran.Find("Money").GetComponent<Button>();
        diamondBtn = tran.Find("Diamond").GetComponent<Button>();
        carBtn.onClick.AddListener(OnClickGift);
        moneyBtn.onClick.AddListener(OnClickGift);
        diamondBtn.onClick.AddListener(OnClickGift);

        tran.localPosition = paths[0];
        gameObject.SetActive(false);

        // Buttons stay disabled while a rewarded ad is pending and become tappable again once it
        // completes, which blocks repeat taps during an ad.
        Singleton<ADSManager>.instance.RewardCompleteCallback += () => {
            carBtn.interactable = true;
            moneyBtn.interactable = true;
            diamondBtn.interactable = true;
        };
        Singleton<ADSManager>.instance.WaitingRewardCallback += () => {
            carBtn.interactable = false;
            moneyBtn.interactable = false;
            diamondBtn.interactable = false;
        };
    }

    public void StartFall()
    {
        carBtn.gameObject.SetActive(type.Equals(GiftType.Car));
        moneyBtn.gameObject.SetActive(type.Equals(GiftType.Money));
        diamondBtn.gameObject.SetActive(type.Equals(GiftType.Diamond));

        for (int i = 0; i < paths.Length; i++)
        {
            // Each fall re-rolls every waypoint's x within -250..250, so the Catmull-Rom curve
            // weaves differently each time.
            paths[i].x = Random.Range(-250f, 250f);
        }

        tran.localPosition = paths[0];
        // Runs on unscaled time so game pauses or slow motion do not stall the fall; on completion
        // it notifies RewardSystem with this gift type, clears pathTween and hides the gift, and
        // this same callback also runs when a payout path calls Complete().
        pathTween = tran.DOLocalPath(paths, 10, PathType.CatmullRom, PathMode.Sidescroller2D, 10).SetEase(Ease.Linear).SetUpdate(true).OnComplete(delegate () { MonoSingleton<RewardSystem>.instance.StartFallGift(type); pathTween = null; gameObject.SetActive(false); });
        gameObject.SetActive(true);
    }

    public void PauseFall()
    {
        // Only a tween that is actually playing is paused, so calling this when no fall is active
        // does nothing.
        if (pathTween != null && pathTween.IsPlaying())
        {
            pathTween.Pause();
            gameObject.SetActive(false);
        }
    }

    public bool CheckFall()
    {
        // Resumes only a paused fall and only when a rewarded ad is cached; returns true when the
        // fall was resumed, false otherwise.
        if (pathTween != null && !pathTween.IsPlaying() && Singleton<ADSManager>.instance.isRewardCache)
        {
            pathTween.PlayForward();
            gameObject.SetActive(true);
            return true;
        }
        return false;
    }

    void OnClickGift()
    {
        // Every gift type, including money, is ignored while no rewarded ad is cached.
        if (!Singleton<ADSManager>.instance.isRewardCache)
        {
            return;
        }

        switch (type)
        {
            case GiftType.Money:
                {
                    MonoSingleton<RewardSystem>.instance.FallGiftMoneyReward();
                    // Complete() jumps the tween to its end and fires its OnComplete, so
                    // RewardSystem.StartFallGift also runs here and pathTween becomes null.
                    pathTween.Complete();
                    gameObject.SetActive(false);
                    break;
                }
            case GiftType.Car:
                {
                    //切换广告奖励回调
                    Singleton<ADSManager>.instance.RewardGivenCallback = OnCarAdsComplete;
                    Singleton<ADSManager>.instance.OnShowRewardAd("天降礼物-车");

                    break;
                }
            case GiftType.Diamond:
                {
                    Singleton<ADSManager>.instance.RewardGivenCallback = OnDiamondAdsComplete;
                    Singleton<ADSManager>.instance.OnShowRewardAd("天降礼物-钻石");
                    break;
                }
            default:
                {
                    Debug.Log("error：未知礼物类型 " + type);
                    pathTween.Complete();
                    gameObject.SetActive(false);
                    break;
                }
        }
    }


    void OnCarAdsComplete()
    {
        MonoSingleton<RewardSystem>.instance.FallGiftCarReward();
        pathTween.Complete();
        gameObject.SetActive(false);
    }


    void OnDiamondAdsComplete()
    {
        MonoSingleton<RewardSystem>.instance.DiamondRewardAction();
        pathTween.Complete();
        gameObject.SetActive(false);
    }

}
