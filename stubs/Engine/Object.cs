// Stand-in for Unity's Object (not Unity's code): names, instance ids, destroyed-is-null equality, Instantiate, Destroy, DontDestroyOnLoad.
using System;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceId;

        internal int instanceId;
        internal bool destroyed;
        internal bool destroyQueued;
        string objectName = "";

        public Object() { instanceId = NextId(); }

        internal static int NextId() { return ++nextInstanceId; }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return objectName; }
        internal virtual void SetName(string value) { objectName = value ?? ""; }

        public int GetInstanceID() { return instanceId; }

        internal Object CloneRaw() { return (Object)MemberwiseClone(); }

        static bool IsNull(Object o) { return o is null || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            if (other is null) return destroyed;
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, false, default(Vector3), default(Quaternion));
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, true, position, rotation);
        }

        public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (target is Component c) go = c.go;
            if (go is null) return;
            go.transform.root.gameObject.dontDestroyOnLoad = true;
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }
}
