// Stand-in for the game engine's physics, a plain one: 2D bodies with gravity, forces and impulses,
// box and circle colliders, ray casts by layer, and enter/stay/exit messages when colliders of
// different bodies overlap, with no collision response; joints keep their settings and solve
// nothing. 3D is only box colliders hit by ray casts. Written for this project; not the engine's.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField] internal bool m_IsKinematic;
        [SerializeField] internal float m_Mass = 1f;
        [SerializeField] internal bool m_UseAutoMass;
        [SerializeField] internal float m_GravityScale = 1f;
        [SerializeField] internal float m_Drag;
        [SerializeField] internal float m_AngularDrag = 0.05f;
        Vector2 linearVelocity;
        float spin;
        Vector2 force;
        float torque;

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            // Switching to kinematic here also zeroes velocity and spin, and Integrate never moves
            // a kinematic body, so velocity set on one has no effect. In Unity a kinematic
            // Rigidbody2D keeps moving by its velocity.
            set
            {
                m_IsKinematic = value;
                if (value) { linearVelocity = Vector2.zero; spin = 0f; }
            }
        }

        public bool useAutoMass { get { return m_UseAutoMass; } set { m_UseAutoMass = value; } }
        public float mass { get { return m_UseAutoMass ? AutoMass() : m_Mass; } set { m_Mass = value; } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public float drag { get { return m_Drag; } set { m_Drag = value; } }
        public Vector2 velocity { get { return linearVelocity; } set { linearVelocity = value; } }
        public Vector2 position { get { return transform.position; } }

        public void AddForce(Vector2 f) { AddForce(f, ForceMode2D.Force); }

        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            if (m_IsKinematic) return;
            if (mode == ForceMode2D.Impulse) linearVelocity += f / mass;
            else force += f;
        }

        public void AddForceAtPosition(Vector2 f, Vector2 at) { AddForceAtPosition(f, at, ForceMode2D.Force); }

        public void AddForceAtPosition(Vector2 f, Vector2 at, ForceMode2D mode)
        {
            if (m_IsKinematic) return;
            Vector2 arm = at - position;
            float t = arm.x * f.y - arm.y * f.x;
            AddForce(f, mode);
            if (mode == ForceMode2D.Impulse) spin += t / Inertia() * Mathf.Rad2Deg;
            else torque += t;
        }

        /// <summary>
        /// Bodies in this stub have no sleep state and Integrate moves every non-kinematic body
        /// each step, so this does nothing, where Unity wakes a sleeping body.
        /// </summary>
        public void WakeUp() { }

        List<Collider2D> Colliders()
        {
            List<Collider2D> mine = new List<Collider2D>();
            foreach (Collider2D c in gameObject.GetComponentsInChildren<Collider2D>(true))
                if (ReferenceEquals(c.attachedRigidbody, this)) mine.Add(c);
            return mine;
        }

        float AutoMass()
        {
            float area = 0f;
            foreach (Collider2D c in Colliders()) area += c.Area();
            return area > 0f ? area : m_Mass;
        }

        float Inertia()
        {
            float m = mass, area = 0f, inertia = 0f;
            List<Collider2D> mine = Colliders();
            foreach (Collider2D c in mine) area += c.Area();
            foreach (Collider2D c in mine)
            {
                float share = area > 0f ? m * c.Area() / area : m / mine.Count;
                float d = (c.Center() - position).sqrMagnitude;
                inertia += c.UnitInertia() * share + share * d;
            }
            return Mathf.Max(inertia, 1E-04f);
        }

        internal void Integrate(float dt)
        {
            if (!m_IsKinematic)
            {
                float m = mass;
                linearVelocity += (Physics2D.gravity * m_GravityScale + force / m) * dt;
                linearVelocity *= 1f / (1f + dt * m_Drag);
                if (torque != 0f) spin += torque / Inertia() * Mathf.Rad2Deg * dt;
                spin *= 1f / (1f + dt * m_AngularDrag);
                transform.position += (Vector3)(linearVelocity * dt);
                if (spin != 0f) transform.rotation = Quaternion.Euler(0f, 0f, spin * dt) * transform.rotation;
            }
            force = Vector2.zero;
            torque = 0f;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        [SerializeField] internal bool m_IsTrigger;
        public Vector2 offset = Vector2.zero;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        internal Vector2 Center() { return transform.TransformPoint(offset); }
        internal abstract float Area();
        internal abstract float UnitInertia();
        internal abstract bool Cast(Vector2 origin, Vector2 direction, out float distance, out Vector2 normal);
        internal abstract Vector2 ClosestPoint(Vector2 point);
        internal abstract bool Overlaps(Collider2D other);
        internal abstract float Radius(Vector2 axis);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal Vector2 Half()
        {
            Vector3 s = transform.lossyScale;
            return new Vector2(Mathf.Abs(size.x * s.x) * 0.5f, Mathf.Abs(size.y * s.y) * 0.5f);
        }

        internal Vector2 AxisX() { return transform.right; }
        internal Vector2 AxisY() { return transform.up; }

        internal override float Area() { Vector2 h = Half(); return 4f * h.x * h.y; }
        internal override float UnitInertia() { Vector2 h = Half(); return (4f * h.x * h.x + 4f * h.y * h.y) / 12f; }

        internal override float Radius(Vector2 axis)
        {
            Vector2 h = Half();
            return h.x * Mathf.Abs(Vector2.Dot(AxisX(), axis)) + h.y * Mathf.Abs(Vector2.Dot(AxisY(), axis));
        }

        internal override Vector2 ClosestPoint(Vector2 point)
        {
            Vector2 c = Center(), u = AxisX(), v = AxisY(), h = Half(), d = point - c;
            return c + u * Mathf.Clamp(Vector2.Dot(d, u), -h.x, h.x) + v * Mathf.Clamp(Vector2.Dot(d, v), -h.y, h.y);
        }

        internal override bool Cast(Vector2 origin, Vector2 direction, out float distance, out Vector2 normal)
        {
            Vector2 c = Center(), u = AxisX(), v = AxisY(), h = Half(), d = origin - c;
            float[] o = { Vector2.Dot(d, u), Vector2.Dot(d, v) };
            float[] dir = { Vector2.Dot(direction, u), Vector2.Dot(direction, v) };
            float[] half = { h.x, h.y };
            Vector2[] axes = { u, v };
            distance = 0f;
            normal = -direction;
            if (Mathf.Abs(o[0]) <= half[0] && Mathf.Abs(o[1]) <= half[1]) return true;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                if (Mathf.Abs(dir[i]) < 1E-08f)
                {
                    if (Mathf.Abs(o[i]) > half[i]) return false;
                    continue;
                }
                float t1 = (-half[i] - o[i]) / dir[i], t2 = (half[i] - o[i]) / dir[i];
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > enter)
                {
                    enter = near;
                    normal = axes[i] * (dir[i] > 0f ? -1f : 1f);
                }
                exit = Math.Min(exit, far);
            }
            if (enter > exit || enter < 0f) return false;
            distance = enter;
            return true;
        }

        internal override bool Overlaps(Collider2D other)
        {
            BoxCollider2D box = other as BoxCollider2D;
            if (box == null) return other.Overlaps(this);
            Vector2 between = box.Center() - Center();
            foreach (Vector2 axis in new[] { AxisX(), AxisY(), box.AxisX(), box.AxisY() })
                if (Mathf.Abs(Vector2.Dot(between, axis)) > Radius(axis) + box.Radius(axis)) return false;
            return true;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
        }

        internal override float Area() { float r = WorldRadius(); return Mathf.PI * r * r; }
        internal override float UnitInertia() { float r = WorldRadius(); return r * r * 0.5f; }
        internal override float Radius(Vector2 axis) { return WorldRadius(); }

        internal override Vector2 ClosestPoint(Vector2 point)
        {
            Vector2 c = Center(), d = point - c;
            float r = WorldRadius();
            return d.sqrMagnitude <= r * r ? point : c + d.normalized * r;
        }

        internal override bool Cast(Vector2 origin, Vector2 direction, out float distance, out Vector2 normal)
        {
            Vector2 m = origin - Center();
            float r = WorldRadius();
            float b = Vector2.Dot(m, direction), c = Vector2.Dot(m, m) - r * r;
            distance = 0f;
            normal = -direction;
            if (c <= 0f) return true;
            float disc = b * b - c;
            if (b > 0f || disc < 0f) return false;
            distance = -b - Mathf.Sqrt(disc);
            normal = (m + direction * distance).normalized;
            return true;
        }

        internal override bool Overlaps(Collider2D other)
        {
            Vector2 c = Center();
            float r = WorldRadius();
            return (other.ClosestPoint(c) - c).sqrMagnitude < r * r;
        }
    }

    /// <summary>
    /// Joints only hold their settings: nothing constrains the connected bodies and breakForce is
    /// never checked. Unity's joints hold the bodies together and break when the force exceeds
    /// breakForce.
    /// </summary>
    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public float breakForce = float.PositiveInfinity;
    }

    public sealed class HingeJoint2D : Joint2D { }

    public sealed class SpringJoint2D : Joint2D
    {
        public float distance = 1f;
    }

    public sealed class SliderJoint2D : Joint2D
    {
        public float angle;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        static HashSet<long> ignored = new HashSet<long>();
        static Dictionary<long, Collider2D[]> touching = new Dictionary<long, Collider2D[]>();

        static long Key(Object a, Object b)
        {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) { IgnoreCollision(collider1, collider2, true); }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            if (ignore) ignored.Add(Key(collider1, collider2)); else ignored.Remove(Key(collider1, collider2));
        }

        static List<Collider2D> Active()
        {
            List<Collider2D> all = new List<Collider2D>();
            foreach (Collider2D c in Engine.LiveComponents<Collider2D>()) if (c.enabled) all.Add(c);
            return all;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) { return RaycastAll(origin, direction, distance, DefaultRaycastLayers); }

        /// <summary>Every collider on the mask that the ray meets within distance, nearest first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            if (dir == Vector2.zero) return hits.ToArray();
            foreach (Collider2D c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d;
                Vector2 n;
                if (!c.Cast(origin, dir, out d, out n) || d > distance) continue;
                hits.Add(new RaycastHit2D
                {
                    collider = c, point = origin + dir * d, normal = n, distance = d,
                    fraction = float.IsInfinity(distance) ? 0f : d / distance
                });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static bool Dynamic(Rigidbody2D body) { return body != null && !body.isKinematic; }

        /// <summary>One fixed step: moves the bodies, then reports overlaps that began, went on or ended.</summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in Engine.LiveComponents<Rigidbody2D>()) body.Integrate(dt);

            List<Collider2D> all = Active();
            Dictionary<long, Collider2D[]> now = new Dictionary<long, Collider2D[]>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ReferenceEquals(ra, rb))) continue;
                    long key = Key(a, b);
                    if (ignored.Contains(key)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !Dynamic(ra) && !Dynamic(rb)) continue;
                    // Overlapping dynamic bodies only get messages; nothing pushes them apart or
                    // changes their velocities, unlike Unity, which resolves the contact.
                    if (!a.Overlaps(b)) continue;
                    now[key] = new[] { a, b };
                    Report(a, b, trigger, touching.ContainsKey(key) ? "Stay" : "Enter");
                }
            }
            foreach (KeyValuePair<long, Collider2D[]> pair in touching)
            {
                Collider2D a = pair.Value[0], b = pair.Value[1];
                if (!now.ContainsKey(pair.Key) && a != null && b != null) Report(a, b, a.isTrigger || b.isTrigger, "Exit");
            }
            touching = now;
        }

        static void Report(Collider2D a, Collider2D b, bool trigger, string phase)
        {
            if (trigger)
            {
                Deliver(a, "OnTrigger" + phase + "2D", b);
                Deliver(b, "OnTrigger" + phase + "2D", a);
                return;
            }
            Deliver(a, "OnCollision" + phase + "2D", Collide(a, b));
            Deliver(b, "OnCollision" + phase + "2D", Collide(b, a));
        }

        static Collision2D Collide(Collider2D self, Collider2D other)
        {
            Vector2 center = self.Center();
            Vector2 point = other.ClosestPoint(center);
            Vector2 normal = (center - point).normalized;
            if (normal == Vector2.zero) normal = (center - other.Center()).normalized;
            if (normal == Vector2.zero) normal = Vector2.up;
            Rigidbody2D mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
            Vector2 relative = (theirs != null ? theirs.velocity : Vector2.zero) - (mine != null ? mine.velocity : Vector2.zero);
            // There is always a single contact, the point on the other collider nearest this
            // collider's center, where Unity can report several points of the actual contact.
            return new Collision2D
            {
                collider = other, otherCollider = self, relativeVelocity = relative,
                contacts = new[] { new ContactPoint2D { point = point, normal = normal, collider = other, otherCollider = self } }
            };
        }

        static void Deliver(Collider2D receiver, string message, object argument)
        {
            List<GameObject> targets = new List<GameObject> { receiver.gameObject };
            Rigidbody2D body = receiver.attachedRigidbody;
            if (body != null && !ReferenceEquals(body.gameObject, receiver.gameObject)) targets.Add(body.gameObject);
            foreach (GameObject go in targets)
                foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
                    if (!b.destroyed) Engine.Send(b, message, argument, true);
        }

        internal static void Reset()
        {
            ignored = new HashSet<long>();
            touching = new Dictionary<long, Collider2D[]>();
            gravity = new Vector2(0f, -9.81f);
        }
    }

    public class Collider : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        public bool isTrigger;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        /// <summary>
        /// The base 3D collider never reports a hit, so in this stub only BoxCollider can be found
        /// by Physics.Raycast, while Unity's ray casts hit every collider shape.
        /// </summary>
        internal virtual bool Cast(Ray ray, out float distance, out Vector3 normal) { distance = 0f; normal = Vector3.zero; return false; }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override bool Cast(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            Vector3 h = size * 0.5f;
            // enter starts at 0, so a ray whose origin lies inside the box hits at distance 0.
            // Unity's 3D ray casts do not detect a collider the ray starts inside.
            float enter = 0f, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, hi = i == 0 ? h.x : i == 1 ? h.y : h.z;
                if (Mathf.Abs(di) < 1E-08f)
                {
                    if (Mathf.Abs(oi) > hi) return false;
                    continue;
                }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                if (Math.Min(t1, t2) > enter) enter = Math.Min(t1, t2);
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            if (enter > exit) return false;
            Vector3 local = o + d * enter + center;
            distance = Vector3.Distance(transform.TransformPoint(local), ray.origin);
            // The normal is just the reversed ray direction, not the normal of the face that was
            // hit, which is what Unity reports.
            normal = -ray.direction;
            return true;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }

        /// <summary>The nearest enabled 3D collider on the mask that the ray meets within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in Engine.LiveComponents<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d;
                Vector3 n;
                if (!c.Cast(ray, out d, out n) || d > maxDistance || (found && d >= hitInfo.distance)) continue;
                hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(d), normal = n, distance = d };
                found = true;
            }
            return found;
        }
    }
}
