using UnityEngine;
/// <summary>
/// Saved flags, kept in PlayerPrefs as 0 or 1.
/// </summary>
public static class StorageProvider {
    public static bool GetBool(string key, bool defaultValue) {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }
    public static void SetBool(string key, bool value) {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
