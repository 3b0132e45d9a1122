// Stand-in for Unity (UnityEngine, 2D physics): Rigidbody2D, Collider2D and its shapes, Collision2D, Ray2D, RaycastHit2D, Physics2D.
// Plain physics: bodies move by their velocity, drag slows them, slow bodies sleep; circles are stopped by
// circles, boxes and edges (no bounce) and report contacts; raycasts answer from circles, boxes and edges.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Static }
    public enum ForceMode2D { Force }

    public class Rigidbody2D : Component
    {
        // Velocity is in physics units per second, one unit being 100 world units (canvas pixels), the scale the
        // game's numbers are set for (ball force 600, merge speed 3, "slow" below 0.5). A Force acts for one 0.02 s step.
        public const float ForceStep = 0.02f, UnitsPerMeter = 100f;
        private Vector2 m_Velocity;
        private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        internal bool sleeping, forced;

        /// <summary>
        /// Only AddForce reads mass; collisions here split the push and the normal speed equally
        /// whatever the masses, unlike Unity.
        /// </summary>
        public float mass = 1f;
        public float drag;
        /// <summary>
        /// Never read here, nor the collider's sharedMaterial, so bounciness and friction take no
        /// part in contacts, unlike Unity.
        /// </summary>
        public PhysicsMaterial2D sharedMaterial;

        public Vector2 velocity
        {
            get => m_Velocity;
            set { m_Velocity = m_BodyType == RigidbodyType2D.Static ? Vector2.zero : value; sleeping = false; }
        }

        public RigidbodyType2D bodyType
        {
            get => m_BodyType;
            set { m_BodyType = value; sleeping = false; if (value == RigidbodyType2D.Static) m_Velocity = Vector2.zero; }
        }

        public bool IsSleeping() => sleeping;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            // The velocity changes at once, so reading it right after the call already shows the
            // force, whereas Unity applies forces during its next physics step.
            velocity = m_Velocity + force * ((mode == ForceMode2D.Force ? ForceStep : 1f) / mass);
            forced = true;
        }

        // The force turned by the body's rotation (x along its right, y along its up).
        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force)
        {
            Vector2 up = transform.up, right = new Vector2(up.y, -up.x);
            AddForce(right * relativeForce.x + up * relativeForce.y, mode);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;

        // The first Rigidbody2D on this object or its parents.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    foreach (var c in t.GetComponents<Component>()) if (c is Rigidbody2D rb) return rb;
                return null;
            }
        }

        internal Vector2 Center => transform.TransformPoint(offset);
        internal Vector2 Scale { get { Vector3 s = transform.lossyScale; return new Vector2(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
        // Distance along the ray to the shape (0 when the origin is inside), or -1 when it misses.
        internal abstract float Cast(Vector2 o, Vector2 d, float max);
        internal abstract bool Contains(Vector2 p);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius { get { Vector2 s = Scale; return radius * Mathf.Max(s.x, s.y); } }

        internal override bool Contains(Vector2 p) => (p - Center).magnitude <= WorldRadius;
        internal override float Cast(Vector2 o, Vector2 d, float max)
        {
            Vector2 m = o - Center; float r = WorldRadius, c = Vector2.Dot(m, m) - r * r;
            if (c <= 0) return 0;
            float b = Vector2.Dot(m, d), disc = b * b - c;
            if (b > 0 || disc < 0) return -1;
            float t = -b - Mathf.Sqrt(disc);
            return t <= max ? t : -1;
        }
    }

    // Boxes are taken as axis-aligned.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal Vector2 Half { get { Vector2 s = Scale; return new Vector2(size.x * s.x, size.y * s.y) * 0.5f; } }

        internal override bool Contains(Vector2 p) { Vector2 c = Center, h = Half; return Mathf.Abs(p.x - c.x) <= h.x && Mathf.Abs(p.y - c.y) <= h.y; }
        internal override float Cast(Vector2 o, Vector2 d, float max)
        {
            if (Contains(o)) return 0;
            Vector2 c = Center, h = Half; float t0 = 0, t1 = max;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y, lo = (i == 0 ? c.x - h.x : c.y - h.y), hi = (i == 0 ? c.x + h.x : c.y + h.y);
                if (Mathf.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) return -1; continue; }
                float a = (lo - oi) / di, b = (hi - oi) / di;
                if (a > b) { float s = a; a = b; b = s; }
                t0 = Mathf.Max(t0, a); t1 = Mathf.Min(t1, b);
                if (t0 > t1) return -1;
            }
            return t0;
        }
    }

    // An open polyline through its points (local to the object, plus offset).
    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        internal Vector2 Point(int i) => transform.TransformPoint(points[i] + offset);

        internal override bool Contains(Vector2 p) => false;
        internal override float Cast(Vector2 o, Vector2 d, float max)
        {
            float best = -1;
            for (int i = 0; i + 1 < points.Length; i++)
            {
                Vector2 a = Point(i), e = Point(i + 1) - a, w = a - o;
                float den = d.x * e.y - d.y * e.x;
                if (Mathf.Abs(den) < 1e-9f) continue;
                float t = (w.x * e.y - w.y * e.x) / den, u = (w.x * d.y - w.y * d.x) / den;
                if (t >= 0 && t <= max && u >= 0 && u <= 1 && (best < 0 || t < best)) best = t;
            }
            return best;
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => (rigidbody != null ? (Component)rigidbody : collider).gameObject;
        public Transform transform => gameObject.transform;
    }

    public struct Ray2D
    {
        private Vector2 m_Direction;
        public Vector2 origin;
        public Vector2 direction { get => m_Direction; set => m_Direction = value.normalized; }
        public Ray2D(Vector2 origin, Vector2 direction) { this.origin = origin; m_Direction = direction.normalized; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const float SleepSpeed = 0.05f;

        private static List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>()) if (c.enabled) list.Add(c);
            return list;
        }

        // All colliders on the layers in layerMask crossed by the ray (a zero direction asks which contain the origin), nearest first.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 d = direction.normalized;
            bool point = d == Vector2.zero;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t = point ? (c.Contains(origin) ? 0 : -1) : c.Cast(origin, d, distance);
                if (t >= 0) hits.Add(new RaycastHit2D { collider = c, distance = t, point = origin + d * t });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : default;
        }

        private class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) a, (Collider2D, Collider2D) b) =>
                (ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2)) || (ReferenceEquals(a.Item1, b.Item2) && ReferenceEquals(a.Item2, b.Item1));
            public int GetHashCode((Collider2D, Collider2D) p) =>
                RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
        }
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>(new PairComparer());

        private static bool Dynamic(Rigidbody2D rb) => rb != null && rb.bodyType == RigidbodyType2D.Dynamic;

        // Contact of circle a with collider b: the push-out normal (towards a) and depth; solid is false when a's centre is inside b's box.
        private static bool Touch(CircleCollider2D a, Collider2D b, out Vector2 n, out float depth, out bool solid)
        {
            // A contact counts while the gap between shapes is up to half a world unit, so events
            // and pushes start before the shapes touch, unlike Unity, which reports only touching
            // shapes.
            const float Tol = 0.5f;
            Vector2 c = a.Center; float r = a.WorldRadius;
            n = Vector2.zero; depth = 0; solid = true;
            if (b is CircleCollider2D cb)
            {
                Vector2 dv = c - cb.Center; float dist = dv.magnitude, rr = r + cb.WorldRadius;
                if (dist > rr + Tol) return false;
                n = dist > 1e-4f ? dv / dist : Vector2.up; depth = rr - dist; return true;
            }
            if (b is BoxCollider2D bb)
            {
                Vector2 bc = bb.Center, h = bb.Half;
                // A circle whose centre has got inside a box is reported but never pushed out or
                // slowed, where Unity would separate the two.
                if (bb.Contains(c)) { solid = false; return true; }
                Vector2 q = new Vector2(Mathf.Clamp(c.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(c.y, bc.y - h.y, bc.y + h.y)), dv = c - q;
                float dist = dv.magnitude;
                if (dist > r + Tol) return false;
                n = dv / dist; depth = r - dist; return true;
            }
            if (b is EdgeCollider2D eb)
            {
                bool hit = false; float best = float.MaxValue;
                for (int i = 0; i + 1 < eb.points.Length; i++)
                {
                    Vector2 p0 = eb.Point(i), e = eb.Point(i + 1) - p0;
                    float t = e.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(c - p0, e) / e.sqrMagnitude) : 0;
                    Vector2 dv = c - (p0 + e * t); float dist = dv.magnitude;
                    if (dist <= r + Tol && dist < best) { best = dist; hit = true; n = dist > 1e-4f ? dv / dist : new Vector2(-e.y, e.x).normalized; depth = r - dist; }
                }
                return hit;
            }
            return false;
        }

        private static void Push(Rigidbody2D rb, Vector2 by)
        {
            Transform t = rb.transform;
            t.position = t.position + (Vector3)by;
        }

        // One physics step, run by the player loop before Update.
        public static void Simulate(float dt)
        {
            var cols = Colliders();
            var bodies = new Dictionary<Collider2D, Rigidbody2D>(ReferenceEqualityComparer.Instance);
            foreach (var c in cols) bodies[c] = c.attachedRigidbody;
            var all = Object.FindObjectsOfType<Rigidbody2D>();

            foreach (var rb in all)
            {
                if (!Dynamic(rb) || rb.sleeping) continue;
                Vector2 v = rb.velocity * (1f / (1f + rb.drag * dt));
                rb.velocity = v;
                Push(rb, v * (Rigidbody2D.UnitsPerMeter * dt));
            }

            var now = new HashSet<(Collider2D, Collider2D)>(new PairComparer());
            var events = new List<(Collider2D self, Collider2D other, bool enter, bool stay)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    if (!(a is CircleCollider2D)) { if (!(b is CircleCollider2D)) continue; var s = a; a = b; b = s; }
                    Rigidbody2D ra = bodies[a], rb = bodies[b];
                    if (ra != null && ReferenceEquals(ra, rb)) continue;
                    if (!Dynamic(ra) && !Dynamic(rb)) continue;
                    if ((!Dynamic(ra) || ra.sleeping) && (!Dynamic(rb) || rb.sleeping))
                    {
                        if (contacts.Contains((a, b))) now.Add((a, b));
                        continue;
                    }
                    if (!Touch((CircleCollider2D)a, b, out Vector2 n, out float depth, out bool solid)) continue;
                    // A child collider of a body (the ball's magnet circle) only senses, as do triggers.
                    solid &= !a.isTrigger && !b.isTrigger && (ra == null || ra.gameObject == a.gameObject) && (rb == null || rb.gameObject == b.gameObject);
                    bool enter = !contacts.Contains((a, b));
                    now.Add((a, b));
                    if (solid)
                    {
                        bool da = Dynamic(ra), db = Dynamic(rb);
                        float share = da && db ? 0.5f : 1f;
                        if (depth > 0) { if (da) Push(ra, n * (depth * share)); if (db) Push(rb, -n * (depth * share)); }
                        float va = da ? Vector2.Dot(ra.velocity, n) : 0, vb = db ? Vector2.Dot(rb.velocity, n) : 0;
                        // Only bodies moving towards each other are changed: with two dynamic
                        // bodies both normal speeds become their mean (3 and -1 give 1 each),
                        // against a static or missing body the normal speed becomes 0, with no
                        // bounce.
                        if (va - vb < 0)
                        {
                            float to = da && db ? (va + vb) * 0.5f : 0;
                            if (da) ra.velocity += n * (to - va);
                            if (db) rb.velocity += n * (to - vb);
                        }
                    }
                    // OnTriggerStay2D goes out for sensing contacts and for every circle-circle
                    // contact, solid ones too, and no OnCollisionStay2D, OnCollisionExit2D,
                    // OnTriggerEnter2D or OnTriggerExit2D is ever sent, unlike Unity.
                    bool stay = !solid || b is CircleCollider2D;
                    events.Add((a, b, solid && enter, stay));
                    events.Add((b, a, solid && enter, stay));
                }
            contacts = now;

            foreach (var e in events)
            {
                if (e.self == null || e.other == null || !e.self.enabled || !e.other.enabled) continue;
                var rb = bodies[e.self];
                var targets = rb != null && rb.gameObject != e.self.gameObject ? new[] { e.self.gameObject, rb.gameObject } : new[] { e.self.gameObject };
                foreach (var go in targets)
                {
                    if (go == null || !go.activeInHierarchy) continue;
                    if (e.enter) go.SendMessage("OnCollisionEnter2D", new Collision2D { collider = e.other }, SendMessageOptions.DontRequireReceiver);
                    if (e.stay) go.SendMessage("OnTriggerStay2D", e.other, SendMessageOptions.DontRequireReceiver);
                }
            }

            foreach (var rb in all)
            {
                if (rb == null) continue;
                // A body that was not pushed by a force sleeps after a single step below 0.05 and
                // its velocity is set to zero, where Unity waits for its time-to-sleep before
                // sleeping.
                if (Dynamic(rb) && !rb.sleeping && !rb.forced && rb.velocity.magnitude < SleepSpeed) { rb.velocity = Vector2.zero; rb.sleeping = true; }
                rb.forced = false;
            }
        }
    }
}
