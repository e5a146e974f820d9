// Stand-in for the Unity engine: Time, Screen, Application, Input, Debug, SceneManager and
// AsyncOperation. Frames are stepped by the player; the screen is a portrait phone's.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float unscaledDeltaTime { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class Application
    {
        public static string identifier { get { return "app"; } }
    }

    public enum KeyCode
    {
        B,
        Space
    }

    /// <summary>The player types no keys and presses no mouse buttons.</summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[log] " + message); }
        public static void LogError(object message) { Console.WriteLine("[error] " + message); }
    }

    public class AsyncOperation
    {
        internal string sceneName;
        public bool allowSceneActivation { get; set; } = true;
    }

    namespace SceneManagement
    {
        public static class SceneManager
        {
            /// <summary>The scene, built by the player's builder of that name, replaces the active one
            /// on the first frame after its activation is allowed.</summary>
            public static AsyncOperation LoadSceneAsync(string sceneName)
            {
                if (!PlayerLoop.sceneBuilders.ContainsKey(sceneName)) throw new ArgumentException("Scene '" + sceneName + "' is not in the build");
                PlayerLoop.pendingLoad = new AsyncOperation { sceneName = sceneName };
                return PlayerLoop.pendingLoad;
            }
        }
    }
}
