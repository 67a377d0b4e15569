/*
 * Tests CountLock and ShelfLock alone, each given three SpriteRenderer-backed button colliders in
 * its private buttons list. Check wires OnCheck the way a stage does. It ignores key lists shorter
 * than the answer, records full ones in got, and calls Finish on a match or Error otherwise. A
 * wrong entry must set IsError and, after about a second, re-enable the buttons and restore their
 * colours. A right entry must set IsAnswer.
 */
using UnityEngine;
using Xunit;

/// ロック単体(CountLock, ShelfLock). 答え合わせはステージと同じく OnCheck で Error / Finish を呼ぶ.
public class LockTests
{
	static Collider2D Button(GameObject parent)
	{
		var go = TestScene.Make("Button", parent);
		go.AddComponent<SpriteRenderer>();
		return go.AddComponent<BoxCollider2D>();
	}

	/// <summary>
	/// Resets the scene first, so each call starts fresh. The lock's own buttons list is filled in
	/// place and returned for later asserts.
	/// </summary>
	static List<Collider2D> Build<T>(out T lk) where T : MonoBehaviour
	{
		TestScene.Reset();
		lk = TestScene.Make(typeof(T).Name).AddComponent<T>();
		var buttons = (List<Collider2D>)TestScene.Get(lk, "buttons");
		for (int i = 0; i < 3; i++) buttons.Add(Button(lk.gameObject));
		return buttons;
	}

	/// <summary>
	/// Example with answer {2, 0}: values {2} returns early, {2, 0} is recorded and goes to finish,
	/// and {0, 2} goes to error.
	/// </summary>
	static StageExtension.PushedKeyCheck Check(List<int> answer, List<int> got, Action finish, Action error)
	{
		return values =>
		{
			if (values.Count < answer.Count) return;
			got.AddRange(values);
			if (MyExtention.ListEqual(values, answer)) finish(); else error();
		};
	}

	[Fact]
	public void CountLockWrongGoesToErrorAndResetsRightReachesCheck()
	{
		var buttons = Build(out CountLock lk);
		TestScene.Set(lk, "buttontype", 2); // COLOR
		TestScene.Set(lk, "inputtype", 1); // OK
		TestScene.Set(lk, "okbutton", Button(lk.gameObject));
		var normals = (List<SpriteRenderer>)TestScene.Get(lk, "normals");
		buttons.ForEach(b => normals.Add(b.GetComponent<SpriteRenderer>()));
		var got = new List<int>();
		lk.OnCheck += Check(new List<int> { 2, 0 }, got, lk.Finish, lk.Error);
		lk.gameObject.SetActive(true);

		// Keys 0 then 2 then OK give {0, 2}, which is wrong. Button 1, never tapped, shows gray
		// while the error lasts and white again after 1.1 s.
		lk.OnButtonTap(0);
		lk.OnButtonTap(2);
		lk.OnOK();
		Assert.True(lk.IsError);
		Assert.Equal(Color.gray, normals[1].color);
		Host.Run(1.1f);
		Assert.True(buttons[1].enabled);
		Assert.Equal(Color.white, normals[1].color);

		got.Clear();
		lk.OnButtonTap(2);
		lk.OnButtonTap(0);
		lk.OnOK();
		Assert.Equal(new[] { 2, 0 }, got);
		Assert.True(lk.IsAnswer);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CountLockWithoutOKButtonFinishesOnTheRightKey()
	{
		// With no OK button set, one tap on key 1 is enough to match {1} and reach Finish. After
		// that, button 0 is disabled.
		var buttons = Build(out CountLock lk);
		lk.OnCheck += Check(new List<int> { 1 }, new List<int>(), lk.Finish, lk.Error);
		lk.gameObject.SetActive(true);

		lk.OnButtonTap(1);
		Assert.True(lk.IsAnswer);
		Assert.False(buttons[0].enabled);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ShelfLockWrongGoesToErrorAndResetsRightReachesCheck()
	{
		var buttons = Build(out ShelfLock lk);
		var got = new List<int>();
		lk.OnCheck += Check(new List<int> { 1, 2 }, got, lk.Finish, lk.Error);
		lk.gameObject.SetActive(true);

		// ShelfLock has no OK step: the second tap completes {2, 1}, which is checked and rejected
		// at once.
		lk.OnButtonTap(2);
		lk.OnButtonTap(1);
		Assert.True(lk.IsError);
		Host.Run(1.1f);
		Assert.False(lk.IsError);
		Assert.True(buttons[2].enabled);
		Assert.Equal(Color.white, buttons[2].GetComponent<SpriteRenderer>().color);

		got.Clear();
		lk.OnButtonTap(1);
		lk.OnButtonTap(2);
		Assert.Equal(new[] { 1, 2 }, got);
		Assert.True(lk.IsAnswer);
		Assert.Empty(Host.Exceptions);
	}
}
