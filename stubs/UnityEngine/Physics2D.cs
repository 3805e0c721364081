// Stand-in for the Unity engine's 2D physics: rigid bodies, circle and box colliders (axis-aligned),
// triggers and contacts with a simple push-out and bounce, and the OnTrigger/OnCollision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, drag, angularDrag = 0.05f, gravityScale = 1f, mass = 1f;
        public bool isKinematic;
        [NonSerialized] internal Vector2 force;
        [NonSerialized] internal float torque;

        public Vector2 position => transform.position;
        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += f / mass; else force += f;
        }
        public void AddTorque(float t, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) angularVelocity += t / inertia * 180f / Mathf.PI; else torque += t;
        }
        internal float inertia
        {
            get
            {
                var c = GetComponent<CircleCollider2D>();
                float r = c != null ? c.radius : 0.5f;
                // Inertia is a solid disc of the circle collider's unscaled radius (0.5 without
                // one), floored at 1e-4; Unity derives it from all attached colliders' shapes,
                // scale and density.
                return Math.Max(1e-4f, mass * 0.5f * r * r);
            }
        }
    }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;
        public Rigidbody2D attachedRigidbody
        {
            get { for (var t = transform; t != null; t = t.parent) { var rb = t.GetComponent<Rigidbody2D>(); if (rb != null) return rb; } return null; }
        }
        internal Vector2 center
        {
            get { var s = transform.lossyScale; return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y); }
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float worldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal Vector2 half { get { var s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    internal static class Physics2DWorld
    {
        static readonly Vector2 gravity = new Vector2(0, -9.81f);
        const float skin = 0.01f, velocityThreshold = 1f;
        static List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static List<Collider2D> colliders = new List<Collider2D>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() { bodies.Clear(); colliders.Clear(); touching.Clear(); }
        internal static void OnAdded(Component c)
        {
            if (c is Rigidbody2D rb) bodies.Add(rb);
            if (c is Collider2D col) colliders.Add(col);
        }

        static bool Dynamic(Rigidbody2D rb) => rb != null && !rb.isKinematic;
        static Vector2 Velocity(Rigidbody2D rb) => rb != null ? rb.velocity : Vector2.zero;

        internal static void Simulate(float dt)
        {
            bodies.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            foreach (var b in bodies.Where(b => b.gameObject.activeInHierarchy))
            {
                if (!b.isKinematic)
                {
                    b.velocity += (gravity * b.gravityScale + b.force / b.mass) * dt;
                    b.velocity *= 1f / (1f + b.drag * dt);
                    b.angularVelocity += b.torque / b.inertia * dt * 180f / Mathf.PI;
                    b.angularVelocity *= 1f / (1f + b.angularDrag * dt);
                }
                b.force = Vector2.zero; b.torque = 0;
                b.transform.position += (Vector3)(b.velocity * dt);
                if (b.angularVelocity != 0) b.transform.Rotate(new Vector3(0, 0, b.angularVelocity * dt));
            }

            var live = colliders.Where(c => c.isActiveAndEnabled).ToArray();
            var bodyOf = Array.ConvertAll(live, c => c.attachedRigidbody);
            var now = new HashSet<(Collider2D, Collider2D)>();
            var events = new List<Action>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    Rigidbody2D ra = bodyOf[i], rb = bodyOf[j];
                    if ((ra == null && rb == null) || ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !Dynamic(ra) && !Dynamic(rb)) continue;
                    if (!Overlap(a, b, out var n, out var depth) || depth <= -skin) continue;
                    if (!trigger && depth > 0) Resolve(ra, rb, n, depth, Math.Max(Bounce(a), Bounce(b)));
                    now.Add((a, b));
                    // Only Enter and Exit messages are produced; Unity also sends OnTriggerStay2D
                    // and OnCollisionStay2D on every step while a contact lasts.
                    if (!touching.Contains((a, b))) events.Add(() => Send(a, b, trigger, "Enter"));
                }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p)).ToArray())
                if (!a.destroyed && !b.destroyed) events.Add(() => Send(a, b, a.isTrigger || b.isTrigger, "Exit"));
            touching = now;
            foreach (var e in events) e();
        }

        static float Bounce(Collider2D c) => c.sharedMaterial != null ? c.sharedMaterial.bounciness : 0f;

        /// <summary>
        /// Only a push-out and a normal impulse are applied and the material has no friction,
        /// whereas Unity's contacts also apply friction along the surface.
        /// </summary>
        static void Resolve(Rigidbody2D ra, Rigidbody2D rb, Vector2 n, float depth, float bounce)
        {
            float ia = Dynamic(ra) ? 1f / ra.mass : 0, ib = Dynamic(rb) ? 1f / rb.mass : 0, sum = ia + ib;
            if (ia > 0) ra.transform.position -= (Vector3)(n * (depth * ia / sum));
            if (ib > 0) rb.transform.position += (Vector3)(n * (depth * ib / sum));
            float vn = Vector2.Dot(Velocity(rb) - Velocity(ra), n);
            if (vn >= 0) return;
            float jn = -(1 + (vn < -velocityThreshold ? bounce : 0)) * vn / sum;
            if (ia > 0) ra.velocity -= n * (jn * ia);
            if (ib > 0) rb.velocity += n * (jn * ib);
        }

        // Contact normal n points from a to b; depth > 0 is the overlap, depth < 0 the gap.
        static bool Overlap(Collider2D a, Collider2D b, out Vector2 n, out float depth)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                var d = cb.center - ca.center;
                float dist = d.magnitude;
                n = dist > 1e-6f ? d / dist : new Vector2(0, 1);
                depth = ca.worldRadius + cb.worldRadius - dist;
                return true;
            }
            if (a is BoxCollider2D && b is CircleCollider2D)
            {
                bool r = Overlap(b, a, out n, out depth);
                n = -n;
                return r;
            }
            if (a is CircleCollider2D c && b is BoxCollider2D box)
            {
                Vector2 p = c.center, bc = box.center, h = box.half;
                var q = new Vector2(Mathf.Clamp(p.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(p.y, bc.y - h.y, bc.y + h.y));
                var d = q - p;
                float dist = d.magnitude;
                if (dist > 1e-6f)
                {
                    n = d / dist;
                    depth = c.worldRadius - dist;
                    return true;
                }
                return Boxes(p, new Vector2(c.worldRadius, c.worldRadius), bc, h, out n, out depth);
            }
            if (a is BoxCollider2D ba && b is BoxCollider2D bb) return Boxes(ba.center, ba.half, bb.center, bb.half, out n, out depth);
            n = Vector2.zero; depth = 0;
            return false;
        }

        static bool Boxes(Vector2 ca, Vector2 ha, Vector2 cb, Vector2 hb, out Vector2 n, out float depth)
        {
            var d = cb - ca;
            float px = ha.x + hb.x - Math.Abs(d.x), py = ha.y + hb.y - Math.Abs(d.y);
            if (px < py) { n = new Vector2(d.x < 0 ? -1 : 1, 0); depth = py < 0 ? Math.Min(px, py) : px; }
            else { n = new Vector2(0, d.y < 0 ? -1 : 1); depth = px < 0 ? Math.Min(px, py) : py; }
            return true;
        }

        static void Send(Collider2D a, Collider2D b, bool trigger, string phase)
        {
            Deliver(a, b, trigger, phase);
            Deliver(b, a, trigger, phase);
        }

        static void Deliver(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            var targets = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            object arg = trigger ? (object)other : new Collision2D { collider = other };
            foreach (var go in targets.Where(g => g.activeInHierarchy))
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                    if (!mb.destroyed) Engine.Call(mb, (trigger ? "OnTrigger" : "OnCollision") + phase + "2D", arg, true);
        }
    }
}
