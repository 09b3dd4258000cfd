// The example: plays the game from a terminal. It loads the title, reads the player's commands, runs frames
// on the Unity stand-in and prints what a player would see and hear.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// The names Report looks for after each command. One is printed only while it is found and its
    /// alpha is above 0.05; a toggle adds its on or off state and a raw image adds its texture's
    /// name. "gongxi(Clone)" is the name of the gongxi prefab's copy, as the chapter test finds it.
    /// </summary>
    static readonly string[] uiNames =
    {
        "toggleStartGame", "toggleContinueGame", "BGMBtn", "settingBtn", "fadeMask", "messagePanel",
        "titlePic", "bg", "shareFadeImg", "nextBtn", "messageTxt", "ending", "gongxi(Clone)",
    };

    static void Main()
    {
        // Scenes.Init runs before the first LoadScene, so the title scene already gets its objects
        // when it loads.
        Scenes.Init();
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Console.WriteLine("-- " + scene.name + " loaded");
            // chapterUI is left out because MapOf reads the digits at positions 7 and 9 of a
            // "chapterA_B" name.
            if (scene.name.StartsWith("chapter") && scene.name != "chapterUI") Console.WriteLine(Scenes.MapOf(scene.name));
        };
        Console.WriteLine("commands: w a s d | click NAME | reset | wait SECONDS | quit");
        SceneManager.LoadScene(GameStartView.SCENE_NAME);
        RunFrames();
        Report();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // Splitting into at most two parts keeps the rest of the line as one argument, so
            // "click nextBtn" gives the object's name and "wait 1.5" gives the seconds.
            var words = line.Trim().Split(' ', 2);
            switch (words[0])
            {
                case "quit": return;
                case "w": case "a": case "s": case "d": Press(words[0][0]); break;
                case "reset": GameObject.Find(MapStart.CUBE_NAME)?.GetComponent<RollCubeNew>().resetPos(); break;
                // With the invariant culture, "1.5" parses with a dot on any locale. A wait that
                // does not parse falls to the default and prints the commands.
                case "wait" when words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                    Engine.Run(seconds); break;
                case "click" when words.Length > 1: Click(words[1]); break;
                // continue skips RunFrames and Report, so an unknown command leaves the game where
                // it was.
                default: Console.WriteLine("commands: w a s d | click NAME | reset | wait SECONDS | quit"); continue;
            }
            RunFrames();
            Report();
        }
    }

    /// <summary>
    /// The shine units seen lit during the last RunFrames; RunFrames clears the set first, so
    /// Report counts only the frames after the current command.
    /// </summary>
    static readonly HashSet<GameObject> lit = new HashSet<GameObject>();

    /// <summary>Runs the 3 s of frames after a command, noting the shine units lit at any of them.</summary>
    static void RunFrames()
    {
        lit.Clear();
        // The frame count is 3 seconds divided by the frame time, rounded: a deltaTime of 0.02
        // gives 150 frames.
        for (int n = (int)MathF.Round(3 / Time.deltaTime); n > 0; n--)
        {
            Engine.Frame();
            // The set keeps each unit once however many frames it was lit; an alpha over 0.05 on
            // any single frame is enough.
            lit.UnionWith(GameObject.FindGameObjectsWithTag("shineUnit").Where(u => Alpha(u) > 0.05f));
        }
    }

    /// <summary>Holds the touch button w, a, s or d for one frame.</summary>
    public static void Press(char key)
    {
        // Any key other than w, s and a holds D; Main only passes the four letters.
        Action<bool> touch = key switch
        {
            'w' => UtilUser.instance.setTouchW, 's' => UtilUser.instance.setTouchS,
            'a' => UtilUser.instance.setTouchA, _ => UtilUser.instance.setTouchD,
        };
        touch(true);
        Engine.Frame();
        touch(false);
    }

    /// <summary>Clicks the shown toggle (it flips) or button NAME.</summary>
    public static void Click(string name)
    {
        var go = GameObject.Find(name);
        // A toggle wins over a button on the same object. When no object has the name, both tests
        // fail and the message is printed.
        if (go?.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = !toggle.isOn;
        else if (go?.GetComponent<Button>() is Button button) button.onClick.Invoke();
        else Console.WriteLine("nothing to click named " + name);
    }

    /// <summary>
    /// The first of Image, RawImage and the MeshRenderer's first material that is present gives the
    /// alpha; an object with none of them counts as 1, fully shown.
    /// </summary>
    static float Alpha(GameObject go) =>
        go.GetComponent<Image>()?.color.a ?? go.GetComponent<RawImage>()?.color.a ?? go.GetComponent<MeshRenderer>()?.materials[0].color.a ?? 1;

    static void Report()
    {
        var parts = new System.Collections.Generic.List<string>
        {
            string.Join(" + ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name)),
        };
        var cube = GameObject.Find(MapStart.CUBE_NAME);
        if (cube != null)
        {
            parts.Add($"cube {cube.transform.position} size {cube.GetComponent<Collider>().bounds.size}");
            parts.Add($"steps {GameDefine.getRoleStep()} fails {PlayerPrefs.GetInt(GameDefine.KEY_FAIL_CNT)}");
            parts.Add($"camera {GameObject.FindGameObjectWithTag("MainCamera").transform.position}");
            if (lit.Count > 0) parts.Add($"{lit.Count} shine lit");
            // A gear whose y scale is above 0.5 is printed as raised, otherwise as lowered.
            foreach (var gear in GameObject.FindGameObjectsWithTag("gearUnit").Concat(GameObject.FindGameObjectsWithTag("oppositeGearUnit")))
                parts.Add($"{gear.name} {(gear.transform.localScale.y > 0.5f ? "raised" : "lowered")}");
            foreach (var block in GameObject.FindGameObjectsWithTag("moveUnit")) parts.Add($"move block {block.transform.position}");
            var arrow = GameObject.Find("goalArrow");
            if (arrow != null && Alpha(arrow) < 0.05f) parts.Add("goal arrow faded");
        }
        var music = AudioManager.Instance != null ? AudioManager.Instance.adSource : null;
        parts.Add("music " + (music != null && music.isPlaying ? music.clip.name : "off"));
        if (Engine.sounds.Count > 0) parts.Add("sounds " + string.Join(", ", Engine.sounds));
        // Clearing after printing makes each report list only the sounds since the previous one.
        Engine.sounds.Clear();
        var shown = uiNames.Select(GameObject.Find).Where(go => go != null && Alpha(go) > 0.05f)
            .Select(go => go.GetComponent<Toggle>() is Toggle t ? $"{go.name}({(t.isOn ? "on" : "off")})"
                : go.GetComponent<RawImage>()?.texture is Texture pic ? $"{go.name}({pic.name})" : go.name).ToList();
        if (shown.Count > 0) parts.Add("shown " + string.Join(" ", shown));
        var text = GameObject.Find("messageTxt");
        if (text != null) parts.Add("text " + text.GetComponent<Text>().text);
        parts.AddRange(Engine.labels);
        Console.WriteLine(string.Join(" | ", parts));
    }
}
