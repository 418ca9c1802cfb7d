// Stand-in for UnityEngine physics (engine not rebuilt): colliders are world-aligned boxes, Rigidbody moves by its velocity, no solver.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Simulate moves each awake, non-kinematic Rigidbody by its velocity, then tests the world
    /// boxes of live colliders pairwise. It keeps the overlapping pairs in touching, each keyed
    /// with the lower instance id first, and sends Enter, Stay and Exit messages by comparing them
    /// with the previous step. Raycasts and overlap queries test the same boxes.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal virtual Bounds LocalBox => new Bounds(Vector3.zero, Vector3.zero);
        public Bounds bounds { get { var b = LocalBox; return Physics.WorldBox(transform, b.center, b.size); } }
        internal bool Live => this && enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Bounds LocalBox => new Bounds(center, size);
    }

    public class Rigidbody : Component
    {
        Vector3 _v, _w;
        bool sleeping;
        public float mass = 1f, drag, angularDrag = 0.05f;
        public bool isKinematic, useGravity = true;
        public RigidbodyConstraints constraints;
        public Vector3 centerOfMass;
        public Vector3 velocity { get => _v; set { _v = value; sleeping = false; } }
        public Vector3 angularVelocity { get => _w; set { _w = value; sleeping = false; } }
        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
            set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
        }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);
        public void Sleep() { _v = _w = Vector3.zero; sleeping = true; }
        public void WakeUp() => sleeping = false;

        static Vector3 Delta(Vector3 f, float mass, ForceMode mode) => mode switch
        {
            ForceMode.Force => f / mass * Time.fixedDeltaTime,
            ForceMode.Acceleration => f * Time.fixedDeltaTime,
            ForceMode.Impulse => f / mass,
            _ => f
        };
        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) { if (!isKinematic) velocity += Delta(f, mass, mode); }
        // No inertia tensor is kept: torque is divided by mass.
        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity += Delta(t, mass, mode); }
        public void AddForceAtPosition(Vector3 f, Vector3 pos, ForceMode mode = ForceMode.Force) { AddForce(f, mode); AddTorque(Vector3.Cross(pos - worldCenterOfMass, f), mode); }

        /// <summary>
        /// Step never adds gravity, even with useGravity set, and never puts a body to sleep by
        /// itself, since only Sleep sets sleeping; Unity applies Physics.gravity and sleeps slow
        /// bodies automatically.
        /// </summary>
        internal void Step(float dt)
        {
            if (isKinematic || sleeping) return;
            _v *= Mathf.Clamp01(1f - drag * dt);
            _w *= Mathf.Clamp01(1f - angularDrag * dt);
            var c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) _v.x = 0;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) _v.y = 0;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) _v.z = 0;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) _w.x = 0;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) _w.y = 0;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) _w.z = 0;
            if (_v != Vector3.zero) transform.position += _v * dt;
            if (_w.sqrMagnitude > 0) transform.rotation = Quaternion.AngleAxis(_w.magnitude * dt * Mathf.Rad2Deg, _w) * transform.rotation;
        }
    }

    /// <summary>
    /// Collision carries only the other collider and relativeVelocity, while Unity's also gives
    /// contact points and the impulse.
    /// </summary>
    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider?.transform;
        public Vector3 relativeVelocity;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1;
        public static bool queriesHitTriggers = true;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(PairComparer.Instance);

        // World AABB of a local box: centre through the matrix, extents through its absolute 3x3 part.
        internal static Bounds WorldBox(Transform t, Vector3 c, Vector3 size)
        {
            var m = t.localToWorldMatrix;
            var e = size * 0.5f;
            var we = new Vector3(
                Math.Abs(m.m00) * e.x + Math.Abs(m.m01) * e.y + Math.Abs(m.m02) * e.z,
                Math.Abs(m.m10) * e.x + Math.Abs(m.m11) * e.y + Math.Abs(m.m12) * e.z,
                Math.Abs(m.m20) * e.x + Math.Abs(m.m21) * e.y + Math.Abs(m.m22) * e.z);
            return new Bounds(m.MultiplyPoint3x4(c), we * 2f);
        }

        // One fixed step: move bodies, then raise trigger/collision messages for boxes that start, keep or stop overlapping.
        public static void Simulate(float step)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>()) if (rb && rb.gameObject.activeInHierarchy) rb.Step(step);
            var cols = Object.FindObjectsOfType<Collider>().Where(c => c.Live).ToArray();
            var boxes = cols.Select(c => c.bounds).ToArray();
            var bodies = cols.Select(c => c.attachedRigidbody).ToArray();
            var now = new HashSet<(Collider, Collider)>(PairComparer.Instance);
            var events = new List<(Collider, Collider, string)>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra != null && ra == rb) continue;
                    bool trigger = cols[i].isTrigger || cols[j].isTrigger;
                    bool eligible = trigger ? ra != null || rb != null : (ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic);
                    if (!eligible || !boxes[i].Intersects(boxes[j])) continue;
                    var key = Key(cols[i], cols[j]);
                    now.Add(key);
                    events.Add((key.Item1, key.Item2, (touching.Contains(key) ? "Stay" : "Enter")));
                }
            foreach (var key in touching)
                if (!now.Contains(key) && key.Item1.Live && key.Item2.Live) events.Add((key.Item1, key.Item2, "Exit"));
            touching = now;
            foreach (var (a, b, phase) in events) Raise(a, b, phase);
        }

        sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public static readonly PairComparer Instance = new PairComparer();
            public bool Equals((Collider, Collider) p, (Collider, Collider) q) => ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2);
            public int GetHashCode((Collider, Collider) p) => HashCode.Combine(System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item1), System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item2));
        }

        static (Collider, Collider) Key(Collider a, Collider b) => a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);

        static void Raise(Collider a, Collider b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Send(a, "OnTrigger" + phase, b);
                Send(b, "OnTrigger" + phase, a);
                return;
            }
            Send(a, "OnCollision" + phase, MakeCollision(a, b));
            Send(b, "OnCollision" + phase, MakeCollision(b, a));
        }

        static Collision MakeCollision(Collider self, Collider other)
        {
            Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
            return new Collision
            {
                collider = other,
                relativeVelocity = (ro != null ? ro.velocity : Vector3.zero) - (rs != null ? rs.velocity : Vector3.zero)
            };
        }

        static void Send(Collider c, string message, object arg)
        {
            if (!c) return;
            var targets = new List<GameObject> { c.gameObject };
            var rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
            {
                try { if (go) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver); }
                catch (Exception e) { Debug.LogError(e.ToString()); }
            }
        }

        static bool Hits(Collider c, int mask, QueryTriggerInteraction q) =>
            c.Live && (mask & (1 << c.gameObject.layer)) != 0 && (!c.isTrigger || (q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers)));

        // Ray against each collider's world box (slab test); a ray starting inside a box does not hit it, as in Unity.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!Hits(c, layerMask, q)) continue;
                var b = c.bounds;
                if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > maxDistance) continue;
                var p = ray.GetPoint(d);
                hits.Add(new RaycastHit { point = p, distance = d, collider = c });
            }
            return hits.ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            RaycastAll(new Ray(origin, direction), maxDistance, layerMask, q);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var all = RaycastAll(ray, maxDistance, layerMask, q);
            hitInfo = default;
            if (all.Length == 0) return false;
            hitInfo = all.OrderBy(h => h.distance).First();
            return true;
        }
        // The colliders whose world box overlaps the box (boxes are axis-aligned here, so the orientation is not used).
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var box = new Bounds(center, halfExtents * 2f);
            return Object.FindObjectsOfType<Collider>().Where(c => Hits(c, layerMask, q) && c.bounds.Intersects(box)).ToArray();
        }
    }
}
