/*
 * Finds the top and bottom bars among its children, shows a location name, and locks either bar or
 * both according to ToolBarType.
 */
using UnityEngine;

namespace UI
{
	/// <summary> ツールバーの種類. </summary>
	public enum ToolBarType
	{
		All,
		Bottom,
		Top,
	}

	/// <summary>
	/// 上下のツールバー. 上に場所の名前とステージ選択ボタン.
	/// </summary>
	public class UIToolBar : MonoBehaviour, IUIObject
	{
		[SerializeField]
		private UILabel location;

		public UIBottombar Bottombar { get; private set; }
		public UITopbar Topbar { get; private set; }

		public void Init(BaseGameManager manager)
		{
			Init();
		}

		public void Init()
		{
			Bottombar = GetComponentInChildren<UIBottombar>(true);
			Topbar = GetComponentInChildren<UITopbar>(true);
			// The location label starts empty.
			SetLocation(string.Empty);
		}

		/// <summary> 場所の名前を出す. </summary>
		public void SetLocation(string name)
		{
			if (location != null)
			{
				location.text = name;
			}
		}

		/// <summary> ツールバーのタップを受け付けるか. </summary>
		public void IsToolBarActive(ToolBarType type, bool isactive)
		{
			// All passes both tests, Bottom only the first and Top only the second; on the top bar
			// only its Select button is locked.
			if (type != ToolBarType.Top && Bottombar != null)
			{
				Bottombar.SetLock(!isactive);
			}
			if (type != ToolBarType.Bottom && Topbar != null)
			{
				Topbar.Select.IsLock = !isactive;
			}
		}
	}
}
