// A small working replacement of DOTween (not DOTween's code): linear tweens of transforms and colours,
// stepped once a frame by the Unity stand-in, as ../shared/STANDIN.md describes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// These tweens start on their own and cannot be killed, paused or looped, unlike DOTween's.
    /// </summary>
    public class Tween
    {
        internal static readonly List<Tween> all = new List<Tween>();
        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Action begin;
        readonly Action<float> apply;
        float delay, elapsed;
        bool started;
        TweenCallback onStart, onComplete;

        internal Tween(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
            all.Add(this);
        }

        public Tween SetDelay(float delay) { this.delay = delay; return this; }
        public Tween OnStart(TweenCallback action) { onStart = action; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

        internal static void StepAll(float dt)
        {
            foreach (var t in all.ToList())
            {
                if (t.target == null) { all.Remove(t); continue; }
                t.elapsed += dt;
                if (t.elapsed < t.delay) continue;
                if (!t.started)
                {
                    t.started = true;
                    t.begin();
                    t.onStart?.Invoke();
                }
                // Progress is always linear, while DOTween eases with OutQuad by default. A zero
                // or negative duration jumps to the end value on the first step after the delay.
                float p = t.duration <= 0 ? 1 : Math.Min(1, (t.elapsed - t.delay) / t.duration);
                t.apply(p);
                if (p < 1) continue;
                all.Remove(t);
                t.onComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Tween To<T>(UnityEngine.Object target, Func<T> get, Action<T> set, T end, Func<T, T, float, T> lerp, float duration)
        {
            T from = default;
            return new Tween(target, duration, () => from = get(), p => set(p >= 1 ? end : lerp(from, end, p)));
        }

        static Tween To(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float duration) =>
            To(target, get, set, end, (a, b, p) => a + (b - a) * p, duration);

        static Vector3 With(Vector3 v, int axis, float value)
        {
            if (axis == 0) v.x = value; else if (axis == 1) v.y = value; else v.z = value;
            return v;
        }

        public static Tween DOMove(this Transform t, Vector3 endValue, float duration) =>
            To(t, () => t.position, v => t.position = v, endValue, Vector3.LerpUnclamped, duration);
        public static Tween DOMoveX(this Transform t, float endValue, float duration) =>
            To(t, () => t.position.x, x => t.position = With(t.position, 0, x), endValue, duration);
        public static Tween DOMoveY(this Transform t, float endValue, float duration) =>
            To(t, () => t.position.y, y => t.position = With(t.position, 1, y), endValue, duration);
        public static Tween DOScale(this Transform t, Vector3 endValue, float duration) =>
            To(t, () => t.localScale, v => t.localScale = v, endValue, Vector3.LerpUnclamped, duration);
        public static Tween DOScaleX(this Transform t, float endValue, float duration) =>
            To(t, () => t.localScale.x, x => t.localScale = With(t.localScale, 0, x), endValue, duration);
        public static Tween DOScaleY(this Transform t, float endValue, float duration) =>
            To(t, () => t.localScale.y, y => t.localScale = With(t.localScale, 1, y), endValue, duration);
        public static Tween DORotate(this Transform t, Vector3 endValue, float duration) =>
            To(t, () => t.rotation, q => t.rotation = q, Quaternion.Euler(endValue), Quaternion.Lerp, duration);
        public static Tween DOColor(this Material m, Color endValue, float duration) =>
            To(m, () => m.color, c => m.color = c, endValue, Color.LerpUnclamped, duration);
        public static Tween DOColor(this Image i, Color endValue, float duration) =>
            To(i, () => i.color, c => i.color = c, endValue, Color.LerpUnclamped, duration);
        public static Tween DOColor(this RawImage i, Color endValue, float duration) =>
            To(i, () => i.color, c => i.color = c, endValue, Color.LerpUnclamped, duration);
    }
}
