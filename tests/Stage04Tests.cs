/*
 * Plays Stage04 from start to clear, each Step call pairing an action with a talk tag. Setup makes
 * three fragments at y −3 with target frames at y 2, a panel SpriteLock with answer {1, 1}, and
 * the locker, post box and rock objects. The stage starts once the opening talk has shown and
 * closed. The run checks that fragments can't be dragged without gloves but snap into their frames
 * with them. It then cleans and fits the disk, opens the locker with the panel and uses the
 * pickaxe on the rock.
 */
using EscapeSystem;
using StageExtension;
using TweenExtension;
using UnityEngine;
using Xunit;

/// Stage04 を開始からクリア画面まで.
public class Stage04Tests
{
	[Fact]
	public void PlaysFromStartToTheClearScreen()
	{
		TestScene.Reset();
		StageScene<Stage04> s = null;
		Stage04 m = null;
		SpriteLock panel = null;
		BoxCover locker = null;
		var parts = new List<DragMoveObject>();
		var ranges = new List<BoxCollider2D>();
		// G makes a child of the stage root; it is only called inside the Load callback after s is
		// assigned.
		GameObject G(string name) => TestScene.Make(name, s.root);
		// Makes a TweenObject whose finish calls the given manager handler.
		TweenObject Tween(UnityEngine.Events.UnityAction end) { var t = G("Tween").AddComponent<TweenObject>(); t.OnFinish.AddListener(end); return t; }
		TestScene.Load("Stage04", () =>
		{
			s = new StageScene<Stage04>(new[] { "中華風(外)" }, new[] { "中華風(外)の郵便受け", "中華風(外)の破片アップ", "中華風(外)の箱" }, new[] { "チラシ", "軍手", "汚れた円盤", "綺麗な円盤", "つるはし" });
			m = s.manager;
			for (int i = 0; i < 3; i++)
			{
				var part = G("破片" + i);
				part.transform.position = new Vector3(i * 2, -3, 0);
				parts.Add(TestScene.Add<DragMoveObject>(part, ("coll", part.AddComponent<BoxCollider2D>())));
				ranges.Add(G("枠" + i).AddComponent<BoxCollider2D>());
				ranges[i].transform.position = new Vector3(i * 2, 2, 0);
			}
			panel = s.Lock<SpriteLock>("buttons", 2, 3);
			locker = s.Cover<BoxCover>("ロッカー");
			TestScene.Set(m, "item", new Stage04.Item { flyer = s.Event("チラシ", m.OnGetFlyer), gloves = s.Event("軍手", m.OnGetGloves), pickel = s.Event("つるはし", m.OnGetPickel), dirtdisks = new BgObjEventList { s.Event("汚れた円盤", m.OnGetDirtDisk) } });
			TestScene.Set(m, "bg", new Stage04.Bg { rock = s.Event("岩", m.OnUsePickel) });
			TestScene.Set(m, "bgup", new Stage04.BgUp
			{
				fraction = TestScene.Add<Fraction>(G("Fraction"), ("parts", parts), ("ranges", ranges)),
				fractions = TestScene.Add<FrontAndBack>(G("破片"), ("front", G("表")), ("back", G("裏"))),
				fraction_up = G("破片アップ"),
				disks = new BgObjEventList { s.Event("円盤", m.OnUseDisk) },
				coverlock_disk = Tween(m.CoverDiskLockTweenFinish),
				panellock = panel,
				locker = locker,
				locker_covers = new GameObjectList { G("カバー"), G("開いたカバー") },
				rocks = new SpriteRenderList { G("ひび1").AddComponent<SpriteRenderer>(), G("ひび2").AddComponent<SpriteRenderer>(), G("ひび3").AddComponent<SpriteRenderer>(), G("ひび4").AddComponent<SpriteRenderer>() },
				boxlock = G("箱のロック").AddComponent<ShelfLock>(),
				post = s.Cover<BoxCover>("郵便受け"),
				medal = Tween(m.DiskTweenFinish),
			});
			TestScene.Set(m, "panellock_answer", new List<int> { 1, 1 });
			s.Start(() => TestScene.Texts.Contains("開始イベント") && !s.text.IsActive);
		});
		var camera = s.bgcamera;
		// Simulates a mouse drag within one frame: down at the part's screen point, drag to the
		// target's screen point, then up.
		void Drag(DragMoveObject part, Vector3 to)
		{
			Input.mousePosition = camera.WorldToScreenPoint(part.Position);
			part.SendMessage("OnMouseDown");
			Input.mousePosition = camera.WorldToScreenPoint(to);
			part.SendMessage("OnMouseDrag");
			part.SendMessage("OnMouseUp");
		}

		s.Step(m.OnGetFlyer, "チラシゲット");
		s.Step(m.OnGetGloves, "軍手ゲット");
		s.Step(m.OnGetDirtDisk, "汚れた円盤ゲット");
		// 軍手なしでは破片をつかめない.
		m.GetItem.ItemSelect("チラシ");
		s.Step(() => Drag(parts[0], ranges[0].transform.position), "中華風(外)の破片");
		// With the flyer selected the fragment stays where it started.
		Assert.Equal(new Vector3(0, -3, 0), parts[0].Position);
		m.GetItem.ItemSelect("軍手");
		// Each part is dropped 0.2 right and 0.1 up of its frame. Part 2 ends exactly on its frame
		// at (4, 2, 0), so a drop that close snaps into place.
		s.Step(() => { for (int i = 0; i < 3; i++) Drag(parts[i], ranges[i].transform.position + new Vector3(0.2f, 0.1f, 0)); }, "破片揃う");
		Assert.Equal(new Vector3(4, 2, 0), parts[2].Position);
		Assert.Equal("中華風(外)の破片アップ", m.GetBgObj.GetBgUpTag);
		s.Step(() => { m.GetItem.ItemSelect("汚れた円盤"); m.OnWaterfall(); }, "綺麗な円盤ゲット");
		s.Step(m.OnUseDisk, "カバー外れる");
		Assert.Contains("円盤はめた", TestScene.Texts);

		s.behavior.OnBgUpShow("中華風(外)の箱");
		// One tap on button 0, even after 2 s, does not solve the panel. The answer {1, 1} is
		// reached only once button 1 is tapped too.
		panel.OnButtonTap(0);
		Host.Run(2);
		Assert.False(panel.IsAnswer);
		Assert.False(locker.IsOpen);
		s.Step(() => panel.OnButtonTap(1), "ロッカー開ける");
		Assert.True(locker.IsOpen);

		s.Step(m.OnGetPickel, "つるはしゲット");
		// Five pickaxe uses come before StepToClear(4) finishes the stage.
		for (int i = 0; i < 5; i++) m.OnUsePickel();
		s.StepToClear(4);
		Assert.Empty(Host.Exceptions);
	}
}
