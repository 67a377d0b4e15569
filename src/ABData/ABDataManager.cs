/*
 * Loads sprites from asset bundles for child ABDataToSprite components and keeps the set of bundle
 * tags it has touched, so they can all be unloaded in OnDestroy. Init can collect the children,
 * then starts a coroutine that sets the platform bundle folder, loads the manifest and waits for
 * it. After that, each sprite name is mapped to a bundle tag through the serialized data, loaded
 * asynchronously, recorded and handed to its component. The static GetAssetBundleName and
 * LoadAsset go through the singleton instance and also record the tags they use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AssetBundles;

namespace ABData
{ 
    public class ABDataManager : Singleton<ABDataManager>
    {
        [SerializeField]
        private GameExtention.AssetBundleData data = null;

        private static string EDITOR_PATH = string.Empty;
        /// <summary>
        /// Filled only by Init(true); each such call appends the children again, so repeated calls
        /// load them again.
        /// </summary>
        List<ABDataToSprite> sprites = new List<ABDataToSprite>();
        /// <summary>
        /// Distinct bundle tags loaded through this instance; each one is unloaded once when the
        /// manager is destroyed.
        /// </summary>
        private List<string> usedabs = new List<string>();

        private void OnDestroy()
        {
            for (int i = 0; i < usedabs.Count; i++)
            {
                AssetBundleManager.UnloadAssetBundle(usedabs[i]);
            }
        }

        /// <summary>
        /// Returns the coroutine so a caller can yield on it until the manifest and every listed
        /// sprite are loaded. With isfind false no children are collected, so only sprites gathered
        /// by an earlier call are loaded.
        /// </summary>
        public Coroutine Init( bool isfind )
        {
            if( isfind )
            {
                List<ABDataToSprite> list = transform.GetAllChildren<ABDataToSprite>(true);
                list.ForEach((temp) => { sprites.Add(temp); });
            }
            return StartCoroutine(IInit());
        }
        public Coroutine Init()
        {
            return Init(true);
        }

        IEnumerator IInit()
        {
            string path = "/AssetBundles/" + Utility.GetPlatformName() + "/";

            Debug.Log("path--------------->" + path);
            AssetBundleManager.SetSourceAssetBundleDirectory(path);
            // The manifest has to be loaded before any asset request. Sprites load only if
            // Initialize returned an operation and its Update reports no further work after the
            // wait; a null operation skips them.
            AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();
            yield return request;
            if (request != null && !request.Update())
            {
                //スプライト生成
                yield return StartCoroutine(ILoadAsset());
            }
            yield return null;
        }

        IEnumerator ILoadAsset()
        {
            // Without the name-to-tag data no sprite can be mapped to a bundle, so nothing loads.
            if ( data == null )
            {
                yield break;
            }
            for (int i = 0; i < sprites.Count; i++)
            {
                string abtag = data.GetAssetBundleTag(sprites[i].SpriteName);

                AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(abtag, sprites[i].SpriteName, typeof(Sprite));
                // A null request skips this sprite, and this sprite does not record its tag.
                if (request == null)
                {
                    Debug.LogWarning("アセットバンドルタグ[" + abtag + "]/ファイル名[" + sprites[i].SpriteName + "]が読み込めませんでした！");
                    continue;
                }
                //Load完了を待ち、処理ブロック
                yield return StartCoroutine(request);

                // The Contains check keeps one entry per bundle: three sprites from the same tag
                // record it only once.
                if (!usedabs.Contains(abtag))
                {
                    usedabs.Add(abtag);
                }
                //読み込んだAssetをオブジェクト情報から
                Sprite sprite = request.GetAsset<Sprite>();

                //オブジェクトへ反映
                sprites[i].Set(sprite);
            }

            yield return null;
        }

        /// <summary>
        /// Static entry points use the singleton instance, so the manager must exist and have its
        /// data assigned.
        /// </summary>
        public static string GetAssetBundleName(string assetname)
        {
            return Singleton<ABDataManager>.Instance._GetAssetBundleName(assetname);
        }

        private string _GetAssetBundleName(string assetname)
        {
            return data.GetAssetBundleTag(assetname);
        }

        public static AssetBundleLoadAssetOperation LoadAsset<T>( string assetname ) where T : Object
        {
            return Singleton<ABDataManager>.Instance._LoadAsset<T>(assetname);
        }

        private AssetBundleLoadAssetOperation _LoadAsset<T>( string assetname )
        {
            string tag = _GetAssetBundleName(assetname);

            AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(tag, assetname, typeof(T));

            // The tag is recorded when the request is made, before the load finishes. The caller
            // yields on the returned operation and reads the asset from it.
            if (!usedabs.Contains(tag))
            {
                usedabs.Add(tag);
            }

            return request;
        }
    }
}
