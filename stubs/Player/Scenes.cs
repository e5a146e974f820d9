// Stand-in for the Unity player: the two scenes made in the editor, holding only what the code
// looks up by name or tag and what it counts rather than finds: the map prefabs' spawn points and
// the board cell's touch area.
// Everything else the code finds is made as a blank placeholder by the stand-in engine.
using UnityEngine;
using UnityEngine.UI;

static class Scenes
{
    internal const string Load = "Load";
    internal const string Game = "Game";

    /// <summary>The first scene: the loader, which loads the game scene.</summary>
    internal static void BuildLoad()
    {
        PlayerLoop.activeScene = new PlayerLoop.Scene { name = Load, loading = true };
        var loader = new GameObject("LoadScene").AddComponent<LoadScene>();
        loader.GameSceneName = Game;
        PlayerLoop.activeScene.loading = false;
        PlayerLoop.Refresh(loader.gameObject);
    }

    internal static void BuildGame()
    {
        var canvas = new GameObject("Canvas") { tag = "Canvas" };
        ((RectTransform)canvas.transform).size = new Vector2(Screen.width, Screen.height);
        canvas.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        canvas.AddComponent<CanvasScaler>();

        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraManager>();
        camera.AddComponent<RippleEffect>();
        camera.AddComponent<CameraSizeAdaption>();

        new GameObject("Cars");
        new GameObject("CarCamera").transform.Find("chezhantai/CoinParticles");

        var compose = new GameObject("ComposeManager") { tag = "ComposeManager" };
        compose.transform.position = canvas.transform.position;
        var composeAni = compose.transform.Find("composeAni");
        composeAni.Find("Left").gameObject.AddComponent<Image>();
        composeAni.Find("Right").gameObject.AddComponent<Image>();

        new GameObject("GameStart").AddComponent<GameStart>();

        var ui = new GameObject("UIManager");
        ui.transform.position = canvas.transform.position;
        var days = ui.transform.Find("SignPanel/BG/List");
        for (int i = 1; i <= 7; i++) days.Find("Day" + i).gameObject.AddComponent<Toggle>();
        ui.transform.Find("Setting").gameObject.AddComponent<Setting>();
        ui.AddComponent<UIManager>();

        for (int i = 0; i < GameDefine.MaxMap; i++) Resources.registered["Prefabs/Map/Map" + i] = Map(i);
        // A board cell's touch area, which the merge finds under the pointer by its name.
        var terrace = new GameObject("terrace", null);
        terrace.transform.Find("panel");
        Resources.registered["ComposeResources/terrace"] = terrace;
    }

    /// <summary>A map: the player's start and two spawn points a side, within the boom's radius.</summary>
    static GameObject Map(int index)
    {
        var map = new GameObject("Map" + index, null);
        var start = new Vector3(-100, 0, 0);
        map.transform.Find("PlayerPos").position = start;
        var left = map.transform.Find("LeftPos");
        var right = map.transform.Find("RightPos");
        for (int i = 0; i < 2; i++)
        {
            left.Find("Spawn" + i).position = start + new Vector3(3 + 3 * i, 0, -5);
            var r = right.Find("Spawn" + i);
            r.position = start + new Vector3(3 + 3 * i, 0, 5);
            r.localRotationValue = Quaternion.Euler(0, 90, 0);
        }
        map.AddComponent<MapProp>();
        return map;
    }
}
