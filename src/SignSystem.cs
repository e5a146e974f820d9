/*
 * Runs the daily sign-in popup. Init caches the UI under the given root, hooks the ad loading
 * markers and reads the saved sign-in state. Open, when a day has passed, picks a coin, car or gem
 * reward from the position in a seven-step cycle and shows it. Claiming through the get button or
 * a rewarded ad pays the base or larger amount, then Close records today and advances the cycle.
 * The chosen type, amounts and signCount are fields set by Open and read by every payout path, so
 * Open must run before any button is clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SignSystem : Singleton<SignSystem> {
    private Transform tran;
    private Transform bg;
    private Image carImg;
    private Text moneyText;
    private Text diamondText;
    private Button carAdsBtn;
    private Button moneyAdsBtn;
    private Button diamondAdsBtn;
    private Text moneyAdsText;
    private Text diamondAdsText;
    private Button getBtn;
    private Toggle[] signTgArray;
    private GameObject mask;

    private int carIdx;
    private double money;
    private int diamond;
    /// <summary>
    /// Timestamp saved at the last claim, 0 before any claim.
    /// </summary>
    private int signDay;
    /// <summary>
    /// Claims made in the current cycle; it picks the reward in GetSignType and the toggle lit in
    /// Close.
    /// </summary>
    private int signCount;
    private RewardType type;
    /// <summary>
    /// Set only in InitData, so it reflects the state read when Init ran.
    /// </summary>
    private bool canSign;
    public void Init(Transform tran)
    {
        this.tran = tran;
        bg = tran.Find("BG");
        carImg = bg.Find("RewardGroup/Car").GetComponent<Image>();
        carImg.gameObject.SetActive(false);
        moneyText = bg.Find("RewardGroup/Money").GetComponent<Text>();
        moneyText.gameObject.SetActive(false);
        diamondText = bg.Find("RewardGroup/Diamond").GetComponent<Text>();
        diamondText.gameObject.SetActive(false);
        moneyAdsBtn = bg.Find("BtnGroup/MoneyAdsBtn").GetComponent<Button>();
        moneyAdsText = moneyAdsBtn.transform.Find("Num").GetComponent<Text>();
        moneyAdsBtn.onClick.AddListener(OnAdsBtnClick);
        moneyAdsBtn.gameObject.SetActive(false);
        carAdsBtn = bg.Find("BtnGroup/CarAdsBtn").GetComponent<Button>();
        carAdsBtn.onClick.AddListener(OnAdsBtnClick);
        carAdsBtn.gameObject.SetActive(false);
        diamondAdsBtn = bg.Find("BtnGroup/DiamondAdsBtn").GetComponent<Button>();
        diamondAdsText = diamondAdsBtn.transform.Find("Num").GetComponent<Text>();
        diamondAdsBtn.onClick.AddListener(OnAdsBtnClick);
        diamondAdsBtn.gameObject.SetActive(false);
        getBtn = bg.Find("GetBtn").GetComponent<Button>();
        getBtn.onClick.AddListener(OnClickGetBtn);
        mask = bg.Find("mask").gameObject;
        mask.SetActive(false);
        signTgArray = bg.Find("List").GetComponentsInChildren<Toggle>();
        GameObject mload = moneyAdsBtn.transform.Find("loading").gameObject;
        GameObject cload = carAdsBtn.transform.Find("loading").gameObject;
        GameObject dload = diamondAdsBtn.transform.Find("loading").gameObject;
        // These callbacks are shared with other panels, so the markers on all three ad buttons
        // show and hide whichever panel requested the ad.
        Singleton<ADSManager>.instance.WaitingRewardCallback += () =>
        {
            mload.SetActive(true);
            cload.SetActive(true);
            dload.SetActive(true);
        };
        Singleton<ADSManager>.instance.RewardCompleteCallback += () =>
        {
            mload.SetActive(false);
            cload.SetActive(false);
            dload.SetActive(false);
        };
        InitData();
        // 默认关闭
        tran.gameObject.SetActive(false);
    }

    private void InitData()
    {
        signDay = PlayerPrefs.GetInt("SignDay", 0);
        signCount = PlayerPrefs.GetInt("SignCount", 0);
        int todayTimestamp = TimeUtils.GetTodayTimestamp(0);
        // A claim is allowed once today's timestamp is at least 24 * 3600 past the saved one; with
        // nothing saved, signDay is 0.
        canSign = todayTimestamp - signDay >= 24 * 3600;
    }

    public void Open()
    {
        if (canSign)
        {
            // The type is chosen before the wrap below, so a count of 7 gives Money and then
            // becomes 0, which also maps to Money.
            type = GetSignType();
            // 大于6重置为0
            signCount = signCount > 6 ? 0 : signCount;
            switch (type)
            {
                case RewardType.Money:
                    money = GetMoney();
                    moneyText.gameObject.SetActive(true);
                    moneyText.text = Singleton<NumberShorten>.instance.OnNumberShorten(money);
                    moneyAdsBtn.gameObject.SetActive(true);
                    // Advertises five times the base coins, the amount OnAdsComplete pays.
                    moneyAdsText.text = Singleton<NumberShorten>.instance.OnNumberShorten(money * 5);
                    break;
                case RewardType.Car:
                    // Offers the car three levels below the player's car level, clamped to index
                    // 0; CarLevel 2 gives 0.
                    carIdx = Singleton<PlayerData>.instance.CarLevel - 3;
                    carIdx = Mathf.Max(0, carIdx);
                    carImg.sprite = Singleton<ComposeManager>.instance.terraceSprite[carIdx];
                    carImg.gameObject.SetActive(true);
                    carAdsBtn.gameObject.SetActive(true);
                    break;
                case RewardType.Diamond:
                    diamond = 15;
                    diamondText.gameObject.SetActive(true);
                    diamondText.text = diamond.ToString();
                    diamondAdsBtn.gameObject.SetActive(true);
                    diamondAdsText.text = (diamond * 2).ToString();
                    break;
                default:
                    Debug.LogError("未知的签到类型");
                    break;
            }

            for (int i = 0; i < signTgArray.Length; i++)
            {
                // Lights the first signCount toggles, the days already claimed in this cycle.
                signTgArray[i].isOn = i < signCount;
            }

            // The get button pops in after a one-second delay, while the window scales in over 0.3
            // s.
            getBtn.transform.localScale = Vector3.zero;
            getBtn.transform.DOScale(1, 0.2f).SetEase(Ease.OutBack).SetDelay(1);
            tran.localScale = Vector3.zero;
            tran.DOScale(1, 0.3f).SetEase(Ease.OutBack);
            tran.gameObject.SetActive(true);
        }
    }

    public void Close()
    {
        mask.SetActive(true);
        // Pulses today's toggle to double size and back over two yoyo loops; signCount must be a
        // valid index into the toggle array.
        signTgArray[signCount].transform.DOScale(2, 0.3f).SetLoops(2, LoopType.Yoyo);
        signTgArray[signCount].isOn = true;
        signCount++;
        // Saving today and the new count makes the next InitData block claims for a day and resume
        // at the next position.
        PlayerPrefs.SetInt("SignDay", TimeUtils.GetTodayTimestamp(0));
        PlayerPrefs.SetInt("SignCount", signCount);
        tran.DOScale(0, 0.2f).SetEase(Ease.InBack).SetDelay(1).OnComplete(() =>
        {
            tran.gameObject.SetActive(false);
            // After hiding, the prize wheel opens only at car level 3 or higher.
            if (Singleton<PlayerData>.instance.CarLevel >= 3)
            {
                // 转盘
                MonoSingleton<RewardSystem>.instance.OpenPrizeWheel(true);
            }
        });
    }

    /// <summary>
    /// Positions 2 and 5 give a car, 6 gives gems, and every other count gives coins.
    /// </summary>
    private RewardType GetSignType()
    {
        if (signCount == 2 || signCount == 5)
        {
            return RewardType.Car;
        }

        if (signCount == 6)
        {
            return RewardType.Diamond;
        }
        
        return RewardType.Money;
    }

    private double GetMoney()
    {
        int index = Singleton<PlayerData>.instance.CarLevel - 3;
        index = Mathf.Max(1, index);
        // Uses the price at CarLevel minus 3, never below index 1, and adds 0.02 per position:
        // position 0 pays 0.4 of it, position 4 pays 0.48.
        return Singleton<PlayerData>.instance.GetCarCoinPrice(index) * (0.4 + 0.02 * signCount);
    }

    private void OnClickGetBtn()
    {
        Singleton<SoundManager>.instance.PlaySound("BtnClick");
        switch (type)
        {
            case RewardType.Money:
                Singleton<GameData>.instance.ChangeMoney(money);
                MonoSingleton<UIManager>.instance.PlayCoinParticle(50);
                Close();
                break;
            case RewardType.Car:
                // The free claim passes 1 as the last argument; the ad path passes 3 for the same
                // car.
                MonoSingleton<RewardSystem>.instance.RewardGift(1, carIdx, 1);
                Close();
                break;
            case RewardType.Diamond:
                Singleton<GameData>.instance.ChangeDiamond(diamond);
                MonoSingleton<UIManager>.instance.PlayDiamondParticle(diamond);
                Close();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void OnAdsBtnClick()
    {
        Singleton<SoundManager>.instance.PlaySound("BtnClick");
        string adType = "";
        switch (type)
        {
            case RewardType.Money:
                adType = "每日签到-金币";
                break;
            case RewardType.Car:
                adType = "每日签到-车";
                break;
            case RewardType.Diamond:
                adType = "每日签到-钻石";
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        // Assignment replaces any reward handler another panel set, so only the latest requester
        // is paid.
        Singleton<ADSManager>.instance.RewardGivenCallback = OnAdsComplete;
        Singleton<ADSManager>.instance.OnShowRewardAd(adType);
    }
    
    private void OnAdsComplete()
    {
        switch (type)
        {
            case RewardType.Money:
                Singleton<GameData>.instance.ChangeMoney(money * 5);
                MonoSingleton<UIManager>.instance.PlayCoinParticle(50);
                Close();
                break;
            case RewardType.Car:
                MonoSingleton<RewardSystem>.instance.RewardGift(1, carIdx, 3);
                Close();
                break;
            case RewardType.Diamond:
                Singleton<GameData>.instance.ChangeDiamond(diamond * 2);
                MonoSingleton<UIManager>.instance.PlayDiamondParticle(diamond);
                Close();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
