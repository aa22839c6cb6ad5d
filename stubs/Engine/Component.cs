// Stand-in for Unity's Component and Behaviour (not Unity's code): attached to a GameObject, with its lookups, shortcuts and messages.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        internal override string GetName() { return go is null ? base.GetName() : go.name; }
        internal override void SetName(string value) { if (go is null) base.SetName(value); else go.name = value; }

        // Called once the component is attached to its GameObject (physics and renderers register here).
        internal virtual void OnAttached() { }
        // Called on a fresh copy made by Instantiate, to drop engine state that must not be shared.
        internal virtual void ResetAfterClone() { }

        public GameObject gameObject
        {
            get
            {
                if (destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
                return go;
            }
        }

        public Transform transform
        {
            get
            {
                if (destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
                return go?.tr;
            }
        }

        /// <summary>
        /// tag, CompareTag, the lookups, the shortcut properties and the messages go straight to
        /// go, without the destroyed check that gameObject and transform make. go stays set after
        /// destruction, so they keep working on a destroyed component, where Unity throws
        /// MissingReferenceException.
        /// </summary>
        public string tag { get { return go.tag; } set { go.tag = value; } }

        // Unity 4's obsolete Component.active: the GameObject's active flag.
        public bool active { get { return go.active; } set { go.active = value; } }

        public bool CompareTag(string tag) { return go.CompareTag(tag); }

        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
        public Component GetComponent(string type) { return go.GetComponent(type); }
        public Component[] GetComponents(Type type) { return go.GetComponents(type); }
        public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
        public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }
        public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
        public Component[] GetComponentsInChildren(Type type) { return go.GetComponentsInChildren(type); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return go.GetComponentsInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }

        public Animation animation { get { return go.animation; } }
        public AudioSource audio { get { return go.audio; } }
        public Camera camera { get { return go.camera; } }
        public Collider collider { get { return go.collider; } }
        public GUIText guiText { get { return go.guiText; } }
        public GUITexture guiTexture { get { return go.guiTexture; } }
        public Light light { get { return go.light; } }
        public NetworkView networkView { get { return go.networkView; } }
        public ParticleEmitter particleEmitter { get { return go.particleEmitter; } }
        public Renderer renderer { get { return go.renderer; } }
        public Rigidbody rigidbody { get { return go.rigidbody; } }

        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { go.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { go.BroadcastMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { go.BroadcastMessage(methodName, parameter, options); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb) Engine.RefreshBehaviour(mb);
            }
        }
    }
}
