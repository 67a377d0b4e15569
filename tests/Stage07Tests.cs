/*
 * Plays Stage07 from start to clear. Setup builds the manager's bg, bgup and itemup groups, with
 * alpha tweens that start disabled and call back into the manager. Both the shelf and cylinder
 * locks get answer {1, 1}, and the stage starts once the butterfly animator is in st7_fly. The run
 * opens the western shelf, removes the base plate with the crochet hook, takes the report and key
 * and opens the box. It then solves the cylinder after a wrong try and calls OnVine once the knife
 * is taken.
 */
using EscapeSystem;
using UnityEngine;
using Xunit;

/// Stage07 を開始からクリア画面まで.
public class Stage07Tests
{
	[Fact]
	public void PlaysFromStartToTheClearScreen()
	{
		TestScene.Reset();
		StageScene<Stage07> s = null;
		Stage07 m = null;
		Stage07.Bg bg = null;
		Stage07.BgUp bgup = null;
		Stage07.ItemUp itemup = null;
		GameObject G(string name) => TestScene.Make(name, s.root);
		SpriteGroupTweenAlpha Tween(UnityEngine.Events.UnityAction end) { var t = G("Tween").AddComponent<SpriteGroupTweenAlpha>(); t.enabled = false; t.OnFinish.AddListener(end); return t; }
		TestScene.Load("Stage07", () =>
		{
			s = new StageScene<Stage07>(new[] { "和風(中)", "洋風(中)" }, new[] { "キャビネットのロック" }, new[] { "つづら", "かぎ針編み", "レポート", "カギ", "小刀" });
			m = s.manager;
			var butterfly = G("クリアの蝶");
			butterfly.SetActive(false);
			TestScene.Set(m, "item", new Stage07.Item { crochet = s.Event("かぎ針編み", m.OnGetCrochet), knife = s.Event("小刀", m.OnGetKnife), report = G("レポート").AddComponent<UpObjEvent>() });
			TestScene.Set(m, "bg", bg = new Stage07.Bg { butterfly = G("蝶").AddComponent<Animator>(), vine = Tween(m.VineTweenFinish), bg09 = Tween(m.BackGroundTweenFinish), clear_butterfly = butterfly.AddComponent<Animator>() });
			TestScene.Set(m, "bgup", bgup = new Stage07.BgUp
			{
				shelf = s.Cover<ShelfCover>("棚"),
				shelflock = s.Lock<SpriteLock>("buttons", 2, 3),
				boxlocks = TestScene.Add<FrontAndBack>(G("箱のロック"), ("front", G("表")), ("back", G("裏"))),
				box = s.Cover<ShelfCover>("箱"),
				cylinderlock = s.Lock<Cylinder>("dials", 2, 3),
				cylinder_cover = s.Cover<CylinderCover>("万華鏡"),
				cylinder_top = G("万華鏡の上"),
			});
			TestScene.Set(m, "itemup", itemup = new Stage07.ItemUp { plate = G("底板"), crochet = G("かぎ針"), box = s.Cover<BoxCover>("つづら") });
			TestScene.Set(m, "shelflock_answer", new List<int> { 1, 1 });
			TestScene.Set(m, "cylinderlock_answer", new List<int> { 1, 1 });
			s.Start(() => bg.butterfly.CurrentState == "st7_fly");
		});
		// By this point the opening talk has run and left the つづら box open.
		Assert.Contains("開始イベント1", TestScene.Texts);
		Assert.True(itemup.box.IsOpen);

		s.Step(m.ButterflyMoveFinish, "開始イベント3");
		Assert.Equal("洋風(中)", m.GetBgObj.GetBgTag);
		m.OnShelfCover();
		// One shelf tap on button 0, even after 2 s, does not open it; button 1 then does.
		bgup.shelflock.OnButtonTap(0);
		Host.Run(2);
		Assert.False(bgup.shelf.IsOpen);
		s.Step(() => bgup.shelflock.OnButtonTap(1), "洋風の棚開いた");
		Assert.True(bgup.shelf.IsOpen);

		s.Step(m.OnGetCrochet, "かぎ針編みゲット");
		s.Step(m.OnUseCrochet, "底板外す");
		Assert.False(itemup.plate.activeSelf);
		s.Step(m.OnGetReport, "レポートゲット");
		s.Step(m.OnGetKey, "カギゲット");
		// Taking the key leaves no つづら item held.
		Assert.False(m.GetItem.IsHave("つづら"));
		s.Step(m.OnUseKey, "和風の棚開いた");
		Assert.True(bgup.box.IsOpen);
		Assert.False(bgup.boxlocks.gameObject.activeSelf);

		// 間違った答え: 回す間は止め, 確かめた後にまたタップできる.
		bgup.cylinderlock.OnDialTap(0);
		// The up screen's collider is on right after the tap and off 1 s later. A single tap on
		// dial 0 leaves the lock unsolved.
		Assert.True(m.GetUpScreen.IsColl);
		Host.Run(1);
		Assert.False(m.GetUpScreen.IsColl);
		Assert.False(bgup.cylinderlock.IsAnswer);
		s.Step(() => bgup.cylinderlock.OnDialTap(1), "万華鏡開いた");
		Assert.True(bgup.cylinder_cover.IsOpen);
		Assert.False(bgup.cylinder_top.activeSelf);

		s.Step(m.OnGetKnife, "小刀ゲット");
		m.OnVine();
		// The clear butterfly's animator must reach fly within 5 s of talk; ClearButterflyFinish
		// then leads into StepToClear(7).
		Assert.True(TestScene.RunTalking(() => bg.clear_butterfly.CurrentState == "fly", 5));
		m.ClearButterflyFinish();
		s.StepToClear(7);
		Assert.Empty(Host.Exceptions);
	}
}
