/*
 * Maps asset names to bundle tags from an inspector-filled list of entries, each holding one tag
 * and the asset names it covers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameExtention
{
    /// <summary>
    /// アセット名から, それを収めたアセットバンドルのタグを引く表.
    /// </summary>
    public class AssetBundleData : MonoBehaviour
    {
        [System.Serializable]
        public class Data
        {
            public string tag;
            public List<string> assetnames;
        }

        [SerializeField]
        private List<Data> datas = new List<Data>();

        /// <summary> アセットを収めたバンドルのタグ (無ければ空文字). </summary>
        public string GetAssetBundleTag(string assetname)
        {
            // Find returns the first matching entry, so a name listed under two tags resolves to
            // the earlier one.
            var data = datas.Find((temp) => temp.assetnames.Contains(assetname));
            return data != null ? data.tag : string.Empty;
        }
    }
}
