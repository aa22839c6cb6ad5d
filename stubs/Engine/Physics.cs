// Stand-in for Unity's Physics, RaycastHit, Collision, ContactPoint and Bounds (not Unity's code): box raycasts, triggers, push-out contacts.
// The layer collision matrix (the project's physics settings, which the host gives with IgnoreLayerCollision) holds for contacts and triggers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only a few of Unity's Bounds members exist here: no Encapsulate, Expand, Intersects or ray
    /// test.
    /// </summary>
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Contains(Vector3 p)
        {
            return Math.Abs(p.x - center.x) <= extents.x && Math.Abs(p.y - center.y) <= extents.y && Math.Abs(p.z - center.z) <= extents.z;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider?.transform; } }
        public Rigidbody rigidbody { get { return collider?.attachedRigidbody; } }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        public Vector3 relativeVelocity { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public Transform transform { get { return collider?.transform; } }
        public GameObject gameObject { get { return collider?.gameObject; } }
    }

    public class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        static readonly Vector3 defaultGravity = new Vector3(0f, -9.81f, 0f);
        public static Vector3 gravity { get; set; } = defaultGravity;

        // bit b of ignored[a]: layers a and b neither touch nor trigger
        static readonly int[] ignored = new int[32];

        public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (ignore) { ignored[layer1] |= 1 << layer2; ignored[layer2] |= 1 << layer1; }
            else { ignored[layer1] &= ~(1 << layer2); ignored[layer2] &= ~(1 << layer1); }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ((ignored[layer1] >> layer2) & 1) != 0; }

        static bool Ignored(Entry a, Entry b) { return ((ignored[a.c.go.layer] >> b.c.go.layer) & 1) != 0; }

        internal static void ResetState()
        {
            gravity = defaultGravity;
            Array.Clear(ignored, 0, ignored.Length);
            touching.Clear();
            triggering.Clear();
        }

        // ---- raycasts ----
        public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(origin, direction, out RaycastHit h, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return Raycast(origin, direction, out RaycastHit h, distance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { return Raycast(origin, direction, out RaycastHit h, distance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray) { return Raycast(ray.origin, ray.direction, out RaycastHit h, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, float distance) { return Raycast(ray.origin, ray.direction, out RaycastHit h, distance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out RaycastHit h, distance, layerMask); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }

        // Nearest non-trigger box on the layer mask; a ray starting inside a box does not hit it.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            float len = direction.magnitude;
            if (len < 1e-12f) return false;
            Vector3 dir = direction * (1f / len);
            bool found = false;
            float best = distance;
            List<Collider> all = Engine.colliders;
            int n = all.Count;
            for (int i = 0; i < n; i++)
            {
                Collider c = all[i];
                if (c.destroyed || !c.enabledFlag || c.isTrigger || ((layerMask >> c.go.layer) & 1) == 0 || !c.go.live) continue;
                Box b = c.WorldBox();
                if (!RayBox(origin, dir, b, out float t, out Vector3 normal) || t > best) continue;
                best = t;
                found = true;
                hitInfo = new RaycastHit { collider = c, distance = t, point = origin + dir * t, normal = normal };
            }
            return found;
        }

        static bool RayBox(Vector3 origin, Vector3 dir, Box b, out float tHit, out Vector3 normal)
        {
            tHit = 0f;
            normal = Vector3.zero;
            Vector3 d = origin - b.c;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int enterAxis = -1;
            float enterSign = 1f;
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = b.Axis(i);
                float e = b.Half(i);
                float o = Vector3.Dot(d, axis);
                float k = Vector3.Dot(dir, axis);
                if (Math.Abs(k) < 1e-9f)
                {
                    if (o < -e || o > e) return false;
                    continue;
                }
                float t1 = (-e - o) / k, t2 = (e - o) / k;
                float sign = -1f;               // entering through the -axis face
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sign = 1f; }
                if (t1 > tMin) { tMin = t1; enterAxis = i; enterSign = sign; }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            if (enterAxis < 0 || tMin < 0f) return false;    // starts inside (or box behind)
            tHit = tMin;
            normal = b.Axis(enterAxis) * enterSign;
            return true;
        }

        // ---- fixed step ----
        sealed class Entry
        {
            public Collider c;
            public Rigidbody rb;
            public Box box;
            public Bounds aabb;
            public int stamp;
            public bool Dynamic { get { return rb != null && !rb.isKinematic; } }
            public void Refresh() { box = c.WorldBox(); aabb = c.aabb; if (rb != null) stamp = rb.moveStamp; }
            // recompute the box when its body was pushed since
            public void Update() { if (rb != null && stamp != rb.moveStamp) Refresh(); }
        }

        sealed class Pair
        {
            public Collider a, b;
        }

        static readonly Dictionary<long, Pair> touching = new Dictionary<long, Pair>();
        static readonly Dictionary<long, Pair> triggering = new Dictionary<long, Pair>();
        const float Skin = 0.005f;
        const float SeamTolerance = 0.02f;

        static long Key(Collider a, Collider b)
        {
            int x = a.instanceId, y = b.instanceId;
            if (x > y) { int t = x; x = y; y = t; }
            return ((long)x << 32) ^ (uint)y;
        }

        internal static void Step(float dt)
        {
            List<Rigidbody> bodies = Engine.rigidbodies;
            int nb = bodies.Count;
            for (int i = 0; i < nb; i++)
            {
                Rigidbody rb = bodies[i];
                if (!rb.destroyed && rb.go.live) rb.Integrate(dt, gravity);
            }

            var entries = new List<Entry>();
            List<Collider> all = Engine.colliders;
            int nc = all.Count;
            for (int i = 0; i < nc; i++)
            {
                Collider c = all[i];
                if (c.destroyed || !c.enabledFlag || !c.go.live) continue;
                var e = new Entry { c = c, rb = c.attachedRigidbody };
                e.Refresh();
                entries.Add(e);
            }

            var events = new List<Action>();
            Contacts(entries, events);
            Triggers(entries, events);
            foreach (Action a in events) a();
        }

        static bool AabbOverlap(Bounds a, Bounds b, float margin)
        {
            return Math.Abs(a.center.x - b.center.x) <= a.extents.x + b.extents.x + margin
                && Math.Abs(a.center.y - b.center.y) <= a.extents.y + b.extents.y + margin
                && Math.Abs(a.center.z - b.center.z) <= a.extents.z + b.extents.z + margin;
        }

        // Separating-axis test of two boxes: the smallest overlap and its axis, pointing from b to a.
        static bool Overlap(Box a, Box b, out float depth, out Vector3 normal)
        {
            depth = float.PositiveInfinity;
            normal = Vector3.up;
            float best = float.PositiveInfinity;
            float upDepth = float.PositiveInfinity;
            Vector3 upNormal = Vector3.up;
            Vector3 d = a.c - b.c;
            for (int k = 0; k < 15; k++)
            {
                Vector3 axis;
                if (k < 3) axis = a.Axis(k);
                else if (k < 6) axis = b.Axis(k - 3);
                else
                {
                    axis = Vector3.Cross(a.Axis((k - 6) / 3), b.Axis((k - 6) % 3));
                    float m = axis.magnitude;
                    if (m < 1e-4f) continue;
                    axis = axis * (1f / m);
                }
                float dist = Vector3.Dot(d, axis);
                float overlap = a.Radius(axis) + b.Radius(axis) - Math.Abs(dist);
                if (overlap < -Skin) return false;
                // prefer face axes over edge axes when nearly equal
                float score = k < 6 ? overlap : overlap * 1.05f + 1e-4f;
                Vector3 dir = dist >= 0f ? axis : -axis;
                if (score < best)
                {
                    best = score;
                    depth = overlap;
                    normal = dir;
                }
                if (dir.y > 0.7f && overlap < upDepth) { upDepth = overlap; upNormal = dir; }
            }
            // resting on a floor made of several boxes: a nearly-as-shallow push up beats a push sideways at a seam
            if (upDepth <= depth + SeamTolerance) { depth = upDepth; normal = upNormal; }
            return true;
        }

        static void Contacts(List<Entry> entries, List<Action> events)
        {
            var now = new Dictionary<long, Pair>();
            int n = entries.Count;
            for (int i = 0; i < n; i++)
            {
                Entry a = entries[i];
                if (a.c.isTrigger || !a.Dynamic) continue;
                for (int j = 0; j < n; j++)
                {
                    if (j == i) continue;
                    Entry b = entries[j];
                    if (b.c.isTrigger || ReferenceEquals(b.rb, a.rb) || Ignored(a, b)) continue;
                    if (b.Dynamic && j < i) continue;   // that pair was handled from b's side
                    a.Update();
                    b.Update();
                    if (!AabbOverlap(a.aabb, b.aabb, Skin)) continue;
                    if (!Overlap(a.box, b.box, out float depth, out Vector3 normal)) continue;
                    Resolve(a, b, depth, normal, now, events);
                }
            }
            // Pairs are remembered here only so that OnCollisionEnter is not sent twice; no
            // OnCollisionStay or OnCollisionExit is ever sent, where Unity sends both.
            touching.Clear();
            foreach (KeyValuePair<long, Pair> kv in now) touching[kv.Key] = kv.Value;
        }

        /// <summary>
        /// The push-out and the impulses change only positions and linear velocities, as if the
        /// contact acted through the centres; in Unity, contacts can also turn a body by torque.
        /// </summary>
        static void Resolve(Entry a, Entry b, float depth, Vector3 n, Dictionary<long, Pair> now, List<Action> events)
        {
            Rigidbody ra = a.rb, rb = b.Dynamic ? b.rb : null;
            float ia = 1f / Math.Max(ra.mass, 1e-6f);
            float ib = rb == null ? 0f : 1f / Math.Max(rb.mass, 1e-6f);
            float sum = ia + ib;
            Vector3 va0 = ra.velocity;
            Vector3 vb0 = rb == null ? (b.rb != null ? b.rb.velocity : Vector3.zero) : rb.velocity;

            if (depth > 0f)
            {
                ra.go.tr.position = ra.go.tr.position + n * (depth * ia / sum);
                ra.moveStamp++;
                if (rb != null) { rb.go.tr.position = rb.go.tr.position - n * (depth * ib / sum); rb.moveStamp++; }
            }

            Vector3 rel = va0 - vb0;
            float vn = Vector3.Dot(rel, n);
            if (vn < 0f)
            {
                float e = (a.c.Bounciness + b.c.Bounciness) * 0.5f;
                float j = -(1f + e) * vn / sum;
                ra.velocity = ra.velocity + n * (j * ia);
                if (rb != null) rb.velocity = rb.velocity - n * (j * ib);

                // Coulomb friction on the sliding part, limited by the normal push
                Vector3 vb = rb == null ? vb0 : rb.velocity;
                Vector3 r2 = ra.velocity - vb;
                Vector3 vt = r2 - n * Vector3.Dot(r2, n);
                float vtm = vt.magnitude;
                if (vtm > 1e-6f)
                {
                    float mu = (a.c.Friction + b.c.Friction) * 0.5f;
                    float jt = Math.Min(vtm / sum, mu * j);
                    Vector3 dirT = vt * (1f / vtm);
                    ra.velocity = ra.velocity - dirT * (jt * ia);
                    if (rb != null) rb.velocity = rb.velocity + dirT * (jt * ib);
                }
            }

            long key = Key(a.c, b.c);
            if (now.ContainsKey(key)) return;
            now[key] = new Pair { a = a.c, b = b.c };
            if (touching.ContainsKey(key)) return;

            // Each Collision built below carries one contact point, placed on a's box along the
            // normal; Unity can report several contact points for one collision.
            Vector3 point = a.box.c - n * a.box.Radius(n);
            Collider ca = a.c, cb = b.c;
            Rigidbody bodyA = a.rb, bodyB = b.rb;
            events.Add(() =>
            {
                var toA = new Collision
                {
                    collider = cb, rigidbody = bodyB, relativeVelocity = va0 - vb0,
                    contacts = new[] { new ContactPoint { point = point, normal = n, thisCollider = ca, otherCollider = cb } }
                };
                var toB = new Collision
                {
                    collider = ca, rigidbody = bodyA, relativeVelocity = vb0 - va0,
                    contacts = new[] { new ContactPoint { point = point, normal = -n, thisCollider = cb, otherCollider = ca } }
                };
                Notify(ca, bodyA, "OnCollisionEnter", toA);
                Notify(cb, bodyB, "OnCollisionEnter", toB);
            });
        }

        static void Triggers(List<Entry> entries, List<Action> events)
        {
            var now = new Dictionary<long, Pair>();
            int n = entries.Count;
            for (int i = 0; i < n; i++)
            {
                Entry a = entries[i];
                if (a.rb == null) continue;
                for (int j = 0; j < n; j++)
                {
                    if (j == i) continue;
                    Entry b = entries[j];
                    if (!a.c.isTrigger && !b.c.isTrigger) continue;
                    if (ReferenceEquals(a.rb, b.rb) || Ignored(a, b)) continue;
                    if (b.rb != null && j < i) continue;
                    a.Update();
                    b.Update();
                    if (!AabbOverlap(a.aabb, b.aabb, 0f)) continue;
                    if (!Overlap(a.box, b.box, out float depth, out Vector3 normal) || depth <= 0f) continue;
                    now[Key(a.c, b.c)] = new Pair { a = a.c, b = b.c };
                }
            }
            foreach (KeyValuePair<long, Pair> kv in now)
            {
                if (triggering.ContainsKey(kv.Key)) continue;
                Pair p = kv.Value;
                events.Add(() => { NotifyBoth(p, "OnTriggerEnter"); });
            }
            foreach (KeyValuePair<long, Pair> kv in triggering)
            {
                if (now.ContainsKey(kv.Key)) continue;
                Pair p = kv.Value;
                // as in Unity, a collider that was destroyed or switched off sends no exit
                if (Alive(p.a) && Alive(p.b)) events.Add(() => { NotifyBoth(p, "OnTriggerExit"); });
            }
            // Pairs that stay overlapping get no OnTriggerStay here, unlike Unity, which sends it
            // for every physics step they stay in touch.
            triggering.Clear();
            foreach (KeyValuePair<long, Pair> kv in now) triggering[kv.Key] = kv.Value;
        }

        static bool Alive(Collider c) { return !c.destroyed && c.enabledFlag && c.go.live; }

        static void NotifyBoth(Pair p, string message)
        {
            if (!Alive(p.a) || !Alive(p.b)) return;
            Notify(p.a, p.a.attachedRigidbody, message, p.b);
            Notify(p.b, p.b.attachedRigidbody, message, p.a);
        }

        // To the collider's object, and to its Rigidbody's object when that is another one (a parent).
        static void Notify(Collider c, Rigidbody body, string message, object arg)
        {
            if (c.destroyed || !c.go.live) return;
            Engine.SendToObject(c.go, message, arg, true);
            if (body != null && !body.destroyed && !ReferenceEquals(body.go, c.go) && body.go.live)
                Engine.SendToObject(body.go, message, arg, true);
        }
    }
}
