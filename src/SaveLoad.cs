/*
 * Each value goes straight to PlayerPrefs under the given key, so a key that was never saved reads
 * as PlayerPrefs' zero default and GetBool gives false.
 */
using UnityEngine;

/// <summary>
/// Saved progress, kept in PlayerPrefs. Bools are stored as 1 and 0.
/// </summary>
public static class SaveLoad {

    public static int GetInt(string Key) {
        return PlayerPrefs.GetInt(Key);
    }
    public static void SetInt(string Key, int Value) {
        PlayerPrefs.SetInt(Key, Value);
    }
    public static float GetFloat(string Key) {
        return PlayerPrefs.GetFloat(Key);
    }
    public static void SetFloat(string Key, float Value) {
        PlayerPrefs.SetFloat(Key, Value);
    }
    public static string GetString(string Key) {
        return PlayerPrefs.GetString(Key);
    }
    public static void SetString(string Key, string Value) {
        PlayerPrefs.SetString(Key, Value);
    }
    public static bool GetBool(string Key) {
        // Only a stored 1 counts as true, so any other int under the key, such as 2, reads as
        // false.
        return PlayerPrefs.GetInt(Key) == 1;
    }
    public static void SetBool(string Key, bool Value) {
        PlayerPrefs.SetInt(Key, Value ? 1 : 0);
    }
}
