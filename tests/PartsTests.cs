/*
 * Tests four lock parts on their own: ColorLock, ChangeLock, ClockRotation and ClockHandRotation.
 * Each part is built on a fresh root, its OnCheck stores the reported keys in keys, and taps are
 * made by calling its handlers directly. Animated parts get 0.5 s of host time before keys or
 * rotations are read. Every test ends by setting IsAnswer and checking how a further tap behaves
 * once the part is solved.
 */
using EscapeSystem;
using StageExtension;
using UnityEngine;
using Xunit;

/// 単体の錠 (ColorLock, ChangeLock, ClockRotation, ClockHandRotation).
public class PartsTests
{
	/// <summary>
	/// Last key list reported through OnCheck; each handler replaces it with a copy.
	/// </summary>
	List<int> keys;

	/// 根の子に n 個の BgObjEvent (絵付き, 当たり判定付き).
	static BgObjEventList Events(GameObject root, int n)
	{
		var list = new BgObjEventList();
		for (int i = 0; i < n; i++)
		{
			var go = TestScene.Make("e" + i, root);
			// Sprites are named s0, s1 and so on, so a swap can be traced by sprite name.
			go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "s" + i };
			go.AddComponent<BoxCollider2D>();
			list.Add(go.AddComponent<BgObjEvent>());
		}
		return list;
	}

	[Fact]
	public void ColorLockCyclesTheTappedButtonsColour()
	{
		TestScene.Reset();
		var root = TestScene.Make("ColorLock");
		var buttons = new ButtonSpriteList();
		for (int i = 0; i < 2; i++)
		{
			var go = TestScene.Make("b" + i, root);
			buttons.Add(TestScene.Add<ButtonSprite>(go, ("render", go.AddComponent<SpriteRenderer>())));
		}
		var green = new Color(0, 1, 0);
		var colorlock = TestScene.Add<ColorLock>(root, ("colors", new ColorList { Color.red, green, Color.black }), ("buttons", buttons));
		colorlock.OnCheck += v => keys = new List<int>(v);
		root.SetActive(true);

		// Colours cycle red, green, black and wrap. One tap moves button 1 from index 0 to 1
		// (green) and reports {0, 1}; two more taps bring it back to index 0, red.
		colorlock.OnButtonTap(1);
		Assert.Equal(new[] { 0, 1 }, keys);
		Assert.Equal(green, buttons[1].color);
		colorlock.OnButtonTap(1);
		colorlock.OnButtonTap(1);
		Assert.Equal(Color.red, buttons[1].color);

		// Once solved, a tap reports {0, 0} and draws the tapped button white instead of a list
		// colour.
		colorlock.IsAnswer = true;
		colorlock.OnButtonTap(0);
		Assert.Equal(new[] { 0, 0 }, keys);
		Assert.Equal(Color.white, buttons[0].color);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ChangeLockSwapsTwoTappedContentsAndResetsTheirPoint()
	{
		TestScene.Reset();
		var root = TestScene.Make("ChangeLock");
		var contents = Events(root, 3);
		var changelock = TestScene.Add<ChangeLock>(root, ("contents", contents));
		changelock.OnCheck += v => keys = new List<int>(v);
		root.SetActive(true);

		// The first tap selects content 0 and lifts it 0.2 on y. Tapping 2 then swaps the two, so
		// sprite s0 moves to index 2, the keys read {2, 1, 0}, and the lift is cleared.
		changelock.OnContents(0);
		Assert.Equal(0.2f, contents[0].LocalPosition.y, 4);
		changelock.OnContents(2);
		Assert.Equal(new[] { 2, 1, 0 }, keys);
		Assert.Equal("s0", contents[2].sprite.name);
		Assert.Equal(0f, contents[0].LocalPosition.y, 4);

		// PointReset drops a pending selection's lift without swapping anything.
		changelock.OnContents(1);
		changelock.PointReset();
		Assert.Equal(0f, contents[1].LocalPosition.y, 4);

		// After solving, a tap no longer lifts the content.
		changelock.IsAnswer = true;
		changelock.OnContents(0);
		Assert.Equal(0f, contents[0].LocalPosition.y, 4);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ClockRotationTurnsTheHandleOneHour()
	{
		TestScene.Reset();
		TestScene.Load("Stage01", () => new StageScene<GameStage00>(new[] { "部屋" }).Start());
		var root = TestScene.Make("Clock");
		var handles = Events(root, 2);
		// values hold each handle's starting hour: handle 0 at 0, handle 1 at 11.
		var clock = TestScene.Add<ClockRotation>(root, ("handles", handles), ("values", new List<int> { 0, 11 }));
		clock.OnCheck += v => keys = new List<int>(v);
		root.SetActive(true);

		// One tap turns handle 1 by an hour, from 11 round to 0, which is identity rotation. Its
		// collider is off until the 0.5 s turn ends.
		clock.OnHandlesTap(1);
		Assert.False(handles[1].IsColl);
		Host.Run(0.5f);
		Assert.Equal(new[] { 0, 0 }, keys);
		Assert.True(handles[1].LocalRotation == Quaternion.identity);
		// Handle 0 goes from hour 0 to 1, −30 degrees about z (360 / 12 per hour), and its
		// collider is back on afterwards.
		clock.OnHandlesTap(0);
		Host.Run(0.5f);
		Assert.True(handles[0].LocalRotation == Quaternion.Euler(0, 0, -30));
		Assert.True(handles[0].IsColl);

		// Solved: another tap still reports {1, 0}, so the hour does not advance.
		clock.IsAnswer = true;
		clock.OnHandlesTap(0);
		Host.Run(0.5f);
		Assert.Equal(new[] { 1, 0 }, keys);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ClockHandRotationMovesTheHandsByHourMinuteAndSecond()
	{
		TestScene.Reset();
		var root = TestScene.Make("Clock");
		var hands = Events(root, 3);
		var clock = TestScene.Add<ClockHandRotation>(root, ("hands", hands));
		clock.OnCheck += v => keys = new List<int>(v);
		root.SetActive(true);

		// At 1:10 the hour hand is −30 − 10 × 0.5 = −35 degrees and the minute hand −6 × 10 = −60.
		// The seconds tap made in the same frame as the minute tap leaves seconds at 0 in the
		// keys.
		clock.OnHourTap();
		Host.Run(0.5f);
		clock.OnMinuteTap(10);
		clock.OnSecondTap(5);
		Host.Run(0.5f);
		Assert.Equal(new[] { 1, 10, 0 }, keys);
		Assert.True(hands[0].LocalRotation == Quaternion.Euler(0, 0, -35));
		Assert.True(hands[1].LocalRotation == Quaternion.Euler(0, 0, -60));
		// At 30 seconds the second hand is −6 × 30 = −180 degrees, and the minute hand adds −0.1
		// per second: −60 − 3 = −63.
		clock.OnSecondTap(30);
		Host.Run(0.5f);
		Assert.Equal(new[] { 1, 10, 30 }, keys);
		Assert.True(hands[2].LocalRotation == Quaternion.Euler(0, 0, -180));
		Assert.True(hands[1].LocalRotation == Quaternion.Euler(0, 0, -63));
		clock.OnHourTap(); // 時を進めると分は 0 (長針は 12 に戻る)
		Host.Run(0.5f);
		Assert.Equal(new[] { 2, 0, 30 }, keys);

		// Solved: the hour tap leaves the hour at 2.
		clock.IsAnswer = true;
		clock.OnHourTap();
		Host.Run(0.5f);
		Assert.Equal(2, keys[0]);
		Assert.Empty(Host.Exceptions);
	}
}
