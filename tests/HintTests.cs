/*
 * Checks the hint panel with Stage02 loaded. The first hint appears at once, while the second hint
 * and the answer first ask in a dialog whether to watch a movie. No goes back to hint 1, and Yes
 * shows the answer, after which hint 2 opens without asking. Loading another scene must clear
 * AdInterstitial's static movie listener.
 */
using System.Reflection;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// ヒントパネル.
public class HintTests
{
	[Fact]
	public void HintShowsTheStageHintAndAsksForTheMovieBeforeHint2AndAnswer()
	{
		TestScene.Reset();
		UIHint hint = null;
		Text contents = null, info = null;
		TestScene.Load("Stage02", () =>
		{
			var root = TestScene.Make("Hint");
			root.AddComponent<AdInterstitial>();
			contents = root.AddComponent<Text>();
			hint = TestScene.Add<UIHint>(root, ("canvas", root.AddComponent<Canvas>()), ("paths", new[] { "hint_1", "hint_2", "hint_answer" }), ("u_contents", contents),
				("tabactives", new List<GameObject> { TestScene.Make("Tab0", root), TestScene.Make("Tab1", root), TestScene.Make("Tab2", root) }),
				("logos", new List<GameObject> { TestScene.Make("Logo0", root), TestScene.Make("Logo1", root) }));
			// dialog is an object nested inside UIHint, so its private fields are filled through
			// Get and Set.
			var dialog = TestScene.Get(hint, "dialog");
			TestScene.Set(dialog, "body", TestScene.Make("Dialog", root));
			info = TestScene.Make("Info", root).AddComponent<Text>();
			TestScene.Set(dialog, "u_infotext", info);
			TestScene.Set(dialog, "buttons", new List<GameObject> { TestScene.Make("Yes", root) });
			root.SetActive(true);
		});
		hint.Init();
		Host.Frame(5);
		hint.Show();
		Assert.True(hint.IsActive);
		Assert.Equal("洞窟の像を調べてみよう。動かせるかもしれない。", contents.text);

		hint.OnTab(1);
		Assert.Equal("動画を視聴して\nヒントを見ますか？", info.text);
		// While the dialog asks, the contents stay empty.
		Assert.Equal("", contents.text);
		hint.OnMovieNo(); // 見ない: ヒント 1 に戻る
		Assert.StartsWith("洞窟の像", contents.text);

		hint.OnTab(2);
		Assert.Equal("動画を視聴して\n答えを見ますか？", info.text);
		hint.OnMovieYes();
		Host.Run(0.2f);
		Assert.StartsWith("像を動かして小刀を手に入れ", contents.text);
		Assert.False(hint.transform.Find("Dialog").gameObject.activeSelf);
		hint.OnTab(1); // 一度見たら動画なしで出る
		Assert.StartsWith("小刀で船のロープを切ろう。\n", contents.text);

		hint.Close();
		Assert.False(hint.IsActive);
		TestScene.Load("Stage03", () => { }); // シーンを離れたヒントは動画の受け手から外れる
		// The field is private and static, so it is read through reflection.
		Assert.Null(typeof(AdInterstitial).GetField("OnMovieEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
		Assert.Empty(Host.Exceptions);
	}
}
