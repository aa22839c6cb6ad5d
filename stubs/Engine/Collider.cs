// Stand-in for Unity's Collider, BoxCollider and PhysicMaterial (not Unity's code): every collider is a box.
using System;

namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
        public float dynamicFriction2 { get; set; }
        public float staticFriction2 { get; set; }
        public float bounciness { get; set; }

        public PhysicMaterial() { name = "Default"; }
        public PhysicMaterial(string name) { this.name = name; }
    }

    public class Collider : Component
    {
        internal bool enabledFlag = true;
        PhysicMaterial mat;
        bool ownsMaterial;

        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        public bool isTrigger { get; set; }

        // As in Unity, reading material gives this collider its own copy of the shared one.
        public PhysicMaterial material
        {
            get
            {
                if (!ownsMaterial)
                {
                    string n = mat is null ? "Default" : mat.name;
                    mat = mat is null ? new PhysicMaterial() : (PhysicMaterial)Cloner.CloneAsset(mat);
                    mat.name = n + " (Instance)";
                    ownsMaterial = true;
                }
                return mat;
            }
            set { mat = value; ownsMaterial = true; }
        }

        public PhysicMaterial sharedMaterial { get { return mat; } set { mat = value; ownsMaterial = false; } }

        internal float Friction { get { return mat is null ? 0.6f : mat.dynamicFriction; } }
        internal float Bounciness { get { return mat is null ? 0f : mat.bounciness; } }

        // The Rigidbody on this object or the nearest parent.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = go?.tr; t != null; t = t.parentT)
                {
                    Rigidbody rb = t.go.GetComponent(typeof(Rigidbody)) as Rigidbody;
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        long boxVersion = -1;
        Vector3 boxCenter, boxSize;
        Box box;
        internal Bounds aabb;

        // The world box, recomputed only when this transform, a parent, the centre or the size changed.
        internal Box WorldBox()
        {
            Transform t = go.tr;
            long v = 0;
            for (Transform k = t; k != null; k = k.parentT) if (k.version > v) v = k.version;
            Vector3 center = LocalCenter, size = LocalSize;
            if (v == boxVersion && Same(center, boxCenter) && Same(size, boxSize)) return box;
            Quaternion r = t.rotation;
            Vector3 s = t.lossyScale;
            var b = new Box();
            b.c = t.TransformPoint(center);
            b.a0 = r * Vector3.right;
            b.a1 = r * Vector3.up;
            b.a2 = r * Vector3.forward;
            b.e = new Vector3(Math.Abs(size.x * s.x) * 0.5f, Math.Abs(size.y * s.y) * 0.5f, Math.Abs(size.z * s.z) * 0.5f);
            box = b;
            aabb = b.Aabb();
            boxVersion = v;
            boxCenter = center;
            boxSize = size;
            return b;
        }

        static bool Same(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }

        /// <summary>
        /// The box is computed even while the collider is disabled or its object is inactive; Unity
        /// gives an empty box then.
        /// </summary>
        public Bounds bounds { get { WorldBox(); return aabb; } }

        internal override void OnAttached() { Engine.colliders.Add(this); }
        internal override void ResetAfterClone() { ownsMaterial = false; boxVersion = -1; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    // An oriented box in world space: centre, unit axes and half sizes.
    internal struct Box
    {
        public Vector3 c, a0, a1, a2, e;

        public Vector3 Axis(int i) { return i == 0 ? a0 : i == 1 ? a1 : a2; }
        public float Half(int i) { return i == 0 ? e.x : i == 1 ? e.y : e.z; }

        // Half length of the box's shadow on a unit axis.
        public float Radius(Vector3 n)
        {
            return e.x * Math.Abs(Vector3.Dot(a0, n)) + e.y * Math.Abs(Vector3.Dot(a1, n)) + e.z * Math.Abs(Vector3.Dot(a2, n));
        }

        public Bounds Aabb()
        {
            var ext = new Vector3(Radius(Vector3.right), Radius(Vector3.up), Radius(Vector3.forward));
            return new Bounds(c, ext * 2f);
        }
    }
}
