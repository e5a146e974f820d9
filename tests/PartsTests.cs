/*
 * Calls game components that no scripted run reaches, one test each, building only what each
 * needs. Children a component looks up are made as blank objects through Transform.Find, after
 * Fresh.Engine or a full Fresh.Game. Input goes through PointerInput taps, onClick.Invoke and
 * PlayerLoop.Send, and time through Fresh.Frames. Several tests also check saved PlayerPrefs keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The parts that the game leaves to a caller, each called as its caller would.</summary>
public class PartsTests
{
    /// <summary>
    /// A tap presses and releases on the same object, passing Down's result straight to Up.
    /// </summary>
    static void Tap(GameObject go) { PointerInput.Up(PointerInput.Down(go), go, true); }

    [Fact]
    public void CarPrefsDataUnlocksEachCarOnceAndSavesIt()
    {
        Fresh.Engine();
        var cars = new CarPrefsData();
        cars.InitData();
        // After InitData, car 0 is unlocked and is the only unlocked car, so the count is 1.
        Assert.True(cars.TryCheckUnlock(0));
        Assert.Equal(1, cars.GetUnlockNum());
        // UnlockCar returns true only for a car not yet unlocked. It returns false for the repeat
        // on 3 and for 99.
        Assert.True(cars.UnlockCar(3));
        Assert.False(cars.UnlockCar(3));
        Assert.False(cars.UnlockCar(99));
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerCar_3"));
        // RandomUnlockCar returns a car that was still locked and is now unlocked, here neither 0
        // nor 3.
        int random = cars.RandomUnlockCar();
        Assert.True(random > 0 && random != 3 && cars.TryCheckUnlock(random));
        // While some car is locked, RandomGetLockCar returns a locked car without unlocking it.
        // Once every car is unlocked, both random calls give -1.
        for (int i = 0; i < GameDefine.MaxPlayerCar; i++)
            if (!cars.TryCheckUnlock(i)) Assert.False(cars.TryCheckUnlock(cars.RandomGetLockCar()));
        for (int i = 0; i < GameDefine.MaxPlayerCar; i++)
            if (!cars.TryCheckUnlock(i)) cars.UnlockCar(i);
        Assert.Equal(-1, cars.RandomGetLockCar());
        Assert.Equal(-1, cars.RandomUnlockCar());
        // Setting CurCarIdx saves it under CurPlayerCar at once.
        cars.CurCarIdx = 4;
        Assert.Equal(4, PlayerPrefs.GetInt("CurPlayerCar"));
    }

    [Fact]
    public void CarColorDataKeepsTheFirstColourOpenAndEachCarsChosenColour()
    {
        Fresh.Engine();
        // The current car is set to 2 before Init, and CurCarColorIdx then reads 0 for it.
        CarPrefsData.instance.CurCarIdx = 2;
        var colors = new CarColorData();
        colors.Init();
        Assert.Equal(0, colors.CurCarColorIdx);
        // Colour 0 is open for car 2 without unlocking. Colour 1 needs UnlockCarColor, which
        // succeeds only once.
        Assert.True(colors.CheckColorUnlock(2, 0));
        Assert.False(colors.CheckColorUnlock(2, 1));
        Assert.True(colors.UnlockCarColor(2, 1));
        Assert.False(colors.UnlockCarColor(2, 1));
        Assert.True(colors.CheckColorUnlock(2, 1));
        // Setting the current colour records 1 for car 2, the current car. Car 3 keeps colour 0.
        colors.CurCarColorIdx = 1;
        Assert.Equal(1, colors.GetDefaultColor(2));
        Assert.Equal(0, colors.GetDefaultColor(3));
    }

    [Fact]
    public void PlayerPrefsXKeepsListsUnderOneKey()
    {
        Fresh.Engine();
        // A list is stored as one string joined by '|', so 3, 7 and 12 become 3|7|12.
        Assert.True(PlayerPrefsX.SetIntArray("ints", new List<int> { 3, 7, 12 }));
        Assert.Equal("3|7|12", PlayerPrefs.GetString("ints"));
        Assert.Equal(new[] { 3, 7, 12 }, PlayerPrefsX.GetIntArray("ints"));
        Assert.True(PlayerPrefsX.SetStringArray("strings", new List<string> { "a", "b" }));
        Assert.Equal(new[] { "a", "b" }, PlayerPrefsX.GetStringArray("strings"));
        Assert.True(PlayerPrefsX.SetFloatArray("floats", new List<float> { 1.5f, 2 }));
        Assert.Equal(new[] { 1.5f, 2 }, PlayerPrefsX.GetFloatArray("floats"));
        // An empty list saves nothing and returns false, so the key is never created.
        Assert.False(PlayerPrefsX.SetIntArray("empty", new List<int>()));
        Assert.False(PlayerPrefs.HasKey("empty"));
        var fallback = new List<int> { 1 };
        // A missing key returns the given default, the very same list, or an empty array when no
        // default is given.
        Assert.Same(fallback, PlayerPrefsX.GetIntArray("missing", fallback));
        Assert.Empty(PlayerPrefsX.GetIntArray("missing"));
    }

    [Fact]
    public void CommonFunctionDelaysACallFormatsAndCutsTextAndRunsBulletTime()
    {
        Fresh.Engine();
        var common = new CommonFunction();
        int calls = 0;
        // The call waits 0.5 s: it has not run by 0.4 s and has run once by 1.4 s.
        common.DeleayToFunction(() => calls++, 0.5f);
        Fresh.Frames(0.4f);
        Assert.Equal(0, calls);
        Fresh.Frames(1);
        Assert.Equal(1, calls);
        // Minutes do not roll into hours: 3725 s is 62 min 5 s, shown as 62:05.
        Assert.Equal("02:05", common.OnGetMinuteWithSecond(125));
        Assert.Equal("62:05", common.OnGetMinuteWithSecond(3725));
        // Text longer than 9 characters is cut to its first 9 plus "...", so the 11-character
        // HelloWorld! becomes HelloWorl... while 9 characters stay whole.
        Assert.Equal("HelloWorl...", common.onCutText("HelloWorld!"));
        Assert.Equal("123456789", common.onCutText("123456789"));
        // BulletTime sets the time scale at once and then brings it back up: between 0.5 and 0.6
        // after 0.76 s, and 1 by 1.56 s.
        common.BulletTime(0.1f);
        Assert.Equal(0.1f, Time.timeScale);
        Fresh.Frames(0.76f);
        Assert.InRange(Time.timeScale, 0.5f, 0.6f);
        Fresh.Frames(0.8f);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void UtilConvertsStringsAndFindsNothingUnderAMiss()
    {
        Assert.Equal(42, Util.String2Int("42"));
        // A string that does not parse in full gives 0 instead of throwing.
        Assert.Equal(0, Util.String2Int("4x"));
        Assert.Equal(1.5f, Util.String2Float("1.5"));
        Assert.Equal(0, Util.String2Float("x"));
        Fresh.Engine();
        var camera = new GameObject("Camera").AddComponent<Camera>();
        // With nothing in the scene to hit, PointTo3D returns Vector3.zero and curHitTag stays
        // null.
        Assert.Equal(Vector3.zero, Util.PointTo3D(new Vector2(10, 10), camera, "Ground"));
        Assert.Null(Util.curHitTag);
    }

    [Fact]
    public void ALotteryBoxOpensFreeOnceThenWithAnAdAndPaysItsPrize()
    {
        Fresh.Game();
        var root = new GameObject("Lottery");
        // The four boxes are made as blank children before the component is added, so that Init
        // can find them.
        for (int i = 0; i < 4; i++) root.transform.Find("BG/BoxGroup/Box" + i);
        var lottery = root.AddComponent<LotteryReward>();
        lottery.Init();
        lottery.Open(false);
        // The pick is made with every random draw held at 95, and it pays 9 diamonds.
        Fresh.WithRandom(95, () =>
        {
            Tap(root.transform.Find("BG/BoxGroup/Box0").gameObject);
            Fresh.Frames(1.5f);
        });
        Assert.Equal(9, GameData.instance.Diamond);
        Assert.Equal(0, PlayerPrefs.GetInt("LottCount"));
        // After the free pick, the next box shows its ad mark, while the opened box hides its own
        // and its button is no longer interactable.
        Assert.True(root.transform.Find("BG/BoxGroup/Box1/Ads").gameObject.activeSelf);
        Assert.False(root.transform.Find("BG/BoxGroup/Box0/Ads").gameObject.activeSelf);
        Assert.False(root.transform.Find("BG/BoxGroup/Box0").GetComponent<Button>().interactable);
        // With the free pick used, tapping another box's body opens nothing.
        Tap(root.transform.Find("BG/BoxGroup/Box1").gameObject);
        Fresh.Frames(1.5f);
        Assert.Equal(0, PlayerPrefs.GetInt("LottCount"));
        Assert.True(root.transform.Find("BG/BoxGroup/Box1/Ads").gameObject.activeSelf);
    }

    [Fact]
    public void ACoinEffectScattersItsCoinsThenFliesThemToTheTarget()
    {
        Fresh.Engine();
        var root = new GameObject("Coins");
        // Three blank coin children for the effect to move.
        for (int i = 0; i < 3; i++) root.transform.Find("Coin" + i);
        var effect = root.AddComponent<CoinEffect>();
        effect.target = new Vector3(100, 200, 0);
        int calls = 0;
        effect.Play(() => calls++);
        // By 1.1 s the callback has run once and each coin is hidden. Each coin's localPosition
        // equals target, so target is in the root's own space.
        Fresh.Frames(1.1f);
        Assert.Equal(1, calls);
        for (int i = 0; i < 3; i++)
        {
            var coin = root.transform.Find("Coin" + i);
            Assert.False(coin.gameObject.activeSelf);
            Assert.True(effect.target == coin.localPosition);
        }
    }

    [Fact]
    public void TargetBezierMoveFliesCopiesToTheTargetAndPoolsThem()
    {
        Fresh.Engine();
        var mover = new GameObject("Mover").AddComponent<TargetBezierMove>();
        mover.obj = new GameObject("Star");
        mover.obj.AddComponent<Image>();
        mover.Init();
        int calls = 0;
        var target = new Vector3(100, 50, 0);
        mover.Play(3, Vector3.zero, target, 1, 0.1f, () => calls++);
        // According to the checks, the callback has run once by 1.05 s, but all three copies are
        // hidden at target only by 2.35 s.
        Fresh.Frames(1.05f);
        Assert.Equal(1, calls);
        Fresh.Frames(1.3f);
        var copies = mover.transform.children.Select(t => t.gameObject).ToList();
        Assert.Equal(3, copies.Count);
        Assert.All(copies, c => Assert.False(c.activeSelf));
        Assert.All(copies, c => Assert.True(target == c.transform.position));
        // A second play takes its copy from the pool instead of adding a child, so there are still
        // three children.
        mover.Play(1, Vector3.zero, target, 1);
        Assert.Equal(3, mover.transform.childCount);
    }

    [Fact]
    public void ParticleToTargetCallsBackOnceItsParticlesAreGone()
    {
        Fresh.Engine();
        var root = new GameObject("Fly");
        root.transform.Find("Particles").gameObject.AddComponent<ParticleSystem>();
        var fly = root.AddComponent<ParticleToTarget>();
        // One frame runs first so the component's start-up code has run before Play.
        Fresh.Frames(0.02f);
        int calls = 0;
        fly.Play(5, () => calls++);
        var particles = root.transform.Find("Particles").gameObject;
        Assert.True(particles.activeSelf);
        // The callback runs once the particles are finished, and the particle object is then
        // hidden.
        Fresh.Frames(1.1f);
        Assert.Equal(1, calls);
        Assert.False(particles.activeSelf);
    }

    [Fact]
    public void ACoinParticleCallsBackWhatPlayWasGiven()
    {
        Fresh.Engine();
        var root = new GameObject("Coins");
        root.transform.Find("Particles").gameObject.AddComponent<ParticleSystem>();
        var coins = root.AddComponent<CoinParticle>();
        Fresh.Frames(0.02f);
        int calls = 0;
        coins.Play(5, () => calls++);
        Fresh.Frames(1.1f);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void MusicFollowsTheMusicSwitchAlone()
    {
        Fresh.Engine();
        var sound = SoundManager.instance;
        // With music off, GetBGMVolume reports -1. Turning the sound effects off later leaves
        // music playing.
        sound.EnableBGM(false);
        sound.PlayBGM("Bgm");
        Assert.Equal(-1, sound.GetBGMVolume());
        sound.EnableBGM(true);
        sound.EnableSound(false);
        sound.PlayBGM("Bgm");
        Assert.NotEqual(-1, sound.GetBGMVolume());
    }

    [Fact]
    public void CameraSizeAdaptionKeepsTheFieldOfViewOnA16To9Screen()
    {
        Fresh.Engine();
        var go = new GameObject("Camera");
        go.AddComponent<Camera>().fieldOfView = 50;
        go.AddComponent<CameraSizeAdaption>();
        // On this 16:9 screen the field of view stays 50, checked to 3 decimal places.
        Assert.Equal(50, go.GetComponent<Camera>().fieldOfView, 3);
    }

    [Fact]
    public void TheComposeTestScreenFillsACellDropsAGiftAndWidensTheBoard()
    {
        Fresh.Engine();
        // Objects tagged Canvas and ComposeManager, with an Image on composeAni/Left, give the
        // screen and ComposeManager.instance what they look up.
        new GameObject("Canvas") { tag = "Canvas" };
        new GameObject("ComposeManager") { tag = "ComposeManager" }.transform.Find("composeAni/Left").gameObject.AddComponent<Image>();
        var screen = new GameObject("TestCompose").AddComponent<TestCompose>();
        screen.normalButton = new GameObject("Normal").AddComponent<Button>();
        screen.specialButton = new GameObject("Special").AddComponent<Button>();
        screen.listButton = new GameObject("List").AddComponent<Button>();
        Fresh.Frames(0.02f);
        var terraces = ComposeManager.instance.terraces;
        Assert.Equal(5, terraces.Count);
        // Normal puts item 0 in the first cell and special puts gift 0 in the second. After 0.6 s
        // both are placed, and the list button then adds a sixth cell.
        screen.normalButton.onClick.Invoke();
        screen.specialButton.onClick.Invoke();
        Fresh.Frames(0.6f);
        Assert.Equal(0, terraces[0].itemIndex);
        Assert.Equal(0, terraces[1].specialItemIndex);
        screen.listButton.onClick.Invoke();
        Assert.Equal(6, terraces.Count);
    }

    [Fact]
    public void TheCollisionTestScreenLogsContactsAndTriggers()
    {
        Fresh.Engine();
        var screen = new GameObject("Test").AddComponent<Test>();
        var other = new GameObject("Other") { tag = "Car" }.AddComponent<BoxCollider>();
        var output = new StringWriter();
        var console = Console.Out;
        // Console output is captured here, and the finally block restores it even if a send
        // throws.
        Console.SetOut(output);
        try
        {
            Fresh.Frames(0.04f);
            PlayerLoop.Send(screen.gameObject, "OnCollisionEnter", new Collision { collider = other });
            PlayerLoop.Send(screen.gameObject, "OnTriggerEnter", other);
        }
        finally
        {
            Console.SetOut(console);
        }
        // Each log line carries the other object's tag, Car, for the contact and for the trigger.
        Assert.Equal(new[] { "[log] collCar", "[log] triggerCar" }, output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void ARoundSteersAndSlowsOnACrashAndResetGameAndUpgradeMapRebuildIt()
    {
        Fresh.Game();
        var game = GameManager.instance;
        game.GameReady();
        Fresh.Frames(2);
        Assert.Equal(GameState.Playing, game.State);
        // Steering turns the car left, no further than 25 degrees off the road's direction.
        for (int i = 0; i < 200; i++) game.Player.TurnLeft();
        Assert.InRange(game.Player.transform.eulerAngles.y, 64, 65);
        // A crash slows time to a tenth, back to normal within 2 s.
        game.OnCarCash(true);
        Assert.Equal(0.1f, Time.timeScale);
        Fresh.Frames(2.1f);
        Assert.Equal(1, Time.timeScale);
        // Traffic objects named Car_ are active while the round runs.
        Assert.Contains(PlayerLoop.AllObjects(), g => g.name.StartsWith("Car_") && g.activeInHierarchy);
        game.Player.transform.position = new Vector3(0, 0, 0);
        game.Player.IsCrash = true;
        // ResetGame puts the player back at (-100, 0, 0), clears the crash flag, returns the state
        // to Ready and removes the active Car_ traffic. Play resumes by 1.1 s.
        game.ResetGame();
        Assert.True(new Vector3(-100, 0, 0) == game.Player.transform.position);
        Assert.False(game.Player.IsCrash);
        Assert.Equal(GameState.Ready, game.State);
        Assert.DoesNotContain(PlayerLoop.AllObjects(), g => g.name.StartsWith("Car_") && g.activeInHierarchy);
        Fresh.Frames(1.1f);
        Assert.Equal(GameState.Playing, game.State);
        // UpgradeMap destroys the old map, which then compares equal to null, and leaves exactly
        // one Map0 clone and one player car.
        var oldMap = PlayerLoop.AllObjects().Single(g => g.name == "Map0(Clone)");
        game.UpgradeMap();
        Fresh.Frames(0.1f);
        Assert.True(oldMap == null);
        Assert.Single(PlayerLoop.AllObjects(), g => g.name == "Map0(Clone)");
        Assert.Single(PlayerLoop.AllObjects(), g => g.name.StartsWith("PlayerCar_"));
        Assert.Equal(GameState.Ready, game.State);
    }
}
