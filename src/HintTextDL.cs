using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ヒントの表を読み込む. 表 (Resources/パス名.tsv) は 1 行に「ステージ番号 TAB キー TAB 本文」.
/// 本文中の \n は改行になる.
/// </summary>
[System.Serializable]
public class HintTextDL
{
    private Dictionary<string, string> datas = new Dictionary<string, string>();

    /// <summary> paths の表から stage の行を読み込む. </summary>
    public IEnumerator Init(int stage, string[] paths)
    {
        datas.Clear();
        foreach (var path in paths)
        {
            var asset = Resources.Load<TextAsset>(path);
            if (asset == null)
            {
                Debug.LogWarning("ヒントの表がありません: " + path);
                continue;
            }
            foreach (var line in asset.text.Split('\n'))
            {
                var cells = line.TrimEnd('\r').Split('\t');
                int id;
                if (cells.Length >= 3 && int.TryParse(cells[0], out id) && id == stage)
                {
                    datas[cells[1]] = cells[2].Replace("\\n", "\n");
                }
            }
            yield return null;
        }
    }

    /// <summary> キーの本文 (無ければ空文字). </summary>
    public string GetData(string key)
    {
        string value;
        return datas.TryGetValue(key, out value) ? value : string.Empty;
    }
}
