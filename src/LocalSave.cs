/*
 * Passes string settings straight to PlayerPrefs, so callers use HasKey to tell an absent key from
 * a stored value.
 */
using UnityEngine;

/// <summary>
/// The game's saved settings.
/// </summary>
public static class LocalSave {
    public static bool HasKey(string _key) {
        return PlayerPrefs.HasKey(_key);
    }

    public static string GetString(string _key) {
        return PlayerPrefs.GetString(_key);
    }

    public static void SetString(string _key, string _value) {
        PlayerPrefs.SetString(_key, _value);
    }
}
