// Stand-in for Unity's GameObject (not Unity's code): components, active flags, tags/layers, Find, SendMessage/BroadcastMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeSelfFlag = true;
        internal bool prefabRoot;
        internal bool dontDestroyOnLoad;
        string tagValue = "Untagged";

        /// <summary>
        /// Any int is kept as the layer here, where Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            tr = new Transform();
            tr.go = this;
            components.Add(tr);
            Engine.RegisterGameObject(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public GameObject gameObject { get { return this; } }

        public Transform transform
        {
            get
            {
                if (destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
                return tr;
            }
        }

        /// <summary>
        /// Any string is stored as the tag here, where Unity rejects a tag that is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag { get { return tagValue; } set { tagValue = value ?? "Untagged"; } }

        // Unity 4's obsolete GameObject.active: the object's own flag.
        public bool active { get { return activeSelfFlag; } set { SetActive(value); } }
        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; t != null; t = t.parentT)
                    if (!t.go.activeSelfFlag) return false;
                return true;
            }
        }

        // In the scene: not part of a prefab and not destroyed.
        internal bool inScene { get { return !destroyed && !tr.RootTransform().go.prefabRoot; } }
        internal bool live { get { return inScene && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            Engine.RefreshTree(this);
        }

        public void SetActiveRecursively(bool state)
        {
            SetFlagRecursively(tr, state);
            Engine.RefreshTree(this);
        }

        static void SetFlagRecursively(Transform t, bool state)
        {
            t.go.activeSelfFlag = state;
            foreach (Transform c in t.children.ToArray()) SetFlagRecursively(c, state);
        }

        /// <summary>
        /// A tag that is not defined just compares false here; Unity reports an error for it.
        /// </summary>
        public bool CompareTag(string tag) { return tagValue == tag; }

        // ---- components ----
        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }
        public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }

        /// <summary>
        /// A destroyed GameObject still answers here from its component list, where Unity throws
        /// MissingReferenceException; of this stub's members only transform checks for that.
        /// </summary>
        public Component GetComponent(Type type)
        {
            if (type == null) return null;
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }

        public T[] GetComponents<T>() where T : Component { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)c); }

        public Component GetComponentInChildren(Type type)
        {
            return FindInChildren(tr, type);
        }

        static Component FindInChildren(Transform t, Type type)
        {
            if (!t.go.activeInHierarchy) return null;
            Component c = t.go.GetComponent(type);
            if (c != null) return c;
            foreach (Transform child in t.children)
            {
                c = FindInChildren(child, type);
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            CollectInChildren(tr, type, includeInactive, list);
            return list.ToArray();
        }

        static void CollectInChildren(Transform t, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !t.go.activeInHierarchy) return;
            foreach (Component c in t.go.components)
                if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            foreach (Transform child in t.children) CollectInChildren(child, type, includeInactive, list);
        }

        public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)c);
        }

        // ---- Unity 4 shortcut properties ----
        public Animation animation { get { return GetComponent(typeof(Animation)) as Animation; } }
        public AudioSource audio { get { return GetComponent(typeof(AudioSource)) as AudioSource; } }
        public Camera camera { get { return GetComponent(typeof(Camera)) as Camera; } }
        public Collider collider { get { return GetComponent(typeof(Collider)) as Collider; } }
        public GUIText guiText { get { return GetComponent(typeof(GUIText)) as GUIText; } }
        public GUITexture guiTexture { get { return GetComponent(typeof(GUITexture)) as GUITexture; } }
        public Light light { get { return GetComponent(typeof(Light)) as Light; } }
        public NetworkView networkView { get { return GetComponent(typeof(NetworkView)) as NetworkView; } }
        public ParticleEmitter particleEmitter { get { return GetComponent(typeof(ParticleEmitter)) as ParticleEmitter; } }
        public Renderer renderer { get { return GetComponent(typeof(Renderer)) as Renderer; } }
        public Rigidbody rigidbody { get { return GetComponent(typeof(Rigidbody)) as Rigidbody; } }

        // ---- finding ----
        public static GameObject Find(string name) { return Engine.Find(name); }

        /// <summary>
        /// A tag that is not defined gives an empty array here; Unity throws for a tag that is not
        /// defined in the project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in Engine.AllObjects)
                if (go.tagValue == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }

        // ---- messages ----
        public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver, false); }
        public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver, false); }
        public void SendMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, null, false, options, false); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, value, true, options, false); }
        public void BroadcastMessage(string methodName) { Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver, true); }
        public void BroadcastMessage(string methodName, object parameter) { Engine.SendMessage(this, methodName, parameter, true, SendMessageOptions.RequireReceiver, true); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, null, false, options, true); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Engine.SendMessage(this, methodName, parameter, true, options, true); }
    }
}
