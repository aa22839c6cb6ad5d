// Stand-in engine internals (not Unity's code): finding script methods by name with reflection and calling them as Unity's messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal sealed class MethodPair
        {
            public MethodInfo noArg;
            public MethodInfo oneArg;
        }

        internal sealed class ScriptInfo
        {
            public readonly Type type;
            public readonly Dictionary<string, MethodPair> methods = new Dictionary<string, MethodPair>();
            public MethodInfo update, fixedUpdate, lateUpdate, onGUI;

            public ScriptInfo(Type type)
            {
                this.type = type;
                update = Find("Update").noArg;
                fixedUpdate = Find("FixedUpdate").noArg;
                lateUpdate = Find("LateUpdate").noArg;
                onGUI = Find("OnGUI").noArg;
            }

            // The most derived method of that name (public or not, inherited too) taking no argument / one argument.
            public MethodPair Find(string name)
            {
                if (methods.TryGetValue(name, out MethodPair pair)) return pair;
                pair = new MethodPair();
                for (Type k = type; k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component) && k != typeof(Object) && k != typeof(object); k = k.BaseType)
                {
                    foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        int n = m.GetParameters().Length;
                        if (n == 0 && pair.noArg == null) pair.noArg = m;
                        else if (n == 1 && pair.oneArg == null) pair.oneArg = m;
                    }
                }
                methods[name] = pair;
                return pair;
            }
        }

        static readonly Dictionary<Type, ScriptInfo> scriptInfos = new Dictionary<Type, ScriptInfo>();

        internal static ScriptInfo InfoOf(Type t)
        {
            if (!scriptInfos.TryGetValue(t, out ScriptInfo info)) scriptInfos[t] = info = new ScriptInfo(t);
            return info;
        }

        internal static MethodPair Lookup(MonoBehaviour mb, string name) { return InfoOf(mb.GetType()).Find(name); }

        // Calls the message on one script if it has the method; an IEnumerator result runs as a coroutine.
        internal static bool SendTo(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            MethodPair pair = Lookup(mb, name);
            MethodInfo m;
            object[] args = null;
            if (hasArg && pair.oneArg != null) m = pair.oneArg;
            else if (pair.noArg != null) m = pair.noArg;
            else if (pair.oneArg != null) m = pair.oneArg;
            else return false;
            if (m.GetParameters().Length == 1)
            {
                Type pt = m.GetParameters()[0].ParameterType;
                if (!TryConvert(hasArg ? arg : null, pt, out object value))
                {
                    Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + "\nCalling function " + name + " with the wrong type of argument");
                    return true;
                }
                args = new object[] { value };
            }
            object result = Invoke(mb, m, args);
            if (result is IEnumerator e && typeof(IEnumerator).IsAssignableFrom(m.ReturnType) && !mb.destroyed)
                StartCoroutine(mb, e, m.Name);
            return true;
        }

        static bool TryConvert(object arg, Type pt, out object value)
        {
            value = null;
            if (arg == null)
            {
                if (pt.IsValueType) value = Activator.CreateInstance(pt);
                return true;
            }
            if (pt.IsInstanceOfType(arg)) { value = arg; return true; }
            if (arg is IConvertible && (pt.IsPrimitive || pt == typeof(string) || pt == typeof(decimal)))
            {
                try { value = Convert.ChangeType(arg, pt, System.Globalization.CultureInfo.InvariantCulture); return true; }
                catch (Exception) { return false; }
            }
            return false;
        }

        // Calls a script method; exceptions are logged as Unity logs them and the frame goes on.
        internal static object Invoke(Component mb, MethodInfo m, object[] args)
        {
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e, mb.GetType().Name, m.Name); }
            catch (Exception e) { LogException(e, mb.GetType().Name, m.Name); }
            return null;
        }

        internal static void LogException(Exception e, string script, string method)
        {
            var sb = new StringBuilder();
            sb.Append(e.GetType().Name).Append(": ").Append(e.Message);
            var trace = new System.Diagnostics.StackTrace(e, false);
            int shown = 0;
            foreach (System.Diagnostics.StackFrame f in trace.GetFrames())
            {
                MethodBase fm = f.GetMethod();
                if (fm == null || fm.DeclaringType == null) continue;
                string ns = fm.DeclaringType.Namespace ?? "";
                if (ns.StartsWith("System")) continue;
                sb.Append('\n').Append(fm.DeclaringType.FullName).Append('.').Append(fm.Name).Append(" ()");
                if (++shown >= 5) break;
            }
            sb.Append("\n(in ").Append(script).Append('.').Append(method).Append(')');
            Debug.LogError(sb.ToString());
        }

        // Message to every script of one active object. Returns whether any had the method.
        internal static bool SendToObject(GameObject go, string name, object arg, bool hasArg)
        {
            bool found = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && SendTo(mb, name, arg, hasArg)) found = true;
            return found;
        }

        internal static void SendMessage(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options, bool broadcast)
        {
            bool found = false;
            if (!go.destroyed && go.live)
            {
                if (broadcast) found = Broadcast(go, name, arg, hasArg);
                else found = SendToObject(go, name, arg, hasArg);
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError((broadcast ? "BroadcastMessage " : "SendMessage ") + name + " has no receiver!");
        }

        static bool Broadcast(GameObject go, string name, object arg, bool hasArg)
        {
            if (go.destroyed || !go.activeInHierarchy) return false;
            bool found = SendToObject(go, name, arg, hasArg);
            foreach (Transform child in go.tr.children.ToArray())
                if (Broadcast(child.go, name, arg, hasArg)) found = true;
            return found;
        }
    }
}
