// Stand-in for Unity's Input, Touch, TouchPhase and KeyCode (not Unity's code): values the host sets, read by the scripts.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Only part of Unity's KeyCode set is declared here, with Unity's numbers.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3
    }

    public sealed class Input
    {
        static readonly HashSet<string> held = new HashSet<string>();
        static HashSet<string> heldLastFrame = new HashSet<string>();
        static HashSet<string> heldThisFrame = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly bool[] mouse = new bool[3];
        static readonly bool[] mouseThisFrame = new bool[3];
        static readonly bool[] mouseLastFrame = new bool[3];
        static Touch[] touchList = new Touch[0];

        /// <summary>Host API: tilt of the device; (0,0,0) unless set.</summary>
        public static Vector3 acceleration { get; set; }
        public static Vector3 mousePosition { get; set; }
        public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.LandscapeLeft;

        // Unity's key names, as GetKey(string) takes them ("left", "return", "left shift", "joystick button 1", "a").
        internal static string NameOf(KeyCode key)
        {
            switch (key)
            {
                case KeyCode.UpArrow: return "up";
                case KeyCode.DownArrow: return "down";
                case KeyCode.LeftArrow: return "left";
                case KeyCode.RightArrow: return "right";
                case KeyCode.Return: return "return";
                case KeyCode.Escape: return "escape";
                case KeyCode.Space: return "space";
                case KeyCode.Backspace: return "backspace";
                case KeyCode.Tab: return "tab";
                case KeyCode.LeftShift: return "left shift";
                case KeyCode.RightShift: return "right shift";
                case KeyCode.LeftControl: return "left ctrl";
                case KeyCode.RightControl: return "right ctrl";
                case KeyCode.Mouse0: return "mouse 0";
                case KeyCode.Mouse1: return "mouse 1";
                case KeyCode.Mouse2: return "mouse 2";
            }
            if (key >= KeyCode.A && key <= KeyCode.Z) return ((char)key).ToString();
            if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9) return ((char)key).ToString();
            if (key >= KeyCode.JoystickButton0 && key <= KeyCode.JoystickButton3) return "joystick button " + (key - KeyCode.JoystickButton0);
            return key.ToString().ToLowerInvariant();
        }

        static string Norm(string name) { return (name ?? "").Trim().ToLowerInvariant(); }

        // ---- host setters (not Unity's API) ----
        public static void SetKey(KeyCode key, bool down) { SetKey(NameOf(key), down); }
        public static void SetKey(string name, bool down) { if (down) held.Add(Norm(name)); else held.Remove(Norm(name)); }
        public static void SetAxis(string axisName, float value) { axes[axisName ?? ""] = value; }
        public static void SetMouseButton(int button, bool down) { if (button >= 0 && button < 3) mouse[button] = down; }
        public static void SetTouches(Touch[] touches) { touchList = touches ?? new Touch[0]; }

        // Frame start: what the host holds now becomes this frame's state; Down/Up compare with the last frame.
        internal static void BeginFrame()
        {
            heldLastFrame = heldThisFrame;
            heldThisFrame = new HashSet<string>(held);
            for (int i = 0; i < 3; i++) { mouseLastFrame[i] = mouseThisFrame[i]; mouseThisFrame[i] = mouse[i]; }
        }

        internal static void Clear()
        {
            held.Clear(); heldLastFrame = new HashSet<string>(); heldThisFrame = new HashSet<string>();
            axes.Clear();
            for (int i = 0; i < 3; i++) mouse[i] = mouseThisFrame[i] = mouseLastFrame[i] = false;
            touchList = new Touch[0];
            acceleration = default(Vector3);
            mousePosition = default(Vector3);
            deviceOrientation = DeviceOrientation.LandscapeLeft;
        }

        // ---- Unity's API ----
        public static bool GetKey(KeyCode key) { return heldThisFrame.Contains(NameOf(key)); }
        /// <summary>
        /// A key name this stub does not know just reads as not held, where Unity throws
        /// ArgumentException for an unknown key name.
        /// </summary>
        public static bool GetKey(string name) { return heldThisFrame.Contains(Norm(name)); }
        public static bool GetKeyDown(KeyCode key) { return GetKeyDown(NameOf(key)); }
        public static bool GetKeyDown(string name) { string n = Norm(name); return heldThisFrame.Contains(n) && !heldLastFrame.Contains(n); }
        public static bool GetKeyUp(KeyCode key) { return GetKeyUp(NameOf(key)); }
        public static bool GetKeyUp(string name) { string n = Norm(name); return !heldThisFrame.Contains(n) && heldLastFrame.Contains(n); }

        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && mouseThisFrame[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && mouseThisFrame[button] && !mouseLastFrame[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && !mouseThisFrame[button] && mouseLastFrame[button]; }

        /// <summary>
        /// An axis the host never set reads 0 here; Unity throws ArgumentException for an axis that
        /// is not set up in the project's input settings.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName ?? "", out float v) ? v : 0f; }

        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
    }
}
