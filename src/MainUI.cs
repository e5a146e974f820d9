/*
 * Runs the main menu screen: Init finds child widgets by path, wires the buttons, subscribes to
 * ComposeManager, ADSManager and LeadSystem callbacks, and starts a repeating timer that pays idle
 * income. Whenever the item layout changes, ComposeChangeCallBack rebuilds totalIncome and may
 * raise the car level. UpdateIncome then pays that total each tick, doubled while an ad boost is
 * active. UpdateBuyCarBtn caches the recommended car index and cost, which OnClickBuyBtn and
 * UpdateIncome read later. Init must run before Open or Close, because both use fields that Init
 * assigns.
 */
using System.Collections.Generic;
using DG.Tweening;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class MainUI : MonoBehaviour
{
    //UI
    private CanvasGroup cg;
    private RectTransform rtran;

    private Text incomeText;

    private Image carBoomRadiusFill;
    private Image carCrashMoneyFill;

    private Button playBtn;
    private Button shopBtn;
    private Button buyBtn;

    private Button adsBtn;
    private GameObject adsLoading;
    private GameObject shopAds;

    private Text mutiTimeText;

    private RewardDiamond rewardDiamond;
    private Button lotteryBtn;

    private Image buyCarImg;
    private Text buyCarText;

    private Text fullTip;

    private CoinParticle removeCoinParticle;

    private ShopPanel shopPanel;
    private NewCarPanel newCarPanel;
    private AdsCarPanel adsCarPanel;

    //Core
    private GameObject Cars;
    /// <summary>
    /// Holds one car model per level; index i holds the child named "Car" + (i + 1).
    /// </summary>
    private GameObject[] CarGroup;

    private GameObject doubleCoinParticle;

    /// <summary>
    /// Cached by UpdateBuyCarBtn so the buy click charges the same price the button shows.
    /// </summary>
    private int buyCarIdx;
    private double buyCarCost;

    //外部数据
    private int incomeMuti = 1;
    /// <summary>
    /// Used both as the timer argument and as the payout factor, so one tick pays totalIncome × 3
    /// at normal rate.
    /// </summary>
    private const int incomeTime = 3;
    /// <summary>
    /// Rebuilt from scratch on every compose change and also saved for offline earnings.
    /// </summary>
    private double totalIncome;
    TimerObject onlineTimer;

    //动画
    private Tween mutiTween;

    #region 初始化

    public void Init()
    {
        rtran = GetComponent<RectTransform>();
        cg = GetComponent<CanvasGroup>();

        //Core
        Cars = GameObject.Find("Cars");
        CarGroup = new GameObject[GameDefine.MaxPlayerCar];
        for (int i = 0; i < CarGroup.Length; i++)
        {
            CarGroup[i] = Cars.transform.Find("Car" + (i + 1)).gameObject;
        }

        doubleCoinParticle = GameObject.Find("CarCamera/chezhantai/CoinParticles");
        doubleCoinParticle.SetActive(false);

        incomeText = transform.Find("BG/IncomeText").GetComponent<Text>();

        carBoomRadiusFill = transform.Find("BG/CarProperty/boomRange/fill").GetComponent<Image>();
        carCrashMoneyFill = transform.Find("BG/CarProperty/crashMoney/fill").GetComponent<Image>();

        playBtn = transform.Find("BG/PlayBtn").GetComponent<Button>();
        playBtn.onClick.AddListener(OnClickPlay);

        shopBtn = transform.Find("BG/ShopBtn").GetComponent<Button>();
        shopBtn.onClick.AddListener(OnClickShop);

        buyBtn = transform.Find("BG/BuyBtn").GetComponent<Button>();
        buyBtn.onClick.AddListener(OnClickBuyBtn);

        adsBtn = transform.Find("BG/AdsBtn").GetComponent<Button>();
        adsBtn.onClick.AddListener(OnClickAds);
        adsLoading = transform.Find("BG/AdsBtn/loading").gameObject;
        shopAds = transform.Find("BG/ShopBtn/ad").gameObject;
        mutiTimeText = transform.Find("BG/AdsBtn/time/Text").GetComponent<Text>();

        buyCarImg = transform.Find("BG/BuyBtn/CarImg").GetComponent<Image>();
        buyCarText = transform.Find("BG/BuyBtn/Cost").GetComponent<Text>();

        fullTip = transform.Find("BG/FullText").GetComponent<Text>();
        fullTip.gameObject.SetActive(false);

        removeCoinParticle = transform.Find("BG/RemoveCoinParticle").GetComponent<CoinParticle>();
        // The money display refreshes only after the removal coin burst finishes, not at the
        // moment the refund is credited.
        removeCoinParticle.OnComplete(MonoSingleton<UIManager>.instance.RefreshMoney);

        shopPanel = transform.Find("BG/ShopPanel").GetComponent<ShopPanel>();
        shopPanel.Init();

        newCarPanel = transform.Find("NewCarPanel").GetComponent<NewCarPanel>();
        newCarPanel.Init();

        rewardDiamond = transform.Find("BG/DiamondBtn").GetComponent<RewardDiamond>();
        rewardDiamond.Init();
        
        lotteryBtn = transform.Find("BG/LotteryBtn").GetComponent<Button>();
        lotteryBtn.onClick.AddListener(() =>
        {
            Singleton<SoundManager>.instance.PlaySound("BtnClick");
            MonoSingleton<RewardSystem>.instance.OpenPrizeWheel();
        });
        
        adsCarPanel = transform.Find("AdsCarPanel").GetComponent<AdsCarPanel>();
        adsCarPanel.Init();

        var upgradeCarPanel = transform.Find("UpgradeCarPanel").GetComponent<UpgradeCarPanel>();
        upgradeCarPanel.Init();

        Singleton<ComposeManager>.instance.ComposeChangeCallBack += ComposeChangeCallBack;
        // Called once right away, so income and car level reflect the items already placed before
        // any change event arrives.
        ComposeChangeCallBack(Singleton<ComposeManager>.instance.OnGetItemData());
        Singleton<ComposeManager>.instance.OnRemoveTerraceCallBack += OnRemoveCallBack;

        // The lottery is available only from car level 3 onward; ComposeChangeCallBack reveals it
        // when the level reaches exactly 3.
        if (Singleton<PlayerData>.instance.CarLevel < 3)
        {
            lotteryBtn.gameObject.SetActive(false);
        }
        else
        {
            lotteryBtn.gameObject.SetActive(true);
        }
        
        Singleton<ADSManager>.instance.RewardCompleteCallback += () =>
        {
            adsLoading.SetActive(false);
            // When an ad finishes loading, the button becomes clickable again only if no boost
            // countdown is running.
            adsBtn.interactable = mutiTween == null;
            shopAds.SetActive(true);
        };
        Singleton<ADSManager>.instance.WaitingRewardCallback += () =>
        {
            adsBtn.interactable = false;
            adsLoading.SetActive(true);
            shopAds.SetActive(false);
        };
        
        EventSystem.Register(EventDefine.UI_MAIN_BUY, UpdateBuyCarBtn);
        if (GameData.firstGame)
        {
            // In the first game, the tutorial can trigger a purchase through the same handler as a
            // player click.
            MonoSingleton<LeadSystem>.instance.MainBuyAction += OnClickBuyBtn;
        }

        // UpdateIncome receives the timer's object argument and does not use it.
        onlineTimer = TimerSystem.Start(UpdateIncome, false, 0, incomeTime, -1);
        UpdateCar();
    }

    public void Open()
    {
        // OnClickPlay disabled the button, so reopening has to enable it again.
        playBtn.interactable = true;
        gameObject.SetActive(true);
        cg.alpha = 0;
        cg.DOFade(1, 0.5f);
        UpdateBuyCarBtn();

        // Falling gifts are not started in the first game; Close pauses them again.
        if (!GameData.firstGame)
        {
            MonoSingleton<RewardSystem>.instance.StartFallGift(GiftType.ALL);
        }

        Cars.SetActive(true);
    }

    public void Close()
    {
        MonoSingleton<RewardSystem>.instance.PauseFallGift(GiftType.ALL);
        // The cars and the panel are deactivated only after the 0.5 second fade has finished.
        cg.DOFade(0, 0.5f).OnComplete(() =>
        {
            Cars.SetActive(false);
            gameObject.SetActive(false);
        });
    }

    #endregion
    //On Button Function
    #region 点击事件

    void OnClickPlay()
    {
        Singleton<SoundManager>.instance.PlaySound("BtnClick");
        playBtn.interactable = false;
        Close();
        MonoSingleton<GameManager>.instance.GameReady();
    }

    void OnClickShop()
    {
        Singleton<SoundManager>.instance.PlaySound("TgClick");
        shopPanel.Open();
    }

    void OnClickBuyBtn()
    {
        // A purchase needs a free terrace slot first; otherwise the "full" tip is shown.
        if (Singleton<ComposeManager>.instance.HadEmptyTerrace())
        {
            // ChangeMoney's bool result gates the purchase, so the car is placed only if the
            // charge succeeded.
            if (Singleton<GameData>.instance.ChangeMoney(-buyCarCost))
            {
                Singleton<SoundManager>.instance.PlaySound("BtnClick");
                Singleton<ComposeManager>.instance.OnFillItem(buyCarIdx);
                Singleton<PlayerData>.instance.AddCarBuyCount(buyCarIdx);
                MonoSingleton<UIManager>.instance.RefreshMoney();
                UpdateBuyCarBtn();
                Singleton<PhonePluginHelper>.instance.OnVibrate(3);
            }

            // This runs whenever a slot was free, even if the charge failed.
            adsCarPanel.OnBuyCarEvent();
        }
        else
        {
            fullTip.gameObject.SetActive(true);
            // The colour is reset to white because the previous fade left the tip's alpha at 0.
            fullTip.color = Color.white;
            // The tip shakes for 1 second, then fades out over 0.5 seconds after a 1 second delay
            // and is hidden.
            fullTip.transform.DOShakePosition(1, new Vector3(5, 5, 0));
            fullTip.DOFade(0, 0.5f).SetDelay(1).OnComplete(() => fullTip.gameObject.SetActive(false));
            Singleton<PhonePluginHelper>.instance.OnVibrate(2);
        }
    }

    #endregion

    #region 数值计算与展示

    /// <summary>
    /// Each entry is compared with CarLevel, and CarLevel is raised during the loop. For example,
    /// at level 2 with items [1, 3, 3], the first 3 sets the level to 3 and opens the new-car
    /// panel. The second 3 no longer exceeds the level, so the panel opens only once, while all
    /// three items still add their income.
    /// </summary>
    private void ComposeChangeCallBack(List<int> itemData)
    {
        totalIncome = 0;
        for (int i = 0; i < itemData.Count; i++)
        {
            if (itemData[i] > Singleton<PlayerData>.instance.CarLevel)
            {
                Singleton<PlayerData>.instance.SetCarLevel(itemData[i]);
                Singleton<GameData>.instance.UpdateCarProperty();
                newCarPanel.Open();
                UpdateCar();
                if (Singleton<PlayerData>.instance.CarLevel == 3)
                {
                    lotteryBtn.gameObject.SetActive(true);
                }
            }

            totalIncome += Singleton<PlayerData>.instance.GetCarIncome(itemData[i]);
        }

        // The sum is saved here so OfflineSystem can compute the reward while the game is closed.
        Singleton<OfflineSystem>.instance.SaveOfflineIncome(totalIncome);
        incomeText.text = Singleton<NumberShorten>.instance.OnNumberShorten(totalIncome);
    }

    /// <summary>
    /// Hides only the car one level below the current one and shows the current car.
    /// </summary>
    void UpdateCar()
    {
        int currCarIdx = Singleton<PlayerData>.instance.CarLevel;
        if (currCarIdx > 0)
        {
            CarGroup[currCarIdx - 1].SetActive(false);
        }

        CarGroup[currCarIdx].SetActive(true);

        carBoomRadiusFill.fillAmount = Singleton<GameData>.instance.GetBoomForcePercent();
        // This is a linear fill by level. For example, at level 4 with MaxPlayerCar of 20, the
        // fill is 5 / 30 ≈ 0.17.
        carCrashMoneyFill.fillAmount =
            (float) (Singleton<PlayerData>.instance.CarLevel + 1) / (GameDefine.MaxPlayerCar + 10);
    }

    /// <summary>
    /// The unused object parameter lets this method register as an EventSystem handler.
    /// </summary>
    public void UpdateBuyCarBtn(object obj = null)
    {
        buyCarIdx = Singleton<PlayerData>.instance.GetRecommendCarIndex();
        buyCarImg.sprite = Singleton<ComposeManager>.instance.terraceSprite[buyCarIdx];
        buyCarCost = Singleton<PlayerData>.instance.GetCarCoinPrice(buyCarIdx);
        buyCarText.text = Singleton<NumberShorten>.instance.OnNumberShorten(buyCarCost);
        // The button is enabled only when the player can afford the car; UpdateIncome re-checks
        // this after every payout.
        buyBtn.interactable = buyCarCost <= Singleton<GameData>.instance.Money;
    }

    private void OnClickAds()
    {
        // The callback is assigned with =, not added, so this handler replaces whatever
        // OffLinePanel or ResPanel last set.
        Singleton<ADSManager>.instance.RewardGivenCallback = OnAdsComplete;
        Singleton<ADSManager>.instance.OnShowRewardAd("挂机双倍收入");
    }

    private void OnAdsComplete()
    {
        incomeMuti = 2;
        adsBtn.interactable = false;
        
        MonoSingleton<UIManager>.instance.DoubleMoney(true);
        doubleCoinParticle.SetActive(true);

        mutiTimeText.transform.parent.gameObject.SetActive(true);
        // Counts an integer from 180 down to 0 linearly over 180 seconds and writes it as text,
        // for example "97s".
        mutiTween = DOTween.To(() => 180, t => { mutiTimeText.text = t + "s"; }, 0, 180)
            .SetEase(Ease.Linear);
        mutiTween.OnComplete(() =>
        {
            MonoSingleton<UIManager>.instance.DoubleMoney(false);

            mutiTimeText.transform.parent.gameObject.SetActive(false);
            // After the boost, the button is enabled again only if a reward ad is already cached.
            adsBtn.interactable = Singleton<ADSManager>.instance.isRewardCache;

            mutiTween = null;
            incomeMuti = 1;
            doubleCoinParticle.SetActive(false);
        });
    }

    #endregion
    private void UpdateIncome(object obj)
    {
        Singleton<GameData>.instance.ChangeMoney(totalIncome * incomeMuti * incomeTime);
        MonoSingleton<UIManager>.instance.RefreshMoney();
        buyBtn.interactable = buyCarCost <= Singleton<GameData>.instance.Money;
    }


    private void OnRemoveCallBack(int carIdx)
    {
        // Removing a car refunds half of its coin price; for example, a price of 1000 gives 500.
        // The display is refreshed by the particle completion set in Init.
        var removeCoin = Singleton<PlayerData>.instance.GetCarCoinPrice(carIdx) / 2;
        Singleton<GameData>.instance.ChangeMoney(removeCoin);
        removeCoinParticle.PlayBursts(5);
    }

    private void OnDestroy()
    {
    }
}
