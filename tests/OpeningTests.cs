/*
 * Builds the OP scene with an Opening given a tool bar and text window, then runs the talk until
 * Stage01 is loaded. Texts op1 to op7 must appear in order, the op and wave sounds must first play
 * in that order, and no music may be left playing.
 */
using UI;
using UnityEngine;
using Xunit;

/// オープニング.
public class OpeningTests
{
	[Fact]
	public void OpeningShowsItsTextsInTurnThenLoadsStage01()
	{
		TestScene.Reset();
		TestScene.Load("OP", () =>
		{
			var root = TestScene.Make("Opening");
			TestScene.Add<Opening>(root, ("toolbar", root.AddComponent<UIToolBar>()), ("textwindow", root.AddComponent<UITextWindow>()));
			root.SetActive(true);
		});
		Assert.True(TestScene.RunTalking(() => Host.LoadedScenes.Contains("Stage01")));
		Assert.Equal(new[] { "op1", "op2", "op3", "op4", "op5", "op6", "op7" }, TestScene.Texts);
		Assert.Equal(new[] { "op", "wave" }, AudioController.Played.Where(id => id == "op" || id == "wave").Distinct());
		Assert.Null(AudioController.GetCurrentMusic());
		Assert.Empty(Host.Exceptions);
	}
}
