/*
 * Offers a free one-step car upgrade after a merge. OnCompose decides whether a merge qualifies
 * and keeps the terrace and car index. Open shows the current and next car. The rewarded ad fills
 * that terrace with the next car, while declining plays an interstitial.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeCarPanel : MonoBehaviour
{
    private Transform bg;
    private Button closeBtn;
    private Button adsBtn;
    private Image curCarImg;
    private Image carImg;

    private Terrace terrace;
    private int carIdx;

    /// <summary>
    /// Time.time of the last offer; starting at 0, nothing appears in the first 90 seconds.
    /// </summary>
    private float time;
    
    public void Init()
    {
        bg = transform.Find("BG");
        closeBtn = transform.Find("BG/Close").GetComponent<Button>();
        closeBtn.onClick.AddListener(() =>
        {
            Singleton<SoundManager>.instance.PlaySound("BtnClick");
            Close(false);
        });
        adsBtn = transform.Find("BG/AdsBtn").GetComponent<Button>();
        adsBtn.onClick.AddListener(OnClickAds);
        GameObject load = adsBtn.transform.Find("loading").gameObject;
        curCarImg = transform.Find("BG/Car1").GetComponent<Image>();
        carImg = transform.Find("BG/CarImg").GetComponent<Image>();
        Singleton<ADSManager>.instance.WaitingRewardCallback += () =>
        {
            load.SetActive(true);
        };
        Singleton<ADSManager>.instance.RewardCompleteCallback += () =>
        {
            load.SetActive(false);
        };
        Singleton<ComposeManager>.instance.OnComposeAction += OnCompose;
    }

    private void OnCompose(Terrace t, int carIdx)
    {
        // At CarLevel 12, only a merge giving index 9 qualifies.
        if (Singleton<PlayerData>.instance.CarLevel >= 10 && Time.time - time > 90 && carIdx == Singleton<PlayerData>.instance.CarLevel - 3)
        {
            time = Time.time;
            this.carIdx = carIdx;
            terrace = t;
            Open();
        }
    }

    public void Open()
    {
        curCarImg.sprite = Singleton<ComposeManager>.instance.terraceSprite[carIdx];
        // The sprite list needs an entry one past the merged car.
        carImg.sprite = Singleton<ComposeManager>.instance.terraceSprite[carIdx + 1];
        gameObject.SetActive(true);
        bg.localScale = Vector3.zero;
        bg.DOScale(1, 0.2f);
    }

    public void Close(bool isAds = true)
    {
        bg.DOScale(0, 0.2f).OnComplete(() =>
        {
            gameObject.SetActive(false);
            // Only the close button passes false, so the interstitial follows a decline, not a
            // reward.
            if (!isAds)
            {
                Singleton<ADSManager>.instance.OnShowInterstitialAd("免费升级车");
            }
        });
    }

    private void OnClickAds()
    {
        Singleton<SoundManager>.instance.PlaySound("BtnClick");
        Singleton<ADSManager>.instance.RewardGivenCallback = OnAdsComplete;
        Singleton<ADSManager>.instance.OnShowRewardAd("免费升级车");
    }
    
    private void OnAdsComplete()
    {
        Close();
        // Places the next car on the terrace that merged, then tells the board's listeners.
        Singleton<ComposeManager>.instance.OnFillItem(carIdx + 1, terrace);
        Singleton<ComposeManager>.instance.ComposeChangeCallBack?.Invoke(Singleton<ComposeManager>.instance.OnGetItemData());
    }
}
