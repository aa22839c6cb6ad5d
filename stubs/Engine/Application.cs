// Stand-in for Unity's Application, Time, Debug, Random, Screen and SystemInfo (not Unity's code), with their enums.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Spanish = 34, Unknown = 42 }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }

    public sealed class Application
    {
        /// <summary>Android unless the host sets another.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        /// <summary>English unless the host sets another.</summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static int loadedLevel { get { return Engine.loadedLevel; } }
        public static string loadedLevelName { get { return Engine.loadedLevelName; } }

        // The load happens at the end of the current frame, as in Unity.
        public static void LoadLevel(int index) { Engine.RequestLoad(index); }
        public static void LoadLevel(string name) { Engine.RequestLoad(name); }

        // Opens nothing: the URL is recorded in Engine.OpenedURLs and logged.
        public static void OpenURL(string url)
        {
            Engine.OpenedURLs.Add(url);
            Engine.Write("[OpenURL] " + url);
        }

        /// <summary>
        /// Sends OnApplicationQuit through Engine.Quit and only sets a flag, unlike Unity, which
        /// closes the player.
        /// </summary>
        public static void Quit() { Engine.Quit(); }

        internal static void ResetState()
        {
            platform = RuntimePlatform.Android;
            systemLanguage = SystemLanguage.English;
        }
    }

    public sealed class Time
    {
        public static float time { get { return (float)(Engine.inFixedStep ? Engine.fixedTime : Engine.time); } }
        public static float fixedTime { get { return (float)Engine.fixedTime; } }
        public static float deltaTime { get { return Engine.inFixedStep ? Engine.fixedDeltaTime : Engine.deltaTime; } }
        public static float smoothDeltaTime { get { return Engine.smoothDeltaTime; } }
        public static float fixedDeltaTime { get { return Engine.fixedDeltaTime; } set { Engine.fixedDeltaTime = Math.Max(0.0001f, value); } }
        public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = Math.Max(0f, value); } }
        public static float timeSinceLevelLoad { get { return (float)((Engine.inFixedStep ? Engine.fixedTime : Engine.time) - Engine.levelLoadTime); } }
        public static int frameCount { get { return Engine.frameCount; } }
        public static float realtimeSinceStartup { get { return (float)Engine.realtime; } }
    }

    public sealed class Debug
    {
        public static void Log(object message) { Engine.Write(Text(message)); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Engine.Write("Warning: " + Text(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }

        public static void LogError(object message)
        {
            Engine.ErrorCount++;
            Engine.Write("Error: " + Text(message));
        }

        public static void LogError(object message, Object context) { LogError(message); }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }

    public sealed class Random
    {
        const int DefaultSeed = 12345;
        static int seedValue = DefaultSeed;
        /// <summary>
        /// Starts from the same fixed seed on every run, so sequences repeat; Unity seeds its
        /// generator differently at each start.
        /// </summary>
        static System.Random rng = new System.Random(DefaultSeed);

        public static int seed
        {
            get { return seedValue; }
            set { seedValue = value; rng = new System.Random(value); }
        }

        public static float value { get { return (float)rng.NextDouble(); } }

        /// <summary>
        /// NextDouble stays below 1, so max itself is never returned, while Unity's float Range
        /// includes max; value above likewise never reaches 1, though Unity's can.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }

        // max is exclusive
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

        internal static void ResetState() { seed = DefaultSeed; }
    }

    public sealed class Screen
    {
        /// <summary>
        /// The host sets the screen size here, whereas in Unity width and height are read-only and
        /// come from the display.
        /// </summary>
        public static int width { get; set; } = 960;
        public static int height { get; set; } = 640;
        public static float dpi { get; set; } = 326f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        internal static void ResetState()
        {
            width = 960; height = 640; dpi = 326f;
            orientation = ScreenOrientation.LandscapeLeft;
        }
    }

    public sealed class SystemInfo
    {
        public static string deviceModel { get; set; } = "StandIn Phone";
    }

    public static partial class Engine
    {
        internal static void Write(string line)
        {
            try { Log?.Invoke(line); }
            catch (Exception) { }
        }
    }
}
