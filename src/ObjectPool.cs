/*
 * Keeps one static list of instances per prefab across scenes: GetGameObject reuses any inactive
 * instance or instantiates a new one, and a caller hands an object back just by deactivating it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 使い終わった (非アクティブの) インスタンスを使い回す.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    private static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

    /// <summary> シーン移動などで破棄されたインスタンスを外す. </summary>
    public static void PoolCheck()
    {
        foreach (var list in pools.Values)
        {
            // Destroyed Unity objects compare equal to null, so this drops instances lost when a
            // scene unloads.
            list.RemoveAll((obj) => obj == null);
        }
    }

    /// <summary> prefab の空きインスタンスを有効にして返す. 無ければ作る. </summary>
    public static GameObject GetGameObject(GameObject prefab)
    {
        List<GameObject> list;
        if (!pools.TryGetValue(prefab, out list))
        {
            list = new List<GameObject>();
            pools.Add(prefab, list);
        }

        // The null test skips destroyed entries even when PoolCheck has not run yet.
        var obj = list.Find((temp) => temp != null && !temp.activeSelf);
        if (obj == null)
        {
            obj = Instantiate(prefab);
            list.Add(obj);
        }
        obj.SetActive(true);
        return obj;
    }
}
