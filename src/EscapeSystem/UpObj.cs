/*
 * Supplies the tag by which an up piece is looked up; a null uptag counts as empty.
 */
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// アップ画面の一枚(アイテムのアップなど). タグが空ならオブジェクト名をタグにする.
	/// </summary>
	public class UpObj : MonoBehaviour
	{
		[SerializeField]
		private string uptag;

		public string GetUpTag
		{
			get { return string.IsNullOrEmpty(uptag) ? name : uptag; }
		}
	}
}
