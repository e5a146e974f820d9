/*
 * Checks the rules beneath the game: number shortening, car prices and the recommended car, money
 * and diamond limits, crash and compose levels, and the wheel's prize choice. These run
 * in-process, each starting with a call to Fresh.Engine or Fresh.Game. Results are read both from
 * the objects and from PlayerPrefs. The last test checks one board-cell rule through Play instead.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on.</summary>
public class RulesTests
{
    [Fact]
    public void NumbersShortenPastEachThousandWithOneDecimalAndASuffix()
    {
        // 1000 itself is not shortened, 12.6 rounds to 13, and negatives are left unshortened.
        var shorten = new NumberShorten();
        Assert.Equal("1000", shorten.OnNumberShorten(1000));
        Assert.Equal("13", shorten.OnNumberShorten(12.6));
        Assert.Equal("-5000", shorten.OnNumberShorten(-5000));
        // Each step past a thousand divides by 1000 and adds a suffix: 1500 becomes 1.5 and
        // "1.5k".
        Assert.Equal("1.5k", shorten.OnNumberShorten(1500));
        Assert.Equal("2.5m", shorten.OnNumberShorten(2.5e6));
        Assert.Equal("3.0b", shorten.OnNumberShorten(3e9));
        Assert.Equal("4.0t", shorten.OnNumberShorten(4e12));
        Assert.Equal("5.0p", shorten.OnNumberShorten(5e15));
        Assert.Equal("6.0e", shorten.OnNumberShorten(6e18));
        Assert.Equal("7.0z", shorten.OnNumberShorten(7e21));
        Assert.Equal("8.0y", shorten.OnNumberShorten(8e24));
    }

    [Fact]
    public void CarPricesRiseWithEachPurchaseAndTheRecommendedCarFollowsThem()
    {
        Fresh.Engine();
        var player = new PlayerData();
        player.Init();
        // A new PlayerData prices car 0 at 236.52, and its double price is exactly twice that.
        Assert.Equal(236.52, player.GetCarCoinPrice(0), 0.01);
        Assert.Equal(473.04, player.GetDoubleCarPrice(0), 0.01);
        Assert.Equal(0, player.GetRecommendCarIndex());
        // CarLevel only rises: setting 3 after 5 keeps 5, both in the object and in PlayerPrefs.
        player.SetCarLevel(5);
        player.SetCarLevel(3);
        Assert.Equal(5, player.CarLevel);
        Assert.Equal(5, PlayerPrefs.GetInt("CarLevel"));
        Assert.Equal(0, player.GetRecommendCarIndex());
        // One purchase takes BuyCount_0 to 2 and car 0's price to 251.28.
        player.AddCarBuyCount(0);
        Assert.Equal(2, PlayerPrefs.GetInt("BuyCount_0"));
        Assert.Equal(251.28, player.GetCarCoinPrice(0), 0.01);
        // Car 1 now costs less than two of car 0.
        Assert.Equal(1, player.GetRecommendCarIndex());
        // At CarLevel 12 the recommended car is 4.
        player.SetCarLevel(12);
        Assert.Equal(4, player.GetRecommendCarIndex());
        // Car 2 costs 3 diamonds, car 9 costs 13 and car 10 costs 15.
        Assert.Equal(3, player.GetCarDiamondPrice(2));
        Assert.Equal(13, player.GetCarDiamondPrice(9));
        Assert.Equal(15, player.GetCarDiamondPrice(10));
        // Car 3 earns 4.2592 a second, the rate behind StartTests' offline-income figures.
        Assert.Equal(4.2592, player.GetCarIncome(3), 0.001);
    }

    [Fact]
    public void MoneyAndDiamondsNeverFallToZeroAndCrashExpGainsOneLevelACall()
    {
        Fresh.Game();
        var data = GameData.instance;
        // A new game starts with 2000 coins.
        Assert.Equal(2000, data.Money);
        // Money may not reach zero: -2000 is refused, while -1999 leaves 1, saved as the string
        // "1".
        Assert.False(data.ChangeMoney(-2000));
        Assert.True(data.ChangeMoney(-1999));
        Assert.Equal("1", PlayerPrefs.GetString("Money"));
        // A change of zero diamonds is refused, and spending 3 of 3 would leave none, so it is
        // refused too.
        Assert.False(data.ChangeDiamond(0));
        Assert.True(data.ChangeDiamond(3));
        Assert.False(data.ChangeDiamond(-3));
        Assert.Equal(3, data.Diamond);
        // Level 0 needs 600 crash exp.
        Assert.Equal(600, data.GetUpgradeCrashExp());
        // 1400 - 600 leaves 800 at level 1. Only one level is gained per call, though 800 would
        // also cover level 1's 600 (801 - 600 = 201 below).
        data.AddCrashExp(1400);
        Assert.Equal(1, data.CrashLevel);
        Assert.Equal(800, data.CrashExp);
        // Adding 0 doesn't level up despite the 800 held; adding 1 does, leaving 201.
        data.AddCrashExp(0);
        Assert.Equal(1, data.CrashLevel);
        data.AddCrashExp(1);
        Assert.Equal(2, data.CrashLevel);
        Assert.Equal(201, PlayerPrefs.GetInt("CrashExp"));
    }

    [Fact]
    public void ComposeExpDoublesPerLevelAndCarriesOverALevelUp()
    {
        Fresh.Engine();
        var compose = new ComposeLevelManager();
        compose.InitData();
        float ratio = -1;
        int level = -1;
        compose.OnExpChangeCallBack = r => ratio = r;
        compose.OnLevelUpCallBack = l => level = l;
        Assert.Equal(0, compose.GetAtLevelRatio());
        // OnAddExp(1) is 2 of level 0's 8 exp, hence 0.25, with no level-up.
        compose.OnAddExp(1);
        Assert.Equal(0.25f, ratio);
        Assert.Equal(-1, level);
        // OnAddExp(3) adds 8. The 10 in all passes level 0 by 2, so level 1 holds 2 of 16 (0.125)
        // with 14 to go.
        compose.OnAddExp(3);
        Assert.Equal(1, level);
        Assert.Equal(1, compose.atLevel);
        Assert.Equal(0.125f, ratio);
        Assert.Equal("14", PlayerPrefs.GetString("atSurplusLevelUp"));
        // 64 exp with 14 to go at level 1 passes level 2 (32 to go) too, leaving 46 of level 3's 64.
        compose.OnAddExp(6);
        Assert.Equal(3, compose.atLevel);
        Assert.Equal("46", PlayerPrefs.GetString("atSurplusLevelUp"));
        Assert.Equal(3, PlayerPrefs.GetInt("atLevel"));
        PlayerPrefs.SetString("atSurplusLevelUp", "100");
        // InitData rereads the saved surplus, so editing it in PlayerPrefs changes the ratio.
        compose.InitData();
        Assert.Equal(0.5f, compose.GetAtLevelRatio());
    }

    [Fact]
    public void TheWheelStopsOnTheNearestSlotWhichChoosesThePrize()
    {
        Fresh.Engine();
        PlayerData.instance.Init();
        var wheel = new GameObject("Wheel").AddComponent<PrizeWheel>();
        // RandomPrize is private, so it is found and invoked by reflection, and the result is read
        // back from the private prizeType and prizeNum fields.
        var spin = typeof(PrizeWheel).GetMethod("RandomPrize", BindingFlags.Instance | BindingFlags.NonPublic);
        (RewardType, double) Spin(int angle)
        {
            Fresh.WithRandom(angle, () => spin.Invoke(wheel, null));
            var fields = typeof(PrizeWheel).GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
            return ((RewardType)fields.Single(f => f.Name == "prizeType").GetValue(wheel), (double)fields.Single(f => f.Name == "prizeNum").GetValue(wheel));
        }
        // Coins are the crash money at car level 0, times 15, times the roll (here the angle, kept
        // within 120 to 249), and tripled in slot 3.
        double coins = GameData.instance.CalculateCrashMoney() * 15;
        // Angles 0 and 180 land on coin slots, 100 and 300 on car slots, and 60 and 337 on diamond
        // slots worth 10 and 20.
        Assert.Equal(RewardType.Money, Spin(0).Item1);
        Assert.Equal(coins * 120, Spin(0).Item2, 6);
        Assert.Equal(RewardType.Money, Spin(180).Item1);
        Assert.Equal(coins * 180 * 3, Spin(180).Item2, 6);
        Assert.Equal(RewardType.Car, Spin(100).Item1);
        Assert.Equal(RewardType.Car, Spin(300).Item1);
        Assert.Equal((RewardType.Diamond, 10.0), Spin(60));
        Assert.Equal((RewardType.Diamond, 20.0), Spin(337));
    }

    [Fact]
    public void ABoardCellOpensAGiftOrAMoneyBoxOnAPressAndKeepsACar()
    {
        const string cell = "ComposeManager/composeItems/terrace(Clone)";
        // Cell 0 holds a gift marker over car 4, cell 1 a money box and cell 2 car 2; each is
        // pressed once.
        var play = Play.Run("wait 2\nclick " + cell + "/panel\nclick " + cell + "[1]/panel\nclick " + cell + "[2]/panel\nwait 0.5\nshow RewardSystem/GiftCoinPanel/BG/GetBtn\nquit\n",
            Play.Saved(",\"itemIndexData\":\"-1|-1|2|-1|-1\",\"giftItemIndexData\":\"4|-1|-1|-1|-1\",\"specialItemIndexData\":\"1|2|-1|-1|-1\""));
        // The gift opened into car 4 in cell 0, the car in cell 2 stayed, and the special layer is
        // cleared.
        Assert.Equal(new[] { 4, -1, 2, -1, -1 }, play.Cells());
        Assert.Equal(new[] { -1, -1, -1, -1, -1 }, play.Cells("specialItemIndexData"));
        // The money box opened the coin panel.
        Assert.Equal("RewardSystem/GiftCoinPanel/BG/GetBtn", play.Out("show RewardSystem/GiftCoinPanel/BG/GetBtn")[0]);
    }
}
