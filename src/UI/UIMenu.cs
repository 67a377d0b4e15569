/*
 * Menu whose four buttons each call a handler set beforehand; each setter replaces the previous
 * handler, and a button whose handler was never set does nothing.
 */
using System;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// メニュー: ホーム・ステージ選択・戻る・問い合わせ. 各ボタンは On... を呼ぶ.
	/// </summary>
	public class UIMenu : MonoBehaviour
	{
		private Action homeevent;
		private Action selectevent;
		private Action backevent;
		private Action mailevent;

		public void SetHomeEvent(Action action) { homeevent = action; }
		public void SetSelectEvent(Action action) { selectevent = action; }
		public void SetBackEvent(Action action) { backevent = action; }
		public void SetMailEvent(Action action) { mailevent = action; }

		public void OnHome() { if (homeevent != null) homeevent(); }
		public void OnSelect() { if (selectevent != null) selectevent(); }
		public void OnBack() { if (backevent != null) backevent(); }
		public void OnMail() { if (mailevent != null) mailevent(); }
	}
}
