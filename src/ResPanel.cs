/*
 * Builds and drives the end-of-round result panel as a plain class constructed with its parent
 * transform. Open reads score, diamonds and a percentage bonus from GameManager and shows a normal
 * reward and a scoreMuti-times ad reward. Both collect paths disable the buttons, pay through
 * GetMoney, return to the main UI, close the panel and clear the game. Close continues the
 * tutorial during the first game.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ResPanel
{
    private Transform tran;
    private Transform bg;

    private Text scoreText;
    private Text diamondText;
    private Button adsBtn;
    private GameObject adsLoading;
    private Text mutiText;
    private Text adsScore;
    private Button getBtn;

    /// <summary>
    /// This is the multiplier for ad collection; the normal collect uses 1.
    /// </summary>
    private int scoreMuti = 5;
    private int diamond;
    private int muti;
    private double score;

    private Transform newCityPanel;

    public ResPanel(Transform parent)
    {
        tran = parent.Find("ResPanel").GetComponent<RectTransform>();
        bg = tran.Find("BG");
        scoreText = tran.Find("BG/ScoreText").GetComponent<Text>();
        diamondText = tran.Find("BG/DiamondText").GetComponent<Text>();
        adsBtn = tran.Find("BG/AdsBtn").GetComponent<Button>();
        adsLoading = adsBtn.transform.Find("loading").gameObject;
        mutiText = tran.Find("BG/AdsBtn/muti").GetComponent<Text>();
        adsScore = tran.Find("BG/AdsBtn/Num").GetComponent<Text>();
        getBtn = tran.Find("BG/GetBtn").GetComponent<Button>();

        adsBtn.onClick.AddListener(OnClickAds);
        getBtn.onClick.AddListener(OnClickGet);


        newCityPanel = tran.Find("NewCity");
        newCityPanel.Find("GetBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            Singleton<SoundManager>.instance.PlaySound("BtnClick");
            newCityPanel.gameObject.SetActive(false);
        });
        newCityPanel.gameObject.SetActive(false);

        Singleton<ADSManager>.instance.WaitingRewardCallback += RewardCacheStart;
        Singleton<ADSManager>.instance.RewardCompleteCallback += RewardCacheComplete;

        tran.gameObject.SetActive(false);
    }

    public void Open()
    {
        // The callback shows the new-city popup when AddMapCount invokes it.
        MonoSingleton<LevelSystem>.instance.AddMapCount(() =>
        {
            newCityPanel.localScale = Vector3.zero;
            newCityPanel.DOScale(1, 0.2f);
            newCityPanel.gameObject.SetActive(true);
        });

        score = MonoSingleton<GameManager>.instance.Score;
        diamond = MonoSingleton<GameManager>.instance.Diamond;
        muti = MonoSingleton<GameManager>.instance.Muti;

        mutiText.text = "x" + scoreMuti;

        // Muti is a percentage bonus; for example, a score of 1000 with muti 20 becomes 1200.
        score += score * muti * 0.01f;

        scoreText.text = Singleton<NumberShorten>.instance.OnNumberShorten(score);
        diamondText.text = diamond.ToString();
        adsScore.text = Singleton<NumberShorten>.instance.OnNumberShorten(score * scoreMuti);

        getBtn.interactable = true;
        adsBtn.interactable = true;

        // From() makes the buttons grow from 0 to their current scale: the background at 1 second,
        // then the ad button at 1.2 and the get button at 1.5.
        adsBtn.transform.DOScale(0, 0.2f).From().SetDelay(1.2f).SetEase(Ease.OutBack);
        getBtn.transform.DOScale(0, 0.2f).From().SetDelay(1.5f).SetEase(Ease.OutBack);

        tran.gameObject.SetActive(true);
        bg.localScale = Vector3.zero;
        bg.DOScale(1f, 0.3f).SetDelay(1f).SetEase(Ease.OutBack);
    }

    public void Close()
    {
        bg.DOScale(0, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            scoreText.text = "0";
            mutiText.text = "0";
            tran.gameObject.SetActive(false);

            if (GameData.firstGame)
            {
                MonoSingleton<LeadSystem>.instance.ToLeadMainBuy();
            }
        });
    }

    void OnClickGet()
    {
        getBtn.interactable = false;
        adsBtn.interactable = false;
        GetMoney(false);
        // The main UI is told whether the tutorial is running; the ad path passes true instead.
        MonoSingleton<UIManager>.instance.ToMainUI(MonoSingleton<LeadSystem>.instance.isLead);
        Close();
        MonoSingleton<GameManager>.instance.ClearGame();
    }

    void OnClickAds()
    {
        Singleton<SoundManager>.instance.PlaySound("BtnClick");
        Singleton<ADSManager>.instance.RewardGivenCallback = OnGetRewardAdsCoin;
        Singleton<ADSManager>.instance.OnShowRewardAd("游戏结算5倍金币");
    }

    void OnGetRewardAdsCoin()
    {
        // Checks that no collect has happened yet, so the ad reward cannot pay again after Get was
        // pressed or if the reward arrives twice.
        if (!getBtn.interactable) return;
        getBtn.interactable = false;
        adsBtn.interactable = false;
        GetMoney(true);
        MonoSingleton<UIManager>.instance.ToMainUI(true);
        Close();
        MonoSingleton<GameManager>.instance.ClearGame();
    }

    void GetMoney(bool isAds)
    {
        // This local shadows the field: it is 1 for a normal collect and the field's 5 for an ad
        // collect.
        int scoreMuti = 1;
        if (isAds) scoreMuti = this.scoreMuti;

        if (score > 0)
        {
            Singleton<SoundManager>.instance.PlaySound("GetCoin");
            Singleton<GameData>.instance.ChangeMoney(score * scoreMuti);
            // Crash experience is added only when there was a positive score to collect.
            Singleton<GameData>.instance.AddCrashExp(MonoSingleton<GameManager>.instance.HitCount);
            MonoSingleton<UIManager>.instance.PlayCoinParticle(20);
        }

        if (diamond > 0)
        {
            Singleton<GameData>.instance.ChangeDiamond(diamond);
            MonoSingleton<UIManager>.instance.PlayDiamondParticle(diamond);
        }
    }

    /// <summary>
    /// Only the loading indicator is toggled here; button interactivity is left to Open and the
    /// click handlers.
    /// </summary>
    void RewardCacheStart()
    {
        adsLoading.SetActive(true);
    }

    void RewardCacheComplete()
    {
        adsLoading.SetActive(false);
    }
}
