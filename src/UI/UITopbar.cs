/*
 * Exposes the serialized select button read-only, so other code cannot replace it.
 */
using UnityEngine;

namespace UI
{
	/// <summary> 上のツールバー: ステージ選択へ戻るボタン. </summary>
	public class UITopbar : MonoBehaviour
	{
		[SerializeField]
		private UIButtonObj select;

		public UIButtonObj Select { get { return select; } }
	}
}
