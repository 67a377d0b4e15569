/*
 * Checks the escape door in a stage scene that has room and clear backgrounds. Before clearing,
 * the door only shakes, and its half-open callback fires on the HalfOpenFinish event. Once
 * IsCleared is set the door opens and shows its first child, and ClearTransition leads through the
 * texts to the clear screen, saving stage 1 as cleared and stage 2 as released.
 */
using EscapeSystem.ObjReference;
using UnityEngine;
using Xunit;

/// 脱出ドア(GameStage00 + EscapeDoor).
public class EscapeDoorTests
{
	[Fact]
	public void DoorShakesUntilClearedThenOpensToTheClearScreen()
	{
		TestScene.Reset();
		StageScene<GameStage00> stage = null;
		Animator anima = null;
		EscapeDoor door = null;
		TestScene.Load("Stage01", () =>
		{
			stage = new StageScene<GameStage00>(new[] { "部屋", "ステージクリア" });
			var go = TestScene.Make("Door", stage.root);
			anima = go.AddComponent<Animator>();
			door = TestScene.Add<EscapeDoor>(go, ("anima", anima), ("coll2d", go.AddComponent<BoxCollider2D>()), ("clearcoll2d", TestScene.Make("ClearColl", go)));
			stage.Start();
		});

		stage.manager.OnEscapeDoor();
		Assert.Equal("ドア揺れる(左右)", anima.CurrentState);
		Assert.False(door.IsColl2D);
		bool halfopened = false;
		door.SetHalfOpen(() => halfopened = true);
		Assert.Equal("半開き", anima.CurrentState);
		door.SendMessage("HalfOpenFinish");
		Assert.True(halfopened);

		stage.manager.IsCleared = true;
		stage.manager.OnEscapeDoor();
		Assert.Equal("ドア開く(左)", anima.CurrentState);
		door.SendMessage("AnimationEnd");
		// Two frames let the AnimationEnd handling activate the door's first child.
		Host.Frame(2);
		Assert.True(door.transform.GetChild(0).gameObject.activeSelf);

		door.ClearTransition();
		TestScene.RunTalking(() => stage.clearscreen.activeSelf, 10);
		Assert.Equal("ステージクリア", stage.manager.GetBgObj.GetBgTag);
		Assert.Equal(1, PlayerPrefs.GetInt("stage1_clear"));
		Assert.Equal(1, PlayerPrefs.GetInt("stage2_release"));
		Assert.Empty(Host.Exceptions);
	}
}
