// Stand-in for the community PlayerPrefsX script: booleans and longs kept in PlayerPrefs.
using UnityEngine;

/// <summary>
/// Booleans go to PlayerPrefs as ints 1 or 0, longs as strings.
/// </summary>
public static class PlayerPrefsX
{
    public static void SetBool(string name, bool value) { PlayerPrefs.SetInt(name, value ? 1 : 0); }

    public static bool GetBool(string name, bool defaultValue = false) =>
        PlayerPrefs.HasKey(name) ? PlayerPrefs.GetInt(name) == 1 : defaultValue;

    public static void SetLong(string key, long value) { PlayerPrefs.SetString(key, value.ToString()); }

    public static long GetLong(string key, long defaultValue = 0) =>
        long.TryParse(PlayerPrefs.GetString(key), out var value) ? value : defaultValue;
}
