// Stand-in for the Unity engine's 2D physics, plain: a Rigidbody2D's velocity moves its object each
// frame (no gravity, no solver), overlapping colliders (circles, and boxes taken as unrotated) get
// trigger or collision messages, and Physics2D answers circle and ray queries on the same shapes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
        /// <summary>
        /// Velocity changes at once here, and Force mode scales by Time.deltaTime, while Unity
        /// applies the force during the next physics step over the fixed timestep.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode) =>
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.deltaTime);
        public void AddTorque(float torque) => AddTorque(torque, ForceMode2D.Force);
        /// <summary>
        /// Torque is divided by mass in this stub, while Unity divides it by the body's rotational
        /// inertia.
        /// </summary>
        public void AddTorque(float torque, ForceMode2D mode) =>
            angularVelocity += torque / mass * (mode == ForceMode2D.Impulse ? 1f : Time.deltaTime);
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentT)
                {
                    var rb = t.go.GetComponent<Rigidbody2D>();
                    if (rb) return rb;
                }
                return null;
            }
        }
        internal Vector2 Center => transform.TransformPoint(offset);
        internal Vector2 Scale => new Vector2(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
        /// <summary>Half the size of the box around this shape.</summary>
        internal abstract Vector2 Extent { get; }
        /// <summary>The point of this shape nearest to p (p itself when inside).</summary>
        internal abstract Vector2 Closest(Vector2 p);
        internal abstract bool Overlaps(Collider2D other);
        /// <summary>Distance along a unit ray to where it enters this shape (0 from inside), or -1.</summary>
        internal abstract float Ray(Vector2 origin, Vector2 dir);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius => radius * Math.Max(Scale.x, Scale.y);
        internal override Vector2 Extent => new Vector2(WorldRadius, WorldRadius);
        internal override Vector2 Closest(Vector2 p)
        {
            Vector2 d = p - Center;
            return d.magnitude <= WorldRadius ? p : Center + d.normalized * WorldRadius;
        }
        internal override bool Overlaps(Collider2D other) => (other.Closest(Center) - Center).magnitude < WorldRadius;
        internal override float Ray(Vector2 origin, Vector2 dir)
        {
            Vector2 m = origin - Center;
            float b = Vector2.Dot(m, dir), c = m.sqrMagnitude - WorldRadius * WorldRadius;
            if (c <= 0) return 0;
            float disc = b * b - c;
            if (b > 0 || disc < 0) return -1;
            return -b - (float)Math.Sqrt(disc);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        Vector2 Half => new Vector2(size.x * Scale.x / 2, size.y * Scale.y / 2);
        internal override Vector2 Extent => Half;
        internal override Vector2 Closest(Vector2 p)
        {
            Vector2 c = Center, h = Half;
            return new Vector2(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y));
        }
        internal override bool Overlaps(Collider2D other)
        {
            if (other is BoxCollider2D b)
            {
                Vector2 d = b.Center - Center, s = Half + b.Half;
                return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y;
            }
            return other.Overlaps(this);
        }
        internal override float Ray(Vector2 origin, Vector2 dir)
        {
            Vector2 c = Center, h = Half;
            float tmin = 0, tmax = float.MaxValue;
            float[] o = { origin.x, origin.y }, d = { dir.x, dir.y }, lo = { c.x - h.x, c.y - h.y }, hi = { c.x + h.x, c.y + h.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return -1;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return -1;
            }
            return tmin;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() =>
            Engine.LiveObjects(g => g.components.Any(c => c is Collider2D)).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        internal static void Forget(Collider2D c) => contacts.RemoveWhere(p => p.Item1 == (object)c || p.Item2 == (object)c);

        internal static void Simulate(float dt)
        {
            foreach (var rb in Engine.LiveObjects(g => g.components.Any(c => c is Rigidbody2D)).SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList())
            {
                rb.transform.position += (Vector3)(rb.velocity * dt);
                if (rb.angularVelocity != 0)
                    rb.transform.rotation = Quaternion.Euler(0, 0, rb.angularVelocity * dt) * rb.transform.rotation;
            }
            var all = Colliders();
            var bodies = all.Select(c => c.attachedRigidbody).ToArray();
            var centers = all.Select(c => c.Center).ToArray();
            var extents = all.Select(c => c.Extent).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var messages = new List<(Collider2D, Collider2D, bool)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    if ((bodies[i] is null && bodies[j] is null) || ReferenceEquals(bodies[i], bodies[j])) continue;
                    if (Math.Abs(centers[i].x - centers[j].x) > extents[i].x + extents[j].x
                        || Math.Abs(centers[i].y - centers[j].y) > extents[i].y + extents[j].y) continue;
                    Collider2D a = all[i], b = all[j];
                    if (!a.Overlaps(b)) continue;
                    now.Add((a, b));
                    messages.Add((a, b, !contacts.Contains((a, b))));
                }
            // A pair that stops overlapping just drops out of the set, so OnTriggerExit2D and
            // OnCollisionExit2D are never sent in this stub, while Unity sends them.
            contacts = now;
            foreach (var (a, b, isNew) in messages)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    if (isNew) { Tell(a, "OnTriggerEnter2D", b); Tell(b, "OnTriggerEnter2D", a); }
                    Tell(a, "OnTriggerStay2D", b);
                    Tell(b, "OnTriggerStay2D", a);
                }
                else
                {
                    if (isNew) { Tell(a, "OnCollisionEnter2D", Hit(b, a)); Tell(b, "OnCollisionEnter2D", Hit(a, b)); }
                    Tell(a, "OnCollisionStay2D", Hit(b, a));
                    Tell(b, "OnCollisionStay2D", Hit(a, b));
                }
            }
        }

        static Collision2D Hit(Collider2D other, Collider2D self)
        {
            Vector2 p = (other.Closest(self.Center) + self.Closest(other.Center)) / 2f;
            return new Collision2D { collider = other, contacts = new[] { new ContactPoint2D { point = p } } };
        }

        static void Tell(Collider2D receiver, string message, object arg)
        {
            if (!receiver || !receiver.gameObject.activeInHierarchy) return;
            var targets = new List<GameObject> { receiver.gameObject };
            var rb = receiver.attachedRigidbody;
            if (rb && rb.gameObject != receiver.gameObject) targets.Add(rb.gameObject);
            foreach (var g in targets)
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                    if (!mb.destroyed && mb.awoken) Engine.Send(mb, message, arg);
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            Colliders().Where(c => (c.Closest(point) - point).magnitude <= radius).ToArray();

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction, Mathf.Infinity);
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            Vector2 dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Colliders())
            {
                float t = c.Ray(origin, dir);
                if (t >= 0 && t <= distance)
                    hits.Add(new RaycastHit2D { collider = c, point = origin + dir * t, distance = t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
