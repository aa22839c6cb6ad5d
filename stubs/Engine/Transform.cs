// Stand-in for Unity's Transform and Space (not Unity's code): the parent/child hierarchy with local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        // Stamp of the last change of this transform (from one global counter), so colliders can keep their world box.
        internal long version;
        static long lastVersion;
        internal void Changed() { version = ++lastVersion; }

        internal Transform RootTransform()
        {
            Transform t = this;
            while (t.parentT != null) t = t.parentT;
            return t;
        }

        // ---- hierarchy ----
        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value); }
        }

        // Unity 4 keeps the world position, rotation and scale when the parent changes.
        public void SetParent(Transform newParent)
        {
            if (ReferenceEquals(newParent, parentT)) return;
            for (Transform t = newParent; t != null; t = t.parentT)
                if (ReferenceEquals(t, this)) { Debug.LogError("Cannot make '" + name + "' a child of itself or of its own child."); return; }
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 wsc = lossyScale;
            parentT?.children.Remove(this);
            parentT = newParent;
            newParent?.children.Add(this);
            position = wp;
            rotation = wr;
            Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
            ls = new Vector3(Div(wsc.x, ps.x), Div(wsc.y, ps.y), Div(wsc.z, ps.z));
            Changed();
            Engine.RefreshTree(go);
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Transform root { get { return RootTransform(); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        // Finds a child by name, or by a path "a/b/c" of child names (inactive children too).
        public Transform Find(string name)
        {
            if (name == null) return null;
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform found = null;
                foreach (Transform c in t.children)
                    if (!c.go.destroyed && c.go.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentT)
                if (ReferenceEquals(t, parent)) return true;
            return false;
        }

        // ---- local values ----
        public Vector3 localPosition { get { return lp; } set { lp = value; Changed(); } }
        public Quaternion localRotation { get { return lr; } set { lr = Norm(value); Changed(); } }
        public Vector3 localScale { get { return ls; } set { ls = value; Changed(); } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); Changed(); } }

        static Quaternion Norm(Quaternion q)
        {
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            if (n < 1e-12f) return Quaternion.identity;
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }

        // ---- world values ----
        public Vector3 position
        {
            get { return parentT == null ? lp : parentT.TransformPoint(lp); }
            set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); Changed(); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? lr : parentT.rotation * lr; }
            set { lr = Norm(parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value); Changed(); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale
        {
            get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        // ---- conversions ----
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 r = lp + lr * Vector3.Scale(ls, p);
            return parentT == null ? r : parentT.TransformPoint(r);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = parentT == null ? p : parentT.InverseTransformPoint(p);
            q = Quaternion.Inverse(lr) * (q - lp);
            return new Vector3(Div(q.x, ls.x), Div(q.y, ls.y), Div(q.z, ls.z));
        }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        // ---- movement ----
        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + (relativeTo == Space.Self ? TransformDirection(translation) : translation);
        }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

        public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }

        public void Rotate(Vector3 eulerAngles, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulerAngles);
            if (relativeTo == Space.Self) localRotation = lr * q;
            else rotation = q * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }

        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) localRotation = lr * q;
            else rotation = q * rotation;
        }
    }
}
