// Stand-in for the Unity engine: plain 2D physics. Bodies move by their velocity, colliders are boxes,
// overlaps send trigger and collision messages, rays hit boxes; nothing blocks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        Vector2 m_Velocity;
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        /// <summary>The world box around the turned collider: min and max corners.</summary>
        internal (Vector2 min, Vector2 max) Bounds()
        {
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = -min;
            foreach (var (sx, sy) in new[] { (-1, -1), (-1, 1), (1, -1), (1, 1) })
            {
                Vector2 corner = transform.position + transform.rotation * new Vector3(offset.x + sx * size.x / 2, offset.y + sy * size.y / 2);
                min = new Vector2(Math.Min(min.x, corner.x), Math.Min(min.y, corner.y));
                max = new Vector2(Math.Max(max.x, corner.x), Math.Max(max.y, corner.y));
            }
            return (min, max);
        }
    }

    public class BoxCollider2D : Collider2D { }

    public class CapsuleCollider2D : Collider2D { }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics2D
    {
        const int IgnoreRaycastLayer = 2;
        internal static List<(Collider2D, Collider2D)> contacts = new List<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() => EngineHost.Live()
            .SelectMany(t => t.gameObject.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        /// <summary>One physics step: bodies move, then each touching pair gets its messages.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in EngineHost.Live().Select(t => t.GetComponent<Rigidbody2D>()).Where(rb => rb != null).ToList())
                rb.transform.position += (Vector3)(rb.velocity * dt);

            List<Collider2D> all = Colliders();
            var bounds = all.ToDictionary(c => c, c => c.Bounds());
            var bodies = all.ToDictionary(c => c, c => c.attachedRigidbody);
            var now = new List<(Collider2D, Collider2D)>();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in all.Where(c => bodies[c] != null))
                foreach (Collider2D b in all)
                {
                    if (a == b || bodies[a] == bodies[b] || touching.Contains((b, a))) continue;
                    var (aMin, aMax) = bounds[a];
                    var (bMin, bMax) = bounds[b];
                    if (aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y)
                    {
                        now.Add((a, b));
                        touching.Add((a, b));
                    }
                }
            var before = contacts.ToHashSet();
            foreach (var pair in now)
            {
                bool known = before.Contains(pair) || before.Contains((pair.Item2, pair.Item1));
                if (pair.Item1.isTrigger || pair.Item2.isTrigger) Send(pair, known ? "OnTriggerStay2D" : "OnTriggerEnter2D");
                else if (!known) Send(pair, "OnCollisionEnter2D");
            }
            foreach (var pair in contacts.Where(p => !touching.Contains(p) && !touching.Contains((p.Item2, p.Item1))))
                if (pair.Item1.isTrigger || pair.Item2.isTrigger) Send(pair, "OnTriggerExit2D");
            contacts = now;
        }

        // Each side's scripts hear of the other collider.
        static void Send((Collider2D a, Collider2D b) pair, string message)
        {
            bool collision = message.StartsWith("OnCollision");
            if (pair.a) EngineHost.SendToObject(pair.a.gameObject, message, collision ? new Collision2D { collider = pair.b } : pair.b);
            if (pair.b) EngineHost.SendToObject(pair.b.gameObject, message, collision ? new Collision2D { collider = pair.a } : pair.a);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity) =>
            RaycastAll(origin, direction, distance).FirstOrDefault();

        /// <summary>Every enabled collider along the ray, nearest first, triggers too, but none on the
        /// Ignore Raycast layer; one that the ray starts in is hit at distance 0.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            Vector2 d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders().Where(c => c.gameObject.layer != IgnoreRaycastLayer))
            {
                var (min, max) = c.Bounds();
                float near = 0, far = distance;
                bool hit = true;
                foreach (var (o, v, lo, hi) in new[] { (origin.x, d.x, min.x, max.x), (origin.y, d.y, min.y, max.y) })
                {
                    if (Math.Abs(v) < 1e-6f)
                    {
                        if (o < lo || o > hi) hit = false;
                        continue;
                    }
                    float t1 = (lo - o) / v, t2 = (hi - o) / v;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (hit && near <= far) hits.Add(new RaycastHit2D { collider = c, distance = near });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
