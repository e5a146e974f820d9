/*
 * Clears the static state that the engine and game keep, partly by hand and partly through
 * reflection, so that each test starts alone. Game then starts the program and runs 2 s of frames.
 * WithRandom swaps the random source for the length of one action only.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// For the tests that run the game's code in this process: an engine and game with nothing left
/// from an earlier test, and frames of 0.02 s.
/// </summary>
static class Fresh
{
    const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Engine()
    {
        // The loop walks copies of the scene and root lists, so destroying a root cannot change a
        // list while it is being walked.
        foreach (var scene in PlayerLoop.LoadedScenes().ToArray())
            foreach (var root in scene.roots.ToArray()) PlayerLoop.DestroyNow(root);
        PlayerLoop.activeScene = new PlayerLoop.Scene { name = "Test" };
        PlayerLoop.invokes.Clear();
        PlayerLoop.destroyQueue.Clear();
        PlayerLoop.pendingLoad = null;
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        // Every type whose base chain contains Singleton<> or MonoSingleton<> has that closed
        // base's _instance set to null, so no instance carries over.
        foreach (var type in typeof(GameManager).Assembly.GetTypes())
            for (var t = type.BaseType; t != null; t = t.BaseType)
                if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Singleton<>) || t.GetGenericTypeDefinition() == typeof(MonoSingleton<>)))
                    t.GetField("_instance", Statics).SetValue(null, null);
        ((IList)typeof(Framework.TimerSystem).GetField("timers", Statics).GetValue(null)).Clear();
        ((IDictionary)typeof(Framework.EventSystem).GetField("handlers", Statics).GetValue(null)).Clear();
        // Every static field of MintegralManager, including the SDK events that tests subscribe
        // to, is set to null. Mintegral's static collections are emptied through their Clear
        // method.
        foreach (var f in typeof(MintegralManager).GetFields(Statics)) f.SetValue(null, null);
        foreach (var f in typeof(Mintegral).GetFields(Statics)) f.FieldType.GetMethod("Clear")?.Invoke(f.GetValue(null), null);
        GameData.firstGame = false;
        Util.canvas = null;
        Util.camera = null;
    }

    /// <summary>A fresh game, started as the player starts it.</summary>
    public static void Game()
    {
        Engine();
        Program.Start();
        Frames(2);
    }

    sealed class FixedRandom : System.Random
    {
        readonly int value;
        public FixedRandom(int value) { this.value = value; }
        /// <summary>
        /// The value is clamped into [minValue, maxValue - 1], the range Next may return. For
        /// example, 95 with (0, 100) gives 95, and with (0, 10) gives 9.
        /// </summary>
        public override int Next(int minValue, int maxValue) { return System.Math.Clamp(value, minValue, maxValue - 1); }
    }

    /// <summary>Runs action with Random.Range(int, int) answering value, kept within the range.</summary>
    public static void WithRandom(int value, System.Action action)
    {
        var source = UnityEngine.Random.source;
        UnityEngine.Random.source = new FixedRandom(value);
        try { action(); }
        finally { UnityEngine.Random.source = source; }
    }

    public static void Frames(float seconds)
    {
        // The time is rounded to whole frames: 1.1 s is 55 frames and 0.76 s is 38.
        for (int i = (int)System.Math.Round(seconds / 0.02f); i > 0; i--) PlayerLoop.Frame(0.02f);
    }
}
