using System.Linq;
using UnityEngine.SceneManagement;

/// <summary>
/// シーン名とステージ番号の対応.
/// </summary>
public static class SceneMerge
{
    // ビルドに含まれるステージのシーン
    private static readonly string[] stages = { "Stage01", "Stage02", "Stage03", "Stage04", "Stage05", "Stage06", "Stage07" };

    public static string GetActiveSceneName()
    {
        return SceneManager.GetActiveScene().name;
    }

    /// <summary> 現在のシーン名の数字 ("Stage02" なら 2, 無ければ 0). </summary>
    public static int GetActiveSceneID()
    {
        int id;
        int.TryParse(new string(GetActiveSceneName().Where(char.IsDigit).ToArray()), out id);
        return id;
    }

    /// <summary> 接頭辞つきの番号 ("stage_" なら "stage_02"). </summary>
    public static string GetActiveSceneID(string prefix)
    {
        return prefix + GetActiveSceneID().ToString("d2");
    }

    /// <summary> そのステージのシーンがあるか. </summary>
    public static bool IsStage(string scenename)
    {
        return stages.Contains(scenename);
    }
}
