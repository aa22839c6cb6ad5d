// Stand-in for Prime31's P31Prefs (not its code): hands every call on to UnityEngine.PlayerPrefs, one store,
// in both spellings the game uses (PascalCase Get/Set/HasKey with defaults, camelCase removeObjectForKey/synchronize).
using UnityEngine;

public static class P31Prefs
{
    public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }

    public static int GetInt(string key) { return PlayerPrefs.GetInt(key); }
    public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
    public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }

    public static float GetFloat(string key) { return PlayerPrefs.GetFloat(key); }
    public static float GetFloat(string key, float defaultValue) { return PlayerPrefs.GetFloat(key, defaultValue); }
    public static void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }

    public static string GetString(string key) { return PlayerPrefs.GetString(key); }
    public static string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }
    public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }

    public static void removeObjectForKey(string key) { PlayerPrefs.DeleteKey(key); }

    /// <summary>Writes the store out (iCloud's key-value sync is not here).</summary>
    public static void synchronize() { PlayerPrefs.Save(); }
}
