/*
 * Drives one stage scene through its navigation. Arrow taps and the back button swap the
 * background, and the test checks that the location label and the music follow each swap. It then
 * checks that a once-only line plays a single time and that a flag lands in Session.
 */
using UnityEngine;
using Xunit;

/// ステージ内の移動(StageBehavior).
public class StageBehaviorTests
{
	[Fact]
	public void ArrowsAndBackMoveTheBackgroundWithNameAndMusic()
	{
		TestScene.Reset();
		StageScene<GameStage00> stage = null;
		TestScene.Load("Stage01", () =>
		{
			stage = new StageScene<GameStage00>(new[] { "中華風(外)", "滝", "洞窟", "壊れた船" });
			TestScene.Set(stage.manager, "leftbgs", new List<string> { "中華風(外)" });
			TestScene.Set(stage.manager, "rightbgs", new List<string> { "滝" });
			TestScene.Set(stage.manager, "backbgs", new List<string> { "洞窟" });
			stage.Start();
		});
		var bar = stage.bottombar;
		Assert.Equal("アジア", stage.location.text);
		Assert.False(bar.back.IsActive);

		bar.LeftArrow.OnTap();
		// Host.Run advances the host loop so the background change has time to finish before the
		// asserts read it.
		Host.Run(2);
		Assert.Equal("滝", stage.manager.GetBgObj.GetBgTag);
		Assert.Equal("滝", stage.location.text);
		Assert.Equal("waterfall", AudioController.GetCurrentMusic().audioID);

		bar.RightArrow.OnTap();
		Host.Run(2);
		Assert.Equal("アジア", stage.location.text);
		Assert.Equal("outside", AudioController.GetCurrentMusic().audioID);

		stage.behavior.OnBg02Move();
		Host.Run(2);
		bar.back.OnTap();
		Host.Run(2);
		Assert.Equal("壊れた船", stage.location.text);

		stage.behavior.OnOnceSerif_Common("滝と池");
		Assert.Equal("滝と池", stage.text.GetCallTag);
		TestScene.RunTalking(() => !stage.text.IsActive, 5);
		// A second call with the same tag leaves the text box closed, so the line plays only once.
		stage.behavior.OnOnceSerif_Common("滝と池");
		Assert.False(stage.text.IsActive);
		stage.behavior.SetOnFlag("st1_flag");
		Assert.True(Session.GetBool("st1_flag"));
		Assert.Empty(Host.Exceptions);
	}
}
