/*
 * Plays Stage05 from start to clear, beginning in 洋風(外) once the second start talk ends. The
 * glowing butterfly event runs until its animator reaches st5_fly, then the dictionary and spatula
 * are collected. The shell on the shelf lock comes off only with the spatula selected, not the
 * dictionary. The shelf SpriteLock with answer {1, 1} then opens the shelf, and taking the scroll
 * leads to clear.
 */
using StageExtension;
using UnityEngine;
using Xunit;

/// Stage05 を開始からクリア画面まで.
public class Stage05Tests
{
	[Fact]
	public void PlaysFromStartToTheClearScreen()
	{
		TestScene.Reset();
		StageScene<Stage05> s = null;
		Stage05 m = null;
		SpriteLock shelflock = null;
		ShelfCover shelf = null;
		Animator butterfly = null;
		TestScene.Load("Stage05", () =>
		{
			s = new StageScene<Stage05>(new[] { "中華風(外)", "洋風(外)", "洋風(中)" }, new[] { "光る蝶", "棚のロック", "棚のロックアップ", "洋風(中)の棚", "巻物" }, new[] { "辞書", "へら" });
			m = s.manager;
			shelflock = s.Lock<SpriteLock>("buttons", 2, 3);
			shelf = s.Cover<ShelfCover>("棚");
			butterfly = TestScene.Make("蝶", s.root).AddComponent<Animator>();
			var shell = s.Event("貝", m.OnShelfUpCover);
			shell.gameObject.AddComponent<SpriteRenderer>();
			TestScene.Set(m, "item", new Stage05.Item { dictionary = s.Event("辞書", m.OnGetDictionary), spatula = s.Event("へら", m.OnGetSpatula), scroll = s.Event("巻物", m.OnGetScroll) });
			TestScene.Set(m, "bg", new Stage05.Bg { butterfly = butterfly });
			TestScene.Set(m, "bgup", new Stage05.BgUp { bg07_shelflock = shelflock, shells = new BgObjEventList { shell }, bg07_shelf = shelf, boxlock = TestScene.Make("箱のロック", s.root).AddComponent<ShelfLock>() });
			TestScene.Set(m, "bg07_shelflock_answer", new List<int> { 1, 1 });
			s.Start(() => TestScene.Texts.Contains("開始イベント2") && !s.text.IsActive);
		});
		Assert.Equal("洋風(外)", m.GetBgObj.GetBgTag);

		s.Step(s.behavior.OnBg07Move, "光る蝶イベント");
		Assert.True(TestScene.RunTalking(() => butterfly.CurrentState == "st5_fly", 5));
		s.Step(m.ButterflyEventFinish, "光る蝶イベント終了");
		Assert.Contains("光る蝶イベント前", TestScene.Texts);

		s.Step(m.OnGetDictionary, "辞書ゲット");
		s.Step(m.OnGetSpatula, "へらゲット");
		// Before the shell is removed, the shelf cover shows the 棚のロック close-up; afterwards it
		// shows 棚のロックアップ.
		m.OnShelfCover();
		Assert.Equal("棚のロック", m.GetBgObj.GetBgUpTag);
		m.GetItem.ItemSelect("辞書");
		s.Step(m.OnShelfUpCover, "貝が引っ付いてる");
		m.GetItem.ItemSelect("へら");
		s.Step(m.OnShelfUpCover, "貝とる");
		m.OnShelfCover();
		Assert.Equal("棚のロックアップ", m.GetBgObj.GetBgUpTag);

		// One tap on button 0, even after 2 s, leaves the lock and shelf shut; tapping button 1
		// then solves it.
		shelflock.OnButtonTap(0);
		Host.Run(2);
		Assert.False(shelflock.IsAnswer);
		Assert.False(shelf.IsOpen);
		s.Step(() => shelflock.OnButtonTap(1), "引き出し開ける");
		Assert.True(shelf.IsOpen);
		// Opening the shelf switches the close-up to 洋風(中)の棚.
		Assert.Equal("洋風(中)の棚", m.GetBgObj.GetBgUpTag);

		m.OnGetScroll();
		s.StepToClear(5);
		Assert.Empty(Host.Exceptions);
	}
}
