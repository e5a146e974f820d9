/*
 * Checks the game's reward paths end to end through Play. Each test scripts clicks, drags and
 * waits against named scene objects, then checks the printed text and the prefs saved on quitting.
 * Most start from Play.Saved, often with a board from Play.Board. Several run the same scenario
 * twice from identical prefs to compare the plain reward with the one paid through an ad. One test
 * drives the wheel in-process with Fresh.Game and PlayerLoop.Frame instead of a separate process.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Rewards: level-ups, the daily sign-in, the wheel, daily diamonds, gifts and free cars, the shop.</summary>
public class RewardTests
{
    /// <summary>
    /// The first board cell's object carries no index; later ones appear as terrace(Clone)[i].
    /// </summary>
    static string Cell(int i) { return "ComposeManager/composeItems/terrace(Clone)" + (i == 0 ? "" : "[" + i + "]"); }

    /// <summary>
    /// Dismisses the offline-income panel so the sign-in panel behind it can be reached.
    /// </summary>
    const string Take = "wait 2\nclick UIManager/OffLinePanel/panel/TakeBtn\nwait 0.5\n";
    const string Sign = "UIManager/SignPanel/BG/";

    [Fact]
    public void AComposeLevelUpPaysCoinsAndDiamondsDoubledWithAnAdAndTheBoardGainsACell()
    {
        // Drags the car in cell 0 onto the one in cell 1, merging the two level-0 cars.
        const string merge = "wait 2\ndrag ComposeManager/composeItems/terrace(Clone)/panel ComposeManager/composeItems/terrace(Clone)[1]/panel\nwait 0.5\nshow LevelSystem/LevelUpPanel/BG/LvBg/Lv\n";
        // atSurplusLevelUp holds the exp still needed for the next compose level, so "1" makes
        // this merge enough to level up.
        string prefs = Play.Saved(",\"Money\":\"1000\",\"atSurplusLevelUp\":\"1\"" + Play.Board(0, 0));
        var play = Play.Run(merge + "click LevelSystem/LevelUpPanel/BG/Close\nquit\n", prefs);
        // The panel shows the new level as 2 while atLevel is saved as 1.
        Assert.Equal("2", play.Text("LevelSystem/LevelUpPanel/BG/LvBg/Lv"));
        Assert.Equal(1, play.Int("atLevel"));
        // The first idle tick paid 3 s of the two cars' 0.4 a second.
        Assert.Equal(1000 + 2.4 + 1200, play.Money, 0.01);
        Assert.Equal(1, play.Int("Diamond"));
        // The board gains one cell either way, so TerracePosIndex is 1 on both runs.
        Assert.Equal(1, play.Int("TerracePosIndex"));
        // Same prefs, closed with the ad button instead: 2400 coins instead of 1200, and 2
        // diamonds instead of 1.
        var ads = Play.Run(merge + "click LevelSystem/LevelUpPanel/BG/AdsBtn\nquit\n", prefs);
        Assert.Equal(1000 + 2.4 + 2400, ads.Money, 0.01);
        Assert.Equal(2, ads.Int("Diamond"));
        Assert.Equal(1, ads.Int("TerracePosIndex"));
    }

    [Fact]
    public void TheDailySignInPaysOnceADayAndFiveTimesTheCoinsWithAnAd()
    {
        // No SignDay, so the sign-in is due; with no SignCount this is the first day's coin
        // reward.
        const string prefs = "{\"FirstGame\":0,\"Money\":\"1000\"}";
        var play = Play.Run(Take + "show " + Sign + "RewardGroup/Money\nclick " + Sign + "GetBtn\nquit\n", prefs);
        // The panel shows 201 for a reward of 200.832, rounded.
        Assert.Equal("201", play.Text(Sign + "RewardGroup/Money"));
        Assert.Equal(1000 + 200.832, play.Money, 0.01);
        Assert.Equal(1, play.Int("SignCount"));
        Assert.Equal(TimeUtils.GetTodayTimestamp(), play.Int("SignDay"));
        // Restarting the same day on the saved prefs: SignDay is today, so the panel stays hidden.
        var again = play.Again(Take + "show UIManager/SignPanel\nquit\n");
        Assert.Equal(new[] { "no active object at UIManager/SignPanel" }, again.Out("show UIManager/SignPanel"));
        // A fresh run from the same prefs pays five times the coin reward through the ad button.
        var ads = Play.Run(Take + "click " + Sign + "BtnGroup/MoneyAdsBtn\nquit\n", prefs);
        Assert.Equal(1000 + 5 * 200.832, ads.Money, 0.01);
    }

    [Fact]
    public void TheSignInCyclesPositionChoosesCoinsACarOrDiamonds()
    {
        // SignCount 2 makes this the third day, whose reward is a car: its image is car 0 and it
        // lands as a 1 in the special layer's first cell.
        var car = Play.Run(Take + "show " + Sign + "RewardGroup\nclick " + Sign + "GetBtn\nwait 1\nquit\n", "{\"FirstGame\":0,\"SignCount\":2" + Play.Board() + "}");
        Assert.Equal("ComposeResources/TerraceSprite/0", car.Image(Sign + "RewardGroup/Car"));
        Assert.Equal(new[] { 1, -1, -1, -1, -1 }, car.Cells("specialItemIndexData"));
        // SignCount 6, the seventh day, pays 15 diamonds and moves the count to 7.
        var diamonds = Play.Run(Take + "show " + Sign + "RewardGroup\nclick " + Sign + "GetBtn\nquit\n", "{\"FirstGame\":0,\"SignCount\":6}");
        Assert.Equal("15", diamonds.Text(Sign + "RewardGroup/Diamond"));
        Assert.Equal(15, diamonds.Int("Diamond"));
        Assert.Equal(7, diamonds.Int("SignCount"));
    }

    [Fact]
    public void TheWheelSpinsFreeOnceThenWithAdsAndThePrizePopupPaysWhatItShows()
    {
        const string wheel = "RewardSystem/PrizeWheel/";
        // With seed 1 the free spin pays 5 diamonds; the second spin goes through the ad button
        // and its popup shows a coin amount.
        var play = Play.Run("wait 2\nclick UIManager/MainUI/BG/LotteryBtn\nclick " + wheel + "BG/PlayBtn\nwait 5\nshow " + wheel + "PrizeRes/BG/RewardGroup\nclick " + wheel
            + "PrizeRes/BG/GetBtn\nshow " + wheel + "BG\nclick " + wheel + "BG/AdsBtn\nwait 5\nshow " + wheel + "PrizeRes/BG/RewardGroup\nquit\n",
            Play.Saved(",\"CarLevel\":3"), seed: 1);
        Assert.Equal("5", play.Text(wheel + "PrizeRes/BG/RewardGroup/Diamond"));
        Assert.Equal(5, play.Int("Diamond"));
        // The free spin is used up, so LottCount is 0 and the wheel offers only the ad button.
        Assert.Equal(0, play.Int("LottCount"));
        Assert.Contains(wheel + "BG/AdsBtn", play.Out("show " + wheel + "BG"));
        Assert.DoesNotContain(wheel + "BG/PlayBtn", play.Out("show " + wheel + "BG"));
        Assert.NotNull(play.Out("show " + wheel + "PrizeRes/BG/RewardGroup").FirstOrDefault(l => l.StartsWith(wheel + "PrizeRes/BG/RewardGroup/Money text=")));
    }

    [Fact]
    public void TheWheelTurnsFourteenTimesAndMoreBeforeItStops()
    {
        // Runs in-process: the spin starts by invoking the button's click handler directly and is
        // advanced frame by frame.
        Fresh.Game();
        var bg = RewardSystem.instance.transform.Find("PrizeWheel/BG");
        var roll = bg.Find("RollBG/Roll");
        bg.Find("PlayBtn").GetComponent<Button>().onClick.Invoke();
        float turned = 0, last = roll.eulerAngles.z;
        // 250 frames of 0.02 s cover five seconds of spinning.
        for (int i = 0; i < 250; i++)
        {
            PlayerLoop.Frame(0.02f);
            // Each frame's change is wrapped into -180..180 so crossing 0/360 counts right: from
            // 350 to 10 gives (-340 % 360 + 540) % 360 - 180 = 20. This holds only while one frame
            // turns the wheel less than half a turn.
            turned += System.Math.Abs(((roll.eulerAngles.z - last) % 360 + 540) % 360 - 180);
            last = roll.eulerAngles.z;
        }
        Assert.InRange(turned, 14 * 360, 15 * 360);
    }

    [Fact]
    public void DailyDiamondsComeWithAnAdFiveTimesADayThenTheButtonIsOff()
    {
        const string btn = "UIManager/MainUI/BG/DiamondBtn";
        // Six presses with short waits between them; the sixth finds no presses left.
        var play = Play.Run("wait 2\n" + string.Concat(Enumerable.Repeat("click " + btn + "\nwait 0.1\n", 6)) + "show " + btn + "\nquit\n", Play.Saved());
        // The five paid presses give 8, 9, 10, 11 and 12 diamonds, 50 in all.
        Assert.Equal(8 + 9 + 10 + 11 + 12, play.Int("Diamond"));
        Assert.Equal("0/5", play.Text(btn + "/count"));
        Assert.EndsWith("(can't be pressed)", play.Line(btn));
        // DiamondCount is saved as the presses left for the day.
        Assert.Equal(0, play.Int("DiamondCount"));
    }

    [Fact]
    public void AFallingGiftLeftForARoundFallsOnAfterItAndCanStillBeTaken()
    {
        // Waits 34 s so a falling car is out, plays a whole round, then takes the gift after the
        // results; it still gives three cars in the gift layer.
        var play = Play.Run("wait 34\nclick UIManager/MainUI/BG/PlayBtn\nwait 2\nhit PlayerCar_0(Clone) Car\nwait 2.5\nclick UIManager/GamePanel/BoomBtn\nwait 8\n"
            + "click UIManager/ResPanel/BG/GetBtn\nwait 1\nclick RewardSystem/FallCar/Car\nwait 1\nquit\n", Play.Saved(Play.Board()));
        Assert.Equal(new[] { 0, 0, 0, -1, -1 }, play.Cells("giftItemIndexData"));
    }

    [Fact]
    public void FallingGiftsPayThreeCarsOrDiamondsThroughAnAdAndAMoneyBoxOpensTheCoinPanel()
    {
        // The money box is preset in the special layer's last cell, which Cell(4) presses, on an
        // empty board at CarLevel 4. The falling car is taken at 33 s and the diamond 10 s later.
        var play = Play.Run("wait 33\nclick RewardSystem/FallCar/Car\nwait 10\nclick RewardSystem/FallDiamond/Diamond\nclick " + Cell(4) + "/panel\nwait 0.5\nshow RewardSystem/GiftCoinPanel/BG/Num\nclick RewardSystem/GiftCoinPanel/BG/GetBtn\nquit\n",
            Play.Saved(",\"CarLevel\":4,\"Money\":\"1000\",\"itemIndexData\":\"-1|-1|-1|-1|-1\",\"giftItemIndexData\":\"-1|-1|-1|-1|-1\",\"specialItemIndexData\":\"-1|-1|-1|-1|2\""));
        // The three cars are marked 1 in the special layer and as car 0 in the gift layer.
        Assert.Equal(new[] { 1, 1, 1, -1, -1 }, play.Cells("specialItemIndexData"));
        Assert.Equal(new[] { 0, 0, 0, -1, -1 }, play.Cells("giftItemIndexData"));
        Assert.Equal(8, play.Int("Diamond"));
        // The coin panel's amount isn't fixed here, only that it paid something.
        Assert.True(play.Money > 1000);
        Assert.NotNull(play.Text("RewardSystem/GiftCoinPanel/BG/Num"));
    }

    [Fact]
    public void FreeCarsDropOntoTheBoardAndFromComposeLevel6AFreeMoneyBox()
    {
        // After 121 s idle, one free car (0 in the special layer) is on the board.
        var cars = Play.Run("wait 121\nquit\n", Play.Saved(Play.Board()));
        Assert.Equal(new[] { 0, -1, -1, -1, -1 }, cars.Cells("specialItemIndexData"));
        // From compose level 6, 31 s is enough for a money box (2); level 5 gets nothing in that
        // time.
        var money = Play.Run("wait 31\nquit\n", Play.Saved(",\"atLevel\":6" + Play.Board()));
        Assert.Equal(new[] { 2, -1, -1, -1, -1 }, money.Cells("specialItemIndexData"));
        var below = Play.Run("wait 31\nquit\n", Play.Saved(",\"atLevel\":5" + Play.Board()));
        Assert.Equal(new[] { -1, -1, -1, -1, -1 }, below.Cells("specialItemIndexData"));
    }

    [Fact]
    public void TheFreeCarPopupComesAfterSixteenPurchasesAndOnTheBoardButNotDuringARound()
    {
        const string img = "UIManager/MainUI/AdsCarPanel/BG/CarImg";
        // Buying puts a car in cell 0 and dragging it onto the remove slot sells it, so each cycle
        // counts a purchase and leaves the board empty.
        string buyAndSell = "click UIManager/MainUI/BG/BuyBtn\ndrag " + Cell(0) + "/panel ComposeManager/remove/valid\n";
        // The popup is checked after the fifteenth purchase and again after the sixteenth.
        var bought = Play.Run("wait 2\n" + string.Concat(Enumerable.Repeat(buyAndSell, 15)) + "show " + img + "\n" + buyAndSell + "show " + img + "\nquit\n",
            Play.Saved(",\"Money\":\"1000000\"" + Play.Board()));
        // The first show's first line reads image=none: no popup car yet.
        Assert.Equal("none", bought.Out("show " + img, 0)[0].Split('=')[1]);
        Assert.Equal("ComposeResources/TerraceSprite/0", bought.Image(img));
        // Idling on the board for 61 s also brings the popup.
        var board = Play.Run("wait 61\nshow " + img + "\nquit\n", Play.Saved());
        Assert.Equal("ComposeResources/TerraceSprite/0", board.Image(img));
        // Here most of the time passes inside a round, and the popup is not up afterwards.
        var round = Play.Run("wait 2\nclick UIManager/MainUI/BG/PlayBtn\nwait 59\nhit PlayerCar_0(Clone) Car\nwait 15\nclick UIManager/ResPanel/BG/GetBtn\nwait 1\nshow " + img + "\nquit\n",
            Play.Saved(), seed: 1);
        Assert.Equal("none", round.Image(img));
    }

    [Fact]
    public void AMergeAtCarLevel10OrMoreOffersAFreeUpgradeThroughAnAd()
    {
        const string panel = "UIManager/MainUI/UpgradeCarPanel/BG/";
        // Two car-6 cells merge at CarLevel 10. The panel offers car 8, and the ad puts it in cell
        // 1, leaving cell 0 empty.
        var play = Play.Run("wait 91\ndrag " + Cell(0) + "/panel " + Cell(1) + "/panel\nwait 0.5\nshow " + panel + "CarImg\nclick " + panel + "AdsBtn\nwait 0.5\nshow UIManager/MainUI/BG/IncomeText\nquit\n",
            Play.Saved(",\"CarLevel\":10" + Play.Board(6, 6)));
        Assert.Equal("ComposeResources/TerraceSprite/8", play.Image(panel + "CarImg"));
        Assert.Equal(new[] { -1, 8, -1, -1, -1 }, play.Cells());
        // The income total is the upgraded car's at once, not the merged car's "100".
        Assert.Equal("220", play.Text("UIManager/MainUI/BG/IncomeText"));
    }

    [Fact]
    public void TheShopSellsCarsForCoinsForDiamondsAndFreeWithAnAd()
    {
        const string items = "UIManager/MainUI/BG/ShopPanel/BG/Scroll/View/Content/ShopItem(Clone)";
        // A coin purchase on the first item, a diamond purchase on the third ([2]) and an ad
        // purchase on the second ([1]).
        var play = Play.Run("wait 2\nclick UIManager/MainUI/BG/ShopBtn\nwait 0.5\nclick " + items + "/CoinBtn\nshow UIManager/MainUI/BG/BuyBtn/Cost\nclick " + items
            + "[2]/DiamondBtn\nclick " + items + "[1]/AdsBtn\nwait 1\nquit\n", Play.Saved(",\"CarLevel\":5,\"Money\":\"100000\",\"Diamond\":50" + Play.Board()));
        // 236.52 is car 0's coin price and 3 is car 2's diamond price, the same values RulesTests
        // checks on PlayerData.
        Assert.Equal(100000 - 236.52, play.Money, 0.01);
        Assert.Equal(50 - 3, play.Int("Diamond"));
        Assert.Equal(new[] { 1, 1, 1, -1, -1 }, play.Cells("specialItemIndexData"));
        // The gift layer holds the cars in purchase order: 0 by coins, 2 by diamonds, 1 by ad. All
        // three are marked 1 in the special layer.
        Assert.Equal(new[] { 0, 2, 1, -1, -1 }, play.Cells("giftItemIndexData"));
        // The purchase refreshed the main screen's buy button: with car 0 dearer, car 1 is the better buy.
        Assert.Equal("502", play.Text("UIManager/MainUI/BG/BuyBtn/Cost"));
    }
}
