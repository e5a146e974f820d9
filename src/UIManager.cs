/*
 * Builds and switches the game's UI panels and keeps the money and diamond counters in step with
 * GameData. Awake registers the instance and runs Init, which starts several game systems and then
 * finds panels and counters by path under this transform. During a round GameManager calls ToGame,
 * ShowBoom, ShowGameRes and RefreshGameUI; ToMainUI, first called at launch, chooses between the
 * one-time rating prompt and an interstitial ad.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoSingleton<UIManager>
{
    private Transform tran;

    private Image mask;
    private LoadPanel loadPanel;
    private MainUI mainUI;
    private GamePanel gamePanel;
    private ResPanel resPanel;
    private RatePanel ratePanel;
    private OffLinePanel offLinePanel;
    private CoinParticle coinParticle;
    private CoinParticle diamondParticle;

    //游戏内UI
    private Text money;
    private Text diamond;
    //双倍
    private Transform doubleTag;
    /// <summary>
    /// Counts main-menu visits since the last interstitial; an ad is shown once it reaches 1.
    /// </summary>
    private int adsCd;

    private bool isRate;

    private void Awake()
    {
        // Set before Init, so the instance already exists while the systems below start up.
        _instance = this;
        tran = transform;
        tran.Find("LoadPanel").GetComponent<LoadPanel>().Init();
        // Saved in PlayerPrefs so the rating prompt is offered only once per install.
        isRate = PlayerPrefs.GetInt("IsRate", 0) == 1;
        Init();
    }

    public void Init()
    {
        Singleton<ComposeManager>.instance.Init();

        MonoSingleton<RewardSystem>.instance.Init();
        MonoSingleton<LevelSystem>.instance.Init();
        Singleton<SignSystem>.instance.Init(tran.Find("SignPanel"));

        mainUI = tran.Find("MainUI").GetComponent<MainUI>();
        mainUI.Init();
        gamePanel = tran.Find("GamePanel").GetComponent<GamePanel>();
        gamePanel.Init();
        resPanel = new ResPanel(tran);
        offLinePanel = tran.Find("OffLinePanel").GetComponent<OffLinePanel>();
        offLinePanel.Init();

        money = tran.Find("Money/bg/Text").GetComponent<Text>();
        doubleTag = tran.Find("Money/bg/doubleTag");
        diamond = tran.Find("Diamond/bg/Text").GetComponent<Text>();

        mask = tran.Find("Mask").GetComponent<Image>();
        coinParticle = tran.Find("CoinParticle").GetComponent<CoinParticle>();
        // The counters refresh when their fly-in particles finish, so the number changes as the
        // coins arrive.
        coinParticle.OnComplete(RefreshMoney);
        diamondParticle = tran.Find("DiamondPaticle").GetComponent<CoinParticle>();
        diamondParticle.OnComplete(RefreshDiamond);

        ratePanel = tran.Find("RatePanel").GetComponent<RatePanel>();
        ratePanel.Init();
        RefreshMoney();
        RefreshDiamond();
        adsCd = 0;
    }

    //显示MainUI
    public void ToMainUI(bool notAd = false)
    {
        //主界面
        gamePanel.Close();
        MonoSingleton<LevelSystem>.instance.CloseMapSlider();
        mainUI.Open();
        // Launch passes true so the first visit doesn't count; every later visit adds one.
        if (!notAd)
            adsCd++;

        // The rating prompt takes priority over the ad: at CarLevel 4 or more, the first eligible
        // visit opens it and sets IsRate. adsCd is not reset then, so the next visit shows the ad.
        if (!isRate && Singleton<PlayerData>.instance.CarLevel >= 4)
        {
            //五星好评
            ratePanel.Open();
            isRate = true;
            PlayerPrefs.SetInt("IsRate", 1);
        }
        else if (adsCd >= 1)
        {
            //广告插屏
            Singleton<ADSManager>.instance.OnShowInterstitialAd("游戏插屏");
            adsCd = 0;
        }
    }

    //显示GamePanel
    public void ToGame()
    {
        mainUI.Close();
        gamePanel.Open();
        MonoSingleton<LevelSystem>.instance.OpenMapSlider();
    }

    //显示爆炸倒计时
    public void ShowBoom()
    {
        gamePanel.StartCountDownCarBoom();
    }

    #region 遮罩

    /// <summary>
    /// 遮罩淡入
    /// </summary>
    public void PlayMask(TweenCallback callback = null)
    {
        // The mask is activated before the fade so it is visible while alpha rises to 1 over 0.5
        // s; the callback runs once it is fully opaque.
        mask.gameObject.SetActive(true);
        var tween = mask.DOFade(1, 0.5f);
        if (callback != null)
            tween.OnComplete(callback);
    }

    /// <summary>
    /// 遮罩淡出
    /// </summary>
    public void HideMask(TweenCallback callback = null)
    {
        mask.gameObject.SetActive(true);
        // Fades out over 1 s, then deactivates the mask so it stops covering the UI, and only then
        // runs the callback.
        mask.DOFade(0, 1).OnComplete(() =>
        {
            mask.gameObject.SetActive(false);
            if (callback != null)
                callback();
        });
    }
    #endregion

    //结算状态
    public void ShowGameRes()
    {
        resPanel.Open();
    }

    #region 金币&钻石

    public void PlayCoinParticle(int num)
    {
        coinParticle.gameObject.SetActive(true);
        coinParticle.PlayBursts(num);
    }

    public void PlayDiamondParticle(int num)
    {
        diamondParticle.gameObject.SetActive(true);
        diamondParticle.PlayBursts(num);
    }

    #endregion

    //离线面板打开
    public void ShowOffLine(double score, int time)
    {
        offLinePanel.Show(score, time);
    }

    //五星好评面板
    public void ShowRate()
    {
        ratePanel.Open();
    }

    //double金币标识
    public void DoubleMoney(bool enable)
    {
        doubleTag.gameObject.SetActive(enable);
    }

    //金币刷新
    public void RefreshMoney()
    {
        // Tweens the label text toward the shortened Money value over 0.2 s. The scale pulses to
        // 1.2 and back in two 0.1 s yoyo loops, then is reset to exactly 1.
        DOTween.To(() => { return money.text; }, x => money.text = x, Singleton<NumberShorten>.instance.OnNumberShorten(Singleton<GameData>.instance.Money), 0.2f).SetEase(Ease.Linear);
        money.transform.DOScale(1.2f, 0.1f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).OnComplete(
            () => { money.transform.localScale = Vector3.one; }
        );
    }

    public void RefreshDiamond()
    {
        DOTween.To(() => { return diamond.text; }, x => diamond.text = x, Singleton<NumberShorten>.instance.OnNumberShorten(Singleton<GameData>.instance.Diamond), 0.2f).SetEase(Ease.Linear);
        diamond.transform.DOScale(1.2f, 0.1f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).OnComplete(
            () => { diamond.transform.localScale = Vector3.one; }
        );
    }

    //刷新游戏内UI
    public void RefreshGameUI()
    {
        gamePanel.Refresh();
    }

}
