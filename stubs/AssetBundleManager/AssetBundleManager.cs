// Stand-in for AssetBundleManager (AssetBundles: AssetBundleManager, the load operations, Utility): a bundle is a folder of files, <root><source directory><bundle name>/<asset name>.*
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AssetBundles
{
	/// <summary> 読み込み処理. すぐ終わるので yield しても待たない. </summary>
	public abstract class AssetBundleLoadOperation : IEnumerator
	{
		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return !IsDone();
		}

		public void Reset()
		{
		}

		/// <summary> まだ続くなら true. </summary>
		public bool Update()
		{
			return !IsDone();
		}

		public bool IsDone()
		{
			return true;
		}
	}

	/// <summary> バンドルのフォルダから一つのファイルを読む. </summary>
	public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
	{
		private readonly string path;
		private readonly string assetname;

		public AssetBundleLoadAssetOperation(string path, string assetname)
		{
			this.path = path;
			this.assetname = assetname;
		}

		/// <summary> ファイルがあれば名前付きの空のスプライト, なければ null. </summary>
		public T GetAsset<T>() where T : Object
		{
			if (typeof(T) != typeof(Sprite) || !Directory.Exists(path) || Directory.GetFiles(path, assetname + ".*").Length == 0)
			{
				return null;
			}
			var sprite = new Sprite();
			sprite.name = assetname;
			return sprite as T;
		}
	}

	public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperation
	{
		public AssetBundleLoadManifestOperation(string path) : base(path, "AssetBundleManifest")
		{
		}
	}

	public class AssetBundleManager
	{
		/// <summary> ソースディレクトリの前に付く場所 (Unity の StreamingAssets). </summary>
		public static string RootPath = Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets");

		private static string directory = string.Empty;

		/// <summary> 読み込み中のバンドル名. </summary>
		public static readonly List<string> LoadedBundles = new List<string>();

		public static void SetSourceAssetBundleDirectory(string relativePath)
		{
			directory = RootPath + relativePath;
		}

		public static AssetBundleLoadManifestOperation Initialize()
		{
			return new AssetBundleLoadManifestOperation(directory);
		}

		public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, System.Type type)
		{
			if (!LoadedBundles.Contains(assetBundleName))
			{
				LoadedBundles.Add(assetBundleName);
			}
			return new AssetBundleLoadAssetOperation(Path.Combine(directory, assetBundleName), assetName);
		}

		public static void UnloadAssetBundle(string assetBundleName)
		{
			LoadedBundles.Remove(assetBundleName);
		}
	}

	public class Utility
	{
		/// <summary> この版は Android 向け. </summary>
		public static string GetPlatformName()
		{
			return "Android";
		}
	}
}
