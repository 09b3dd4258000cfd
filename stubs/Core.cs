// Unity stand-in (not Unity): objects, components, transforms and behaviours, as ../shared/STANDIN.md describes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }
        internal virtual bool dead => destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.dead, bn = b is null || b.dead;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object x ? this == x : base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only a GameObject can be copied here, so passing a component throws
        /// InvalidCastException. Unity instead clones the component's whole object and returns the
        /// copied component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)((GameObject)(Object)original).Clone(null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Instantiate(original);
            ((GameObject)(Object)copy).transform.position = position;
            ((GameObject)(Object)copy).transform.rotation = rotation;
            return copy;
        }
        /// <summary>
        /// Passing a component throws InvalidCastException here, while Unity removes just that
        /// component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.toDestroy.Add((GameObject)obj);
        public static void DontDestroyOnLoad(Object obj)
        {
            var go = (GameObject)obj;
            go.kept = true;
            go.scene = null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool dead => gameObject.dead;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        /// <summary>
        /// Field values are copied as they are, so a reference into the copied hierarchy still
        /// points at the original. Unity remaps such references to the copies.
        /// </summary>
        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
        internal override Component Clone()
        {
            var copy = (MonoBehaviour)base.Clone();
            copy.started = false;
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        bool active = true;
        internal bool kept, asset;
        internal Scene scene;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            scene = SceneManager.loading ?? SceneManager.active;
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => active && !dead && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes: no OnEnable or OnDisable is sent. A behaviour added while its
        /// object was inactive never gets Awake here, while Unity sends Awake on the first
        /// activation.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public T GetComponent<T>() where T : Component => (T)components.FirstOrDefault(c => c is T);

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b && !asset)
            {
                Engine.behaviours.Add(b);
                if (activeInHierarchy) Engine.Send(b, "Awake");
            }
            return c;
        }

        internal GameObject Clone(Transform parent)
        {
            var copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, layer = layer, active = active };
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (var c in components.Skip(1)) copy.Add(c.Clone());
            foreach (Transform child in transform) child.gameObject.Clone(copy.transform);
            return copy;
        }

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

        static IEnumerable<GameObject> Live => Engine.objects.Where(o => o.activeInHierarchy && (o.scene == null || o.scene.loaded));
        public static GameObject Find(string name) => Live.FirstOrDefault(o => o.name == name);
        /// <summary>
        /// A tag that no object carries gives an empty array here, where Unity throws if the tag is
        /// not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Live.Where(o => o.tag == tag).ToArray();
        public static GameObject FindGameObjectWithTag(string tag) => Live.FirstOrDefault(o => o.tag == tag);
    }

    // The scripts turn and move only in world space.
    public enum Space { World }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// With worldPositionStays, only position and rotation are kept and localScale is left
        /// unchanged, while Unity also adjusts the scale.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            var q = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parent == null ? q : parent.TransformPoint(q);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = Quaternion.Inverse(localRotation) * ((parent == null ? p : parent.InverseTransformPoint(p)) - localPosition);
            return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public void Rotate(Vector3 eulers, Space relativeTo) => rotation = Quaternion.Euler(eulers) * rotation;
        public void Translate(Vector3 translation, Space relativeTo) => position += translation;

        /// <summary>
        /// Matches direct children by exact name only, so a path such as "a/b" finds nothing here,
        /// while Unity follows it.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        public Transform GetChild(int index) => children[index];
        public int childCount => children.Count;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    /// <summary>The host's part: runs frames in Unity's order and clears the world.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        /// <summary>The clips (or, with none, the objects) that AudioSource.Play played, for the host to report.</summary>
        public static readonly List<string> sounds = new List<string>();
        /// <summary>The texts that GUI.Label drew in the last frame.</summary>
        public static readonly List<string> labels = new List<string>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var m))
                messages[key] = m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(b, m.GetParameters().Length == 0 ? null : args);
        }

        static void Each(string message, bool start = false)
        {
            foreach (var b in behaviours.ToList())
                if (b.started != start && b.gameObject.activeInHierarchy)
                {
                    if (start) b.started = true;
                    Send(b, message);
                }
        }

        /// <summary>
        /// Sends only Start, FixedUpdate, Update and OnGUI, one pass each a frame. Unity also sends
        /// LateUpdate, OnEnable, OnDisable and OnDestroy, and runs FixedUpdate on its own timestep.
        /// </summary>
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            Each("Start", true);
            Each("FixedUpdate");
            Physics.Step();
            Each("Update");
            foreach (var call in invokes.Where(i => i.due <= Time.time + 1e-4f).ToList())
            {
                invokes.Remove(call);
                if (call.target != null) Send(call.target, call.method);
            }
            DG.Tweening.Tween.StepAll(Time.deltaTime);
            labels.Clear();
            Each("OnGUI");
            foreach (var go in toDestroy.ToList()) DestroyNow(go);
            toDestroy.Clear();
            SceneManager.ProcessPending();
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            for (int n = (int)MathF.Round(seconds / Time.deltaTime); n > 0; n--) Frame();
        }

        internal static void DestroyNow(GameObject go)
        {
            foreach (var o in go.Tree().ToList()) o.destroyed = true;
            go.transform.parent?.children.Remove(go.transform);
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.gameObject.destroyed);
        }

        /// <summary>Clears the whole world: objects, scenes, timers, tweens, registered resources and time.</summary>
        public static void Reset()
        {
            foreach (var o in objects) o.destroyed = true;
            objects.Clear();
            behaviours.Clear();
            invokes.Clear();
            toDestroy.Clear();
            sounds.Clear();
            labels.Clear();
            DG.Tweening.Tween.all.Clear();
            SceneManager.Clear();
            Resources.registry.Clear();
            Time.time = 0;
        }
    }
}
