/*
 * Shows a free-coin popup whose amount scales with the car level, offering the base amount for
 * free or five times it after a rewarded ad. Open first notifies RewardSystem, rolls the amount
 * once and displays both values shortened, so both claim paths pay the same rolled amount. Init
 * wires the buttons and a loading marker tied to the ad manager's waiting and complete callbacks.
 * Claims add money through GameData, play a coin particle burst and close the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GiftCoinPanel : MonoBehaviour
{

    Transform bg;
    Text moneyText;
    Button adsBtn;
    Text adsText;
    Button getBtn;
    GameObject adsLoading;

    double rewardMoney;
    int rewardMuti = 5;//广告奖励倍率

    public void Init()
    {
        bg = transform.Find("BG");
        moneyText = bg.Find("Num").GetComponent<Text>();
        adsBtn = bg.Find("AdsBtn").GetComponent<Button>();
        getBtn = bg.Find("GetBtn").GetComponent<Button>();
        adsText = adsBtn.transform.Find("Num").GetComponent<Text>();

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

    public void Open()
    {
        MonoSingleton<RewardSystem>.instance.OpenFreeMoney();
        // Rolled once per open and kept in rewardMoney, so the shown and paid amounts match.
        rewardMoney = GetRewardMoney();
        moneyText.text = Singleton<NumberShorten>.instance.OnNumberShorten(rewardMoney);
        adsText.text = Singleton<NumberShorten>.instance.OnNumberShorten((rewardMoney * rewardMuti));
        getBtn.interactable = true;
        gameObject.SetActive(true);
        bg.localScale = Vector3.zero;
        bg.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        adsBtn.transform.DOScale(0, 0.3f).From().SetEase(Ease.OutBack);
        // The free button appears one second after the ad button.
        getBtn.transform.DOScale(0, 0.3f).From().SetEase(Ease.OutBack).SetDelay(1f);

        Singleton<SoundManager>.instance.PlaySound("Bonus");
    }

    public void Close()
    {
        bg.DOScale(0, 0.3f).OnComplete(delegate { gameObject.SetActive(false); }).SetEase(Ease.InBack);
    }


    double GetRewardMoney()
    {
        // Priced from the car three levels below the player's level, floored at index 0.
        int carIdx = Singleton<PlayerData>.instance.CarLevel - 3;
        carIdx = Mathf.Max(0, carIdx);
        // Coin price times a factor shrinking 0.03 per index, times 0.0024, times a random integer
        // 180..249; for example at index 0 with one purchase the price is 236.52, giving roughly
        // 153 to 212 coins.
        return Singleton<PlayerData>.instance.GetCarCoinPrice(carIdx) * (1.5 - 0.03d * carIdx) * 0.00016f * 15 * UnityEngine.Random.Range(180, 250);
    }

    void OnClickGet()
    {
        // Disabled at once to block a double claim during the close animation.
        getBtn.interactable = false;
        Singleton<SoundManager>.instance.PlaySound("BtnClick");
        Singleton<GameData>.instance.ChangeMoney(rewardMoney);
        MonoSingleton<UIManager>.instance.PlayCoinParticle(50);
        Close();
        Singleton<ADSManager>.instance.OnShowInterstitialAd("天降金币插屏");
    }

    void OnClickAds()
    {
        Singleton<SoundManager>.instance.PlaySound("BtnClick");
        //切换广告奖励回调
        Singleton<ADSManager>.instance.RewardGivenCallback = OnAdsComplete;
        Singleton<ADSManager>.instance.OnShowRewardAd("天降金币：金币x5");
    }

    void OnAdsComplete()
    {
        Singleton<GameData>.instance.ChangeMoney(rewardMoney * rewardMuti);
        MonoSingleton<UIManager>.instance.PlayCoinParticle(50);
        Close();
    }
}
