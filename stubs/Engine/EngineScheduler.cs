// Stand-in engine internals (not Unity's code): running coroutines and Invoke/InvokeRepeating calls in game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        sealed class InvokeEntry
        {
            public MonoBehaviour target;
            public string name;
            public MethodInfo method;
            public double due;
            public float repeat;
            public bool cancelled;
        }

        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null || mb.destroyed || mb.go is null) return null;
            if (!mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.go.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, routine = routine, methodName = methodName };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static Coroutine StartCoroutineByName(MonoBehaviour mb, string methodName, object arg, bool hasArg)
        {
            MethodPair pair = Lookup(mb, methodName);
            MethodInfo m = hasArg && pair.oneArg != null ? pair.oneArg : pair.noArg ?? pair.oneArg;
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                if (!TryConvert(hasArg ? arg : null, m.GetParameters()[0].ParameterType, out object value))
                {
                    Debug.LogError("Coroutine '" + methodName + "' couldn't be started: wrong type of argument");
                    return null;
                }
                args = new object[] { value };
            }
            IEnumerator e = Invoke(mb, m, args) as IEnumerator;
            return StartCoroutine(mb, e, methodName);
        }

        // Runs the coroutine up to its next yield and records what it waits for.
        static void Step(Coroutine co)
        {
            co.lastStepFrame = frameCount;
            co.waitFor = null;
            co.resumeAt = double.NegativeInfinity;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e)
            {
                LogException(e, co.owner.GetType().Name, co.methodName ?? IteratorName(co.routine));
                co.done = true;
                return;
            }
            if (!more) { co.done = true; return; }
            object y = co.routine.Current;
            if (y is WaitForSeconds w) co.resumeAt = time + w.seconds;
            else if (y is Coroutine other) co.waitFor = other;
            else if (y is IEnumerator nested)
            {
                var child = new Coroutine { owner = co.owner, routine = nested };
                co.nestedChild = child;
                co.waitFor = child;
                coroutines.Add(child);
                Step(child);
            }
        }

        // "<fadeOut>d__12" (a compiler-made iterator) -> "fadeOut"
        static string IteratorName(IEnumerator routine)
        {
            string n = routine.GetType().Name;
            int a = n.IndexOf('<'), b = n.IndexOf('>');
            return a == 0 && b > 1 ? n.Substring(1, b - 1) : n;
        }

        static void StepCoroutines()
        {
            int n = coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine co = coroutines[i];
                if (co.done) continue;
                MonoBehaviour mb = co.owner;
                if (mb.destroyed || !mb.go.activeInHierarchy) { Stop(co); continue; }
                if (co.lastStepFrame == frameCount) continue;
                if (co.waitFor != null) { if (!co.waitFor.done) continue; }
                else if (time < co.resumeAt) continue;
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void Stop(Coroutine co)
        {
            co.done = true;
            if (co.nestedChild != null && !co.nestedChild.done) Stop(co.nestedChild);
        }

        // name null: all of the script's coroutines; else those started by that method name.
        internal static void StopCoroutines(MonoBehaviour mb, string name)
        {
            foreach (Coroutine co in coroutines)
                if (!co.done && ReferenceEquals(co.owner, mb) && (name == null || co.methodName == name)) Stop(co);
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string name, float delay, float repeat)
        {
            MethodInfo m = name == null ? null : Lookup(mb, name).noArg;
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeEntry { target = mb, name = name, method = m, due = time + delay, repeat = repeat });
        }

        static void RunInvokes()
        {
            int n = invokes.Count;
            for (int i = 0; i < n; i++)
            {
                InvokeEntry e = invokes[i];
                if (e.cancelled) continue;
                if (e.target.destroyed) { e.cancelled = true; continue; }
                if (e.due > time) continue;
                if (!e.target.go.activeInHierarchy) { e.cancelled = true; continue; }
                if (e.repeat > 0f) e.due += e.repeat; else e.cancelled = true;
                object r = Invoke(e.target, e.method, null);
                if (r is IEnumerator en && !e.target.destroyed) StartCoroutine(e.target, en, e.name);
            }
            invokes.RemoveAll(x => x.cancelled);
        }

        internal static void CancelInvokes(MonoBehaviour mb, string name)
        {
            foreach (InvokeEntry e in invokes)
                if (ReferenceEquals(e.target, mb) && (name == null || e.name == name)) e.cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour mb, string name)
        {
            foreach (InvokeEntry e in invokes)
                if (!e.cancelled && ReferenceEquals(e.target, mb) && (name == null || e.name == name)) return true;
            return false;
        }
    }
}
