// Host API of the stand-in engine (not Unity's API, and not Unity's code): levels, frames, time, objects, prefabs, logging.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Engine
    {
        // ---- host settings ----
        /// <summary>Where Debug.Log, print and errors go (errors start with "Error: ", warnings with "Warning: ").</summary>
        public static Action<string> Log = s => Console.WriteLine(s);
        /// <summary>Simulated real seconds per frame; game time advances frameDelta * Time.timeScale.</summary>
        public static float frameDelta = 1f / 30f;
        /// <summary>Number of errors logged since start or Reset (exceptions in scripts included).</summary>
        public static int ErrorCount;
        /// <summary>Set when the game called Application.Quit (or the host called Quit).</summary>
        public static bool QuitRequested;
        /// <summary>URLs the game asked to open, in order.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();

        static string prefsFolder;
        /// <summary>Folder of the PlayerPrefs file; null means $GAME_PREFS_DIR, else ./prefs.</summary>
        public static string PrefsFolder
        {
            get { return prefsFolder; }
            set { prefsFolder = value; PlayerPrefs.Unload(); }
        }

        // ---- registries ----
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> rigidbodies = new List<Rigidbody>();
        internal static readonly List<Renderer> renderers = new List<Renderer>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static bool anyDestroyed;
        static int building;

        // ---- time ----
        internal static double time, fixedTime, realtime, levelLoadTime;
        internal static float deltaTime, smoothDeltaTime, timeScale = 1f, fixedDeltaTime = 0.02f;
        internal static int frameCount;
        internal static bool inFixedStep;

        // ---- levels ----
        static readonly List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
        internal static int loadedLevel = -1;
        internal static string loadedLevelName = "";
        static int pendingLevel = -1;

        /// <summary>Registers a level's builder; its index is the registration order (Application.loadedLevel).</summary>
        public static void RegisterLevel(string name, Action build)
        {
            for (int i = 0; i < levels.Count; i++)
                if (levels[i].Key == name) { levels[i] = new KeyValuePair<string, Action>(name, build); return; }
            levels.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>Loads a level now (the host's first level); Application.LoadLevel waits for the end of the frame.</summary>
        public static void LoadLevel(string name)
        {
            int i = LevelIndex(name);
            if (i < 0) { LevelError(name, -1); return; }
            DoLoadLevel(i);
        }

        public static void LoadLevel(int index)
        {
            if (index < 0 || index >= levels.Count) { LevelError("", index); return; }
            DoLoadLevel(index);
        }

        static int LevelIndex(string name)
        {
            for (int i = 0; i < levels.Count; i++) if (levels[i].Key == name) return i;
            return -1;
        }

        static void LevelError(string name, int index)
        {
            Debug.LogError("Level '" + name + "' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
        }

        internal static void RequestLoad(string name)
        {
            int i = LevelIndex(name);
            if (i < 0) LevelError(name, -1); else pendingLevel = i;
        }

        internal static void RequestLoad(int index)
        {
            if (index < 0 || index >= levels.Count) LevelError("", index); else pendingLevel = index;
        }

        static void DoLoadLevel(int index)
        {
            pendingLevel = -1;
            bool first = loadedLevel < 0;   // the first scene at start-up gets no OnLevelWasLoaded
            foreach (GameObject go in gameObjects.ToArray())
                if (!go.destroyed && go.tr.parentT == null && !go.prefabRoot && !go.dontDestroyOnLoad) DestroyGameObject(go);
            Compact();
            loadedLevel = index;
            loadedLevelName = levels[index].Key;
            levelLoadTime = time;
            Build(levels[index].Value);
            if (first) return;
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awakened && mb.go.live) SendTo(mb, "OnLevelWasLoaded", index, true);
        }

        // ---- building (objects made here wake up only when the build ends) ----
        /// <summary>Runs the host's object-making code with Awake/OnEnable held back until it returns, as a scene loads.</summary>
        public static void Build(Action make)
        {
            building++;
            try { make?.Invoke(); }
            catch (Exception e) { Debug.LogError("Exception while building: " + e); }
            finally { building--; }
            if (building == 0) RefreshAll();
        }

        public static T Build<T>(Func<T> make)
        {
            T result = default(T);
            Build(() => { result = make(); });
            return result;
        }

        /// <summary>Takes a GameObject (and its children) out of the scene: a prefab gets no messages, is not found, survives loads.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            if (go.tr.parentT != null) go.tr.SetParent(null);
            go.prefabRoot = true;
            RefreshTree(go);
            return go;
        }

        /// <summary>Scene GameObjects (active or not), in creation order; prefabs and destroyed objects excluded.</summary>
        public static IEnumerable<GameObject> AllObjects
        {
            get
            {
                var list = new List<GameObject>();
                foreach (GameObject go in gameObjects) if (go.inScene) list.Add(go);
                return list;
            }
        }

        /// <summary>A blank object of an art/component type: a component gets a new GameObject of its own.</summary>
        public static Object Blank(Type type, string name = null)
        {
            if (type == typeof(GameObject)) return new GameObject(name ?? "New Game Object");
            if (typeof(Component).IsAssignableFrom(type))
                return new GameObject(name ?? type.Name).AddComponent(type);
            Object o = CreateBlank(type);
            if (!(o is null) && name != null) o.name = name;
            return o;
        }

        internal static Object CreateBlank(Type type)
        {
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            try { return (Object)Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
        }

        // ---- frames ----
        /// <summary>One frame: fixed steps (FixedUpdate + physics) up to the new game time, Start, network messages, Update, coroutines, Invokes, LateUpdate, OnGUI, destroys, level load.</summary>
        public static void Frame()
        {
            // Each frame lasts exactly frameDelta seconds of simulated real time and no clock is
            // read, unlike Unity, which measures each frame. With the default 1/30 and timeScale
            // 1, Time.time is about 1 after 30 frames.
            float dt = frameDelta * timeScale;
            realtime += frameDelta;
            frameCount++;
            Input.BeginFrame();
            RunPendingStarts();
            double target = time + dt;
            if (timeScale > 0f)
            {
                // Nothing caps the catch-up the way Unity's Time.maximumDeltaTime does, so every
                // fixed step up to the target runs, however many. With frameDelta 1/30 and
                // fixedDeltaTime 0.02, frame 1 (target about 0.033) runs one step, to 0.02. Frame
                // 2 (target about 0.067) runs two steps, to 0.04 and 0.06. The 1e-7 slack lets a
                // step land on the target despite rounding.
                while (fixedTime + fixedDeltaTime <= target + 1e-7)
                {
                    fixedTime += fixedDeltaTime;
                    inFixedStep = true;
                    try
                    {
                        CallAll(0);
                        Physics.Step(fixedDeltaTime);
                    }
                    finally { inFixedStep = false; }
                    RunPendingStarts();
                }
            }
            time = target;
            deltaTime = dt;
            smoothDeltaTime = frameCount <= 1 ? dt : smoothDeltaTime * 0.8f + dt * 0.2f;
            RunPendingStarts();
            Network.Update();
            CallAll(1);
            StepCoroutines();
            RunInvokes();
            CallAll(2);
            CallAll(3);
            UpdateVisibility();
            ProcessDestroys();
            if (pendingLevel >= 0) DoLoadLevel(pendingLevel);
        }

        /// <summary>Runs frames until the given simulated real seconds have passed.</summary>
        public static void Run(float seconds)
        {
            double end = realtime + seconds - frameDelta * 0.5;
            while (realtime < end) Frame();
        }

        /// <summary>Runs frames until the condition holds (true) or maxSeconds of simulated real time passed (false).</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            double end = realtime + maxSeconds;
            while (!condition())
            {
                if (realtime >= end) return false;
                Frame();
            }
            return true;
        }

        /// <summary>Sends OnApplicationPause(paused) to every active script.</summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awakened && mb.go.live) SendTo(mb, "OnApplicationPause", paused, true);
        }

        /// <summary>Sends OnApplicationQuit to every active script and sets QuitRequested.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awakened && mb.go.live) SendTo(mb, "OnApplicationQuit", null, false);
            // Later Frame calls still run every script after this, whereas Unity shuts the player
            // down after OnApplicationQuit.
            QuitRequested = true;
        }

        /// <summary>For tests: forgets every object (prefabs and DontDestroyOnLoad ones too, without messages), levels,
        /// resources, input, time and the network session; PlayerPrefs are reloaded from their folder on next use.</summary>
        public static void Reset()
        {
            foreach (GameObject go in gameObjects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            gameObjects.Clear(); behaviours.Clear(); colliders.Clear(); rigidbodies.Clear(); renderers.Clear();
            destroyQueue.Clear(); pendingStart.Clear(); coroutines.Clear(); invokes.Clear();
            building = 0; anyDestroyed = false;
            time = fixedTime = realtime = levelLoadTime = 0;
            deltaTime = smoothDeltaTime = 0f; timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0;
            frameDelta = 1f / 30f;
            levels.Clear(); loadedLevel = -1; loadedLevelName = ""; pendingLevel = -1;
            QuitRequested = false; OpenedURLs.Clear(); ErrorCount = 0;
            Resources.Clear();
            Input.Clear();
            Physics.ResetState();
            Random.ResetState();
            Application.ResetState();
            Screen.ResetState();
            PlayerPrefs.Unload();
            scriptInfos.Clear();
            Network.Reset();
        }

        // ---- object lifecycle ----
        internal static void RegisterGameObject(GameObject go) { gameObjects.Add(go); }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go is null || go.destroyed) return null;
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + (type == null ? "null" : type.Name));
                return null;
            }
            if (type == typeof(Transform)) return go.tr;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (Exception e)
            {
                LogException(e is System.Reflection.TargetInvocationException t && t.InnerException != null ? t.InnerException : e, type.Name, ".ctor");
                return null;
            }
            Attach(go, c);
            if (c is MonoBehaviour mb) RefreshBehaviour(mb);
            return c;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            c.OnAttached();
        }

        internal static void RefreshAll()
        {
            foreach (GameObject go in gameObjects.ToArray())
                if (!go.destroyed && go.tr.parentT == null) RefreshTree(go);
        }

        // Brings the scripts of go and its children in line with their active/enabled state (Awake, OnEnable, OnDisable).
        internal static void RefreshTree(GameObject go)
        {
            if (building > 0 || go.destroyed) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) RefreshBehaviour(mb);
            foreach (Transform child in go.tr.children.ToArray()) RefreshTree(child.go);
        }

        internal static void RefreshBehaviour(MonoBehaviour mb)
        {
            if (building > 0 || mb.destroyed || mb.go is null) return;
            GameObject go = mb.go;
            if (go.live)
            {
                if (!mb.awakened)
                {
                    mb.awakened = true;
                    SendTo(mb, "Main", null, false);
                    if (mb.destroyed || !go.live) return;
                    SendTo(mb, "Awake", null, false);
                    if (mb.destroyed) return;
                }
                if (go.live && mb.enabledFlag && !mb.enabledActive)
                {
                    mb.enabledActive = true;
                    SendTo(mb, "OnEnable", null, false);
                    if (!mb.started && !mb.startQueued) { mb.startQueued = true; pendingStart.Add(mb); }
                }
                else if (go.live && !mb.enabledFlag && mb.enabledActive)
                {
                    mb.enabledActive = false;
                    SendTo(mb, "OnDisable", null, false);
                }
            }
            else
            {
                if (mb.enabledActive)
                {
                    mb.enabledActive = false;
                    SendTo(mb, "OnDisable", null, false);
                }
                StopCoroutines(mb, null);   // inactive or out of the scene: coroutines and invokes stop
                CancelInvokes(mb, null);
            }
        }

        static void RunPendingStarts()
        {
            for (int i = 0; i < pendingStart.Count; i++)
            {
                MonoBehaviour mb = pendingStart[i];
                mb.startQueued = false;
                if (mb.destroyed || mb.started || !mb.enabledActive) continue;
                mb.started = true;
                SendTo(mb, "Start", null, false);
            }
            pendingStart.Clear();
        }

        // which: 0 FixedUpdate, 1 Update, 2 LateUpdate, 3 OnGUI
        static void CallAll(int which)
        {
            int n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (mb.destroyed || !mb.started || !mb.enabledActive) continue;
                ScriptInfo info = InfoOf(mb.GetType());
                System.Reflection.MethodInfo m = which == 0 ? info.fixedUpdate : which == 1 ? info.update : which == 2 ? info.lateUpdate : info.onGUI;
                if (m != null) Invoke(mb, m, null);
            }
        }

        static void UpdateVisibility()
        {
            int n = renderers.Count;
            for (int i = 0; i < n; i++)
            {
                Renderer r = renderers[i];
                if (r.destroyed) continue;
                bool visible = r.isVisible;
                if (visible == r.wasVisible) continue;
                r.wasVisible = visible;
                if (r.go.live) SendToObject(r.go, visible ? "OnBecameVisible" : "OnBecameInvisible", null, false);
            }
        }

        // ---- destroying ----
        internal static void QueueDestroy(Object o)
        {
            if (o is null || o.destroyed || o.destroyQueued) return;
            o.destroyQueued = true;
            destroyQueue.Add(o);
        }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            if (anyDestroyed) Compact();
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go) DestroyGameObject(go);
            else if (o is Transform t)
            {
                t.destroyQueued = false;
                Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            }
            else if (o is Component c) DestroyComponent(c);
            else o.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.enabledActive) { mb.enabledActive = false; SendTo(mb, "OnDisable", null, false); }
            foreach (Transform child in go.tr.children.ToArray()) DestroyGameObject(child.go);
            foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
            go.tr.parentT?.children.Remove(go.tr);
            go.tr.parentT = null;
            go.tr.destroyed = true;
            go.destroyed = true;
            anyDestroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.enabledActive) { mb.enabledActive = false; SendTo(mb, "OnDisable", null, false); }
                if (mb.awakened) SendTo(mb, "OnDestroy", null, false);
                StopCoroutines(mb, null);
                CancelInvokes(mb, null);
            }
            c.destroyed = true;
            c.go.components.Remove(c);
            anyDestroyed = true;
        }

        static void Compact()
        {
            anyDestroyed = false;
            gameObjects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            rigidbodies.RemoveAll(r => r.destroyed);
            renderers.RemoveAll(r => r.destroyed);
        }

        // ---- finding ----
        internal static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject go in gameObjects)
                    if (go.name == name && go.live) return go;
                return null;
            }
            bool rooted = name[0] == '/';
            string path = name.Trim('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? "" : path.Substring(slash + 1);
            foreach (GameObject go in gameObjects)
            {
                if (go.name != first || !go.inScene || (rooted && go.tr.parentT != null)) continue;
                Transform t = rest.Length == 0 ? go.tr : go.tr.Find(rest);
                if (t != null && t.go.live) return t.go;
            }
            return null;
        }
    }
}
