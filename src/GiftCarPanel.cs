/*
 * Shows a reward popup for a car won in a crash, offering one copy for free or three after a
 * rewarded ad. Init caches the widgets and toggles a loading marker on the ad button from the ad
 * manager's waiting and complete callbacks. Open stores the car index, shows its sprite and scales
 * the panel in, delaying the free button by two seconds. Either claim grants the car through
 * RewardSystem.RewardGift and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GiftCarPanel : MonoBehaviour
{

    Transform bg;
    Image carImg;
    Button adsBtn;
    Button getBtn;
    GameObject adsLoading;

    int rewardCarIdx;
    /// <summary>
    /// Number of cars granted for the ad path; the free path always grants one.
    /// </summary>
    int rewardNum = 3;


    public void Init()
    {
        bg = transform.Find("BG");
        carImg = bg.Find("CarImg").GetComponent<Image>();
        adsBtn = bg.Find("AdsBtn").GetComponent<Button>();
        getBtn = bg.Find("GetBtn").GetComponent<Button>();
        adsLoading = adsBtn.transform.Find("loading").gameObject;

        getBtn.onClick.AddListener(OnClickGet);
        adsBtn.onClick.AddListener(OnClickAds);

        Singleton<ADSManager>.instance.RewardCompleteCallback += () => {
            adsLoading.SetActive(false);
        };
        Singleton<ADSManager>.instance.WaitingRewardCallback += () => {
            adsLoading.SetActive(true);
        };

    }

    public void Open(int carIdx)
    {
        rewardCarIdx = carIdx;
        // carIdx must be a valid index into ComposeManager.terraceSprite.
        carImg.sprite = Singleton<ComposeManager>.instance.terraceSprite[carIdx];
        // Re-enabled on each open because OnClickGet disables it to stop a second claim.
        getBtn.interactable = true;
        gameObject.SetActive(true);
        bg.localScale = Vector3.zero;
        bg.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        adsBtn.transform.DOScale(0, 0.3f).From().SetEase(Ease.OutBack);
        // From() animates these buttons up from scale 0 to their current scale; the free button
        // appears 2 seconds after the ad button.
        getBtn.transform.DOScale(0, 0.3f).From().SetEase(Ease.OutBack).SetDelay(2f);

        Singleton<SoundManager>.instance.PlaySound("Bonus");
    }

    public void Close()
    {
        // The panel is only deactivated once the shrink animation ends.
        bg.DOScale(0, 0.3f).OnComplete(delegate { gameObject.SetActive(false); }).SetEase(Ease.InBack);
    }

    void OnClickGet()
    {
        getBtn.interactable = false;
        Singleton<SoundManager>.instance.PlaySound("BtnClick");
        MonoSingleton<RewardSystem>.instance.RewardGift(0, rewardCarIdx, 1);
        Close();
        // The free claim also triggers an interstitial ad after closing.
        Singleton<ADSManager>.instance.OnShowInterstitialAd("撞车礼物");
    }

    void OnClickAds()
    {
        Singleton<SoundManager>.instance.PlaySound("BtnClick");
        //切换广告奖励回调
        Singleton<ADSManager>.instance.RewardGivenCallback = OnAdsComplete;
        Singleton<ADSManager>.instance.OnShowRewardAd("撞车礼物：车辆x3");
    }

    void OnAdsComplete()
    {
        MonoSingleton<RewardSystem>.instance.RewardGift(0, rewardCarIdx, rewardNum);
        Close();
    }
}
