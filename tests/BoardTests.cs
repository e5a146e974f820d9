/*
 * Drives the whole game with scripted Play runs, each started from a save that holds money and
 * board cells. It then checks output lines, labels, cell contents and saved prefs. Cells() reads
 * back one value per board cell, -1 where a cell is empty, and the numbers given to Board fill the
 * cells in the same order.
 */
using Xunit;

/// <summary>The merge board: buying, merging, moving, swapping and selling cars, and idle income.</summary>
public class BoardTests
{
    /// <summary>
    /// All cells share this name, so Cell appends [i] for the i-th of them, which the path lookup
    /// reads as the i-th child of that name. For example, Cell(2) ends in "terrace(Clone)[2]".
    /// </summary>
    const string Cells = "ComposeManager/composeItems/terrace(Clone)";
    const string BuyBtn = "UIManager/MainUI/BG/BuyBtn";

    static string Cell(int i) { return Cells + (i == 0 ? "" : "[" + i + "]"); }

    [Fact]
    public void BuyingACarPaysItsPriceAndRaisesTheNext()
    {
        var play = Play.Run("wait 2\nshow " + BuyBtn + "/Cost\nclick " + BuyBtn + "\nshow " + BuyBtn + "/Cost\nwait 0.5\nshow UIManager/Money/bg/Text\nquit\n",
            Play.Saved(",\"Money\":\"1050\"" + Play.Board()));
        // The first show prints the label's text in quotes: 237 is the price of 236.52 rounded.
        // After the purchase the label reads 251, and 236.52 has been paid.
        Assert.Equal("237", play.Out("show " + BuyBtn + "/Cost", 0)[0].Split('"')[1]);
        Assert.Equal("251", play.Text(BuyBtn + "/Cost"));
        Assert.Equal(1050 - 236.52, play.Money, 0.01);
        // The coin label went from "1.1k" to the shorter new amount, with nothing left of the old text.
        Assert.Equal("813", play.Text("UIManager/Money/bg/Text"));
        Assert.Equal(new[] { 0, -1, -1, -1, -1 }, play.Cells());
        Assert.Equal(2, play.Int("BuyCount_0"));
    }

    [Fact]
    public void OnAFullBoardNothingIsBoughtAndTheFullTipShows()
    {
        var play = Play.Run("wait 2\nclick " + BuyBtn + "\nshow UIManager/MainUI/BG/FullText\nquit\n",
            Play.Saved(",\"Money\":\"1000\"" + Play.Board(0, 1, 2, 3, 4)));
        Assert.NotNull(play.Line("UIManager/MainUI/BG/FullText"));
        // Idle income from the five cars still adds money, so only the missing BuyCount_0 proves
        // that nothing was bought.
        Assert.True(play.Money > 1000);
        Assert.False(play.Has("BuyCount_0"));
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, play.Cells());
    }

    [Fact]
    public void DraggingTwoEqualCarsTogetherMergesThemAndANewTopCarOpensItsPanel()
    {
        var play = Play.Run("wait 2\ndrag " + Cell(0) + "/panel " + Cell(1) + "/panel\nwait 1\nshow " + Cell(1) + "\nshow UIManager/MainUI/NewCarPanel\nquit\n",
            Play.Saved(Play.Board(0, 0)));
        // Two level-0 cars make a level-1 car in the second cell, whose label shows the level plus
        // one, which is 2. The first cell loses its item.
        Assert.Equal("2", play.Text(Cell(1) + "/item/level/text"));
        Assert.Null(play.Line(Cell(0) + "/item"));
        Assert.Equal(new[] { -1, 1, -1, -1, -1 }, play.Cells());
        Assert.Equal("6", play.Str("atSurplusLevelUp"));
        Assert.Equal("ComposeResources/TerraceSprite/1", play.Image("UIManager/MainUI/NewCarPanel/BG/CarImg"));
        // CarLevel rises to 1, the merged car's level, and the new-car panel shows sprite 1.
        Assert.Equal(1, play.Int("CarLevel"));
    }

    [Fact]
    public void ACarMovesToAnEmptyCellAndSwapsWithADifferentCar()
    {
        // Starting from [2,-1,3], the level-2 car moves into empty cell 1, giving [-1,2,3]. It
        // then swaps with the level-3 car, giving [-1,3,2].
        var play = Play.Run("wait 2\ndrag " + Cell(0) + "/panel " + Cell(1) + "/panel\nwait 1\ndrag " + Cell(1) + "/panel " + Cell(2) + "/panel\nwait 1\nquit\n",
            Play.Saved(",\"CarLevel\":3" + Play.Board(2, -1, 3)));
        Assert.Equal(new[] { -1, 3, 2, -1, -1 }, play.Cells());
    }

    [Fact]
    public void ACarDroppedOnTheRemoveAreaSellsForHalfItsPrice()
    {
        var play = Play.Run("wait 2\ndrag " + Cell(0) + "/panel ComposeManager/remove/valid\nquit\n",
            Play.Saved(",\"Money\":\"1000\"" + Play.Board(0)));
        // The sale empties the only occupied cell and pays half of 236.52, the price of a level-0
        // car seen in the purchase test.
        Assert.Equal(new[] { -1, -1, -1, -1, -1 }, play.Cells());
        // The first idle tick, at the start, paid 3 s of the car's 0.4 a second.
        Assert.Equal(1000 + 1.2 + 236.52 / 2, play.Money, 0.01);
    }

    [Fact]
    public void TheBoardsCarsEarnEvery3sAndTheAdDoublesItFor180s()
    {
        const string money = "UIManager/Money/bg/Text";
        var play = Play.Run("wait 1\nshow " + money + "\nwait 15\nshow " + money + "\nclick UIManager/MainUI/BG/AdsBtn\nwait 15\nshow " + money
            + "\nwait 170\nshow UIManager/MainUI/BG/AdsBtn\nshow UIManager/Money/bg/doubleTag\nshow " + money + "\nwait 15\nshow " + money + "\nquit\n",
            Play.Saved(",\"Money\":\"1\"" + Play.Board(0)));
        double[] shown = new double[5];
        // Each show line carries the label in quotes, and shown[i] is the i-th reading.
        for (int i = 0; i < 5; i++) shown[i] = double.Parse(play.Out("show " + money, i)[0].Split('"')[1]);
        // Five ticks of 3 s of the car's 0.4 a second, then five doubled, then five normal again.
        Assert.InRange(shown[1] - shown[0], 5, 7);
        // The ad was clicked at 16 s and waits of 15 and 170 s follow, which is 185 s and past the
        // 180 s double. So the last 15 s earn the normal amount of about 6.
        Assert.InRange(shown[2] - shown[1], 11, 13);
        Assert.InRange(shown[4] - shown[3], 5, 7);
        // Once the double ends, the ad button is active again and doubleTag is hidden, so its show
        // reports no active object.
        Assert.Equal(new[] { "UIManager/MainUI/BG/AdsBtn" }, play.Out("show UIManager/MainUI/BG/AdsBtn"));
        Assert.Equal(new[] { "no active object at UIManager/Money/bg/doubleTag" }, play.Out("show UIManager/Money/bg/doubleTag"));
    }
}
