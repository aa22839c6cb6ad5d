// Stand-in for Unity's Transform and Space (not Unity's code): the parent/child hierarchy with local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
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
            m_LocalScale = new Vector3(Div(wsc.x, ps.x), Div(wsc.y, ps.y), Div(wsc.z, ps.z));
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
        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; Changed(); } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = Norm(value); Changed(); } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; Changed(); } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); Changed(); } }

        static Quaternion Norm(Quaternion q)
        {
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            if (n < 1e-12f) return Quaternion.identity;
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }

        // ---- world values ----
        public Vector3 position
        {
            get { return parentT == null ? m_LocalPosition : parentT.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = parentT == null ? value : parentT.InverseTransformPoint(value); Changed(); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? m_LocalRotation : parentT.rotation * m_LocalRotation; }
            set { m_LocalRotation = Norm(parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value); Changed(); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale
        {
            get { return parentT == null ? m_LocalScale : Vector3.Scale(parentT.lossyScale, m_LocalScale); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        /// <summary>
        /// right and up are read-only here, whereas Unity's also have setters that turn the
        /// transform so that axis points along the given vector.
        /// </summary>
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        // ---- conversions ----
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 r = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return parentT == null ? r : parentT.TransformPoint(r);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = parentT == null ? p : parentT.InverseTransformPoint(p);
            q = Quaternion.Inverse(m_LocalRotation) * (q - m_LocalPosition);
            return new Vector3(Div(q.x, m_LocalScale.x), Div(q.y, m_LocalScale.y), Div(q.z, m_LocalScale.z));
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
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }

        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
    }
}
