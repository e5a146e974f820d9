/*
 * Shows the level-up reward. Open works out coins and diamonds from the new level and plays a
 * staggered pop-in of the level, the amounts, the unlock panel and the ad button. Closing grants
 * the base reward and is followed by an interstitial, while a rewarded ad grants double. Both
 * paths may also add a terrace slot.
 */
using DG.Tweening;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpPanel : MonoBehaviour {
    private Transform bg;
    private Text lvText;
    private Text moneyText;
    private Text diamondText;
    private Transform panelTran;
    private Button adsBtn;
    private Button closeBtn;
    private GameObject adsLoading;
    private double money;
    private int diamond;

    public void Init() {
        bg = transform.Find("BG");
        lvText = transform.Find("BG/LvBg/Lv").GetComponent<Text>();
        moneyText = transform.Find("BG/Money").GetComponent<Text>();
        diamondText = transform.Find("BG/Diamond").GetComponent<Text>();
        panelTran = transform.Find("BG/Plane");
        panelTran.gameObject.SetActive(false);
        adsBtn = transform.Find("BG/AdsBtn").GetComponent<Button>();
        adsLoading = adsBtn.transform.Find("loading").gameObject;
        closeBtn = transform.Find("BG/Close").GetComponent<Button>();
        adsBtn.onClick.AddListener(OnAdsDoubleClick);
        closeBtn.onClick.AddListener(GetAndClose);

        // Disables the ad button while a rewarded ad loads and enables it again afterwards, in
        // step with other panels subscribed to the same events.
        ADSManager.instance.RewardCompleteCallback += () => {
            adsBtn.interactable = true;
            adsLoading.SetActive(false);
        };
        ADSManager.instance.WaitingRewardCallback += () => {
            adsBtn.interactable = false;
            adsLoading.SetActive(true);
        };

        gameObject.SetActive(false);
    }

    public void Open(int lv) {
        SoundManager.instance.PlaySound(ResDefine.Sound_LvUp);
        lvText.text = lv.ToString();
        transform.gameObject.SetActive(true);
        //中心面板动画
        bg.localScale = Vector3.zero;
        bg.DOScale(1, 0.2f).SetEase(Ease.OutBack);
        // From() animates from scale 0 up to the current scale. The delays stagger the reveal:
        // money at 0.5 s, diamonds from 0.8 s, the unlock panel at 1 s and the ad button at 1.5 s.
        lvText.transform.parent.DOScale(0, 0.3f).From().SetEase(Ease.OutBack);
        //金币
        money = GetLvUpRewardMoney(lv);
        moneyText.transform.DOScale(0, 0.2f).From().SetEase(Ease.OutBack).SetDelay(0.5f);
        // The string tween counts from "0" up to the shortened amount text over 0.5 s.
        DOTween.To(() => { return "0"; }, x => moneyText.text = x, NumberShorten.instance.OnNumberShorten(money), 0.5f).SetDelay(0.5f);
        //钻石
        diamond = GetLvUpRewardDiamond(lv);
        diamondText.transform.DOScale(0, 0.2f).From().SetEase(Ease.OutBack).SetDelay(0.8f);
        DOTween.To(() => { return "0"; }, x => diamondText.text = x, diamond.ToString(), 0.5f).SetDelay(1f);
        //解锁新建筑
        if (lv <= 8) {
            panelTran.gameObject.SetActive(true);
            panelTran.DOScale(0, 0.2f).From().SetEase(Ease.OutBack).SetDelay(1);
        } else {
            panelTran.gameObject.SetActive(false);
        }
        //广告按钮
        adsBtn.gameObject.SetActive(true);
        adsBtn.transform.DOScale(0, 0.2f).From().SetDelay(1.5f).SetEase(Ease.OutBack);
    }

    public void Close() {
        //中心面板动画
        bg.DOScale(0, 0.2f).OnComplete(() => {
            gameObject.SetActive(false);
        });
    }

    private void GetAndClose() {
        SoundManager.instance.PlaySound(ResDefine.Sound_BtnClick);
        GameData.instance.ChangeMoney(money);
        GameData.instance.ChangeDiamond(diamond);
        // The terrace count changes only while atLevel is 7 or below.
        if (ComposeLevelManager.instance.atLevel <= 7) {
            ComposeManager.instance.OnChangeTerraceCount(ComposeLevelManager.instance.atLevel);
        }
        UIManager.instance.PlayCoinParticle((int)money);
        UIManager.instance.PlayDiamondParticle(diamond);
        Close();
        // Players whose car level is 6 or below get the picture interstitial, and everyone else
        // gets the other interstitial type.
        if (PlayerData.instance.CarLevel<=6) {
            ADSManager.instance.OnShowInterstitialPictureAd("升级插屏");
        } else {
            ADSManager.instance.OnShowInterstitialAd("升级插屏");
        }

    }

    private void OnAdsDoubleClick() {
        SoundManager.instance.PlaySound(ResDefine.Sound_BtnClick);
        ADSManager.instance.RewardGivenCallback = OnAdsComplete;
        ADSManager.instance.OnShowRewardAd("升级双倍奖励");
        // Hiding the button after one tap stops a second reward request for the same level-up.
        adsBtn.gameObject.SetActive(false);
    }

    private void OnAdsComplete() {
        Close();
        // This path skips GetAndClose, so the base amounts are not granted on top of the doubled
        // ones, and no interstitial is shown.
        GameData.instance.ChangeMoney(money * 2);
        GameData.instance.ChangeDiamond(diamond * 2);
        UIManager.instance.PlayCoinParticle((int)money);
        UIManager.instance.PlayDiamondParticle(diamond);
        if (ComposeLevelManager.instance.atLevel <= 7) {
            ComposeManager.instance.OnChangeTerraceCount(ComposeLevelManager.instance.atLevel);
        }
    }

    /// <summary>
    /// 计算等级提升会有
    /// </summary>
    /// <param name="lv">1-10</param>
    private double GetLvUpRewardMoney(int lv) {
        // Coins double with each level: level 1 gives 600, and level 5 gives 600 × 16 = 9600.
        return 600 * Mathf.Pow(2, lv - 1);
    }

    private int GetLvUpRewardDiamond(int lv) {
        // Below level 8 the level is halved in integer division: level 3 gives 1 and level 7 gives
        // 3. From level 8 the amount grows by 2.3 per level, truncated: level 8 gives 5 and level
        // 10 gives (int)9.6 = 9.
        if (lv < 8)
            return lv / 2;
        else
            return (int)(5 + (lv - 8) * 2.3f);
    }

}
