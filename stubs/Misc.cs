// Unity stand-in (not Unity): time, input codes, settings, resources, sound and rendering, kept plain:
// art is a named blank object, sound is recorded for the host, nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 seconds for every frame, so game time moves exactly by frames, unlike
        /// Unity's measured frame time.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time { get; internal set; }
    }

    public enum KeyCode { None, A, D, S, W }

    public static class Screen
    {
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }

    public static class GUI
    {
        public static void Label(Rect position, string text) => Engine.labels.Add(text);
    }

    /// <summary>Settings kept in PlayerPrefs.txt in the working directory, one "key=value" a line.</summary>
    public static class PlayerPrefs
    {
        const string File = "PlayerPrefs.txt";
        static Dictionary<string, int> prefs;

        static Dictionary<string, int> Prefs => prefs ??= System.IO.File.Exists(File)
            ? System.IO.File.ReadAllLines(File).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        static void Save() => System.IO.File.WriteAllLines(File, Prefs.Select(p => p.Key + "=" + p.Value));

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static int GetInt(string key) => Prefs.TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value) { Prefs[key] = value; Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        /// <summary>The host's part: registers a prefab (or other object) under a path. A prefab leaves the scene.</summary>
        public static void Register(string path, Object obj)
        {
            registry[path] = obj;
            if (obj is GameObject go)
            {
                var tree = go.Tree().ToList();
                foreach (var o in tree) { o.asset = true; o.scene = null; }
                Engine.objects.RemoveAll(tree.Contains);
                Engine.behaviours.RemoveAll(b => tree.Contains(b.gameObject));
            }
        }

        public static Object Load(string path) => registry.TryGetValue(path, out var o) ? o : null;

        /// <summary>
        /// For a path that was not registered, an audio clip, texture or sprite type gives a new
        /// blank object named after the path, where Unity would give null.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (registry.TryGetValue(path, out var o)) return o;
            if (systemTypeInstance != typeof(AudioClip) && systemTypeInstance != typeof(Texture) && systemTypeInstance != typeof(Sprite)) return null;
            var art = (Object)Activator.CreateInstance(systemTypeInstance);
            art.name = path;
            return art;
        }
    }

    public class AudioClip : Object { }
    public class Texture : Object { }
    public class Sprite : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop is called, while in Unity it turns false once the clip
        /// ends.
        /// </summary>
        public void Play() { isPlaying = true; Engine.sounds.Add(clip != null ? clip.name : gameObject.name); }
        public void Stop() { isPlaying = false; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
        public Material[] materials = { new Material() };
        internal override Component Clone()
        {
            var copy = (MeshRenderer)base.Clone();
            copy.materials = materials.Select(m => new Material { color = m.color }).ToArray();
            return copy;
        }
    }
}
