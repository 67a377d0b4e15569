/*
 * Drives the ending scene and the credits scene. Each is built through TestScene.Load, then moved
 * on by animation events sent with SendMessage and by simulated time, and finally its buttons are
 * tapped. The checks cover the texts shown, the music, the saved review flag, the opened URLs in
 * order, and the rule that only the first scene-changing tap loads a scene.
 */
using UI;
using UnityEngine;
using Xunit;

/// エンディング, クレジット(Result).
public class EndingTests
{
	[Fact]
	public void EndingShowsItsTextsAfterTheEyeThenTheButtonsWork()
	{
		TestScene.Reset();
		Ending ending = null;
		Animator eye = null, gui = null;
		TestScene.Load("Ending", () =>
		{
			var root = TestScene.Make("Ending");
			gui = TestScene.Make("GUI", root).AddComponent<Animator>();
			gui.gameObject.SetActive(false);
			eye = root.AddComponent<Animator>();
			ending = TestScene.Add<Ending>(root, ("toolbar", root.AddComponent<UIToolBar>()), ("textwindow", root.AddComponent<UITextWindow>()),
				("gui", gui), ("effectcamera", TestScene.Make("EffectCamera", root)), ("eye", eye), ("fader", root.AddComponent<SpriteRenderer>()),
				("whale", TestScene.Make("Whale", root).AddComponent<SpriteRenderer>()), ("shake", TestScene.Make("Shake", root).AddComponent<Animator>()));
			root.SetActive(true);
		});
		// The eye animation must reach its start state within five seconds, by which time the ed
		// music is playing.
		Assert.True(Host.RunUntil(() => eye.CurrentState == "start", 5));
		Assert.Equal("ed", AudioController.GetCurrentMusic().audioID);
		ending.SendMessage("EyeAnimaFinish");
		// After EyeAnimaFinish, RunTalking closes each text and records its tag until the GUI
		// object becomes active.
		Assert.True(TestScene.RunTalking(() => gui.gameObject.activeSelf));
		Assert.Equal(new[] { "ed1", "ed1_1", "ed2", "ed3", "ed3_1", "ed4", "ed5" }, TestScene.Texts);

		ending.OnReview();
		ending.OnMail();
		Assert.Equal(1, PlayerPrefs.GetInt("レビュー"));
		Assert.Equal("https://game-studio.example/review", Application.OpenedURLs[0]);
		Assert.StartsWith("mailto:support@mail.example", Application.OpenedURLs[1]);
		ending.OnSelect();
		// Only the first scene tap counts, so Select alone follows Ending.
		ending.OnHome(); // 二度目のタップは無視される
		Host.Run(3);
		Assert.Equal(new[] { "Ending", "Select" }, Host.LoadedScenes);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CreditsPlayByTheBackgroundEventsThenTheButtonsWork()
	{
		TestScene.Reset();
		Result result = null;
		Animator bg = null, credit = null, gui = null;
		TestScene.Load("Result", () =>
		{
			var root = TestScene.Make("Result");
			bg = root.AddComponent<Animator>();
			credit = TestScene.Make("Credit", root).AddComponent<Animator>();
			gui = TestScene.Make("GUI", root).AddComponent<Animator>();
			result = TestScene.Add<Result>(root, ("bg_anima", bg), ("credit", credit), ("review", TestScene.Make("Review", root)), ("gui", gui));
			root.SetActive(true);
		});
		// After about two seconds the background is in its move state. The app and finish events
		// then set the credit animator's states.
		Host.Run(2.1f);
		Assert.Equal("move", bg.CurrentState);
		result.SendMessage("BgAnimaEvent", "app");
		Assert.Equal("0_1_05", credit.CurrentState);
		result.SendMessage("BgAnimaEvent", "finish");
		Assert.Equal("1_0_1", credit.CurrentState);
		Host.Run(1.6f);
		Assert.Equal("0_1_05", gui.CurrentState);

		result.OnReview();
		result.OnNotReview();
		result.OnMail();
		Assert.Equal(1, PlayerPrefs.GetInt("レビュー"));
		Assert.Equal("https://game-studio.example/review", Application.OpenedURLs[0]);
		Assert.StartsWith("mailto:", Application.OpenedURLs[1]);
		Assert.False(result.transform.Find("Review").gameObject.activeSelf);
		result.OnHome();
		// OnHome wins; the later OnSelect is ignored, so Home alone follows Result.
		result.OnSelect(); // 二度目のタップは無視される
		Host.Run(3);
		Assert.Equal(new[] { "Result", "Home" }, Host.LoadedScenes);
		Assert.Empty(Host.Exceptions);
	}
}
