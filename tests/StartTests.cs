/*
 * Covers start-up and menu features through Play: a first start against a later one, saving and
 * restoring progress, and offline income. It also covers the rating prompt, the settings toggles,
 * the tutorial flow, ads and a car queued during a round. Several tests call Again to restart on
 * the prefs a previous run saved, which is how persistence is checked.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>Starting, continuing, offline income, the tutorial, settings, the rating prompt and ads.</summary>
public class StartTests
{
    [Fact]
    public void TheFirstStartShowsTheTutorialAndALaterOneTheOfflinePanelThenTheSignIn()
    {
        // With no prefs this is a first start: the load panel is gone after 2 s and the tutorial's
        // first button is up.
        var first = Play.Run("wait 2\nshow UIManager/LoadPanel\nshow UIManager/MainUI/BG/PlayBtn\nshow LeadSystem/MainGo\nquit\n");
        Assert.Equal(new[] { "no active object at UIManager/LoadPanel" }, first.Out("show UIManager/LoadPanel"));
        Assert.NotNull(first.Line("UIManager/MainUI/BG/PlayBtn"));
        Assert.NotNull(first.Line("LeadSystem/MainGo/Btn"));
        // FirstGame is saved as 0, so the next start skips the tutorial.
        Assert.Equal(0, first.Int("FirstGame"));
        // The later start shows the offline panel first, and the sign-in after it is taken.
        var later = first.Again("wait 2\nshow LeadSystem\nshow UIManager/OffLinePanel\nclick UIManager/OffLinePanel/panel/TakeBtn\nwait 0.5\nshow UIManager/SignPanel\nquit\n");
        Assert.Equal(new[] { "no active object at LeadSystem" }, later.Out("show LeadSystem"));
        Assert.Equal("UIManager/OffLinePanel", later.Out("show UIManager/OffLinePanel")[0]);
        Assert.NotNull(later.Line("UIManager/SignPanel/BG/RewardGroup/Money"));
    }

    [Fact]
    public void ProgressIsSavedAndRestored()
    {
        // One purchase at CarLevel 2, then a restart checks that the board, money and diamonds
        // come back.
        var first = Play.Run("wait 2\nclick UIManager/MainUI/BG/BuyBtn\nquit\n", Play.Saved(",\"Money\":\"1000\",\"CarLevel\":2,\"Diamond\":7" + Play.Board()));
        var again = first.Again("wait 2\nshow ComposeManager/composeItems/terrace(Clone)/item/level/text\nshow UIManager/Money/bg/Text\nshow UIManager/Diamond/bg/Text\nshow LevelSystem\nquit\n");
        // Car 0 is shown as level 1.
        Assert.Equal("1", again.Text("ComposeManager/composeItems/terrace(Clone)/item/level/text"));
        // The second start's first idle tick added 3 s of the car's 0.4 a second.
        Assert.Equal(((int)Math.Round(first.Money + 1.2)).ToString(), again.Out("show UIManager/Money/bg/Text")[0].Split('"')[1]);
        Assert.Equal("7", again.Text("UIManager/Diamond/bg/Text"));
        Assert.Equal(2, again.Int("CarLevel"));
    }

    [Fact]
    public void OfflineIncomeIsTakenOrFiveTimesWithAnAd()
    {
        // OfflineTime is set to 100 s ago, with car 3 alone on the board.
        string prefs = Play.Saved(",\"Money\":\"1000\",\"OfflineTime\":" + (TimeUtils.GetCurrTimestampS() - 100) + Play.Board(3));
        // The first idle tick pays 3 s of the car's 4.2592 a second; offline, a quarter of that a
        // second for the 100 s away (101 if the clock ticked over).
        var take = Play.Run("wait 2\nclick UIManager/OffLinePanel/panel/TakeBtn\nquit\n", prefs);
        // Taking pays 4.2592 / 4 = 1.0648 a second: 106.48 for 100 s or 107.54 for 101, both
        // within the range.
        Assert.InRange(take.Money - 1000 - 12.78, 106.47, 107.56);
        var ads = Play.Run("wait 2\nclick UIManager/OffLinePanel/panel/AdsBtn\nquit\n", prefs);
        // The ad pays five times as much, 532.4 to 537.7.
        Assert.InRange(ads.Money - 1000 - 12.78, 532.39, 537.8);
    }

    [Fact]
    public void AtCarLevel4TheRatingPromptShowsAndYesOpensTheStore()
    {
        var play = Play.Run("wait 2\nshow UIManager/RatePanel\nclick UIManager/RatePanel/Bg/YesBtn\nshow UIManager/RatePanel\nquit\n", "{\"FirstGame\":0,\"CarLevel\":4}");
        Assert.Equal("UIManager/RatePanel", play.Out("show UIManager/RatePanel", 0)[0]);
        // Yes calls the Java bridge to open the store listing, which is printed as a [java] line.
        Assert.Contains(play.Out("click UIManager/RatePanel/Bg/YesBtn"), l => l.StartsWith("[java] app.PhoneCommonFunction.ToGooglePlay("));
        Assert.Equal(new[] { "no active object at UIManager/RatePanel" }, play.Out("show UIManager/RatePanel"));
        Assert.Equal(1, play.Int("IsRate"));
        // One car level lower, the prompt stays hidden.
        var below = Play.Run("wait 2\nshow UIManager/RatePanel\nquit\n", "{\"FirstGame\":0,\"CarLevel\":3}");
        Assert.Equal(new[] { "no active object at UIManager/RatePanel" }, below.Out("show UIManager/RatePanel"));
    }

    [Fact]
    public void SoundAndVibrationCanBeSwitchedOffAndStayOff()
    {
        // Both toggles are switched off; the purchase that follows prints no [sound] line and no
        // vibration call.
        var play = Play.Run("wait 2\nclick UIManager/Setting/SoundTg\nclick UIManager/Setting/ShakeTg\nclick UIManager/MainUI/BG/BuyBtn\nquit\n", Play.Saved(",\"Money\":\"1000\"" + Play.Board()));
        Assert.Equal(new[] { 0, -1, -1, -1, -1 }, play.Cells());
        Assert.DoesNotContain(play.Out("click UIManager/MainUI/BG/BuyBtn"), l => l.StartsWith("[sound]") || l.Contains("OnVibrator"));
        Assert.Equal(0, play.Int("SET_SOUND"));
        Assert.Equal(0, play.Int("ShakePrefs"));
        // After a restart both toggles are still off.
        var again = play.Again("wait 2\nshow UIManager/Setting\nquit\n");
        Assert.Equal("UIManager/Setting/SoundTg off", again.Line("UIManager/Setting/SoundTg"));
        Assert.Equal("UIManager/Setting/ShakeTg off", again.Line("UIManager/Setting/ShakeTg"));
    }

    [Fact]
    public void TheTutorialPlaysARoundThenTwoBuysAndADragThenGiftsFall()
    {
        // With no prefs and seed 1, the tutorial runs a round, then MainBuy twice and MainDrag,
        // then 31 s pass until a falling car.
        var play = Play.Run("wait 2\nclick LeadSystem/MainGo/Btn\nwait 3\nhit PlayerCar_0(Clone) Car\nwait 12\nclick UIManager/ResPanel/BG/GetBtn\nwait 2\nshow LeadSystem\n"
            + "click LeadSystem/MainBuy/Btn\nclick LeadSystem/MainBuy/Btn\nshow LeadSystem\nclick LeadSystem/MainDrag/Btn\nshow LeadSystem\nwait 31\nshow RewardSystem/FallCar\nquit\n", seed: 1);
        // After the round the buy step shows; after two buys it has moved on to the drag step.
        Assert.True(Play.Lists(play.Out("show LeadSystem", 0), "LeadSystem/MainBuy/Btn"));
        Assert.True(Play.Lists(play.Out("show LeadSystem", 1), "LeadSystem/MainDrag/Btn"));
        Assert.False(Play.Lists(play.Out("show LeadSystem", 1), "LeadSystem/MainBuy"));
        // The two bought cars sit in cells 0 and 1.
        Assert.Equal(new[] { 0, 0, -1, -1, -1 }, play.Cells());
        // After the drag, the tutorial shows no more steps.
        Assert.Equal(new[] { "LeadSystem" }, play.Out("show LeadSystem", 2));
        Assert.Equal("RewardSystem/FallCar", play.Out("show RewardSystem/FallCar")[0]);
    }

    [Fact]
    public void AnInterstitialShowsOnReturningToTheMenuAndWithAdsOffRewardsComeAtOnce()
    {
        // Returning to the menu from the results logs an interstitial video being shown.
        var round = Play.Run("wait 2\nclick UIManager/MainUI/BG/PlayBtn\nwait 2\nhit PlayerCar_0(Clone) Car\nwait 15\nclick UIManager/ResPanel/BG/GetBtn\nquit\n", Play.Saved(), seed: 1);
        Assert.Contains("[log] Mintegral stand-in: InterstitialVideo ad shown", round.Out("click UIManager/ResPanel/BG/GetBtn"));
        // A config with OpenADS false, written beside a copy of the player.
        const string off = "{\"isAuditing\":false,\"OpenADS\":false,\"atGameSceneName\":\"Game\",\"AppID\":\"\",\"ApiKey\":\"\",\"InterstitialAdID\":\"interstitial-video\","
            + "\"InterstitialPictureAdID\":\"interstitial-picture\",\"RewardAdID\":\"rewarded-video\",\"ActiveAdID\":\"interactive\"}";
        // With ads off, the main screen's ad button gives its double-money tag at once and no ad
        // is logged.
        var play = Play.Run("wait 2\nclick UIManager/MainUI/BG/AdsBtn\nwait 0.1\nshow UIManager/Money/bg/doubleTag\nquit\n", Play.Saved(), config: off);
        Assert.Equal("UIManager/Money/bg/doubleTag", play.Out("show UIManager/Money/bg/doubleTag")[0]);
        Assert.DoesNotContain(play.Lines, l => l.Contains("Mintegral stand-in: RewardedVideo ad shown") || l.Contains("Mintegral stand-in: Interstitial"));
    }

    [Fact]
    public void ACarRewardedDuringARoundIsQueuedAndDropsOntoTheBoardWhenTheBoardChanges()
    {
        // The round lasts over 120 s, when a free car would drop; the car is held until the
        // purchase after the round changes the board.
        var play = Play.Run("wait 2\nclick UIManager/MainUI/BG/PlayBtn\nwait 120\nhit PlayerCar_0(Clone) Car\nwait 15\nclick UIManager/ResPanel/BG/GetBtn\nwait 1\n"
            + "show ComposeManager/composeItems/terrace(Clone)[1]\nclick UIManager/MainUI/BG/BuyBtn\nwait 1\nquit\n", Play.Saved(",\"Money\":\"1000\"" + Play.Board()), seed: 1);
        // Right after the round, the first two lines listed for cell 1 are the cell and its panel.
        Assert.Equal(new[] { "ComposeManager/composeItems/terrace(Clone)[1]", "ComposeManager/composeItems/terrace(Clone)[1]/panel" }, play.Out("show ComposeManager/composeItems/terrace(Clone)[1]").Take(2));
        Assert.Equal(new[] { 0, -1, -1, -1, -1 }, play.Cells());
        // The purchase put car 0 in cell 0, and the queued car then dropped into cell 1 of the
        // special layer.
        Assert.Equal(new[] { -1, 0, -1, -1, -1 }, play.Cells("specialItemIndexData"));
    }
}
