using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Clears the stand-in's world, the saved settings and the scripts' static state before each test, and plays
// the game as the example does.
public abstract class World
{
    // The scripts' static fields as they start; a singleton made by its initializer is made anew.
    static readonly Dictionary<FieldInfo, object> start = typeof(RollCubeNew).Assembly.GetTypes()
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => { RuntimeHelpers.RunClassConstructor(t.TypeHandle); return t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public); })
        .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));

    protected World()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        // A fixed seed makes random orders, such as the ordered switches, repeat from test to
        // test.
        Random.InitState(1);
        // A non-null field holding its own type gets a fresh instance from its non-public
        // constructor. Every other field gets the value captured at start.
        foreach (var (f, value) in start)
            f.SetValue(null, value != null && f.FieldType == f.DeclaringType ? System.Activator.CreateInstance(f.FieldType, true) : value);
        Scenes.Init();
    }

    // Builds a level from a map and runs frames until the cube rests under control.
    protected static GameObject Play(string map, params string[] switchNames)
    {
        var cube = Scenes.Level(map, switchNames);
        // Waits up to 1000 frames for the map start to finish and the cube's rigidbody to sleep,
        // then 0.1 s more.
        for (int i = 0; i < 1000 && !(GroundManager.instance.isFinMapStart && cube.GetComponent<Rigidbody>().IsSleeping()); i++) Engine.Frame();
        Engine.Run(0.1f);
        return cube;
    }

    // Loads a scene as the game does, through ChangeSceneManager, and runs frames until its level is ready.
    protected static GameObject Enter(string scene, int chapter, int level)
    {
        GameDefine.initChapter(chapter, level);
        ChangeSceneManager.inc.gotoScene(scene);
        // 4 s covers the scene load and the level start.
        Engine.Run(4);
        return Find("cube");
    }

    /// <summary>
    /// The default 1.5 s per key lets each roll settle before the next.
    /// </summary>
    protected static void Roll(string keys, float seconds = 1.5f)
    {
        foreach (var key in keys)
        {
            Program.Press(key);
            Engine.Run(seconds);
        }
    }

    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static string At(GameObject go) => go.transform.position.ToString();
    protected static string Size(GameObject go) => go.GetComponent<Collider>().bounds.size.ToString();
    protected static float Alpha(GameObject go) => go.GetComponent<MeshRenderer>().materials[0].color.a;
    protected static string Loaded => string.Join(" ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name));
    /// <summary>
    /// The default y of -0.1 is the height of first-floor ground units, as endUnit's position
    /// shows.
    /// </summary>
    protected static Vector3 Cell(float x, float z, float y = -0.1f) => new Vector3(x, y, z);
}
