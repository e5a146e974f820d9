// Stand-in for the Unity player: starts the load scene, steps the frame loop (0.02 s of real time
// a frame) and runs the typed commands, one a line on standard input, until quit or end of input.
// Options: --prefs FILE (the saved PlayerPrefs, save.json by default), --seed N (repeatable random).
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
    const float FrameTime = 0.02f;

    /// <summary>A command's path names no active object.</summary>
    sealed class NotThere : Exception
    {
        public NotThere(string message) : base(message) { }
    }

    static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        int at = Array.IndexOf(args, "--prefs");
        PlayerPrefs.Load(at >= 0 && at + 1 < args.Length ? args[at + 1] : "save.json");
        int seed = Array.IndexOf(args, "--seed");
        if (seed >= 0 && seed + 1 < args.Length) UnityEngine.Random.source = new System.Random(int.Parse(args[seed + 1]));
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (line == "quit") break;
            try
            {
                Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (NotThere e)
            {
                Console.WriteLine(e.Message);
            }
            catch (Exception e)
            {
                Console.WriteLine("[exception] " + e);
            }
        }
        Quit();
        return 0;
    }

    /// <summary>Runs the load scene until the game scene is active, allowing it once it is ready.</summary>
    internal static void Start()
    {
        PlayerLoop.sceneBuilders[Scenes.Game] = Scenes.BuildGame;
        Scenes.BuildLoad();
        while (PlayerLoop.activeScene.name != Scenes.Game)
        {
            PlayerLoop.Frame(FrameTime);
            if (PlayerLoop.pendingLoad != null && !PlayerLoop.pendingLoad.allowSceneActivation)
                GameObject.Find("LoadScene").GetComponent<LoadScene>().AllowSceneActivation();
        }
    }

    internal static void Wait(float seconds)
    {
        // Time moves only in whole frames of fixed length, unlike Unity, whose frame time varies:
        // 0.1 s runs 5 frames, and 0.009 s rounds 0.45 down to no frame at all.
        for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) PlayerLoop.Frame(FrameTime);
    }

    internal static void Quit()
    {
        foreach (var b in PlayerLoop.behaviours.ToArray()) PlayerLoop.Call(b, "OnApplicationQuit");
        PlayerPrefs.Save();
    }

    static float Seconds(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    internal static void Run(string[] c)
    {
        switch (c[0])
        {
            case "wait":
                Wait(Seconds(c[1]));
                break;
            case "click":
                var tapped = Find(c[1]);
                PointerInput.Up(PointerInput.Down(tapped), tapped, true);
                break;
            case "hold":
                var held = Find(c[1]);
                var pressed = PointerInput.Down(held);
                Wait(Seconds(c[2]));
                PointerInput.Up(pressed, held, true);
                break;
            case "drag":
                var from = Find(c[1]);
                var to = Find(c[2]);
                var down = PointerInput.Down(from);
                var dragged = PointerInput.BeginDrag(from);
                PointerInput.Drag(dragged, to);
                PointerInput.Up(down, to, from == to);
                PointerInput.EndDrag(dragged, to);
                break;
            case "hit":
            case "enter":
                // A switched-off collider takes no contacts: such an object is passed over for the next one.
                var target = PlayerLoop.AllObjects().FirstOrDefault(g => g.name == c[1] && g.activeInHierarchy
                    && !g.components.OfType<Collider>().Any(own => !own.enabled));
                if (target == null) { Console.WriteLine("no active object named " + c[1]); break; }
                // This object is made in no scene, so activeInHierarchy is false for it and
                // GameObject.Find never returns it, unlike Unity, where a new object joins the
                // active scene.
                var other = new GameObject(c.Length > 3 ? c[3] : c[2], null) { tag = c[2] };
                var collider = other.AddComponent<BoxCollider>();
                if (c[0] == "hit") PlayerLoop.Send(target, "OnCollisionEnter", new Collision { collider = collider });
                else PlayerLoop.Send(target, "OnTriggerEnter", collider);
                break;
            case "show":
                if (c.Length > 1) Show(Find(c[1]), c[1]);
                else foreach (var scene in PlayerLoop.LoadedScenes())
                        foreach (var root in scene.roots.ToArray())
                            if (root.activeInHierarchy) Show(root, Name(root));
                break;
            default:
                Console.WriteLine("unknown command: " + c[0]);
                break;
        }
    }

    /// <summary>The active object at PATH, from a root, "name[n]" naming the n-th child of that name.</summary>
    internal static GameObject Find(string path)
    {
        var parts = path.Split('/', 2);
        foreach (var scene in PlayerLoop.LoadedScenes())
            foreach (var root in scene.roots)
            {
                if (root.name != parts[0]) continue;
                var t = parts.Length > 1 ? root.transform.FindExisting(parts[1]) : root.transform;
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
        throw new NotThere("no active object at " + path);
    }

    static string Name(GameObject go)
    {
        var p = go.transform.parent;
        if (p == null) return go.name;
        int n = 0;
        foreach (var sibling in p.children)
        {
            if (sibling == go.transform) break;
            if (sibling.name == go.name) n++;
        }
        return n == 0 ? go.name : go.name + "[" + n + "]";
    }

    static void Show(GameObject go, string path)
    {
        var sb = new StringBuilder(path);
        foreach (var comp in go.components)
        {
            switch (comp)
            {
                case Text text: sb.Append(" text=\"").Append(text.text.Replace("\n", "\\n")).Append('"'); break;
                case Image image:
                    sb.Append(" image=").Append(image.sprite == null ? "none" : image.sprite.name);
                    if (!image.enabled) sb.Append(" (hidden)");
                    if (image.fillAmount != 1) sb.Append(" fill=").Append(image.fillAmount.ToString("0.###"));
                    break;
                case Slider slider: sb.Append(" value=").Append(slider.value.ToString("0.###")); break;
                case Toggle toggle: sb.Append(toggle.isOn ? " on" : " off"); break;
                case Button button: if (!button.interactable) sb.Append(" (can't be pressed)"); break;
            }
        }
        Console.WriteLine(sb);
        foreach (var child in go.transform.children.ToArray())
            if (child.gameObject.activeSelf) Show(child.gameObject, path + "/" + Name(child.gameObject));
    }
}
