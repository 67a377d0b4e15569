/*
 * Plays Stage02 from the opening talk to the clear screen through its manager's handlers. Setup
 * builds the objects the manager reads, binds them to its private fields, and starts once level
 * time passes eight seconds. The run covers the statue, knife, rope and coin book. It solves the
 * box CountLock after one wrong try, then takes the coin and translation book and reads the wall.
 * The end compares the full talk tag sequence, the items still held and the stage 2 clear and
 * stage 3 release flags.
 */
using System.Linq;
using StageExtension;
using TweenExtension;
using UnityEngine;
using Xunit;

/// Stage02 を始めからクリア画面まで.
public class Stage02Tests
{
	[Fact]
	public void PlaysFromStartToTheClearScreen()
	{
		TestScene.Reset();
		StageScene<Stage02> s = null;
		CountLock boxlock = null;
		Collider2DList keys = null;
		SpriteRenderer rope = null;
		TestScene.Load("Stage02", () =>
		{
			s = new StageScene<Stage02>(new[] { "壊れた船", "洞窟" }, new[] { "洞窟の宝箱", "洞窟の宝箱ロック" }, new[] { "日記開く", "小刀", "コイン本", "翻訳本" });
			var m = s.manager;
			var statue = TestScene.Make("UpStatue", s.root);
			var tween = TestScene.Add<TweenObject>(statue, ("coll", statue.AddComponent<BoxCollider2D>()));
			tween.OnFinish.AddListener(m.StatueMoveFinish);
			rope = s.Event("Rope", m.OnRope).gameObject.AddComponent<SpriteRenderer>();
			keys = s.Buttons(5);
			// inputtype 1 and buttontype 2 are the OK and COLOR settings used in the lock tests.
			// The fifth button becomes the OK key and is removed from the four answer buttons.
			boxlock = TestScene.Add<CountLock>(TestScene.Make("BoxLock", s.root), ("inputtype", 1), ("buttontype", 2), ("okbutton", keys[4]));
			keys.RemoveAt(4);
			TestScene.Set(boxlock, "buttons", keys);
			var anima = s.bgcamera.gameObject.AddComponent<Animator>();
			anima.enabled = false;
			var dust = TestScene.Make("Dust", s.root);
			dust.SetActive(false);
			// Each pair names a private manager field; the box lock answer is {2, 0, 3, 1}.
			s.Bind(("item", new Stage02.Item { knifes = new BgObjEventList { s.Event("Knife", m.OnGetKnife) }, coinbook = s.Event("CoinBook", m.OnGetCoinBook), translatebook = s.Event("TranslateBook", m.OnGetTranslateBook) }),
				("bg_statue", s.Alpha("BgStatue")), ("up_statue", tween), ("rope", rope), ("shipcover", s.Event("ShipCover", m.OnRope)),
				("boxlock", boxlock), ("boxlock_answer", new List<int> { 2, 0, 3, 1 }), ("boxcover", s.Event("BoxCoverColl", m.OnBoxCover).GetComponent<Collider2D>()),
				("boxcover_obj", s.Cover<BoxCover>("Box")), ("coin", s.Alpha("Coin", m.CoinAlphaFinish)), ("camera_anima", anima),
				("fadein", s.Alpha("FadeIn", m.FadeInFinish)), ("dust", dust));
			s.Start(() => Time.timeSinceLevelLoad > 8);
		});
		var m = s.manager;
		var g = m.GetItem;

		s.Play(m.OnStatue);
		s.Play(m.OnGetKnife);
		g.ItemSelect("日記");
		// OnRope is played with the diary selected, again with the knife selected, then twice
		// more.
		s.Play(m.OnRope);
		g.ItemSelect("小刀");
		s.Play(m.OnRope);
		s.Play(m.OnRope);
		s.Play(m.OnGetCoinBook);
		s.behavior.OnBgUpShow("洞窟の宝箱");
		s.Play(m.OnBoxCover);
		Assert.Equal("洞窟の宝箱ロック", m.GetBgObj.GetBgUpTag);

		// A one-key entry {0} confirmed with OK is wrong. It calls the 不正解 tag and sets the error,
		// and after 1.1 s every key is usable again.
		boxlock.OnButtonTap(0);
		boxlock.OnOK();
		Assert.Equal("不正解", s.text.GetCallTag);
		Assert.True(boxlock.IsError);
		Host.Run(1.1f);
		Assert.False(boxlock.IsError);
		Assert.True(keys.All(k => k.enabled));

		// The right four keys and OK open the box cover and return the view from the lock to the
		// chest.
		foreach (var i in new[] { 2, 0, 3, 1 }) boxlock.OnButtonTap(i);
		s.Play(boxlock.OnOK);
		Assert.True(((BoxCover)TestScene.Get(m, "boxcover_obj")).IsOpen);
		Assert.Equal("洞窟の宝箱", m.GetBgObj.GetBgUpTag);
		s.Play(m.OnCoin);
		s.Play(m.OnGetTranslateBook);
		m.OnWall();
		Assert.True(TestScene.RunTalking(() => s.clearscreen.activeSelf, 20));

		Assert.Equal(new[] { "開始イベント1", "日記内容", "開始イベント2", "像移動前", "像移動後", "小刀ゲット",
			"紐など", "ロープ切る", "コイン本ゲット", "開いた", "コイン透過後", "翻訳本ゲット",
			"解読", "地響き前", "地響き", "クリア" }, TestScene.Texts);
		// After clearing, the diary and coin book are still held, while the knife and translation
		// book are gone.
		Assert.Equal(new[] { true, true, false, false }, new[] { "日記", "コイン本", "小刀", "翻訳本" }.Select(g.IsHave));
		Assert.False(rope.enabled);
		Assert.False(((Component)TestScene.Get(m, "shipcover")).gameObject.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("stage2_clear"));
		Assert.Equal(1, PlayerPrefs.GetInt("stage3_release"));
		Assert.Empty(Host.Exceptions);
	}
}
