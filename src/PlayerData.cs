/*
 * Keeps the player's car unlock level and per-car purchase counts in PlayerPrefs and derives car
 * prices, income and a recommended car from them. Init must run before any price call, since it
 * fills the purchase counts for indices below GameDefine.MaxPlayerCar, defaulting each to 1.
 * SetCarLevel only raises the level and reports unlock events; AddCarBuyCount raises a car's count
 * and saves it, which pushes up its coin price.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerData : Singleton<PlayerData>
{
    public void Init()
    {
        carLevel = PlayerPrefs.GetInt("CarLevel", 0);
        for (int i = 0; i < GameDefine.MaxPlayerCar; i++)
            BuyCountDic[i] = PlayerPrefs.GetInt("BuyCount_" + i, 1);
    }

    int carLevel;
    public int CarLevel
    {
        private set
        {
            carLevel = value;
        }
        get { return carLevel; }
    }
    //设置车辆等级
    public void SetCarLevel(int lv)
    {
        // The level never decreases: a lower lv keeps the current value, though it is still saved
        // and the events still fire.
        CarLevel = lv > carLevel ? lv : carLevel;
        PlayerPrefs.SetInt("CarLevel", carLevel);


        //unity事件统计
        Singleton<PhonePluginHelper>.instance.MissionComplete("解锁车：" + (carLevel - 1));
        Singleton<PhonePluginHelper>.instance.MissionBegin("解锁车：" + carLevel);

    }

    /// <summary>
    /// 获得对应等级汽车的撞击一下的收入
    /// </summary>
    /// <returns></returns>
    public double GetCarIncome(int carIdx)
    {
        // Grows by 2.2 times per index: index 0 gives 0.4, index 2 gives about 1.94.
        return 0.4f * Mathf.Pow(2.2f, carIdx);
    }

    //获得对应等级汽车钻石价格
    public int GetCarDiamondPrice(int carIdx)
    {
        // Below 10 the price is truncated, such as index 3 giving 4; from 10 it is (index - 7) *
        // 5, such as 12 giving 25.
        if (carIdx < 10)
            return (int)(carIdx * 1.5f);
        else
            return (carIdx - 7) * 5;
    }

    //获得对应等级汽车金币价格
    public double GetCarCoinPrice(int carIdx)
    {
        int buyCount = BuyCountDic[carIdx];
        double a = 0.12f * Mathf.Pow(4, carIdx);
        double b = 14.4f * Mathf.Pow(4, carIdx);
        double c = 222f * Mathf.Pow(2, carIdx);
        // Quadratic in purchase count; for index 0 bought once: 0.12 + 14.4 + 222 = 236.52.
        return a * buyCount * buyCount + b * buyCount + c;
    }

    //获得赚双倍钱对应汽车价格（单次）
    public double GetDoubleCarPrice(int carIdx)
    {
        return GetCarCoinPrice(carIdx) * 2;
    }


    //汽车购买次数
    Dictionary<int, int> BuyCountDic = new Dictionary<int, int>();
    //增加次数
    public void AddCarBuyCount(int carIdx)
    {
        // Requires carIdx to have been loaded by Init; an absent key throws.
        BuyCountDic[carIdx]++;
        PlayerPrefs.SetInt("BuyCount_" + carIdx, BuyCountDic[carIdx]);
    }


    //获得推荐汽车型号

    public int GetRecommendCarIndex()
    {
        // Scans down from an upper bound and returns the first car priced below twice the previous
        // car; for example level 20 gives index 13 and maxIndex 16.
        int temp = carLevel / 9;
        temp = temp > 3 ? 3 : temp;

        int index = CarLevel - 9 + temp;
        index = index < 0 ? 0 : index;

        int maxIndex = carLevel >= 5 ? carLevel - 4 : carLevel - 2;
        maxIndex = maxIndex < 0 ? 0 : maxIndex;


        for (int i = maxIndex; i >= index; i--)
        {
            int lastIndex = i - 1;

            // Once the previous car falls below the lower bound, the lower bound itself is
            // returned.
            if (lastIndex < index)
            {
                return index;
            }

            double curCarPrice = GetCarCoinPrice(i);
            double lastCarPrice = GetDoubleCarPrice(lastIndex);
            if (curCarPrice < lastCarPrice)
            {
                return i;
            }
        }
        return index;
    }
}
