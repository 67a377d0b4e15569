/*
 * Builds a temporary bundle folder at RootPath/AssetBundles/Android/items holding two empty png
 * files. It wires an ABDataManager to data that lists both names, then checks that each
 * ABDataToSprite, one on a SpriteRenderer and one on a UI2DSprite, gets the sprite named by its
 * spritename.
 */
using ABData;
using AssetBundles;
using GameExtention;
using UnityEngine;
using Xunit;

/// アセットバンドルのスプライト. バンドルはテストの間だけ一時フォルダに作る.
public class AssetBundleTests
{
	[Fact]
	public void EachABDataToSpriteGetsItsSpriteFromTheBundle()
	{
		TestScene.Reset();
		var dir = Directory.CreateTempSubdirectory().FullName;
		var bundle = Directory.CreateDirectory(Path.Combine(dir, "AssetBundles", "Android", "items")).FullName;
		File.WriteAllText(Path.Combine(bundle, "key.png"), "");
		File.WriteAllText(Path.Combine(bundle, "map.png"), "");
		AssetBundleManager.RootPath = dir;

		var root = TestScene.Make("ABData");
		var data = root.AddComponent<AssetBundleData>();
		TestScene.Set(data, "datas", new List<AssetBundleData.Data> { new() { tag = "items", assetnames = new List<string> { "key", "map" } } });
		var manager = TestScene.Add<ABDataManager>(root, ("data", data));
		var render = TestScene.Make("Key", root).AddComponent<SpriteRenderer>();
		TestScene.Add<ABDataToSprite>(render.gameObject, ("spritename", "key")).render = render;
		var ui2d = TestScene.Make("Map", root).AddComponent<UI2DSprite>();
		TestScene.Add<ABDataToSprite>(ui2d.gameObject, ("spritename", "map")).ui2d = ui2d;
		root.SetActive(true);

		manager.Init();
		Host.Frame(3);
		// The folder is deleted before the asserts, so the sprites must already be set within the
		// three frames.
		Directory.Delete(dir, true);
		Assert.Equal("key", render.sprite.name);
		Assert.Equal("map", ui2d.sprite2D.name);
		Assert.Empty(Host.Exceptions);
	}
}
