// Unity stand-in (not a physics engine): unit-box colliders, raycasts, and bodies that fall under gravity
// onto the collider below them, as ../shared/STANDIN.md describes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly List<string> names = new List<string>();
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        /// <summary>
        /// Unity's NameToLayer returns -1 for an undefined name, but this stub registers an unknown
        /// name and returns its new index, counting from 0.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!names.Contains(layerName)) names.Add(layerName);
            return names.IndexOf(layerName);
        }
        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (m, n) => m | 1 << NameToLayer(n));
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public class Collider : Component
    {
        public bool isTrigger;

        /// <summary>
        /// Every collider is the axis-aligned box around its transformed unit cube, whatever shape
        /// the Unity collider would have.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    var p = transform.TransformPoint(new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f));
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
                }
                return new Bounds(min, max);
            }
        }
    }

    public class Collision
    {
        public Collider collider;
        public Transform transform => collider.transform;
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true, isKinematic;
        public RigidbodyConstraints constraints;
        internal Collider support;

        /// <summary>
        /// Torque goes straight into angularVelocity with no mass, inertia or force mode, and
        /// nothing in this stub turns the body.
        /// </summary>
        public void AddTorque(Vector3 torque) { angularVelocity += torque; }

        bool moves => !isKinematic && useGravity && (constraints & RigidbodyConstraints.FreezePositionY) == 0;

        // How far the body is above its support (infinite without one).
        float Gap(out Collider sup)
        {
            var col = GetComponent<Collider>();
            sup = col == null || col.isTrigger ? null : Physics.Support(col);
            return sup == null ? float.PositiveInfinity : col.bounds.min.y - sup.bounds.max.y;
        }

        public bool IsSleeping() => !moves || Gap(out _) <= 1e-4f;

        internal void Step()
        {
            if (!moves) { support = null; return; }
            float gap = Gap(out var sup), dy = -gap;
            bool lands = gap <= 1e-4f;
            if (!lands)
            {
                velocity.y -= 9.81f * Time.deltaTime;
                lands = -velocity.y * Time.deltaTime >= gap;
                if (!lands) dy = velocity.y * Time.deltaTime;
            }
            transform.position += new Vector3(0, dy, 0);
            if (!lands) { support = null; return; }
            velocity = Vector3.zero;
            if (support == sup) return;
            support = sup;
            foreach (var b in Engine.behaviours.Where(x => x.gameObject == gameObject).ToList())
                Engine.Send(b, "OnCollisionEnter", new Collision { collider = sup });
        }
    }

    public static class Physics
    {
        const float Eps = 1e-3f;
        static IEnumerable<Collider> Colliders => Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Collider>()).Where(c => c != null);

        // The highest non-trigger collider of another object that holds the body's centre inside in x and z, with its top not above it.
        internal static Collider Support(Collider body)
        {
            Vector3 c = body.bounds.center;
            return Colliders.Where(o => o.gameObject != body.gameObject && !o.isTrigger).Select(o => (o, b: o.bounds))
                .Where(x => x.b.min.x + Eps < c.x && c.x < x.b.max.x - Eps && x.b.min.z + Eps < c.z && c.z < x.b.max.z - Eps && x.b.max.y <= c.y + Eps)
                .OrderByDescending(x => x.b.max.y).Select(x => x.o).FirstOrDefault();
        }

        internal static void Step()
        {
            foreach (var rb in Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody>()).Where(r => r != null).ToList())
                rb.Step();
        }

        /// <summary>
        /// Unlike Unity, direction is not normalized, so maxDistance counts lengths of direction,
        /// and the hit carries only the point.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            foreach (var col in Colliders.Where(c => (layerMask >> c.gameObject.layer & 1) != 0))
            {
                // The ray in the box's own space, where the box is [-0.5, 0.5] on each axis.
                Vector3 o = col.transform.InverseTransformPoint(origin), d = col.transform.InverseTransformPoint(origin + direction) - o;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    inside &= Math.Abs(o[i]) <= 0.5f;
                    if (Math.Abs(d[i]) < 1e-9f)
                    {
                        if (Math.Abs(o[i]) > 0.5f) exit = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (-0.5f - o[i]) / d[i], t2 = (0.5f - o[i]) / d[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (inside || exit < enter || enter < 0 || enter > maxDistance || enter >= best) continue;
                best = enter;
                hitInfo = new RaycastHit { point = origin + direction * enter };
            }
            return best < float.PositiveInfinity;
        }
    }
}
