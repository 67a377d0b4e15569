/*
 * Button that plays a sound and runs its handlers on tap unless locked or inactive in the
 * hierarchy; subclasses extend Execute.
 */
using System;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// ツールバーなどのボタン. タップ(OnTap)で登録したイベントを呼ぶ.
	/// </summary>
	public class UIButtonObj : MonoBehaviour
	{
		public event Action OnEvent;

		/// <summary> true の間はタップを受け付けない. </summary>
		public bool IsLock { get; set; }

		public bool IsActive
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}

		/// <summary> イベントを差し替える. </summary>
		public void SetEvent(Action action)
		{
			// Assignment replaces every handler added before with +=.
			OnEvent = action;
		}

		/// <summary> ボタンをタップした時. </summary>
		public void OnTap()
		{
			// activeInHierarchy also rejects taps while any parent is inactive.
			if (IsLock || !gameObject.activeInHierarchy)
			{
				return;
			}
			AudioController.Play("btn");
			Execute();
		}

		protected virtual void Execute()
		{
			if (OnEvent != null)
			{
				OnEvent();
			}
		}
	}
}
