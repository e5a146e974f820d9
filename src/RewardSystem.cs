/*
 * Schedules free and timed gifts for the compose board. Repeating timers add up seconds or ticks
 * and turn them into free car gifts, coin gifts and falling car or diamond pickups. RewardGift
 * places each gift on an empty terrace when the game state is Null and otherwise queues it. The
 * queue is drained when ComposeManager reports a change and when the app resumes. Init must run
 * first, because it finds the child panels and starts the timers the other methods rely on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RewardSystem : MonoSingleton<RewardSystem>
{
    private GiftCarPanel giftCarPanel;

    private FallGift fallCar;
    private Framework.TimerObject fallCarTimer;
    private float fallCarCd;

    private FallGift fallDiamond;
    private Framework.TimerObject fallDiamondTimer;
    private float fallDiamondCd;
    private Framework.TimerObject freeCarTimer;
    private int freeCarCd;
    /// <summary>
    /// Base period in seconds for a free car; FreeCarTime subtracts CarLevel from it.
    /// </summary>
    private const int carTime = 120;

    private Framework.TimerObject freeMoneyTimer;
    private int freeMoneyCd;
    private int moneyCount;//记录当前存在几个免费金币
    private const int moneyTime = 30;
    /// <summary>
    /// Timestamp taken at startup and on pause, used to credit the seconds spent paused.
    /// </summary>
    private int time;

    /// <summary>
    /// Gifts that could not be dropped yet, released first in, first out.
    /// </summary>
    private Queue<GiftMsg> giftQueue = new Queue<GiftMsg>();

    private GiftCoinPanel giftCoinPanel;
    public void Init()
    {
        giftCarPanel = transform.Find("GiftCarPanel").GetComponent<GiftCarPanel>();
        giftCarPanel.Init();
        fallCar = transform.Find("FallCar").GetComponent<FallGift>();
        fallCar.Init(GiftType.Car);
        fallDiamond = transform.Find("FallDiamond").GetComponent<FallGift>();
        fallDiamond.Init(GiftType.Diamond); 
        giftCoinPanel = transform.Find("GiftCoinPanel").GetComponent<GiftCoinPanel>();
        giftCoinPanel.Init();
        prizeWheel = transform.Find("PrizeWheel").GetComponent<PrizeWheel>();
        prizeWheel.Init();

        ComposeManager.instance.ComposeChangeCallBack += CheckGiftQueue;

        time = TimeUtils.GetCurrTimestampS();
        // FreeCarTime adds moneyTime (30) per tick, the same value passed here as the timer step.
        freeCarTimer = Framework.TimerSystem.Start(FreeCarTime, false, 0, moneyTime, -1);
        // Below level 6 the coin timer waits for the level-up callback, which starts it only when
        // the level becomes exactly 6.
        if (ComposeLevelManager.instance.atLevel >= 6)
        {
            freeMoneyTimer = Framework.TimerSystem.Start(FreeMoneyTime, false, 0, 10, -1);
        }
        else
        {
            ComposeLevelManager.instance.OnLevelUpCallBack += (a) =>
            {
                if (ComposeLevelManager.instance.atLevel == 6)
                {
                    freeMoneyTimer = Framework.TimerSystem.Start(FreeMoneyTime, false, 0, 10, -1);
                }
            };
        }
    }

    /// <summary>
    /// 总列表
    /// </summary>
    /// <param name="list"></param>
    private void CheckGiftQueue(List<int> list = null)
    {
        if (giftQueue.Count == 0)
            return;
        // At most one queued gift per empty terrace is dropped; the rest stay queued in order.
        int idx = ComposeManager.instance.GetEmptyTerraceCount();
        for (int i = 0; i < idx; i++)
        {
            if (giftQueue.Count > 0)
            {
                GiftMsg gift = giftQueue.Dequeue();
                ComposeManager.instance.OnFallGift(gift.giftIdx, gift.carIdx);
            }
            else
            {
                return;
            }
        }
    }

    public void RewardGift(int giftIdx, int carIdx, int num = 1)
    {
        // Each of the num gifts falls directly while empty terraces remain and the game state is
        // Null; the others are queued. Example: num 3 with one empty terrace drops one and queues
        // two.
        int idx = ComposeManager.instance.GetEmptyTerraceCount();
        for (int i = 0; i < num; i++)
        {
            if (idx > 0 && MonoSingleton<GameManager>.instance.State == GameState.Null)
            {
                ComposeManager.instance.OnFallGift(giftIdx, carIdx);
                idx--;
            }
            else
            {
                GiftMsg msg;
                msg.carIdx = carIdx;
                msg.giftIdx = giftIdx;
                giftQueue.Enqueue(msg);
            }
        }
    }

    public int GetRandomCarGift()
    {
        // Random.Range with ints excludes the upper bound, so CarLevel 10 yields 3 to 5; at
        // CarLevel 3 or below both bounds clamp to 0 and the result is 0.
        int minIdx = PlayerData.instance.CarLevel - 7;
        int maxIdx = PlayerData.instance.CarLevel - 3;
        minIdx = minIdx < 0 ? 0 : minIdx;
        maxIdx = maxIdx < 0 ? 0 : maxIdx;
        return UnityEngine.Random.Range(minIdx, maxIdx);
    }

    /// <summary>
    /// //翻斗奖励
    /// </summary>
    public void CrashReward()
    {
        giftCarPanel.Open(GetRandomCarGift());
    }

    public void FallGiftCarReward()
    {
        // Three gifts of type 1 at four levels below CarLevel, clamped to 0, then the car fall
        // countdown restarts.
        int reallv = PlayerData.instance.CarLevel - 4;
        reallv = reallv < 0 ? 0 : reallv;
        RewardGift(1, reallv, 3);
        StartFallGift(GiftType.Car);
    }

    public void FallGiftMoneyReward()
    {
        giftCoinPanel.Open();
    }
    public void FallGiftDiamondReward()
    {
        // Pays through the handler RewardDiamond assigns, then StartFallGift checks the remaining
        // daily count before restarting the diamond countdown.
        DiamondRewardAction?.Invoke();
        StartFallGift(GiftType.Diamond);
    }
    private PrizeWheel prizeWheel;
    public System.Action DiamondRewardAction;
    public void OpenPrizeWheel(bool auto = false)
    {
        prizeWheel.Open(auto);
    }

    private void FreeCarTime(object obj)
    {
        freeCarCd += moneyTime;
        // Example with CarLevel 10: timeMax is 110, so a stored 700 gives 6 periods, keeps 40 and
        // pays 4 gifts because of the cap.
        int timeMax = carTime - PlayerData.instance.CarLevel;
        if (freeCarCd / timeMax >= 1)
        {
            int num = freeCarCd / timeMax;
            int remain = freeCarCd - num * timeMax;
            freeCarCd = remain;
            num = Mathf.Min(num, 4);
            for (int i = 0; i < num; i++)
            {
                int idx = GetRandomCarGift();
                RewardGift(0, idx);
            }
        }
    }

    private void FreeMoneyTime(object obj)
    {
        freeMoneyCd += 10;
        // Every third tick (30 units) offers one coin gift of type 2, and only while none is
        // outstanding; OpenFreeMoney frees the slot.
        if (freeMoneyCd / moneyTime >= 1)
        {
            int num = freeMoneyCd / moneyTime;
            int remain = freeMoneyCd - num * moneyTime;
            freeMoneyCd = remain;
            if (moneyCount < 1)
            {
                RewardGift(2, -1);
                moneyCount++;
            }
        }
    }
    public void OpenFreeMoney()
    {
        moneyCount--;
        moneyCount = moneyCount < 0 ? 0 : moneyCount;
    }
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            time = TimeUtils.GetCurrTimestampS();
        }
        else
        {
            // Only freeCarCd is credited with the paused seconds; the next FreeCarTime tick turns
            // them into gifts, capped at 4.
            int sec = TimeUtils.GetCurrTimestampS() - time;
            freeCarCd += sec;
            time = TimeUtils.GetCurrTimestampS();
            CheckGiftQueue();
        }
    }

    public void StartFallGift(GiftType type = GiftType.ALL)
    {
        if (GiftType.Car == type || type == GiftType.ALL)
        {
            if (fallCarTimer == null)
            {
                // Timers are created once and restarted afterwards, so repeated calls do not stack
                // timers.
                fallCarTimer = Framework.TimerSystem.Start(FallCarGift, false, 0, 1, -1);
            }
            else
            {
                fallCarTimer.Restart(0, 1, -1);
            }
        }

        if (GiftType.Diamond == type || type == GiftType.ALL)
        {
            // Without a default this reads 0 when the key is missing, which stops the diamond
            // countdown.
            int num = PlayerPrefs.GetInt(RewardDiamond.Pref_DiamondCount);
            if (num > 0)
            {
                if (fallDiamondTimer == null)
                {
                    fallDiamondTimer = Framework.TimerSystem.Start(FallDiamondGift, false, 0, 1, -1);
                }
                else
                {
                    fallDiamondTimer.Restart(0, 1, -1);
                }
            }
            else
            {
                if (fallDiamondTimer != null)
                {
                    fallDiamondTimer.Stop();
                }
            }
        }
        // If CheckFall returns true, the timer just started is paused again.
        if (fallCar.CheckFall() == true)
        {
            fallCarTimer.Pause();
        }
        if (fallDiamond.CheckFall() == true)
        {
            fallDiamondTimer.Pause();
        }
    }

    public void PauseFallGift(GiftType type = GiftType.ALL)
    {
        if (fallCarTimer != null)
        {
            if (GiftType.Car == type || type == GiftType.ALL)
            {
                fallCarTimer.Pause();
                fallCar.PauseFall();
            }
        }
        if (fallDiamondTimer != null)
        {
            if (GiftType.Diamond == type || type == GiftType.ALL)
            {
                fallDiamondTimer.Pause();
                fallDiamond.PauseFall();
            }
        }
    }

    private void FallCarGift(object obj)
    {
        fallCarCd++;
        if (fallCarCd >= 30f)
        {
            // After 30 ticks a car falls only if a rewarded ad is cached; otherwise the count
            // stays at or above 30 and the check repeats on every tick.
            if (ADSManager.instance.isRewardCache == true)
            {
                fallCar.StartFall();
                fallCarCd = 0;
                fallCarTimer.Pause();
            }
        }
    }

    private void FallDiamondGift(object obj)
    {
        fallDiamondCd++;
        // Diamonds need 40 ticks and no cached ad.
        if (fallDiamondCd >= 40f)
        {
            fallDiamond.StartFall();
            fallDiamondCd = 0;
            fallDiamondTimer.Pause();
        }
    }
}
