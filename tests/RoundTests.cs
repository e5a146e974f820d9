/*
 * Drives whole rounds through Play, then reads the game panel, the results panel and the saved
 * prefs. The constants compose a round: Start presses Play, Crash makes the player's car hit a
 * traffic car, and Boom presses the blow-up button and waits for the results. Res prefixes the
 * results panel's paths. Most tests fix seed 1; the coin test instead loops over seeds until a map
 * has a diamond.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The crash-driving round, from Play to the results, and what it pays.</summary>
public class RoundTests
{
    /// <summary>
    /// Two seconds on the menu, then Play, then two seconds of driving.
    /// </summary>
    const string Start = "wait 2\nclick UIManager/MainUI/BG/PlayBtn\nwait 2\n";
    const string Crash = "hit PlayerCar_0(Clone) Car\n";
    /// <summary>
    /// The button is pressed 2.5 s after the crash; the 8 s wait then lets the explosion finish and
    /// the results open.
    /// </summary>
    const string Boom = "wait 2.5\nclick UIManager/GamePanel/BoomBtn\nwait 8\n";
    const string Res = "UIManager/ResPanel/BG/";

    [Fact]
    public void ARoundPaysItsScoreAndItsHitsAsCrashExp()
    {
        // Steers left briefly, then forces a hit on a police car before the crash.
        var play = Play.Run(Start + "hold UIManager/GamePanel/Left 0.5\nhit Car_Police(Clone) PlayerColl\nshow UIManager/GamePanel\n" + Crash + Boom
            + "show EffectSystem\nshow UIManager/ResPanel\nshow UIManager/GamePanel/Hit/Text\nclick " + Res + "GetBtn\nclick " + Res + "AdsBtn\nwait 1\nshow UIManager/MainUI/BG/PlayBtn\nquit\n",
            Play.Saved(",\"Money\":\"1000\""), seed: 1);
        // A traffic car hit while playing pays 2, doubled.
        Assert.Equal("+4", play.Out("show UIManager/GamePanel").First(l => l.StartsWith("UIManager/GamePanel/GetMoney/Text")).Split('=')[1].Trim('"'));
        // The score varies with the run, so the checks are relative to it: it must exceed the
        // hit's 4, and GetBtn pays exactly the score.
        double score = play.Number(Res + "ScoreText");
        Assert.True(score > 4);
        // Money is 1000 plus one score, so the AdsBtn click after GetBtn paid nothing more.
        Assert.Equal(1000 + score, play.Money, 0.01);
        // The CrashExp gained equals the hit count shown.
        Assert.Equal((int)play.Number("UIManager/GamePanel/Hit/Text"), play.Int("CrashExp"));
        // The explosion went back to its pool once its particles were gone.
        Assert.Equal(new[] { "EffectSystem" }, play.Out("show EffectSystem"));
        Assert.NotNull(play.Line("UIManager/MainUI/BG/PlayBtn"));
    }

    [Fact]
    public void TheCountdownBlowsUpByItselfAndTheAdPaysFiveTimes()
    {
        // There is no BoomBtn press: the countdown image is shown at 2.5 s, and 12 s later the
        // results have opened on their own.
        var play = Play.Run(Start + Crash + "wait 2.5\nshow UIManager/GamePanel/BoomBtn/cdImg\nwait 12\nshow " + Res + "ScoreText\nclick " + Res + "AdsBtn\nquit\n",
            Play.Saved(",\"Money\":\"1000\""), seed: 1);
        double score = play.Number(Res + "ScoreText");
        Assert.Equal(1000 + 5 * score, play.Money, 0.01);
    }

    [Fact]
    public void ACrashLevelUpOpensTheGiftCarPanelThatGivesOneCarOrThreeWithAnAd()
    {
        // CrashExp 599 is one short of level 0's 600, so the round's exp levels up.
        const string prefs = ",\"Money\":\"1000\",\"CrashExp\":599";
        var one = Play.Run(Start + Crash + Boom + "click " + Res + "GetBtn\nwait 1\nshow RewardSystem/GiftCarPanel\nclick RewardSystem/GiftCarPanel/BG/GetBtn\nwait 1\nquit\n",
            Play.Saved(prefs + Play.Board()), seed: 1);
        Assert.Equal(1, one.Int("CrashLevel"));
        Assert.Equal("ComposeResources/TerraceSprite/0", one.Image("RewardSystem/GiftCarPanel/BG/CarImg"));
        Assert.Equal(new[] { 0, -1, -1, -1, -1 }, one.Cells("specialItemIndexData"));
        // The same run with the ad instead: three cars are marked in the special layer.
        var three = Play.Run(Start + Crash + Boom + "click " + Res + "GetBtn\nwait 1\nclick RewardSystem/GiftCarPanel/BG/AdsBtn\nwait 1\nquit\n",
            Play.Saved(prefs + Play.Board()), seed: 1);
        Assert.Equal(new[] { 0, 0, 0, -1, -1 }, three.Cells("specialItemIndexData"));
    }

    [Fact]
    public void EveryFifthRoundOpensTheNewCityAndTheNextRoundLoadsTheNextMap()
    {
        // MapCount 4 makes this the fifth round, which shows NewCity; the next round then loads
        // Map1.
        var play = Play.Run(Start + Crash + Boom + "show UIManager/ResPanel/NewCity\nclick " + Res + "GetBtn\nwait 2\nclick UIManager/MainUI/BG/PlayBtn\nwait 2\nshow Map1(Clone)\nquit\n",
            Play.Saved(",\"MapCount\":4"), seed: 1);
        Assert.Equal("UIManager/ResPanel/NewCity", play.Out("show UIManager/ResPanel/NewCity")[0]);
        Assert.Equal("Map1(Clone)", play.Out("show Map1(Clone)")[0]);
        Assert.Equal(1, play.Int("MapLevel"));
        // MapCount restarts at 0 and MapLevel moves to 1.
        Assert.Equal(0, play.Int("MapCount"));
    }

    [Fact]
    public void ACoinOnTheMapRaisesTheMultiplierAndADiamondAddsADiamond()
    {
        // Tries seeds 1 to 49 until a map holds a diamond; the first such seed is checked and the
        // test returns.
        for (int seed = 1; seed < 50; seed++)
        {
            // Nine enters, more than the map has coins: each coin counts once and the rest find none.
            var play = Play.Run(Start + "show Map0(Clone)\n" + string.Concat(Enumerable.Repeat("enter PropCoin(Clone) Player\n", 9))
                + "enter PropDiamond(Clone) Player\nshow UIManager/GamePanel\n" + Crash + Boom
                + "show UIManager/ResPanel\nclick " + Res + "GetBtn\nquit\n", Play.Saved(), seed: seed);
            // The diamond enter reports no such object when this seed's map has none.
            if (play.Out("enter PropDiamond(Clone) Player").Contains("no active object named PropDiamond(Clone)")) continue;
            // Counts lines in the map's listing that end in the coin's name, bare or indexed.
            int coins = play.Out("show Map0(Clone)").Count(l => Regex.IsMatch(l, @"/PropCoin\(Clone\)(\[\d+\])?$"));
            // Each coin adds one percent, so three coins show +3%.
            Assert.Equal("+" + coins + "%", play.Text("UIManager/GamePanel/GetMoney/muti/num"));
            Assert.Contains("no active object named PropCoin(Clone)", play.Out("enter PropCoin(Clone) Player"));
            Assert.Equal("1", play.Text(Res + "DiamondText"));
            Assert.Equal(1, play.Int("Diamond"));
            return;
        }
        Assert.Fail("no map had a diamond");
    }
}
