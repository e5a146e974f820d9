/*
 * Runs a four-box lottery popup with one free draw, whose remaining count is kept in PlayerPrefs.
 * InitData restores the free draw to 1 when the stored timestamp is at least a day old. A free
 * click opens a box and shows an interstitial ad. Once free draws run out, unopened boxes switch
 * to an ad button, and its reward callback opens the box. Three seconds after all four boxes are
 * opened, the set closes and resets in free or ad mode. Box owns each box's UI and rolls and
 * grants its random reward.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Framework;

public class LotteryReward : MonoBehaviour
{
    private RectTransform bg;
    private CanvasGroup cg;

    private Box[] boxes;

    private Button closeBtn;
    private int freeCount = 1;
    private readonly string Pref_LottTime = "LottTime";
    private readonly string Pref_LottCount = "LottCount";
    public void Init()
    {
        bg = transform.Find("BG").GetComponent<RectTransform>();
        cg = transform.Find("Prize").GetComponent<CanvasGroup>();

        //初始化4个盒子
        boxes = new Box[boxNum];

        Transform boxGroup = transform.Find("BG/BoxGroup");
        for (int i = 0; i < boxGroup.childCount; i++)
        {
            // Copy of the loop variable so each listener captures its own index.
            int idx = i;
            boxes[i] = new Box(boxGroup.GetChild(i));
            boxes[i].btn.onClick.AddListener(() => OnClickBox(boxes[idx]));
            boxes[i].adsBtn.onClick.AddListener(() => OnAdsClick(boxes[idx]));
        }

        //关闭弹窗
        closeBtn = transform.Find("BG/Close").GetComponent<Button>();
        closeBtn.onClick.AddListener(() => 
        {
            Singleton<SoundManager>.instance.PlaySound("BtnClick");

            Close();
        });

        InitData();

        RefreshBox();

        this.gameObject.SetActive(false);
    }


    private void InitData()
    {
        freeCount = PlayerPrefs.GetInt(Pref_LottCount, 1);

        int cur = TimeUtils.GetTodayTimestamp(0, 0, 0);
        int last = PlayerPrefs.GetInt(Pref_LottTime, 0);

        // 24 * 3600 is one day in seconds; the free draw resets only when the stored value is at
        // least that far behind the current one.
        if (cur - last >= 24 * 3600)
        {
            PlayerPrefs.SetInt(Pref_LottCount, 1);
            freeCount = 1;
        }

        // Stored on every InitData, so the gap is measured from the previous start.
        PlayerPrefs.SetInt(Pref_LottTime, cur);
    }

    private void RefreshBox()
    {
        for(int i = 0; i < boxes.Length; i++)
        {
            // With no free draws left, each box gets a disabled main button and a visible ad
            // button.
            boxes[i].Reset(freeCount <= 0);
        }
    }

    public void Open(bool auto)
    {
        //自动开，已经领取过，就不弹出
        if (auto && freeCount <= 0)
        {
            return;
        }

        Singleton<SoundManager>.instance.PlaySound("BtnClick");


        this.gameObject.SetActive(true);

        bg.localScale = Vector3.zero;
        // The popup scales up from zero with an overshooting ease while the Prize group fades in.
        bg.DOScale(1,0.2f).SetEase(Ease.OutBack);

        cg.alpha = 0;
        cg.DOFade(1, 0.2f);
    }

    public void Close()
    {
        cg.DOFade(0, 0.2f);
        bg.DOScale(0, 0.2f).SetEase(Ease.InBack).OnComplete(() =>
        {
            this.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// 免费点击
    /// </summary>
    /// <param name="b"></param>
    private void OnClickBox(Box b)
    {
        freeCount--;

        b.OpenBox();

        // Only boxes not yet opened switch to ad mode; opened ones keep showing their reward.
        if (freeCount <= 0)
        {
            for (int i = 0; i < boxes.Length; i++)
            {
                if (!boxes[i].isOpen)
                {
                    boxes[i].Reset(freeCount <= 0);
                }

            }
        }
        openCount++;
        if (openCount >= boxNum)
        {
            // The 3 s delay covers the 0.8 s delay and 0.5 s pop of the last reward before
            // ResetLottery closes the boxes.
            Invoke(nameof(ResetLottery), 3);
        }

        PlayerPrefs.SetInt(Pref_LottCount, freeCount);
        Singleton<ADSManager>.instance.OnShowInterstitialAd("抽奖");
    }

    /// <summary>
    /// 广告点击
    /// </summary>
    /// <param name="b"></param>
    private void OnAdsClick(Box b)
    {
        // Assignment replaces any earlier callback, so only the most recently clicked ad box opens
        // when the reward arrives, and it is counted only then.
        Singleton<ADSManager>.instance.RewardGivenCallback = () =>
        {
            b.OpenBox();

            openCount++;
            if (openCount >= boxNum)
            {
                Invoke(nameof(ResetLottery), 3);
            }
        };
        Singleton<ADSManager>.instance.OnShowRewardAd("抽奖");
    }

    //四个箱子被点击次数
    private int openCount;
    private const int boxNum = 4;

    private void ResetLottery()
    {
        for (int i = 0; i < boxes.Length; i++)
        {
            // Mode follows the free count again, so once free draws are used up the reset boxes
            // return with ad buttons.
            boxes[i].Close(freeCount <= 0);
        }

        openCount = 0;
    }
}

public class Box
{
    public RectTransform tran;
    public Button btn;
    public Animator anim;

    private Transform diamondTran;
    private Text diamondNumText;
    private GameObject diamondLitImg;
    private GameObject diamondLotImg;

    private Transform moneyTran;
    private Text moneyNumText;
    private GameObject moneyLitImg;
    private GameObject moneyLotImg;

    private Image carImg;

    public Button adsBtn;
    private GameObject load;
    public bool isOpen { get; private set; }

    private readonly float tweenDuration = 0.5f;
    /// <summary>
    /// Reward icons start popping 0.8 s after the box opens and take 0.5 s, and the reward is
    /// granted only when the pop completes.
    /// </summary>
    private readonly float openDelay = 0.8f;
    public Box(Transform tran)
    {
        this.tran = tran.GetComponent<RectTransform>();
        this.btn = tran.GetComponent<Button>();
        this.anim = tran.Find("anim").GetComponent<Animator>();

        this.diamondTran = tran.Find("Diamond");
        this.diamondNumText = tran.Find("Diamond/Num").GetComponent<Text>();
        this.diamondLitImg = tran.Find("Diamond/Num/little").gameObject;
        this.diamondLotImg = tran.Find("Diamond/Num/lot").gameObject;

        this.moneyTran = tran.Find("Money");
        this.moneyNumText = tran.Find("Money/Num").GetComponent<Text>();
        this.moneyLitImg = tran.Find("Money/Num/little").gameObject;
        this.moneyLotImg = tran.Find("Money/Num/lot").gameObject;

        this.carImg = tran.Find("CarImg").GetComponent<Image>();

        this.adsBtn = tran.Find("Ads").GetComponent<Button>();
        load = adsBtn.transform.Find("loading").gameObject;

        // Every Box subscribes to the shared ad callbacks, so the loading marks on all boxes turn
        // on and off together.
        Singleton<ADSManager>.instance.WaitingRewardCallback += () => load.SetActive(true);
        Singleton<ADSManager>.instance.RewardCompleteCallback += () => load.SetActive(false);

    }
    public void Reset(bool isAds)
    {
        anim.Play("Normal");

        // isAds true gives a disabled main button and a visible ad button; false gives the
        // reverse.
        btn.interactable = !isAds;
        diamondTran.gameObject.SetActive(false);
        moneyTran.gameObject.SetActive(false);
        carImg.gameObject.SetActive(false);

        adsBtn.gameObject.SetActive(isAds);
    }

    public void Close(bool isAds)
    {
        diamondTran.gameObject.SetActive(false);
        moneyTran.gameObject.SetActive(false);
        carImg.gameObject.SetActive(false);

        anim.Play("BoxClose");
        // Reset runs 0.5 s after the close animation starts, returning the box to Normal.
        TimerSystem.Start((a) => Reset(isAds), false, 0.5f);
    }

    public void OpenBox()
    {
        adsBtn.gameObject.SetActive(false);
        btn.interactable = false;
        isOpen = true;
        anim.Play("BoxOpen");
        RandomReward();
    }

    private void RandomReward()
    {
        // r is 0–99: 90–99 gives diamonds (10%), 50–89 a car (40%), 0–49 gold (50%).
        int r = UnityEngine.Random.Range(0, 100);

        //10%概率 钻石
        if (r >= 90)
        {
            int dia = 0;

            // 97–99 (3%) gives 15–19 diamonds, otherwise 5–9, since integer Random.Range excludes
            // its maximum; so exactly one of the lot and little images shows.
            if (r >= 97)
            {
                dia = UnityEngine.Random.Range(15, 20);
            }
            else
            {
                dia = UnityEngine.Random.Range(5, 10);
            }

            diamondLotImg.SetActive(dia >= 10);
            diamondLitImg.SetActive(dia <= 10);

            diamondNumText.text = dia.ToString();

            diamondTran.localScale = Vector3.zero;
            diamondTran.gameObject.SetActive(true);
            diamondTran.DOScale(1, tweenDuration).SetDelay(openDelay).SetEase(Ease.OutBack).OnComplete(() =>
            {
                Singleton<GameData>.instance.ChangeDiamond(dia);
                MonoSingleton<UIManager>.instance.PlayDiamondParticle(dia);
            });
        }
        //40%概率 车
        else if (r >= 50)
        {
            int carIdx = MonoSingleton<RewardSystem>.instance.GetRandomCarGift();

            // The same car index picks the sprite and the gift granted after the pop.
            carImg.sprite = Singleton<ComposeManager>.instance.terraceSprite[carIdx];
            carImg.transform.localScale = Vector3.zero;
            carImg.gameObject.SetActive(true);
            carImg.transform.DOScale(1, tweenDuration).SetDelay(openDelay).SetEase(Ease.OutBack).OnComplete(() =>
            {
                MonoSingleton<RewardSystem>.instance.RewardGift(1, carIdx, 1);
            });
        }
        //50%概率 金币
        else
        {
            // For example, crash money 10 and a roll of 200 give 10 × 15 × 200 = 30000; r in 40–49
            // triples this to 90000 and shows the lot image.
            double gold = Singleton<GameData>.instance.CalculateCrashMoney() * 15 * UnityEngine.Random.Range(120, 250);

            if (r >= 40)
            {
                gold *= 3;
            }


            moneyLotImg.SetActive(r >= 40);
            moneyLitImg.SetActive(r < 40);

            moneyNumText.text = Singleton<NumberShorten>.instance.OnNumberShorten(gold);


            moneyTran.localScale = Vector3.zero;
            moneyTran.gameObject.SetActive(true);
            moneyTran.DOScale(1, tweenDuration).SetDelay(openDelay).SetEase(Ease.OutBack).OnComplete(() =>
            {
                Singleton<GameData>.instance.ChangeMoney(gold);

                MonoSingleton<UIManager>.instance.PlayCoinParticle(30);
            });
        }

    }




}
