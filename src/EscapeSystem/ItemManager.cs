using System.Collections.Generic;
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// 持っているアイテムの管理.
	/// </summary>
	public class ItemManager : MonoBehaviour
	{
		/// <summary> 持っているアイテム. </summary>
		public class Item
		{
			public string tag;
			public Sprite img;
		}

		private BaseGameManager manager;
		private readonly List<Item> items = new List<Item>();

		/// <summary> 選んでいるアイテムのタグ(なければ空). </summary>
		public string SelectedItem { get; private set; }

		public void Init(BaseGameManager _manager)
		{
			manager = _manager;
			items.Clear();
			SelectedItem = string.Empty;
		}

		/// <summary> 持っていれば true. </summary>
		public bool IsHave(string itemtag)
		{
			return items.Exists(item => item.tag == itemtag);
		}

		/// <summary> アイテムを手に入れる. </summary>
		/// <param name="img"> 画像名. </param>
		/// <param name="itemtag"> アイテムタグ. </param>
		/// <param name="isselect"> 手に入れたアイテムを選ぶか. </param>
		public void ItemGet(string img, string itemtag, bool isselect = false)
		{
			if (!IsHave(itemtag))
			{
				items.Add(new Item { tag = itemtag, img = Resources.Load<Sprite>(img) });
			}
			if (isselect)
			{
				AudioController.Play("get");
				SelectedItem = itemtag;
			}
		}

		/// <summary> アイテムを使い切る. </summary>
		public void ItemUsed(string itemtag)
		{
			items.RemoveAll(item => item.tag == itemtag);
			if (SelectedItem == itemtag)
			{
				SelectedItem = string.Empty;
			}
		}

		/// <summary> アイテム欄をタップした時. 選んでいるアイテムをもう一度タップするとアップを出す. </summary>
		public void ItemSelect(string itemtag)
		{
			if (!IsHave(itemtag))
			{
				return;
			}
			if (SelectedItem == itemtag)
			{
				manager.GetUpScreen.Show(itemtag);
			}
			else
			{
				AudioController.Play("btn");
				SelectedItem = itemtag;
			}
		}
	}
}
