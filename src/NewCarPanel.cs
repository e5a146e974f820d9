/*
 * Shows the newly unlocked car with two stat bars and scales it in on Open. On closing it sends
 * the player onward: the prize wheel at car level 3, an interstitial whose kind depends on car
 * level, and the sign-in panel after the first game. Init must run first, since it caches the
 * child references the other methods use and hides the panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class NewCarPanel : MonoBehaviour
{
    private Transform bg;
    private Image carImg;
    private Image carBoomRadiusFill;
    private Image carCrashMoneyFill;
    private Button getBtn;

    public void Init()
    {
        bg = transform.Find("BG");
        carImg = transform.Find("BG/CarImg").GetComponent<Image>();
        carBoomRadiusFill = transform.Find("BG/CarProperty/boomRange/fill").GetComponent<Image>();
        carCrashMoneyFill = transform.Find("BG/CarProperty/crashMoney/fill").GetComponent<Image>();
        getBtn = transform.Find("BG/GetBtn").GetComponent<Button>();
        getBtn.onClick.AddListener(Close);
        gameObject.SetActive(false);
    }

    public void Open()
    {
        UpdateCar();
        gameObject.SetActive(true);
        bg.localScale = Vector3.zero;
        bg.DOScale(1f, 0.3f);
        Singleton<SoundManager>.instance.PlaySound("Bonus");
    }

    public void Close()
    {
        Singleton<SoundManager>.instance.PlaySound("BtnClick");
        // The follow-up actions run only after the 0.2 s scale-out finishes, so the panel is
        // already hidden before the wheel, ad or sign-in panel appears.
        bg.DOScale(0, 0.2f).OnComplete(()=>
        {
            gameObject.SetActive(false);

            // Only exactly car level 3 opens the wheel here.
            if (Singleton<PlayerData>.instance.CarLevel == 3)
            {
                MonoSingleton<RewardSystem>.instance.OpenPrizeWheel(true);
            }

            if (Singleton<PlayerData>.instance.CarLevel >= 6)
            {
                Singleton<ADSManager>.instance.OnShowInterstitialAd("解锁新车");
            }
            else if (Singleton<PlayerData>.instance.CarLevel >= 3)
            {
                Singleton<ADSManager>.instance.OnShowInterstitialPictureAd("解锁新车");
            }

            if (GameData.firstGame)
            {
                Singleton<SignSystem>.instance.Open();
                // Clearing the static flag keeps later closes from opening the sign-in panel
                // again.
                GameData.firstGame = false;
            }
        });
    }

    private void UpdateCar()
    {
        carImg.sprite = Singleton<ComposeManager>.instance.terraceSprite[Singleton<PlayerData>.instance.CarLevel];
        carBoomRadiusFill.fillAmount = Singleton<GameData>.instance.GetBoomForcePercent();
        // Car level plus one over the max car count plus ten, e.g. level 9 with a max of 30 fills
        // 10/40 = 0.25; the float cast keeps this from being integer division.
        carCrashMoneyFill.fillAmount = (float)(Singleton<PlayerData>.instance.CarLevel + 1) / (GameDefine.MaxPlayerCar + 10);
    }
}
