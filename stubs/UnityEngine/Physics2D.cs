// Stand-in for the Unity engine's 2D physics: every enabled 2D collider is a box (offset and size
// times the object's scale). OnCollisionEnter2D is sent when two boxes, one of them with a
// Rigidbody2D, start to overlap; Raycast tests the boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        /// <summary>The box that stands for the collider's shape, in the object's local units.</summary>
        public Vector2 size = Vector2.one;
        public Vector2 offset;
        public bool isTrigger;

        /// <summary>
        /// Rotation is ignored: the box is only offset and scaled, while Unity's bounds enclose the
        /// rotated shape.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0),
                    new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public class BoxCollider2D : Collider2D { }
    public class PolygonCollider2D : Collider2D { }
    public class EdgeCollider2D : Collider2D { }
    /// <summary>
    /// Has no members, so nothing here applies gravity or velocity or moves a body; it only marks
    /// which colliders share a body.
    /// </summary>
    public class Rigidbody2D : Component { }

    /// <summary>A 3D collider: only its enabled flag is used.</summary>
    public class Collider : Component { public bool enabled = true; }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct ContactPoint2D { public Vector2 point; }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        /// <summary>The layer collision matrix of the project's physics settings.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignored.Add((layer1, layer2)); ignored.Add((layer2, layer1)); }
            else { ignored.Remove((layer1, layer2)); ignored.Remove((layer2, layer1)); }
        }

        internal static void Reset() => touching.Clear();

        static List<Collider2D> Live() => EngineHost.Objects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;


        internal static void Simulate()
        {
            List<Collider2D> live = Live();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    // isTrigger is not checked, so trigger colliders get OnCollisionEnter2D like
                    // solid ones, whereas Unity sends OnTriggerEnter2D for a trigger pair instead.
                    if (!a.isActiveAndEnabled || !b.isActiveAndEnabled || ignored.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
                    // Colliders on one body, or on no body at all, never collide.
                    if (a.GetComponentInParent<Rigidbody2D>() == b.GetComponentInParent<Rigidbody2D>()) continue;
                    if (!Overlap(a.bounds, b.bounds)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    Notify(a, b);
                    if (a.isActiveAndEnabled && b.isActiveAndEnabled) Notify(b, a);
                }
            touching = now;
        }

        static void Notify(Collider2D self, Collider2D other)
        {
            var col = new Collision2D { collider = other, otherCollider = self };
            var receivers = new List<GameObject> { self.gameObject };
            Rigidbody2D body = self.GetComponentInParent<Rigidbody2D>();
            if (body != null && body.gameObject != self.gameObject) receivers.Add(body.gameObject);
            foreach (GameObject g in receivers)
                foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>().Where(m => m.isActiveAndEnabled).ToList())
                    EngineHost.Send(mb, "OnCollisionEnter2D", col);
        }


        /// <summary>The nearest box on the ray within distance whose object's layer is in layerMask.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.magnitude > 0 ? direction * (1f / direction.magnitude) : direction;
            RaycastHit2D best = default;
            float bestT = float.MaxValue;
            foreach (Collider2D c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                float t0 = 0, t1 = distance;
                if (!Slab(origin.x, d.x, b.min.x, b.max.x, ref t0, ref t1) || !Slab(origin.y, d.y, b.min.y, b.max.y, ref t0, ref t1)) continue;
                if (t0 < bestT) { bestT = t0; best = new RaycastHit2D { collider = c, point = origin + d * t0, distance = t0 }; }
            }
            return best;
        }

        static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            if (a > b) (a, b) = (b, a);
            t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
            return t0 <= t1;
        }
    }
}
