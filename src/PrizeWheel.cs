/*
 * Daily prize wheel with one free spin per day, kept in PlayerPrefs; once it is spent, the button
 * switches to a rewarded-ad spin. A spin picks a random stop angle, maps it to the nearest of
 * eight prize slots and tweens the wheel there while a mask blocks input. It then hands the prize
 * to the child PrizeRes popup. Manual opens are counted, and closing after the second one plays an
 * interstitial. Init must run once before Open to wire the buttons, the ad-loading callbacks and
 * the daily reset.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class PrizeWheel : MonoBehaviour
{
    private Transform bg;
    private Transform roll;
    private Button playBtn;
    private Button adsBtn;
    private GameObject load;
    private GameObject mask;

    private PrizeRes prizeRes;

    private readonly string Pref_LottTime = "LottTime";
    private readonly string Pref_LottCount = "LottCount";

    /// <summary>
    /// Free spins left today; only the free button spends it, and ad spins leave it unchanged.
    /// </summary>
    private int freeCount;

    /// <summary>
    /// Stop angles of the eight slots in index order; indices 0–3 are money, 4–5 cars and 6–7
    /// diamonds, matching RandomPrize.
    /// </summary>
    private float[] prizeEulers = { 23, 157.5f, 247.5f, 202f, 113, 292.5f, 67.5f, 337 };

    private float prizeEuler;

    private RewardType prizeType;
    private double prizeNum;

    /// <summary>
    /// Manual opens this session, held in memory only.
    /// </summary>
    private int count;

    public void Init()
    {
        bg = transform.Find("BG");
        roll = bg.Find("RollBG/Roll");
        playBtn = bg.Find("PlayBtn").GetComponent<Button>();
        playBtn.onClick.AddListener(OnPlayClick);
        adsBtn = bg.Find("AdsBtn").GetComponent<Button>();
        adsBtn.onClick.AddListener(OnAdsClick);
        load = adsBtn.transform.Find("loading").gameObject;
        mask = bg.Find("mask").gameObject;
        mask.SetActive(false);
        prizeRes = transform.Find("PrizeRes").GetComponent<PrizeRes>();
        prizeRes.Init();
        bg.Find("Close").GetComponent<Button>().onClick.AddListener(() =>
        {
            Singleton<SoundManager>.instance.PlaySound("BtnClick");
            Close(); 
        });
        // These handlers show the loading spinner on the ad button while a rewarded ad is pending
        // and hide it when done.
        Singleton<ADSManager>.instance.WaitingRewardCallback += () =>
        {
            load.SetActive(true);
        };
        Singleton<ADSManager>.instance.RewardCompleteCallback += () =>
        {
            load.SetActive(false);
        };
        InitData();
        gameObject.SetActive(false);
    }

    public void Open(bool auto)
    {
        // Automatic opens are skipped when no free spin is left, so an unprompted wheel always
        // offers a free spin.
        if (auto && freeCount <= 0) return;
        RefreshBtn();
        bg.localScale = Vector3.zero;
        bg.DOScale(1f, 0.5f);
        gameObject.SetActive(true);
        if(auto== false)
        {
            count++;
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
        if(count>=2)
        {
            if (Singleton<PlayerData>.instance.CarLevel >= 6)
            {
                Singleton<ADSManager>.instance.OnShowInterstitialAd("关闭转盘");
            }
            else
            {
                Singleton<ADSManager>.instance.OnShowInterstitialPictureAd("关闭转盘");
            }
        }
    }

    private void InitData()
    {
        // The default of 1 gives a new player one free spin.
        freeCount = PlayerPrefs.GetInt(Pref_LottCount, 1);
        var todayStamp = TimeUtils.GetTodayTimestamp();
        var oldStamp = PlayerPrefs.GetInt(Pref_LottTime, 0);
        // A day or more since the stored day stamp resets the count to one, e.g. a stamp exactly
        // one day old gives 86400 and resets. The stamp is rewritten on every call, so the next
        // check measures from this init.
        if (todayStamp - oldStamp >= 24 * 3600)
        {
            PlayerPrefs.SetInt(Pref_LottCount, 1);
            freeCount = 1;
        }
        PlayerPrefs.SetInt(Pref_LottTime, todayStamp);
    }

    private void RefreshBtn()
    {
        playBtn.gameObject.SetActive(freeCount > 0);
        adsBtn.gameObject.SetActive(freeCount <= 0);
    }

    private void OnPlayClick()
    {
        Singleton<SoundManager>.instance.PlaySound("BtnClick");
        RollPlay();
        // Saved at once, so a restart keeps the spent spin.
        freeCount--;
        PlayerPrefs.SetInt(Pref_LottCount, freeCount);
        RefreshBtn();
    }

    private void OnAdsClick()
    {
        Singleton<SoundManager>.instance.PlaySound("BtnClick");
        // Assigning replaces any earlier reward handler, so this spin is the one started when the
        // reward is given.
        Singleton<ADSManager>.instance.RewardGivenCallback = OnAdsComplete;
        Singleton<ADSManager>.instance.OnShowRewardAd("大转盘");
    }

    private void OnAdsComplete()
    {
        RollPlay(true);
    }

    private void RollPlay(bool isAds = false)
    {
        mask.SetActive(true);
        RandomPrize();
        // The target angle equals prizeEuler modulo 360, so the wheel comes to rest on the chosen
        // angle after 14 to 15 full turns.
        var v3 = new Vector3(0, 0, -5400 + prizeEuler);
        Singleton<SoundManager>.instance.PlaySound("Spin");
        // The 0.2 s delay plus the 4.2 s spin keep the mask up until OnComplete opens the result
        // and clears it.
        roll.DOLocalRotate(v3, 4.2f, RotateMode.FastBeyond360).SetDelay(0.2f).SetEase(Ease.InOutCubic).OnComplete(() =>
          {
              Singleton<SoundManager>.instance.PlaySound("Bonus");
              prizeRes.Open(prizeType, prizeNum, isAds);
              mask.SetActive(false);
          });
    }
    /// <summary>
    /// 随机奖励
    /// </summary>
    private void RandomPrize()
    {
        // The integer overload excludes the max, giving 0–359.
        prizeEuler = UnityEngine.Random.Range(0, 360);
        var idx = 0;
        for (int i = 0; i < prizeEulers.Length; i++)
        {
            // Nearest slot by plain difference; the strict less-than keeps the lower index on
            // ties. E.g. 180 is 22.5 from 157.5 and 22 from 202, so index 3 wins.
            if (Mathf.Abs(prizeEuler - prizeEulers[i]) < Mathf.Abs(prizeEuler - prizeEulers[idx]))
            {
                idx = i;
            }
        }
        //0-3：金币；4-5：车;6-7:钻石
        if (idx <= 3)
        {
            prizeType = RewardType.Money;
            // E.g. a base crash money of 4 with a roll of 200 gives 4 × 15 × 200 = 12000, tripled
            // to 36000 at index 3.
            prizeNum = Singleton<GameData>.instance.CalculateCrashMoney() * 15 * UnityEngine.Random.Range(120, 250);
            if (idx == 3)
            {
                prizeNum *= 3;
            }
        }
        else if (idx <= 5)
        {
            prizeType = RewardType.Car;
            //根据车子
            prizeNum = 0;
        }
        else
        {
            prizeType = RewardType.Diamond;
            if (idx == 6)
            {
                // Integer ranges exclude the max: 5–10 diamonds at index 6 and 15–20 at index 7.
                prizeNum = UnityEngine.Random.Range(5, 11);
            } else
            {
                prizeNum = UnityEngine.Random.Range(15, 21);
            }
        }
    }
}
