/*
 * Offers a free car in return for a rewarded ad. A repeating timer opens the panel on the merge
 * board when a rewarded ad is cached and this is not the first game. Purchases reported through
 * buyCarAction also open it after enough buys. Open pauses the timer and Close restarts it, and
 * Init must run before either.
 */
using DG.Tweening;
using Framework;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AdsCarPanel : MonoBehaviour {

    private Transform bg;
    private Button closeBtn;
    private Button adsBtn;
    private Image carImg;
    private int carIdx;
    /// <summary>
    /// 免费小车计时器
    /// </summary>
    private TimerObject timer;
    /// <summary>
    /// 避免弹的太快
    /// </summary>
    private int buyCount;
    /// <summary>
    /// 当有小车购买后会触发
    /// </summary>
    public static Action buyCarAction;

    public void Init() {
        bg = transform.Find("BG");
        closeBtn = transform.Find("BG/Close").GetComponent<Button>();
        closeBtn.onClick.AddListener(() => {
            SoundManager.instance.PlaySound(ResDefine.Sound_BtnClick);
            Close(true);
        });
        adsBtn = transform.Find("BG/AdsBtn").GetComponent<Button>();
        adsBtn.onClick.AddListener(OnClickAds);
        var load = adsBtn.transform.Find("loading").gameObject;
        carImg = transform.Find("BG/CarImg").GetComponent<Image>();

        // These handlers are added with +=, so they stack with other panels' handlers.
        // RewardGivenCallback, by contrast, is assigned, so it belongs to whichever panel last
        // requested an ad.
        ADSManager.instance.WaitingRewardCallback += () => {
            load.SetActive(true);
        };
        ADSManager.instance.RewardCompleteCallback += () => {
            load.SetActive(false);
        };

        buyCarAction = OnBuyCarEvent;
        timer = TimerSystem.Start(CheckFreeCar, false, 60, 60);
    }

    public void Open() {
        timer.Pause();
        // The offered car is four levels below the player's car, with a floor of index 0: CarLevel
        // 7 gives 3 and CarLevel 2 gives 0.
        carIdx = PlayerData.instance.CarLevel - 4;
        carIdx = Mathf.Max(0, carIdx);
        carImg.sprite = ComposeManager.instance.terraceSprite[carIdx];
        gameObject.SetActive(true);
        bg.localScale = Vector3.zero;
        bg.DOScale(1, 0.2f);
    }

    public void Close(bool playAds = false) {
        timer.Restart(60, 60);
        bg.DOScale(0, 0.2f).OnComplete(() => {
            gameObject.SetActive(false);
            // Only the close button passes true, so an interstitial follows a declined offer but
            // not a watched reward ad.
            if (playAds) {
                ADSManager.instance.OnShowInterstitialPictureAd("弹窗免费车");
            }
        });
    }

    private void CheckFreeCar(object obj) {
        if (GameManager.instance.State == GameState.Null && ADSManager.instance.isRewardCache && !GameData.firstGame) {
            Open();
            // Halving the purchase count after a timed popup, for example from 12 to 6, pushes
            // back the next popup triggered by purchases.
            buyCount = (int)(buyCount * 0.5f);
        }
    }

    public void OnBuyCarEvent() {
        // The sixteenth purchase since the last reset opens the panel.
        buyCount += 1;
        if (buyCount > 15) {
            Open();
            buyCount = 0;
        }
    }

    private void OnClickAds() {
        SoundManager.instance.PlaySound(ResDefine.Sound_BtnClick);
        ADSManager.instance.RewardGivenCallback = OnAdsComplete;
        ADSManager.instance.OnShowRewardAd("弹窗免费车");
    }

    private void OnAdsComplete() {
        RewardSystem.instance.RewardGift(1, carIdx, 1);
        Close();
    }
}
