// Unity's part for the example and the tests: builds each scene's objects in code, as the scene files would,
// with the names, tags, components and inspector fields that the scripts look up, and registers the prefabs.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    // One character a cell; the top row is the farthest (+z), 'S' is the origin. Lines after a line "^" are the
    // second floor (y 3.8), over the same cells. See the README for the legend.
    public static readonly string[] Maps =
    {
        // plain: d d w w
        "...E\n...o\n...o\nSooo",
        // block and move block: w w d d
        "oooE\no...\no...\nSm#.",
        // switches, one pair up to the second floor and one down: d d w w d d
        "4ooE\n....\n....\nSoo1\n^\n...3\n...o\n...o\n...2",
        // through unit over a reset unit with shine units around it: d d w w w w
        "...E\n...*\n...*\n...R\n....\n....\nSoo1\n^\n....\n....\n....\n...T\n...o\n...o\n...2",
        // shine trigger: d d d d
        "Soo!**E",
        // gears: d d a a w w
        "E...\ng..b\noq..\nSoop",
        // two to three: d d w w
        "...E\n...o\n...o\n...o\nSoot",
    };

    /// <summary>Registers the prefabs and builds each scene when it loads; call again after Engine.Reset.</summary>
    public static void Init()
    {
        var stand = new GameObject("standObj");
        new GameObject("standChild").transform.SetParent(stand.transform, false);
        Resources.Register("prefab/standObj", stand);
        var gongxi = new GameObject("gongxi");
        gongxi.AddComponent<MeshRenderer>();
        Resources.Register("prefab/gongxi", gongxi);
        SceneManager.sceneLoaded -= Build;
        SceneManager.sceneLoaded += Build;
    }

    /// <summary>The map of a chapter ("chapterA_B"): the chapters cycle through the maps.</summary>
    public static string MapOf(string scene) =>
        Maps[((scene[7] - '1') * GameDefine.CHAPTER_CNT + scene[9] - '1') % Maps.Length];

    static void Build(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == GameStartView.SCENE_NAME) Title();
        else if (scene.name == tramiScene.NAME) Transition();
        else if (scene.name.StartsWith("chapter") && scene.name != "chapterUI") Level(MapOf(scene.name));
    }

    static T UI<T>(string name, GameObject parent = null) where T : Component, new()
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    static void Title()
    {
        var music = new GameObject("AudioManager");
        var source = music.AddComponent<AudioSource>();
        music.AddComponent<AudioManager>().adSource = source;
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<AudioSource>();
        camera.AddComponent<ShowFps>();
        UI<Toggle>("toggleStartGame");
        UI<Toggle>("toggleContinueGame");
        UI<Toggle>("BGMBtn").isOn = true;
        UI<Button>("settingBtn");
        UI<RawImage>("fadeMask");
        UI<Image>("messageImg", UI<Button>("messagePanel").gameObject);
        new GameObject("GameStartView").AddComponent<GameStartView>();
    }

    static void Transition()
    {
        UI<Image>("shareFadeImg");
        UI<Image>("titlePic");
        UI<Image>("bg");
        UI<Image>("chapterImg");
        var panel = new GameObject("Panel");
        UI<Button>("nextBtn", panel);
        UI<Text>("messageTxt", panel);
        new GameObject(tramiScene.NAME).AddComponent<tramiScene>();
    }

    static GameObject Box(string name, string tag, Vector3 position, float height = 0.2f)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = position;
        go.transform.localScale = new Vector3(1, height, 1);
        go.AddComponent<Collider>();
        go.AddComponent<MeshRenderer>();
        return go;
    }

    /// <summary>Builds a level from a map: the units, the cube, the goal, the camera and MapStart. Returns the cube.</summary>
    public static GameObject Level(string map, params string[] switchNames)
    {
        new GameObject("mapStart").AddComponent<MapStart>();
        var floors = map.Split("\n^\n").Select(f => f.Split('\n')).ToArray();
        int originRow = Array.FindIndex(floors[0], r => r.Contains('S')), originColumn = floors[0][originRow].IndexOf('S');
        Vector3 end = Vector3.zero;
        for (int f = 0; f < floors.Length; f++)
            for (int r = 0; r < floors[f].Length; r++)
                for (int c = 0; c < floors[f][r].Length; c++)
                {
                    var pos = new Vector3(c - originColumn, f == 0 ? GameDefine.FIRST_FLOOR_Y : GameDefine.SECOND_FLOOR_Y, originRow - r);
                    if (floors[f][r][c] == 'E') end = pos;
                    Unit(floors[f][r][c], pos, f == 0 ? "groundUnit" : "secGround", switchNames);
                }

        var cube = Box(MapStart.CUBE_NAME, "Untagged", new Vector3(0, 1, 0));
        cube.transform.localScale = new Vector3(2, 1, 1);
        cube.transform.rotation = Quaternion.Euler(0, 0, 90);
        cube.layer = LayerMask.NameToLayer("objLayer");
        cube.AddComponent<Rigidbody>();
        cube.AddComponent<AudioSource>();
        cube.AddComponent<RollCubeNew>();
        var tip = new GameObject("moveTip");
        tip.transform.SetParent(cube.transform, false);
        cube.AddComponent<MoveTip>().tipObj = tip;

        new GameObject("goalCube").transform.position = end + Vector3.up;
        var arrow = new GameObject("goalArrow");
        arrow.transform.position = end + Vector3.up * 2;
        arrow.AddComponent<MeshRenderer>();
        arrow.AddComponent<Arrow>();
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 9, -7);
        camera.transform.rotation = Quaternion.Euler(50, 0, 0);
        camera.AddComponent<AudioSource>();
        camera.AddComponent<CameraFollow>().cube = cube;
        UI<RawImage>("ending");
        return cube;
    }

    static void Unit(char ch, Vector3 pos, string ground, string[] switchNames)
    {
        int pair = char.IsUpper(ch) ? 2 : 1;
        switch (ch)
        {
            case 'o': Box("groundUint_1", ground, pos); break;
            case 'S': Box("startUnit", "groundUnit", pos); break;
            case 'E': Box(MapStart.END_UNIT, "groundUnit", pos); break;
            case '!': Box(ShineManager.FADE_STR, ground, pos); break;
            case 'T': Box("throughUnit", ground, pos); break;
            case '*': Box("shineUnit", "shineUnit", pos); break;
            case 'R': Box(GameDefine.RESET_UNIT, "shineUnit", pos); break;
            case 't': Box("toThreeUnit", "toThreeUnit", pos); break;
            case '#': Box("blockUnit", "blockUnit", pos, 1); break;
            case 'p': case 'P': Box("gearGroundUnit" + pair, "gearGroundUnit", pos); break;
            case 'm': case 'b': case 'B':
                Box(ch == 'm' ? "groundUint_1" : "gearGroundUnit" + pair, ch == 'm' ? ground : "gearGroundUnit", pos);
                Box("moveUnit", "moveUnit", new Vector3(pos.x, pos.y == GameDefine.FIRST_FLOOR_Y ? GameDefine.MOVE_BLOCK_FY : 4.4f, pos.z), 1);
                break;
            case 'g': case 'G': case 'q': case 'Q':
                Box("groundUint_1", ground, pos);
                string kind = char.ToLower(ch) == 'g' ? "gearUnit" : "oppositeGearUnit";
                Box(kind + pair, kind, pos, 1).AddComponent<AudioSource>();
                break;
            default:
                if (char.IsDigit(ch)) Box(ch - '0' <= switchNames.Length ? switchNames[ch - '1'] : "s" + ch, "switchUnit", pos);
                break;
        }
    }
}
