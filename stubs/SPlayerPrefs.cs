// Stand-in for the SPlayerPrefs asset, a wrapper around PlayerPrefs. It is not that asset: each
// value is kept as plain text through PlayerPrefs, so GetString of a key set by SetInt gives its
// digits.
using UnityEngine;

public static class SPlayerPrefs
{
    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(key);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// 0 when the key is missing.
    /// </summary>
    public static int GetInt(string key)
    {
        return int.TryParse(PlayerPrefs.GetString(key), out int value) ? value : 0;
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetString(key, value.ToString());
    }
}
