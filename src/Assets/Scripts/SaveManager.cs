/*
 * Passes each key straight to PlayerPrefs, unprefixed and uncached, so a key never set returns the
 * caller's default.
 */
using UnityEngine;

// Saved settings and progress, kept in PlayerPrefs (bools as 0/1).
public static class SaveManager
{
    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static bool GetBool(string key, bool defaultValue)
    {
        // Any nonzero stored int reads as true; a missing key returns the default encoded as 1 or
        // 0, so GetBool(k, true) gives 1, which is true.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }
}
