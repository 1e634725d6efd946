// Stand-in for the Unity engine's 2D physics (plain moves, box overlaps for triggers, ray queries).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        internal static readonly List<Rigidbody2D> all = new List<Rigidbody2D>();
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
        internal override void OnAttach() => all.Add(this);
        internal override void OnDetach() => all.Remove(this);
    }

    public class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> all = new List<Collider2D>();
        internal virtual Vector2 Size => Vector2.zero;
        internal override void OnAttach() => all.Add(this);
        internal override void OnDetach() => all.Remove(this);

        /// <summary>
        /// The box keeps to the axes and is centred on the transform position, so rotation is
        /// ignored, unlike a Unity BoxCollider2D, which turns with its transform.
        /// </summary>
        internal void Box(out Vector2 min, out Vector2 max)
        {
            Vector3 s = transform.lossyScale, p = transform.position;
            Vector2 size = Size, h = new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
            min = (Vector2)p - h;
            max = (Vector2)p + h;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Size => size;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Transform transform => collider != null ? collider.transform : null;
    }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int v) => new LayerMask { m_Mask = v };
    }

    public static class Physics2D
    {
        static readonly Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<long> pairs = new HashSet<long>();

        internal static void Clear() => pairs.Clear();

        internal static void Step(float dt)
        {
            foreach (var rb in Rigidbody2D.all.ToArray())
            {
                if (!rb.gameObject.activeInHierarchy) continue;
                rb.velocity += gravity * rb.gravityScale * dt;
                var t = rb.transform;
                t.position += (Vector3)(rb.velocity * dt);
                if (rb.angularVelocity != 0) t.rotation = Quaternion.AngleAxis(rb.angularVelocity * dt, Vector3.forward) * t.rotation;
            }
            var live = Collider2D.all.FindAll(c => c.isActiveAndEnabled);
            int n = live.Count;
            var min = new Vector2[n];
            var max = new Vector2[n];
            for (int i = 0; i < n; i++) live[i].Box(out min[i], out max[i]);
            var order = new int[n];
            var keys = new float[n];
            for (int i = 0; i < n; i++) { order[i] = i; keys[i] = min[i].x; }
            Array.Sort(keys, order);
            var now = new HashSet<long>();
            var fresh = new List<(int, int)>();
            for (int oi = 0; oi < n; oi++)
                for (int oj = oi + 1; oj < n && keys[oj] < max[order[oi]].x; oj++)
                {
                    int i = Math.Min(order[oi], order[oj]), j = Math.Max(order[oi], order[oj]);
                    if (min[j].x >= max[i].x || min[i].x >= max[j].x || min[i].y >= max[j].y || min[j].y >= max[i].y) continue;
                    Collider2D a = live[i], b = live[j];
                    if (a.gameObject == b.gameObject) continue;
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    now.Add(key);
                    if (!pairs.Contains(key)) fresh.Add((i, j));
                }
            fresh.Sort();
            pairs = now;
            // Every newly overlapping pair gets OnTriggerEnter2D, with no isTrigger flag, no
            // Rigidbody2D needed, no pushing apart, and no OnTriggerStay2D or OnTriggerExit2D,
            // unlike Unity, which sends trigger messages only for trigger colliders when one side
            // has a Rigidbody2D.
            foreach (var (i, j) in fresh) { Trigger(live[i], live[j]); Trigger(live[j], live[i]); }
        }

        static void Trigger(Collider2D to, Collider2D other)
        {
            if (to.isActiveAndEnabled && other.isActiveAndEnabled) to.gameObject.Send("OnTriggerEnter2D", other, false);
        }

        static bool Hits(Collider2D c, int layerMask) => c.isActiveAndEnabled && (layerMask & (1 << c.gameObject.layer)) != 0;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = default(RaycastHit2D);
            float best = float.MaxValue;
            Vector2 d = direction.normalized;
            foreach (var c in Collider2D.all)
            {
                if (!Hits(c, layerMask)) continue;
                c.Box(out var min, out var max);
                float enter = 0, exit = float.MaxValue;
                if (!Slab(origin.x, d.x, min.x, max.x, ref enter, ref exit) || !Slab(origin.y, d.y, min.y, max.y, ref enter, ref exit)) continue;
                if (enter <= distance && enter < best) { best = enter; hit = new RaycastHit2D { collider = c, point = origin + d * enter }; }
            }
            return hit;
        }

        static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }

        /// <summary>
        /// The ray's direction is ignored: a hit needs the origin's x and y to lie inside a box,
        /// and the distance is the collider's z minus the origin's z, unlike Unity, which casts
        /// along the ray.
        /// </summary>
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance, int layerMask)
        {
            var hit = default(RaycastHit2D);
            float best = float.MaxValue;
            Vector3 o = ray.origin;
            foreach (var c in Collider2D.all)
            {
                if (!Hits(c, layerMask)) continue;
                c.Box(out var min, out var max);
                if (o.x < min.x || o.x > max.x || o.y < min.y || o.y > max.y) continue;
                float z = c.transform.position.z - o.z;
                if (z >= 0 && z <= distance && z < best) { best = z; hit = new RaycastHit2D { collider = c }; }
            }
            return hit;
        }
    }
}
