/*
 * Result popup for one wheel spin. Open records the reward type, amount and whether an ad should
 * follow, shows only the matching child and scales in. The claim button grants that reward, and
 * Close hides everything, then plays an interstitial if requested. Init must run before Open to
 * cache the children and hook the button.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PrizeRes : MonoBehaviour
{
    private Transform tran;
    private Transform bg;
    private Image carImg;
    private Text moneyText;
    private Text diamondText;
    private Button getBtn;

    /// <summary>
    /// Held between Open and the claim click so that the grant matches what was shown.
    /// </summary>
    private RewardType type;
    private double num;
    /// <summary>
    /// Set only for car rewards; the index drawn in Open is the one granted on claim.
    /// </summary>
    private int carIdx;
    private bool playAds;

    public void Init()
    {
        tran = transform;
        bg = tran.Find("BG");
        carImg = bg.Find("RewardGroup/Car").GetComponent<Image>();
        // All three reward displays start hidden; Open turns on one and Close hides them all, so a
        // previous reward never stays visible.
        carImg.gameObject.SetActive(false);
        moneyText = bg.Find("RewardGroup/Money").GetComponent<Text>();
        moneyText.gameObject.SetActive(false);
        diamondText = bg.Find("RewardGroup/Diamond").GetComponent<Text>();
        diamondText.gameObject.SetActive(false);
        getBtn = bg.Find("GetBtn").GetComponent<Button>();
        getBtn.onClick.AddListener(OnClickGetBtn);
    }

    public void Open(RewardType type, double num = 0, bool playAds = false)
    {
        this.type = type;
        this.num = num;
        this.playAds = playAds;
        switch (type)
        {
            case RewardType.Money:
                moneyText.gameObject.SetActive(true);
                moneyText.text = Singleton<NumberShorten>.instance.OnNumberShorten(num);
                break;
            case RewardType.Car:
                // The car is drawn when the popup opens rather than on claim, so the sprite shown
                // is the car granted.
                carIdx = MonoSingleton<RewardSystem>.instance.GetRandomCarGift();
                carImg.sprite = Singleton<ComposeManager>.instance.terraceSprite[carIdx];
                carImg.gameObject.SetActive(true);
                break;
            case RewardType.Diamond:
                diamondText.gameObject.SetActive(true);
                // Diamonds show the raw count, while money uses the shortened number format.
                diamondText.text = num.ToString();
                break;
            default:
                // An unknown type still shows the popup; claiming it matches no case, so nothing
                // is granted and the popup stays open.
                Debug.LogError("未知的签到类型");
                break;
        }
        bg.localScale = Vector3.zero;
        bg.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        gameObject.SetActive(true);
    }

    private void Close()
    {
        carImg.gameObject.SetActive(false);
        diamondText.gameObject.SetActive(false);
        moneyText.gameObject.SetActive(false);
        gameObject.SetActive(false);
        // PrizeWheel passes true for ad-paid spins; car level 6 and up gets the full interstitial,
        // lower levels the picture one.
        if (playAds)
        {
            if (Singleton<PlayerData>.instance.CarLevel >= 6)
            {
                Singleton<ADSManager>.instance.OnShowInterstitialAd("大转盘");
            }
            else
            {
                Singleton<ADSManager>.instance.OnShowInterstitialPictureAd("大转盘");
            }
        }
    }

    private void OnClickGetBtn()
    {
        Singleton<SoundManager>.instance.PlaySound("BtnClick");
        switch (type)
        {
            case RewardType.Money:
                Singleton<GameData>.instance.ChangeMoney(num);
                // The coin burst is a fixed 50 particles whatever the amount, while diamonds burst
                // one particle per diamond.
                MonoSingleton<UIManager>.instance.PlayCoinParticle(50);
                Close();
                break;
            case RewardType.Car:
                MonoSingleton<RewardSystem>.instance.RewardGift(1, carIdx);
                Close();
                break;
            case RewardType.Diamond:
                // num is a double and is cast to int here; the wheel only produces whole diamond
                // amounts.
                Singleton<GameData>.instance.ChangeDiamond((int)num);
                MonoSingleton<UIManager>.instance.PlayDiamondParticle((int)num);
                Close();
                break;
        }
    }
}
