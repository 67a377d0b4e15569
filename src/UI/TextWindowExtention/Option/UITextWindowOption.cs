/*
 * A display part that puts each line it is handed onto its label; subclasses can override SetText
 * to show lines another way.
 */
using UnityEngine;

namespace UI.TextWindowExtention.Option
{
	/// <summary>
	/// テキストウィンドウの表示部品. ウィンドウが行を出す度に SetText が呼ばれる.
	/// </summary>
	public class UITextWindowOption : MonoBehaviour
	{
		[SerializeField]
		protected UILabel label;

		public virtual void SetText(string text)
		{
			if (label != null)
			{
				label.text = text;
			}
		}
	}
}
