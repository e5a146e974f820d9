// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file that the player names, and
// Resources: a ScriptableObject is read from a JSON file of that name under the game's Resources
// folder; anything else is a blank placeholder, one per path, unless the scene registered it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal static string path;

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }

        internal static void Load(string file)
        {
            path = file;
            values.Clear();
            if (!File.Exists(file)) return;
            using var doc = JsonDocument.Parse(File.ReadAllText(file));
            foreach (var p in doc.RootElement.EnumerateObject())
                values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : (object)p.Value.GetString();
        }

        internal static void Save()
        {
            if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> registered = new Dictionary<string, GameObject>();
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object
        {
            if (loaded.TryGetValue((path, typeof(T)), out var found)) return (T)found;
            Object asset;
            if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                if (!File.Exists(file)) return null;
                asset = (Object)JsonSerializer.Deserialize(File.ReadAllText(file), typeof(T), new JsonSerializerOptions { IncludeFields = true });
            }
            else if (typeof(T) == typeof(GameObject) || typeof(Component).IsAssignableFrom(typeof(T)))
            {
                // Unity gives null for a path with no asset, but here an unregistered path still
                // yields a new object, which the cache then hands back on later loads.
                if (!registered.TryGetValue(path, out var go)) go = new GameObject(Path.GetFileName(path), null);
                asset = typeof(T) == typeof(GameObject) ? go : (Object)(object)go.GetComponent<T>();
            }
            else
            {
                asset = (Object)Activator.CreateInstance(typeof(T), true);
                asset.name = path;
            }
            loaded[(path, typeof(T))] = asset;
            return (T)asset;
        }
    }
}
