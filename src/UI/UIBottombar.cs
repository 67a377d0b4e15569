/*
 * Holds the bottom toolbar's back, left, right and up-close buttons; the arrows are a button
 * subclass that, on tap, passes the manager's current background tag to a replaceable handler.
 */
using UnityEngine;

namespace UI
{
	/// <summary>
	/// 下のツールバー: 戻る・左右の矢印・アップを閉じる.
	/// </summary>
	public class UIBottombar : MonoBehaviour
	{
		/// <summary>
		/// 移動の矢印. タップすると今の背景タグでイベントを呼ぶ.
		/// </summary>
		public class ArrowObj : UIButtonObj, IUIObject
		{
			public delegate void ArrowEvent(string bgtag);

			private ArrowEvent arrowevent;
			private BaseGameManager manager;

			public void Init(BaseGameManager _manager)
			{
				manager = _manager;
			}

			/// <summary> イベントを差し替える. </summary>
			public void SetEvent(ArrowEvent _event)
			{
				arrowevent = _event;
			}

			protected override void Execute()
			{
				// Handlers added to OnEvent run first, then the arrow handler, which needs both
				// Init and SetEvent to have been called.
				base.Execute();
				if (arrowevent != null && manager != null)
				{
					arrowevent(manager.GetBgObj.GetBgTag);
				}
			}
		}

		[SerializeField]
		private UIButtonObj backbutton;
		[SerializeField]
		private ArrowObj leftarrow;
		[SerializeField]
		private ArrowObj rightarrow;
		[SerializeField]
		private UIButtonObj upclose;

		public UIButtonObj back { get { return backbutton; } }
		public ArrowObj LeftArrow { get { return leftarrow; } }
		public ArrowObj RightArrow { get { return rightarrow; } }
		public UIButtonObj UpClose { get { return upclose; } }

		/// <summary> ボタンのタップを止める/戻す. </summary>
		public void SetLock(bool islock)
		{
			// The arrows are UIButtonObj too, so one array covers all four buttons; unassigned
			// slots are skipped.
			foreach (var button in new UIButtonObj[] { backbutton, leftarrow, rightarrow, upclose })
			{
				if (button != null) button.IsLock = islock;
			}
		}
	}
}
