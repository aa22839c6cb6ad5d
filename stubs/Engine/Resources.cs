// Stand-in for Unity's Resources and PlayerPrefs (not Unity's code): assets the host registers, and prefs kept in a plain text file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> blanks = new Dictionary<string, Object>();

        /// <summary>Host API (not Unity's): makes Resources.Load(path) return this asset (a prefab GameObject, texture, clip...).</summary>
        public static void Register(string path, Object asset) { registered[path] = asset; }

        public static Object Load(string path)
        {
            return path != null && registered.TryGetValue(path, out Object a) && !(a is null) && !a.destroyed ? a : null;
        }

        // A registered GameObject asked as a Component type gives that component of it; missing art gives a blank asset.
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            Object asset = Load(path);
            if (!(asset is null))
            {
                if (type.IsInstanceOfType(asset)) return asset;
                if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
                return null;
            }
            // When no asset was registered, an asset type that is not a component, a GameObject or
            // the base Object gets a blank of that type instead, named after the last part of the
            // path and kept per type and path, whereas Unity returns null for a path with no
            // asset.
            if (path == null || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)
                || type == typeof(GameObject) || type == typeof(Object) || type.IsAbstract) return null;
            string key = type.FullName + ":" + path;
            if (!blanks.TryGetValue(key, out Object blank) || blank.destroyed)
            {
                blank = Engine.CreateBlank(type);
                if (blank is null) return null;
                int slash = path.LastIndexOf('/');
                blank.name = slash < 0 ? path : path.Substring(slash + 1);
                blanks[key] = blank;
            }
            return blank;
        }

        /// <summary>
        /// Does nothing here, whereas Unity's unloads assets that nothing references and returns an
        /// AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        internal static void Clear() { registered.Clear(); blanks.Clear(); }
    }

    public sealed class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, KeyValuePair<char, string>> values;
        static string loadedFrom;

        static string Folder
        {
            get
            {
                string f = Engine.PrefsFolder;
                if (string.IsNullOrEmpty(f)) f = Environment.GetEnvironmentVariable("GAME_PREFS_DIR");
                if (string.IsNullOrEmpty(f)) f = Path.Combine(Directory.GetCurrentDirectory(), "prefs");
                return f;
            }
        }

        internal static void Unload() { values = null; }

        static Dictionary<string, KeyValuePair<char, string>> Values
        {
            get
            {
                string file = Path.Combine(Folder, FileName);
                if (values != null && loadedFrom == file) return values;
                values = new Dictionary<string, KeyValuePair<char, string>>();
                loadedFrom = file;
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length != 3 || parts[1].Length != 1) continue;
                        values[Unescape(parts[0])] = new KeyValuePair<char, string>(parts[1][0], Unescape(parts[2]));
                    }
                }
                return values;
            }
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        public static void Save()
        {
            Dictionary<string, KeyValuePair<char, string>> v = Values;
            string folder = Folder;
            Directory.CreateDirectory(folder);
            var sb = new StringBuilder();
            foreach (KeyValuePair<string, KeyValuePair<char, string>> kv in v)
                sb.Append(Escape(kv.Key)).Append('\t').Append(kv.Value.Key).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
            string file = Path.Combine(folder, FileName);
            string tmp = file + "." + Environment.ProcessId + ".tmp";
            File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
            File.Move(tmp, file, true);
        }

        static void Set(string key, char type, string value)
        {
            if (key == null) return;
            Values[key] = new KeyValuePair<char, string>(type, value ?? "");
            // Every set, like DeleteKey and DeleteAll below, rewrites the whole file at once,
            // where Unity keeps changes in memory until Save is called or the application quits.
            Save();
        }

        static bool TryGet(string key, char type, out string value)
        {
            value = null;
            if (key == null || !Values.TryGetValue(key, out KeyValuePair<char, string> e) || e.Key != type) return false;
            value = e.Value;
            return true;
        }

        public static bool HasKey(string key) { return key != null && Values.ContainsKey(key); }

        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return TryGet(key, 'i', out string s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            return TryGet(key, 'f', out string s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            return TryGet(key, 's', out string s) ? s : defaultValue;
        }

        /// <summary>Host API (not Unity's): every saved key with its value as text, for the host's state line.</summary>
        public static Dictionary<string, string> Entries()
        {
            var d = new Dictionary<string, string>();
            foreach (KeyValuePair<string, KeyValuePair<char, string>> kv in Values) d[kv.Key] = kv.Value.Value;
            return d;
        }

        public static void DeleteKey(string key)
        {
            if (key != null && Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }
}
