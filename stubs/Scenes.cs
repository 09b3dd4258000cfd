// Unity stand-in (not Unity): scenes load and unload at the end of the frame; sceneLoaded tells the host to build one.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public class Scene
    {
        internal bool loaded;
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<Scene> scenes = new List<Scene>();
        static readonly List<System.Action> pending = new List<System.Action>();
        internal static Scene active, loading;

        /// <summary>Tells the host to build the objects of a scene just loaded; what it makes then belongs to that scene.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount => scenes.Count;
        public static Scene GetSceneAt(int index) => scenes[index];

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        /// <summary>
        /// Loading waits until ProcessPending runs, and sceneLoaded then asks the host to build the
        /// scene, since no scene data exists here.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => pending.Add(() => Load(sceneName, mode));
        /// <summary>
        /// This returns nothing rather than an AsyncOperation, and it unloads even the last scene,
        /// which leaves active null.
        /// </summary>
        public static void UnloadSceneAsync(Scene scene) => pending.Add(() => Unload(scene));

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in Engine.objects.Where(o => !o.kept && o.transform.parent == null).ToList()) Engine.DestroyNow(go);
                foreach (var s in scenes) s.loaded = false;
                scenes.Clear();
            }
            var scene = new Scene { name = sceneName, loaded = true };
            scenes.Add(scene);
            if (mode == LoadSceneMode.Single || active == null) active = scene;
            loading = scene;
            sceneLoaded?.Invoke(scene, mode);
            loading = null;
        }

        static void Unload(Scene scene)
        {
            if (!scenes.Remove(scene)) return;
            scene.loaded = false;
            foreach (var go in Engine.objects.Where(o => o.scene == scene && o.transform.parent == null).ToList()) Engine.DestroyNow(go);
            if (active == scene) active = scenes.FirstOrDefault();
        }

        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                var ops = pending.ToList();
                pending.Clear();
                ops.ForEach(op => op());
            }
        }

        internal static void Clear()
        {
            scenes.Clear();
            pending.Clear();
            active = loading = null;
        }
    }
}
