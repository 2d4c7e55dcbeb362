// Stand-ins for Unity's physics (Unity's engine is absent): box and sphere colliders as world-aligned boxes, raycasts
// by layer mask, rigidbodies with gravity, velocity and MovePosition that are pushed out of solid colliders, and the
// OnTrigger*/OnCollision* messages for pairs that begin, go on or stop touching.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        static readonly HashSet<int> ignoredLayers = new HashSet<int>();
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
            if (ignore) ignoredLayers.Add(key); else ignoredLayers.Remove(key);
        }

        static bool Ignored(Collider a, Collider b)
        {
            int l1 = a.gameObject.layer, l2 = b.gameObject.layer;
            return ignoredLayers.Contains(Math.Min(l1, l2) * 32 + Math.Max(l1, l2));
        }

        internal static IEnumerable<Collider> Live()
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Intersect(ray, out var hit) && hit.distance <= maxDistance) hits.Add(hit);
            }
            // Hits come back sorted nearest first in this stub, whereas Unity's RaycastAll returns
            // them in no guaranteed order.
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray, out _, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
        }

        /// <summary>One physics step: moves the bodies, keeps them out of solid colliders and sends the contact messages.</summary>
        internal static void Simulate(float dt)
        {
            var colliders = Live().ToList();
            var bodyOf = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            var contacts = new Dictionary<(Collider, Collider), List<ContactPoint>>();
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.Step(dt);
                foreach (var own in colliders.Where(c => bodyOf[c] == body).ToList())
                    foreach (var other in colliders)
                    {
                        if (bodyOf[other] == body || Ignored(own, other)) continue;
                        var key = own.GetInstanceID() < other.GetInstanceID() ? (own, other) : (other, own);
                        if (contacts.ContainsKey(key)) continue;
                        if (!own.bounds.Intersects(other.bounds, 0.01f)) continue;
                        var list = new List<ContactPoint>();
                        if (!own.isTrigger && !other.isTrigger && !body.isKinematic) list.Add(body.PushOut(own, other));
                        contacts[key] = list;
                    }
            }
            var before = touching;
            touching = new Dictionary<(Collider, Collider), bool>();
            foreach (var pair in contacts)
            {
                bool trigger = pair.Key.Item1.isTrigger || pair.Key.Item2.isTrigger;
                if (!trigger && pair.Value.Count == 0) continue;
                touching[pair.Key] = trigger;
                Report(pair.Key, trigger, before.ContainsKey(pair.Key) ? "Stay" : "Enter", pair.Value);
            }
            foreach (var pair in before)
                if (!touching.ContainsKey(pair.Key) && pair.Key.Item1 && pair.Key.Item2)
                    Report(pair.Key, pair.Value, "Exit", new List<ContactPoint>());
        }

        static void Report((Collider, Collider) pair, bool trigger, string phase, List<ContactPoint> points)
        {
            var (a, b) = pair;
            if (trigger)
            {
                Tell(a, "OnTrigger" + phase, b);
                Tell(b, "OnTrigger" + phase, a);
                return;
            }
            Tell(a, "OnCollision" + phase, new Collision(b, points));
            Tell(b, "OnCollision" + phase, new Collision(a, points.Select(p => new ContactPoint(p.point, -p.normal)).ToList()));
        }

        // The message goes to the collider's object and, where it differs, to its rigidbody's object.
        static void Tell(Collider c, string message, object argument)
        {
            var targets = new List<GameObject> { c.gameObject };
            var body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
                foreach (var m in go.GetComponents<MonoBehaviour>())
                    if (m.awoken) Engine.Send(m, message, argument);
        }

        /// <summary>
        /// Contacts are found and resolved between these world-aligned boxes, so a sphere or a
        /// rotated box touches others as its enclosing box, unlike Unity, which tests the real
        /// shapes.
        /// </summary>
        internal static bool Intersects(this Bounds a, Bounds b, float margin)
        {
            Vector3 d = a.center - b.center, e = a.extents + b.extents;
            return Math.Abs(d.x) < e.x + margin && Math.Abs(d.y) < e.y + margin && Math.Abs(d.z) < e.z + margin;
        }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> names = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
        };

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static int NameToLayer(string layerName) { return names.TryGetValue(layerName, out var l) ? l : -1; }

        /// <summary>Names a layer, as the project's tag and layer settings do (not Unity API).</summary>
        public static void SetLayerName(int layer, string layerName) { names[layerName] = layer; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct ContactPoint
    {
        internal ContactPoint(Vector3 point, Vector3 normal) { this.point = point; this.normal = normal; }
        public Vector3 point { get; private set; }
        public Vector3 normal { get; private set; }
    }

    public class Collision
    {
        internal Collision(Collider other, List<ContactPoint> points)
        {
            collider = other;
            contacts = points.ToArray();
        }

        public Collider collider { get; private set; }
        public ContactPoint[] contacts { get; private set; }
        public Transform transform { get { return collider.transform; } }
    }

    public class PhysicMaterial : Object { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        Bounds cachedBounds;
        internal int boundsVersion = -1;

        public Bounds bounds
        {
            get
            {
                if (boundsVersion < transform.LatestChange)
                {
                    cachedBounds = WorldBounds();
                    boundsVersion = Transform.Version;
                }
                return cachedBounds;
            }
        }

        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

        // Slab test against the world-aligned bounds; a ray that starts inside does not hit.
        internal virtual bool Intersect(Ray ray, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Bounds b = bounds;
            Vector3 min = b.center - b.extents, max = b.center + b.extents, o = ray.origin, d = ray.direction;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
                if (t1 > near) { near = t1; axis = i; }
                far = Math.Min(far, t2);
                if (near > far) return false;
            }
            if (near < 0f || axis < 0) return false;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0f ? -1f : 1f;
            hit = new RaycastHit { collider = this, point = o + d * near, normal = n, distance = near };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        Vector3 centerValue, sizeValue = Vector3.one;

        public Vector3 center { get { return centerValue; } set { centerValue = value; boundsVersion = -1; } }
        public Vector3 size { get { return sizeValue; } set { sizeValue = value; boundsVersion = -1; } }

        internal override Bounds WorldBounds()
        {
            Vector3 lo = Vector3.one * float.MaxValue, hi = Vector3.one * float.MinValue;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                Vector3 p = transform.TransformPoint(center + Vector3.Scale(corner, size));
                for (int k = 0; k < 3; k++)
                {
                    lo[k] = Math.Min(lo[k], p[k]);
                    hi[k] = Math.Max(hi[k], p[k]);
                }
            }
            return new Bounds((lo + hi) * 0.5f, hi - lo);
        }
    }

    public class SphereCollider : Collider
    {
        Vector3 centerValue;
        float radiusValue = 0.5f;

        public Vector3 center { get { return centerValue; } set { centerValue = value; boundsVersion = -1; } }
        public float radius { get { return radiusValue; } set { radiusValue = value; boundsVersion = -1; } }

        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }

        internal override Bounds WorldBounds() { return new Bounds(transform.TransformPoint(center), Vector3.one * 2f * WorldRadius); }

        internal override bool Intersect(Ray ray, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Vector3 c = transform.TransformPoint(center), oc = ray.origin - c;
            float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), disc = b * b - (oc.sqrMagnitude - r * r);
            if (disc < 0f) return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f) return false;
            Vector3 p = ray.origin + ray.direction * t;
            hit = new RaycastHit { collider = this, point = p, normal = (p - c).normalized, distance = t };
            return true;
        }
    }

    /// <summary>
    /// This stub has only the single-axis flags, while Unity's enum also has the combined
    /// FreezePosition, FreezeRotation and FreezeAll members; the rotation flags are never read
    /// here.
    /// </summary>
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
    }

    public class Rigidbody : Component
    {
        Vector3? target;

        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void MovePosition(Vector3 position) { target = position; }
        /// <summary>
        /// This does nothing in this stub, because Step moves every non-kinematic body on each step
        /// and so there is no sleeping body to wake; in Unity it wakes a sleeping body.
        /// </summary>
        public void WakeUp() { }

        internal void Step(float dt)
        {
            if (target.HasValue)
            {
                transform.position = target.Value;
                target = null;
            }
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            Vector3 v = velocity;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            velocity = v;
            transform.position += v * dt;
        }

        // Moves the body out of a solid collider along the shallowest axis and stops its motion into it.
        internal ContactPoint PushOut(Collider own, Collider other)
        {
            Bounds a = own.bounds, b = other.bounds;
            Vector3 d = a.center - b.center, e = a.extents + b.extents;
            int axis = 0;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float depth = e[i] - Math.Abs(d[i]);
                if (depth < best) { best = depth; axis = i; }
            }
            Vector3 normal = Vector3.zero;
            normal[axis] = d[axis] >= 0f ? 1f : -1f;
            if (best > 0f) transform.position += normal * best;
            if (Vector3.Dot(velocity, normal) < 0f) velocity -= normal * Vector3.Dot(velocity, normal);
            Vector3 point = a.center - Vector3.Scale(normal, a.extents);
            return new ContactPoint(point, normal);
        }
    }
}
