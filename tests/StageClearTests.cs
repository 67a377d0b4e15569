/*
 * Checks the clear screen's order of work: every OnShow handler finishes before the clear result
 * is saved, then the mail button opens a mailto link and home loads the Home scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// ステージクリア画面(UIStageClear).
public class StageClearTests
{
	[Fact]
	public void ShowEventsRunBeforeTheSaveThenHomeLoads()
	{
		TestScene.Reset();
		StageScene<GameStage00> stage = null;
		TestScene.Load("Stage01", () =>
		{
			stage = new StageScene<GameStage00>(new[] { "部屋" });
			stage.Start();
		});
		var saved = new List<int>();
		IEnumerator Shown(Action finish)
		{
			yield return CoroutineCommon.Wait(0.5f);
			saved.Add(PlayerPrefs.GetInt("stage1_clear"));
			finish();
		}
		// Subscribed twice. Both runs read 0 after their 0.5 s wait, so the save waits until each
		// handler has called finish.
		stage.clear.OnShow += Shown;
		stage.clear.OnShow += Shown;
		stage.clear.FadeInit(0.5f, stage.clear.EventStart);
		stage.clear.FadeStart();
		Host.RunUntil(() => stage.clearscreen.activeSelf, 5);
		Assert.Equal(new[] { 0, 0 }, saved);
		Assert.Equal(1, PlayerPrefs.GetInt("stage1_clear"));
		Assert.Equal(1, PlayerPrefs.GetInt("stage2_release"));

		stage.clear.OnMail();
		Assert.StartsWith("mailto:", Application.OpenedURLs[0]);
		Host.RunUntil(() => !CameraFade.IsActive, 5);
		stage.clear.OnHome();
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Home", 5));
		Assert.Empty(Host.Exceptions);
	}
}
