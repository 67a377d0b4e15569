/*
 * Plays Stage03 from its opening to the clear screen. Setup builds the table, door, post box,
 * drawer and lock objects and binds them to the manager with drawer lock answer {2, 0, 1}. The
 * stage starts after six seconds of level time. The run reads the table and post box texts at
 * several points to check they change with progress. It turns the table part, solves the drawer
 * ShelfLock after a wrong try, opens the post box with the jewel and takes the letter, then checks
 * tags, used items and flags.
 */
using System.Linq;
using EscapeSystem;
using StageExtension;
using UnityEngine;
using Xunit;

/// Stage03 を始めからクリア画面まで.
public class Stage03Tests
{
	[Fact]
	public void PlaysFromStartToTheClearScreen()
	{
		TestScene.Reset();
		StageScene<Stage03> s = null;
		Stage03.BgUp up = null;
		Collider2DList keys = null;
		TestScene.Load("Stage03", () =>
		{
			s = new StageScene<Stage03>(new[] { "滝", "中華風(外)", "中華風(内)" }, new[] { "中華風(内)のテーブルアップ", "中華風(内)の引き出し", "中華風(内)の引き出しロック", "中華風(外)の郵便受け" },
				new[] { "テーブルパーツ表", "ドア鍵", "勾玉", "手紙" });
			var m = s.manager;
			// Adds a SpriteRenderer that starts disabled to the event's object.
			BgObjEvent Hidden(string name, UnityEngine.Events.UnityAction handler)
			{
				var ev = s.Event(name, handler);
				ev.gameObject.AddComponent<SpriteRenderer>().enabled = false;
				return ev;
			}
			var table = s.root.AddComponent<SpriteRenderer>();
			table.enabled = false;
			keys = s.Buttons(3);
			up = new Stage03.BgUp
			{
				doorlock_anima = TestScene.Make("DoorLock", s.root).AddComponent<Animator>(), tableparts = Hidden("UpTable", m.OnTable),
				postcovers = new BgObjEventList { Hidden("Post", m.PostTextShow), Hidden("PostOpen", s.behavior.VoidMethod) },
				shelflock = TestScene.Add<ShelfLock>(TestScene.Make("DrawerLock", s.root), ("buttons", keys)),
				drawercovers = new BgObjEventList { s.Event("Drawer", s.behavior.VoidMethod), s.Event("DrawerOpen", s.behavior.VoidMethod) },
				drawer = s.Cover<ShelfCover>("drawer"), post = s.Cover<BoxCover>("PostCover"), boxlock = TestScene.Make("BoxLock", s.root).AddComponent<ShelfLock>(),
			};
			up.doorlock_anima.enabled = false;
			s.Bind(("item", new Stage03.Item { tableparts = s.Event("TableParts", m.OnGetTableParts), doorkey = s.Event("DoorKey", m.OnGetDoorKey), jewel = s.Event("Jewel", m.OnGetJewel), letter = s.Event("Letter", m.OnGetLetter) }),
				("bg", new Stage03.Bg { door = s.Alpha("Door"), tableparts = table }), ("bgup", up), ("drawerlock_answer", new List<int> { 2, 0, 1 }));
			s.Start(() => Time.timeSinceLevelLoad > 6);
		});
		var m = s.manager;
		var g = m.GetItem;
		// テーブル・郵便受けのタップで出る文を読んで閉じる.
		string Read(Action show) { show(); var line = s.text.GetText; s.text.OnTap(); return line; }
		// Read shows a text, takes the line from the text window and taps to close it. Before any
		// progress the table and post box give their locked lines.
		Assert.Equal("丸いテーブルだ。真ん中に何かをはめるくぼみがある。", Read(m.TableTextShow));
		Assert.Equal("郵便受けには鍵がかかっている。", Read(m.PostTextShow));

		s.Play(s.behavior.OnBg04Move);
		s.Play(m.OnGetTableParts);
		s.Play(m.OnGetDoorKey);
		// Using the door key enables the door lock animator; DoorAnimaFinish is then played by
		// hand in its place.
		s.Play(m.OnUseDoorKey);
		Assert.True(up.doorlock_anima.enabled);
		s.Play(m.DoorAnimaFinish);
		g.ItemSelect("テーブルパーツ表");
		s.Play(m.OnTable);
		Assert.Equal("テーブルのパーツを回せそうだ。", Read(m.TableTextShow));
		// Four turns with argument 1 leave the table part at 300 degrees about z, within 0.1.
		for (int i = 0; i < 4; i++) s.Play(m.OnTable, 1);
		Assert.Equal(300f, up.tableparts.LocalRotation.eulerAngles.z, 0.1f);
		s.Play(m.OnTable);
		Assert.Equal("中華風(内)のテーブルアップ", m.GetBgObj.GetBgUpTag);

		m.AllBgUpClose();
		s.behavior.OnBgUpShow("中華風(内)の引き出し");
		s.behavior.OnBgUpShow("中華風(内)の引き出しロック");
		// Taps 0, 1, 2 complete an entry that differs from {2, 0, 1}, so 不正解 is called. After 1.1
		// s the error clears and every key is enabled.
		foreach (var i in new[] { 0, 1, 2 }) up.shelflock.OnButtonTap(i);
		Assert.Equal("不正解", s.text.GetCallTag);
		Assert.True(up.shelflock.IsError);
		Host.Run(1.1f);
		Assert.False(up.shelflock.IsError);
		Assert.True(keys.All(k => k.enabled));
		foreach (var i in new[] { 2, 0 }) up.shelflock.OnButtonTap(i);
		// The last right key goes through Play so the talk it starts is run. The drawer then opens
		// and its open cover is active.
		s.Play(() => up.shelflock.OnButtonTap(1));
		Assert.True(up.drawer.IsOpen);
		Assert.True(up.drawercovers[1].IsActive);

		s.Play(m.OnGetJewel);
		m.AllBgUpClose();
		s.behavior.OnBgUpShow("中華風(外)の郵便受け");
		s.Play(m.OnUseJewel);
		Assert.True(up.post.IsOpen);
		Assert.Equal("郵便受けのふたが開いている。", Read(m.PostTextShow));
		m.OnGetLetter();
		Assert.True(TestScene.RunTalking(() => s.clearscreen.activeSelf, 20));

		Assert.Equal(new[] { "開始イベント", "アジア来た", "テーブルパーツゲット", "ドアカギゲット", "開いた", "ドア開けた後",
			"テーブルパーツセット", "テーブルパーツ回転後", "引き出し開ける", "勾玉ゲット", "開いた",
			"手紙ゲット", "クリア" }, TestScene.Texts);
		// After clearing, none of the table chart, door key or jewel is held, and the post box is
		// shut again.
		Assert.DoesNotContain(new[] { "テーブルパーツ表", "ドア鍵", "勾玉" }, g.IsHave);
		Assert.False(up.post.IsOpen);
		Assert.Equal(1, PlayerPrefs.GetInt("stage3_clear"));
		Assert.Equal(1, PlayerPrefs.GetInt("stage4_release"));
		Assert.Empty(Host.Exceptions);
	}
}
