// Stand-in engine internals (not Unity's code): Instantiate as a deep copy of a GameObject hierarchy, remapping inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        sealed class Context
        {
            // original engine object -> its copy (objects of the copied hierarchy only)
            public readonly Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            // plain serializable objects/arrays already copied, so shared references stay shared
            public readonly Dictionary<object, object> copied = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        }

        public static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (original is null || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject;
            if (original is Component comp) src = comp.go;
            if (src is null) return CloneAsset(original);

            var ctx = new Context();
            GameObject root = CopyHierarchy(src, null, ctx);
            foreach (KeyValuePair<Object, Object> kv in ctx.map)
                if (kv.Value is Component c && !(c is Transform)) FixFields(kv.Key, c, ctx);
            foreach (Object o in ctx.map.Values)
                if (o is Component c && !(c is Transform)) c.ResetAfterClone();

            Transform rt = root.tr;
            rt.m_LocalPosition = place ? position : src.tr.position;
            rt.m_LocalRotation = place ? rotation : src.tr.rotation;
            rt.m_LocalScale = src.tr.lossyScale;
            rt.Changed();
            root.name = src.name + "(Clone)";
            Engine.RefreshTree(root);
            return ctx.map[original];
        }

        static GameObject CopyHierarchy(GameObject src, Transform parent, Context ctx)
        {
            var go = new GameObject(src.name);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfFlag = src.activeSelfFlag;
            ctx.map[src] = go;
            ctx.map[src.tr] = go.tr;
            go.tr.m_LocalPosition = src.tr.m_LocalPosition;
            go.tr.m_LocalRotation = src.tr.m_LocalRotation;
            go.tr.m_LocalScale = src.tr.m_LocalScale;
            if (parent != null) { go.tr.parentT = parent; parent.children.Add(go.tr); }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = NewComponent(c);
                ctx.map[c] = copy;
                Engine.Attach(go, copy);
            }
            foreach (Transform child in src.tr.children.ToArray())
                if (!child.go.destroyed) CopyHierarchy(child.go, go.tr, ctx);
            return go;
        }

        // Scripts are built fresh (constructor defaults) and get the fields copied; engine components are memberwise copies.
        static Component NewComponent(Component c)
        {
            Component copy = null;
            if (c is MonoBehaviour)
            {
                try { copy = (Component)Activator.CreateInstance(c.GetType(), true); }
                catch (Exception) { copy = null; }
            }
            if (copy is null)
            {
                copy = (Component)c.CloneRaw();
                if (copy is Behaviour behaviour) behaviour.enabledFlag = ((Behaviour)c).enabledFlag;
            }
            copy.instanceId = Object.NextId();
            copy.destroyed = false;
            copy.destroyQueued = false;
            copy.go = null;
            if (copy is MonoBehaviour mb)
            {
                mb.awakened = mb.enabledActive = mb.started = mb.startQueued = false;
                mb.enabledFlag = ((MonoBehaviour)c).enabledFlag;
            }
            return copy;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // Instance fields of the type and its bases, stopping at the engine's own base classes (whose state is set above).
        static FieldInfo[] FieldsOf(Type t)
        {
            if (fieldCache.TryGetValue(t, out FieldInfo[] fs)) return fs;
            var list = new List<FieldInfo>();
            for (Type k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component) && k != typeof(Object) && k != typeof(object) && k != typeof(ValueType); k = k.BaseType)
                list.AddRange(k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            fs = list.ToArray();
            fieldCache[t] = fs;
            return fs;
        }

        static void FixFields(Object src, Component copy, Context ctx)
        {
            bool fresh = src.GetType() == copy.GetType() && copy is MonoBehaviour && !ReferenceEquals(src, copy);
            // Every instance field that Copyable accepts is copied, private ones included. Unity's
            // Instantiate copies only the fields its serializer keeps, which are public ones or
            // those marked SerializeField. So here a private field of the copy gets the original's
            // value, where in Unity the clone keeps its own.
            foreach (FieldInfo f in FieldsOf(copy.GetType()))
            {
                if (fresh && f.IsDefined(typeof(NonSerializedAttribute), false)) continue;   // [NonSerialized]: the fresh script keeps its own value
                object v = f.GetValue(src);
                if (Copyable(v)) f.SetValue(copy, CopyValue(v, ctx));
                else if (!fresh) f.SetValue(copy, v);
                // else: a fresh script keeps its own (constructor-made) collection, delegate or other object
            }
        }

        static bool Copyable(object v)
        {
            if (v == null || v is string || v is Object || v is Array) return true;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t.IsValueType) return true;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return true;
            return IsGameSerializable(t);
        }

        static bool IsGameSerializable(Type t)
        {
            if (!t.IsClass || typeof(Delegate).IsAssignableFrom(t) || !t.IsDefined(typeof(SerializableAttribute), false)) return false;
            string ns = t.Namespace ?? "";
            return !ns.StartsWith("System") && !ns.StartsWith("Microsoft");
        }

        static object CopyValue(object v, Context ctx)
        {
            if (v == null || v is string) return v;
            if (v is Object o) return ctx.map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum) return v;
            // A copy already made is reused, so two fields that share one plain serializable
            // object, array or list still share one in the copy. Unity's default serializer copies
            // each such plain object separately and does not keep that sharing.
            if (ctx.copied.TryGetValue(v, out object done)) return done;
            if (v is Array arr)
            {
                var arrayCopy = (Array)arr.Clone();
                ctx.copied[v] = arrayCopy;
                Type et = t.GetElementType();
                if (!(et.IsPrimitive || et.IsEnum || et == typeof(string)))
                    for (int i = 0; i < arrayCopy.Length; i++) arrayCopy.SetValue(CopyValue(arrayCopy.GetValue(i), ctx), i);
                return arrayCopy;
            }
            if (t.IsValueType)
            {
                object boxed = v;
                bool changed = false;
                foreach (FieldInfo f in FieldsOf(t))
                {
                    object fv = f.GetValue(boxed);
                    if (fv == null || fv.GetType().IsPrimitive) continue;
                    object nv = CopyValue(fv, ctx);
                    if (!ReferenceEquals(nv, fv)) { f.SetValue(boxed, nv); changed = true; }
                }
                return changed ? boxed : v;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var listCopy = (IList)Activator.CreateInstance(t);
                ctx.copied[v] = listCopy;
                foreach (object item in (IList)v) listCopy.Add(CopyValue(item, ctx));
                return listCopy;
            }
            if (IsGameSerializable(t))
            {
                object copy = MemberwiseCopy(v);
                ctx.copied[v] = copy;
                foreach (FieldInfo f in FieldsOf(t))
                {
                    object fv = f.GetValue(copy);
                    if (Copyable(fv)) f.SetValue(copy, CopyValue(fv, ctx));
                }
                return copy;
            }
            return v;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object MemberwiseCopy(object v) { return memberwiseClone.Invoke(v, null); }

        // Instantiating an asset (material, texture, ...): a copy with its own arrays, named "<name>(Clone)".
        internal static Object CloneAsset(Object original)
        {
            Object copy = original.CloneRaw();
            copy.instanceId = Object.NextId();
            copy.destroyQueued = false;
            var ctx = new Context();
            foreach (FieldInfo f in FieldsOf(copy.GetType()))
            {
                object v = f.GetValue(copy);
                if (v is Array || (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(copy, CopyValue(v, ctx));
            }
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
