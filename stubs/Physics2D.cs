// Stand-in for the Unity engine: plain 2D physics. Bodies move by their velocity, colliders are boxes,
// a solid collider without a body stops a body's solid colliders (per axis, so they slide), overlaps
// send trigger and collision messages, rays hit boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Moves each body only by its velocity, with no gravity, mass or drag, unlike Unity, where a
    /// dynamic Rigidbody2D falls under gravity by default; Step then pairs the touching colliders
    /// and sends their messages, and raycasts test the same boxes. Every collider, a capsule
    /// included, acts as the axis-aligned box around its turned size and offset, whereas Unity uses
    /// the real shape.
    /// </summary>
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

        static bool Overlap((Vector2 min, Vector2 max) a, (Vector2 min, Vector2 max) b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;

        /// <summary>One physics step: bodies move, then each touching pair gets its messages. A move
        /// on an axis that would put a body's solid collider into a static solid one is not made, and
        /// that pair touches; colliders that already overlapped don't block each other.</summary>
        internal static void Step(float dt)
        {
            List<Collider2D> all = Colliders();
            var bodies = all.ToDictionary(c => c, c => c.attachedRigidbody);
            // Only solid colliders without a body stop a move, so two bodies pass through each
            // other here, where dynamic bodies in Unity would collide.
            var walls = all.Where(c => !c.isTrigger && bodies[c] == null).ToDictionary(c => c, c => c.Bounds());
            var blocked = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D rb in EngineHost.Live().Select(t => t.GetComponent<Rigidbody2D>()).Where(rb => rb != null).ToList())
            {
                List<Collider2D> solids = all.Where(c => !c.isTrigger && bodies[c] == rb).ToList();
                var free = walls.Where(w => !solids.Any(s => Overlap(s.Bounds(), w.Value))).ToList();
                foreach (Vector2 move in new[] { new Vector2(rb.velocity.x * dt, 0), new Vector2(0, rb.velocity.y * dt) })
                {
                    Vector3 from = rb.transform.position;
                    rb.transform.position += (Vector3)move;
                    var hits = solids.SelectMany(s => free.Where(w => Overlap(s.Bounds(), w.Value)).Select(w => (s, w.Key))).ToList();
                    if (hits.Count == 0) continue;
                    rb.transform.position = from;
                    blocked.UnionWith(hits);
                }
            }

            var bounds = all.ToDictionary(c => c, c => c.Bounds());
            var now = new List<(Collider2D, Collider2D)>();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in all.Where(c => bodies[c] != null))
                foreach (Collider2D b in all)
                {
                    if (a == b || bodies[a] == bodies[b] || touching.Contains((b, a))) continue;
                    if (Overlap(bounds[a], bounds[b]) || blocked.Contains((a, b)))
                    {
                        now.Add((a, b));
                        touching.Add((a, b));
                    }
                }
            var before = contacts.ToHashSet();
            foreach (var pair in now)
            {
                bool known = before.Contains(pair) || before.Contains((pair.Item2, pair.Item1));
                // Solid pairs get only OnCollisionEnter2D; Unity also sends OnCollisionStay2D and
                // OnCollisionExit2D, which this stub never sends.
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
