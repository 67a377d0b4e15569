/*
 * Boolean flags live in a static dictionary emptied at load and by AllDelete; GetBool gives false
 * for a key never set.
 */
using System.Collections.Generic;

/// <summary>
/// プレイ中だけ覚えておくフラグ (保存はしない).
/// </summary>
public static class Session
{
    private static Dictionary<string, bool> flags = new Dictionary<string, bool>();

    // アプリ起動時は空
    [UnityEngine.RuntimeInitializeOnLoadMethod]
    private static void Init()
    {
        // Static fields can outlive a play session in the editor when domain reload is off, so
        // clearing here stops old flags carrying over.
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

    /// <summary> 全フラグを消す. </summary>
    public static void AllDelete()
    {
        flags.Clear();
    }
}
