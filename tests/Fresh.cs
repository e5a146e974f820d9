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
        foreach (var scene in PlayerLoop.LoadedScenes().ToArray())
            foreach (var root in scene.roots.ToArray()) PlayerLoop.DestroyNow(root);
        PlayerLoop.activeScene = new PlayerLoop.Scene { name = "Test" };
        PlayerLoop.invokes.Clear();
        PlayerLoop.destroyQueue.Clear();
        PlayerLoop.pendingLoad = null;
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        foreach (var type in typeof(GameManager).Assembly.GetTypes())
            for (var t = type.BaseType; t != null; t = t.BaseType)
                if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Singleton<>) || t.GetGenericTypeDefinition() == typeof(MonoSingleton<>)))
                    t.GetField("_instance", Statics).SetValue(null, null);
        ((IList)typeof(Framework.TimerSystem).GetField("timers", Statics).GetValue(null)).Clear();
        ((IDictionary)typeof(Framework.EventSystem).GetField("handlers", Statics).GetValue(null)).Clear();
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

    public static void Frames(float seconds)
    {
        for (int i = (int)System.Math.Round(seconds / 0.02f); i > 0; i--) PlayerLoop.Frame(0.02f);
    }
}
