// Stand-in for Unity's 2D physics, plain: each fixed step moves the bodies (gravity, velocity, forces),
// stops a falling body on top of a solid collider, and sends OnTriggerEnter2D/Exit2D and
// OnCollisionEnter2D/Exit2D to both sides. Axis-aligned boxes and circles; rotation is ignored.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public float mass = 1;
        public bool isKinematic;
        public bool simulated = true;
        public bool freezeRotation;
        [NonSerialized] internal Vector2 _force;
        static Rigidbody2D() => System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Physics2D).TypeHandle);
        /// <summary>
        /// Static reads back as Kinematic in this stub, because both only set isKinematic, unlike
        /// Unity, which keeps the three body types apart.
        /// </summary>
        public RigidbodyType2D bodyType { get => isKinematic ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; set => isKinematic = value != RigidbodyType2D.Dynamic; }
        public Vector2 position => transform.position;
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += force / mass; else _force += force;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal abstract (Vector2 min, Vector2 max) Box();
        internal Vector2 Center => transform.TransformPoint(offset);
        /// <summary>Overlapping, or within the contact offset (skin) when given: two solid colliders touch.</summary>
        internal virtual bool Overlaps(Collider2D o, float skin = 0)
        {
            var (a0, a1) = Box(); var (b0, b1) = o.Box();
            return a0.x < b1.x + skin && b0.x < a1.x + skin && a0.y < b1.y + skin && b0.y < a1.y + skin;
        }
        public Bounds bounds { get { var (a, b) = Box(); return new Bounds((a + b) / 2, b - a); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override (Vector2, Vector2) Box()
        {
            var s = transform.lossyScale;
            var half = new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) / 2;
            return (Center - half, Center + half);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        /// <summary>
        /// A circle is handled as the square around it for overlaps and casts, unlike Unity, which
        /// uses the true circle.
        /// </summary>
        internal override (Vector2, Vector2) Box() { var r = new Vector2(WorldRadius, WorldRadius); return (Center - r, Center + r); }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents => size / 2;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
        public Rigidbody2D rigidbody => collider?.attachedRigidbody;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        public static bool queriesHitTriggers = true;
        /// <summary>
        /// AllLayers is the default mask of the queries below, so the Ignore Raycast layer is hit
        /// too, unlike Unity, whose default raycast mask leaves that layer out.
        /// </summary>
        public const int AllLayers = -1;
        static HashSet<(Collider2D, Collider2D)> _contacts = new HashSet<(Collider2D, Collider2D)>();

        static Physics2D() { Engine.FixedStep += Simulate; }

        static List<Collider2D> Colliders() =>
            Engine.SceneObjects(false).OfType<Collider2D>().Where(c => c.enabled).ToList();

        static void Simulate()
        {
            float dt = Time.fixedDeltaTime;
            var colliders = Colliders();
            foreach (var rb in Engine.SceneObjects(false).OfType<Rigidbody2D>().ToList())
            {
                if (!rb.simulated || rb._destroyed) continue;
                var t = rb.transform;
                Vector3 before = t.position;
                if (!rb.isKinematic) rb.velocity += (gravity * rb.gravityScale + rb._force / rb.mass) * dt;
                rb._force = Vector2.zero;
                t.position = before + (Vector3)(rb.velocity * dt);
                // Only a falling body gets a response, and only one that lands on a solid top;
                // there is no side blocking, bounce or friction as in Unity's solver.
                if (rb.isKinematic || rb.velocity.y > 0) continue;
                // land on a solid collider whose top the centre of the body's solid collider was above before this
                // step, pushing an overlapping body back out as Unity does
                foreach (var own in rb.GetComponentsInChildren<Collider2D>().Where(c => !c.isTrigger && c.enabled))
                {
                    float lift = t.position.y - before.y;
                    foreach (var o in colliders)
                    {
                        if (o.isTrigger || o._destroyed || o.attachedRigidbody == rb || !own.Overlaps(o)) continue;
                        var (a0, a1) = own.Box(); var (_, b1) = o.Box();
                        if ((a0.y + a1.y) / 2 - lift < b1.y) continue;
                        t.position += new Vector3(0, b1.y - a0.y, 0);
                        rb.velocity = new Vector2(rb.velocity.x, 0);
                        break;
                    }
                }
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i]; var b = colliders[j];
                    if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
                    if (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) continue;
                    if (a.Overlaps(b, a.isTrigger || b.isTrigger ? 0 : 0.01f)) now.Add((a, b));
                }
            foreach (var p in now.Where(p => !_contacts.Contains(p)).ToList()) Send(p, "Enter");
            foreach (var p in _contacts.Where(p => !now.Contains(p)).ToList()) Send(p, "Exit");
            _contacts = now;
        }

        /// <summary>
        /// Only Enter and Exit are sent; the Stay messages that Unity sends on each step while a
        /// pair keeps touching never come in this stub.
        /// </summary>
        static void Send((Collider2D a, Collider2D b) p, string phase)
        {
            bool trigger = p.a.isTrigger || p.b.isTrigger;
            Tell(p.a, p.b, trigger, phase);
            Tell(p.b, p.a, trigger, phase);
        }

        static void Tell(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            if (self._destroyed || self.gameObject == null || !self.gameObject.Live) return;
            if (other._destroyed && phase == "Enter") return;
            var targets = self.GetComponents<MonoBehaviour>().ToList();
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.AddRange(rb.GetComponents<MonoBehaviour>());
            object arg = trigger ? (object)other : new Collision2D { collider = other, otherCollider = self };
            foreach (var m in targets)
                if (!m._destroyed) Engine.Call(m, (trigger ? "OnTrigger" : "OnCollision") + phase + "2D", new[] { arg });
        }

        static bool InMask(Collider2D c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = AllLayers)
        {
            var d = direction.normalized;
            RaycastHit2D best = default;
            float bestT = distance;
            foreach (var c in Colliders())
            {
                if (!InMask(c, layerMask) || (c.isTrigger && !queriesHitTriggers)) continue;
                var (mn, mx) = c.Box();
                if (!RayBox(origin, d, mn, mx, out float t, out Vector2 n) || t > bestT) continue;
                bestT = t;
                best = new RaycastHit2D { collider = c, point = origin + d * t, normal = n, distance = t };
            }
            return best;
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = AllLayers)
        {
            var d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Colliders())
            {
                if (!InMask(c, layerMask) || (c.isTrigger && !queriesHitTriggers)) continue;
                var (mn, mx) = c.Box();
                var r = new Vector2(radius, radius);
                // The box is widened by the radius on each axis, a square rather than a true
                // circle sweep, and point is the circle's centre at the hit rather than the
                // contact point that Unity gives.
                if (RayBox(origin, d, mn - r, mx + r, out float t, out Vector2 n) && t <= distance)
                    hits.Add(new RaycastHit2D { collider = c, point = origin + d * t, normal = n, distance = t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>Slab test; a ray starting inside the box hits at 0.</summary>
        static bool RayBox(Vector2 o, Vector2 d, Vector2 mn, Vector2 mx, out float t, out Vector2 normal)
        {
            float t0 = 0, t1 = float.PositiveInfinity;
            normal = -d;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y, lo = axis == 0 ? mn.x : mn.y, hi = axis == 0 ? mx.x : mx.y;
                if (Math.Abs(da) < 1e-8f) { if (oa < lo || oa > hi) { t = 0; return false; } continue; }
                float a = (lo - oa) / da, b = (hi - oa) / da;
                if (a > b) (a, b) = (b, a);
                if (a > t0) { t0 = a; normal = axis == 0 ? new Vector2(-Math.Sign(da), 0) : new Vector2(0, -Math.Sign(da)); }
                t1 = Math.Min(t1, b);
                if (t0 > t1) { t = 0; return false; }
            }
            t = t0;
            return true;
        }
    }
}
