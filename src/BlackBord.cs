/*
 * Holds named bool flags in a static dictionary that lasts across scene loads. Init empties it at
 * startup, and a missing key reads as false.
 */
using System.Collections.Generic;

/// <summary>
/// シーンをまたいで受け渡すフラグ (アプリ起動中だけ).
/// </summary>
public static class BlackBord
{
    private static Dictionary<string, bool> flags = new Dictionary<string, bool>();

    // アプリ起動時は空
    [UnityEngine.RuntimeInitializeOnLoadMethod]
    private static void Init()
    {
        flags.Clear();
    }

    public static bool GetBool(string key)
    {
        bool value;
        return flags.TryGetValue(key, out value) && value;
    }

    public static void SetBool(string key, bool value)
    {
        flags[key] = value;
    }
}
