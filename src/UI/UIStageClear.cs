/*
 * Runs the stage-clear sequence: an optional fade hides the screen, EventStart awaits each OnShow
 * handler in turn, saves clear progress, shows the clear screen and fades back in if it faded, and
 * the Home and Select buttons load a scene through a fade.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI
{
	/// <summary>
	/// ステージクリア画面. 出す前に OnShow のイベントを順に走らせ、クリアを保存する.
	/// </summary>
	public class UIStageClear : MonoBehaviour, IUIObject
	{
		/// <summary> クリア画面を出す前のイベント. 終わったら finish を呼ぶ. </summary>
		public delegate IEnumerator ShowEvent(Action finish);

		/// <summary> クリア画面(閉じている間は非表示). </summary>
		[SerializeField]
		private GameObject screen;

		private BaseGameManager manager;
		private float fadetime;
		private Action fadefinish;
		/// <summary> フェードで画面を隠していれば true. </summary>
		private bool isfade;
		/// <summary>
		/// Set on the first Home or Select press so a second press cannot start another load.
		/// </summary>
		private bool istap;
		/// <summary>
		/// Lets EventStart run only once for this component.
		/// </summary>
		private bool isstart;

		public event ShowEvent OnShow;

		public void Init(BaseGameManager _manager)
		{
			manager = _manager;
			if (screen != null) screen.SetActive(false);
		}

		/// <summary> クリア前のフェードの設定. </summary>
		public void FadeInit(float time, Action finish)
		{
			fadetime = time;
			fadefinish = finish;
		}

		/// <summary> 画面を隠してから fadefinish を呼ぶ. </summary>
		public void FadeStart()
		{
			StartCoroutine(IFade());
		}

		private IEnumerator IFade()
		{
			yield return CameraFade.Start(CameraFade.Mode.In, fadetime);
			isfade = true;
			if (fadefinish != null) fadefinish();
		}

		/// <summary> OnShow のイベントを順に走らせ、クリアを保存してクリア画面を出す. </summary>
		public void EventStart()
		{
			if (isstart) return;
			isstart = true;
			StartCoroutine(IEventStart());
		}

		private IEnumerator IEventStart()
		{
			if (OnShow != null)
			{
				// Each handler is taken from the invocation list and called on its own, so their
				// coroutines run one after another rather than together.
				foreach (ShowEvent showevent in OnShow.GetInvocationList())
				{
					bool isfinish = false;
					// Yielding the enumerator runs it as a nested coroutine; the loop below then
					// waits for finish, which a handler may call after its enumerator ends.
					yield return showevent(() => { isfinish = true; });
					while (!isfinish) yield return null;
				}
			}

			ClearSave();
			if (manager != null) manager.IsCleared = true;
			if (screen != null) screen.SetActive(true);
			AudioController.Play("clear");

			// Only when FadeStart hid the screen is it revealed, and only after the clear screen
			// is active.
			if (isfade)
			{
				isfade = false;
				yield return CameraFade.Start(CameraFade.Mode.Out, 0.5f);
			}
		}

		/// <summary> "StageNN" のシーンなら stageN_clear と stage(N+1)_release を保存する. </summary>
		private void ClearSave()
		{
			int no;
			var scenename = SceneManager.GetActiveScene().name;
			// Substring(5) skips "Stage", so "Stage03" saves stage3_clear and stage4_release; a
			// name whose rest is not an integer, such as "StageSelect", saves nothing.
			if (!scenename.StartsWith("Stage") || !int.TryParse(scenename.Substring(5), out no)) return;
			PlayerPrefs.SetInt(PublicMethod.StringBuild("stage", no, "_clear"), 1);
			PlayerPrefs.SetInt(PublicMethod.StringBuild("stage", no + 1, "_release"), 1);
			PlayerPrefs.Save();
		}

		public void OnHome()
		{
			OnButton("Home");
		}

		public void OnSelect()
		{
			OnButton("Select");
		}

		private void OnButton(string scenename)
		{
			// Ignored while a camera fade runs or after one press.
			if (CameraFade.IsActive || istap) return;
			istap = true;
			StartCoroutine(ILoad(scenename));
		}

		private IEnumerator ILoad(string scenename)
		{
			AudioController.StopMusic(0.5f);
			AudioController.Play("btn");
			CameraFade.IsFadeLock = true;
			yield return CameraFade.Trans(0.5f, scenename);
		}

		/// <summary> 問い合わせメールを開く. </summary>
		public void OnMail()
		{
			AudioController.Play("btn");
			var subject = PublicMethod.StringBuild("android", " ", "1.0.2", " ", "伝説の虹", "：不具合報告");
			// The subject is escaped for use in a mailto URL, with spaces becoming %20.
			subject = PublicMethod.StringBuild(PublicMethod.MyEscapeURL(subject));
			Application.OpenURL(PublicMethod.StringBuild("mailto:", "support@game-studio.example", "?subject=", subject));
		}
	}
}
