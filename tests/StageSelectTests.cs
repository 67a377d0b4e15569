/*
 * Covers both stage select screens, NGUI and uGUI, built in code from PlayerPrefs with stage 1
 * cleared and stage 2 released. Each test checks which levels show as released, cleared or locked.
 * It also checks that a locked level starts nothing and that tapping a released one loads exactly
 * one scene after Select.
 */
using StageExtension;
using UI.StageSelect;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// ステージ選択(NGUI), ステージ選択(uGUI).
public class StageSelectTests
{
	[Fact]
	public void NguiSelectListsLevelsFromPrefsAndLoadsTheTappedStageOrHome()
	{
		// Runs twice: tapping level 2 loads Stage02, while level 8, released by its own key, loads
		// Home instead of a stage.
		foreach (var (tap, scene) in new[] { (2, "Stage02"), (8, "Home") })
		{
			TestScene.Reset();
			PlayerPrefs.SetInt("stage1_clear", 1);
			PlayerPrefs.SetInt("stage2_release", 1);
			PlayerPrefs.SetInt("stage8_release", 1);
			GameObject grid = null;
			TestScene.Load("Select", () =>
			{
				var root = TestScene.Make("Select");
				grid = TestScene.Make("Grid", root);
				grid.AddComponent<UIGrid>();
				var level = TestScene.Make("Level", grid);
				level.AddComponent<BoxCollider2D>();
				// Only one template level is filled in here; the select screen is expected to
				// produce all eight grid children from it and the labels list.
				var baselevel = TestScene.Add<UIStageLevel>(level, ("release", TestScene.Make("Release", level).AddComponent<UI2DSprite>()),
					("disable", TestScene.Make("Disable", level).AddComponent<UI2DSprite>()), ("clear", TestScene.Make("Clear", level).AddComponent<UI2DSprite>()),
					("number", TestScene.Make("Number", level).AddComponent<UILabel>()), ("selection", TestScene.Make("Selection", level).AddComponent<UILabel>()),
					("coll", level.GetComponent<BoxCollider2D>()));
				var labels = new StringList();
				labels.AddRange(new[] { "浜", "洞窟", "家", "森", "塔", "船", "島", "虹" });
				TestScene.Add<UIStageSelect>(root, ("labels", labels), ("baselevel", baselevel));
				root.SetActive(true);
			});
			Host.Run(1);
			Assert.Equal("op_end", AudioController.GetCurrentMusic().audioID);
			var levels = grid.GetComponentsInChildren<UIStageLevel>();
			// Only levels 1, 2 and 8 have a clear or release key, so levels 3 to 7 show the
			// placeholder instead of their label.
			Assert.Equal(new[] { "浜", "洞窟", "？？？？？？", "？？？？？？", "？？？？？？", "？？？？？？", "？？？？？？", "虹" }, levels.Select(l => l.Selection));
			Assert.Equal(new[] { true, false, false }, levels.Take(3).Select(l => l.IsClear));
			Assert.Equal("3", levels[2].Number);
			Assert.False(levels[2].GetComponent<BoxCollider2D>().enabled); // 未解放はタップできない
			ColorUtility.TryParseHtmlString("#CEBDB8", out var locked);
			Assert.Equal(locked, levels[2].transform.Find("Number").GetComponent<UILabel>().color);

			// tap is 1-based, so tap - 1 indexes the levels array: 2 picks levels[1], 8 picks
			// levels[7].
			levels[tap - 1].OnButtonTap();
			levels[0].OnButtonTap(); // フェード中の二度目のタップは無視される
			Host.Run(3);
			// LoadedScenes must hold only Select and the target, so the second tap starts no load
			// of its own.
			Assert.Equal(new[] { "Select", scene }, Host.LoadedScenes);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void UguiSelectShowsReleasedButtonsAndIgnoresALockedOne()
	{
		TestScene.Reset();
		PlayerPrefs.SetInt("stage1_clear", 1);
		PlayerPrefs.SetInt("stage2_release", 1);
		var buttons = new UIStageLevelUGUIList();
		TestScene.Load("Select", () =>
		{
			var root = TestScene.Make("Select");
			for (int i = 1; i <= 3; i++)
			{
				var go = TestScene.Make("Button" + i, root);
				var color = TestScene.Add<uGUIChildColor>(go, ("childs", new List<Graphic> { go.AddComponent<Image>() }));
				buttons.Add(TestScene.Add<UIStageLevelUGUI>(go, ("button", color), ("release", TestScene.Make("Release", go)),
					("release_number", TestScene.Make("Number", go)), ("clear", TestScene.Make("Clear", go)), ("anima", go.AddComponent<Animator>()), ("pre_color", Color.gray)));
			}
			TestScene.Add<UIStageSelectUGUI>(root, ("buttons", buttons));
			root.SetActive(true);
		});
		Host.Run(1);
		// Stage 1 counts as released with only its clear key set.
		Assert.Equal(new[] { true, true, false }, buttons.Select(b => b.IsRelease));
		Assert.Equal(new[] { true, false, false }, buttons.Select(b => b.IsClear));
		// A locked button takes pre_color and hides its Release child.
		Assert.Equal(Color.gray, buttons[2].GetComponent<Image>().color);
		Assert.False(buttons[2].transform.Find("Release").gameObject.activeSelf);

		buttons[2].OnLevel(); // 未解放のステージは何もしない
		Host.Run(3);
		Assert.Equal(new[] { "Select" }, Host.LoadedScenes);
		buttons[1].OnLevel();
		Host.Run(3);
		Assert.Equal(new[] { "Select", "Stage02" }, Host.LoadedScenes);
		Assert.Empty(Host.Exceptions);
	}
}
