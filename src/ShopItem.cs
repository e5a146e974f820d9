/*
 * Shows one car in the shop and decides from the player's CarLevel how it can be bought: blacked
 * out and locked, locked, paid with diamonds, free by rewarded ad, or paid with coins. Each
 * purchase drops the car onto the board through ComposeManager.OnFallGift(1, idx). Init runs once
 * per item and RefreshItem on every shop open, while the shared ad callbacks swap the ad button
 * for a coin button as long as an ad is loading.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
    private int idx;
    private double price;
    private int diamondPrice;
    /// <summary>
    /// Marks a row as the ad row so the shared ADSManager callbacks only change that row.
    /// </summary>
    private bool isAds;
    private Image carImg;
    private Button coinBtn;
    private Button adsBtn;
    private Button diamondBtn;
    private GameObject lockGo;
    private Text diamondText;
    private Text costText;
    private Transform fullTip;

    public void Init(int idx)
    {
        this.idx = idx;
        transform.Find("Text").GetComponent<Text>().text = (idx + 1).ToString();
        carImg = transform.Find("Image").GetComponent<Image>();
        carImg.sprite = ComposeManager.instance.terraceSprite[idx];
        costText = transform.Find("CoinBtn/Text").GetComponent<Text>();
        costText.text = "0";
        coinBtn = transform.Find("CoinBtn").GetComponent<Button>();
        coinBtn.onClick.AddListener(OnClickBuyBtn);
        adsBtn = transform.Find("AdsBtn").GetComponent<Button>();
        adsBtn.onClick.AddListener(OnClickAdsBtn);
        diamondText = transform.Find("DiamondBtn/Text").GetComponent<Text>();
        diamondBtn = transform.Find("DiamondBtn").GetComponent<Button>();
        diamondBtn.onClick.AddListener(OnClickDiamonBtn);
        lockGo = transform.Find("Lock").gameObject;
        fullTip = transform.Find("FullText");
        fullTip.gameObject.SetActive(false);
        adsBtn.gameObject.SetActive(false);
        diamondBtn.gameObject.SetActive(false);
        coinBtn.gameObject.SetActive(false);
        // While an ad is loading the ad row falls back to a coin purchase, and it returns to the
        // ad button when ADSManager reports completion.
        ADSManager.instance.WaitingRewardCallback += () =>
        {
            if (isAds == true)
            {
                RefreshCoinPrice();
                coinBtn.gameObject.SetActive(true);
                adsBtn.gameObject.SetActive(false);
            }
        };
        ADSManager.instance.RewardCompleteCallback += () =>
        {
            if (isAds == true)
            {
                ShowAdsBtn();
            }
        };
    }

    public void RefreshItem()
    {
        // Also hides the full-board tip left shown by a failed purchase.
        fullTip.gameObject.SetActive(false);
        lockGo.SetActive(true);
        adsBtn.gameObject.SetActive(false);
        diamondBtn.gameObject.SetActive(false);
        coinBtn.gameObject.SetActive(false);
        // idx 0 always counts as reached; indices beyond CarLevel show a black image with the
        // lock.
        if (idx == 0 || idx <= PlayerData.instance.CarLevel)
        {
            carImg.color = Color.white;
            // Example with CarLevel 10: indices 9 and 10 stay locked, 7 and 8 cost diamonds, 6 is
            // the ad row and 0 to 5 cost coins.
            int lockMaxidx = PlayerData.instance.CarLevel - 2;
            int diamondMaxidx = PlayerData.instance.CarLevel - 4;
            int adsidx = PlayerData.instance.CarLevel - 4;
            lockMaxidx = lockMaxidx < 0 ? 0 : lockMaxidx;
            diamondMaxidx = diamondMaxidx < 0 ? 0 : diamondMaxidx;
            lockGo.SetActive(false);
            // Tested in order and the first match wins; the ad branch catches exactly
            // diamondMaxidx, the index just below the diamond range.
            if (lockMaxidx >= 0 && idx > lockMaxidx)
            {
                lockGo.SetActive(true);
            }
            else if (diamondMaxidx > 0 && idx > diamondMaxidx)
            {
                isAds = false;
                diamondBtn.gameObject.SetActive(true);
                RefreshDiamondPrice();
            }
            else if (adsidx > 0 && idx == adsidx)
            {
                isAds = true;
                // Without a cached ad the row sells for coins until the ad callbacks switch it.
                if (ADSManager.instance.isRewardCache == true)
                {
                    ShowAdsBtn();
                }
                else
                {
                    RefreshCoinPrice();
                    coinBtn.gameObject.SetActive(true);
                    adsBtn.gameObject.SetActive(false);
                }
            }
            else
            {
                isAds = false;
                coinBtn.gameObject.SetActive(true);
                RefreshCoinPrice();
            }
        }
        else
        {
            lockGo.SetActive(true);
            carImg.color = Color.black;
        }
    }
    public void ShowAdsBtn()
    {
        isAds = true;
        adsBtn.gameObject.SetActive(true);
        lockGo.SetActive(false);
        diamondBtn.gameObject.SetActive(false);
        coinBtn.gameObject.SetActive(false);
    }
    private void RefreshCoinPrice()
    {
        price = PlayerData.instance.GetCarCoinPrice(idx);
        costText.text = NumberShorten.instance.OnNumberShorten(price);
        // Enabled only when the current money covers the price.
        coinBtn.interactable = price <= GameData.instance.Money;
    }
    private void RefreshDiamondPrice()
    {
        diamondPrice = PlayerData.instance.GetCarDiamondPrice(idx);
        diamondText.text = NumberShorten.instance.OnNumberShorten(diamondPrice);
        diamondBtn.interactable = diamondPrice <= GameData.instance.Diamond;
    }

    private void OnClickBuyBtn()
    {
        if (ComposeManager.instance.HadEmptyTerrace() == true)
        {
            // ChangeMoney reports whether the payment went through; the price is re-read
            // afterwards because the buy count was just recorded.
            if (GameData.instance.ChangeMoney(-price))
            {
                SoundManager.instance.PlaySound("GetCoin");
                ComposeManager.instance.OnFallGift(1, idx);
                PlayerData.instance.AddCarBuyCount(idx);
                RefreshCoinPrice();
                MonoSingleton<UIManager>.instance.RefreshMoney();
            }
            // Broadcast whenever a terrace was free, whether or not the payment succeeded.
            Framework.EventSystem.Broadcast(EventDefine.UI_MAIN_BUY);
        }
        else
        {
            // With no empty terrace the tip shakes for one second and the phone vibrates;
            // RefreshItem hides the tip again.
            fullTip.gameObject.SetActive(true);
            fullTip.DOShakePosition(1, new Vector3(5f, 5f, 0), 10, 90, false, true);
            PhonePluginHelper.instance.OnVibrate(2);
        }
    }
    private void OnClickDiamonBtn()
    {
        if (ComposeManager.instance.HadEmptyTerrace() == true)
        {
            if (GameData.instance.ChangeDiamond(-diamondPrice))
            {
                SoundManager.instance.PlaySound("Coin");
                ComposeManager.instance.OnFallGift(1, idx);
                MonoSingleton<UIManager>.instance.RefreshDiamond();
                // Reports the diamond spend to the phone plugin with the car index in the item
                // name.
                PhonePluginHelper.instance.OnPurchase("钻石买车" + (idx), 1, diamondPrice);
            }
            Framework.EventSystem.Broadcast(EventDefine.UI_MAIN_BUY);
        }
        else
        {
            PhonePluginHelper.instance.OnVibrate(2);
            fullTip.gameObject.SetActive(true);
            fullTip.DOShakePosition(1, new Vector3(5f, 5f, 0), 10, 90, false, true);
        }
    }

    private void OnClickAdsBtn()
    {
        SoundManager.instance.PlaySound("BtnClick");
        // The reward delegate is a single slot shared with RewardDiamond, so this row claims it
        // right before showing the ad.
        ADSManager.instance.RewardGivenCallback = OnAdsComplete;
        ADSManager.instance.OnShowRewardAd("商店免费车");
    }
    private void OnAdsComplete()
    {
        ComposeManager.instance.OnFallGift(1, idx);
    }
}
