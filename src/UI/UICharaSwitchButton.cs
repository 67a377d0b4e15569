/*
 * Holds a persisted on/off character setting and a UI toggle for it. CharaSwitch loads ischara
 * before the first scene, defaulting to on, and Change flips and saves it. The button's Init sets
 * the slider and tint to match, while OnSwitch flips the setting, animates, closes any text window
 * and raises buttonevent.
 */
using System;
using UnityEngine;

namespace UI {
	public class CharaSwitch {
		public static bool IsChara { get; private set; }

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		private static void Init() {
			IsChara = PlayerPrefs.GetInt("ischara", 1) == 1;
		}

		public static void Change() {
			IsChara = !IsChara;
			PlayerPrefs.SetInt("ischara", IsChara ? 1 : 0);
		}
	}

	/// <summary>
	/// Uiとキャラ情報のスイッチ
	/// </summary>
	public class UICharaSwitchButton : MonoBehaviour, IUIObject {
		[SerializeField]
		private TweenPosition sliderbutton;
		[SerializeField]
		private NGUIChildColor charaswitch;

		private bool isswitch = false;
		private BaseGameManager manager;

		private Vector3 from_point;
		private Vector3 to_point;
		private float duration;

		public event Action buttonevent;

		public void Init(BaseGameManager _manager) {
			manager = _manager;

			if (sliderbutton != null) {
				from_point = sliderbutton.from;
				to_point = sliderbutton.to;
				duration = sliderbutton.duration;

				if (!CharaSwitch.IsChara) {
					// When the setting is off, from and to are swapped and the knob is placed at
					// the old to point with the tween disabled, so it starts on the off side.
					sliderbutton.ResetToBeginning();

					sliderbutton.from = to_point;
					sliderbutton.to = from_point;
					sliderbutton.duration = duration;

					sliderbutton.enabled = false;
					sliderbutton.cachedTransform.localPosition = to_point;
				}
			}

			if (charaswitch != null) {
				// White when on, gray when off.
				charaswitch.SetColor(CharaSwitch.IsChara ? Color.white : Color.gray);
			}
		}

		public void OnSwitch() {
			AudioController.Play("btn");

			// isswitch flips on each press and picks the direction passed to Play.
			isswitch = !isswitch;
			if (sliderbutton != null) {
				sliderbutton.Play(isswitch);
			}

			CharaSwitch.Change();

			if (charaswitch != null) {
				charaswitch.SetColor(CharaSwitch.IsChara ? Color.white : Color.gray);
			}

			if (manager.GetTextWindow != null) {
				if (manager.GetTextWindow.IsActive) {
					manager.GetTextWindow.OnClose_NoSound();
				}
			}

			if (buttonevent != null) {
				buttonevent();
			}
		}

		/// <summary>
		/// スライダーアニメーションが終了した時に呼ばれる
		/// </summary>
		public void SliderTweenFinish() {
		}
	}
}
