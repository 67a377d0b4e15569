/*
 * Shows one background child at a time and keeps a stack of background ups under bguproot, of
 * which only the top one is active. Init clears the stack, hides every up and shows the first
 * background in child order. BgUp pushes an up (moving it to the top if it is already open),
 * BgUpClose pops one and reveals the one beneath, and GetNextBgTag steps through the backgrounds
 * in child order with wraparound.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// 背景と背景アップの管理.
	/// 背景はこのオブジェクトの子(名前が背景タグ)で、表示は一枚だけ.
	/// 背景アップは bguproot(空なら子の "BgUp")の子(名前がタグ)で、開いた順に重なる.
	/// </summary>
	public class BgObjManager : MonoBehaviour
	{
		/// <summary> 背景アップの親. </summary>
		[SerializeField]
		private Transform bguproot;

		/// <summary> 開いている背景アップ(後ろほど上). </summary>
		private readonly List<GameObject> bgups = new List<GameObject>();
		private bool iscoll;

		/// <summary> 今の背景のタグ. </summary>
		public string GetBgTag { get; private set; }
		/// <summary> 一番上の背景アップのタグ(なければ空). </summary>
		public string GetBgUpTag { get { return IsBgUp ? bgups[bgups.Count - 1].name : string.Empty; } }
		public bool IsBgUp { get { return bgups.Count > 0; } }

		/// <summary> true なら背景をタップできない. </summary>
		public bool IsColl
		{
			// Taps are blocked if either the lock flag or the EventLock flag is set.
			get { return iscoll || IsCollLock; }
			set { iscoll = value; }
		}

		/// <summary> EventLock と別に背景のタップを止める(クリア後など). </summary>
		public bool IsCollLock { get; set; }

		public void Init(BaseGameManager manager)
		{
			if (bguproot == null) bguproot = FindChild(transform, "BgUp");
			GetBgTag = string.Empty;
			bgups.Clear();
			for (int i = 0; bguproot != null && i < bguproot.childCount; i++)
			{
				bguproot.GetChild(i).gameObject.SetActive(false);
			}
			// 最初の背景を出しておく(ステージが BgMove で切り替える).
			var bgs = GetBgs();
			if (bgs.Count > 0) ActiveStage(bgs[0].name, bgs[0].name);
		}

		/// <summary> 名前で子を探す. </summary>
		private static Transform FindChild(Transform root, string name)
		{
			for (int i = 0; root != null && i < root.childCount; i++)
			{
				if (root.GetChild(i).name == name) return root.GetChild(i);
			}
			return null;
		}

		/// <summary> 背景の一覧(並び順). </summary>
		private List<Transform> GetBgs()
		{
			var bgs = new List<Transform>();
			for (int i = 0; i < transform.childCount; i++)
			{
				// The up root is a child too, but it is not a background.
				if (transform.GetChild(i) != bguproot) bgs.Add(transform.GetChild(i));
			}
			return bgs;
		}

		/// <summary> 背景を切り替える(ステージタグの背景、なければレベルタグの背景を出す). </summary>
		public void ActiveStage(string leveltag, string stagetag)
		{
			GetBgTag = stagetag;
			// The stage tag's child is tried first, then the level tag's. GetBgTag still records
			// stagetag even when it falls back or finds nothing; in that case every background is
			// hidden.
			var target = FindChild(transform, stagetag) ?? FindChild(transform, leveltag);
			if (target == null)
			{
				Debug.LogWarning("背景がない: " + stagetag);
			}
			foreach (var bg in GetBgs())
			{
				bg.gameObject.SetActive(bg == target);
			}
		}

		/// <summary> 背景アップを出す. 出せれば true. </summary>
		public bool BgUp(string bgtag)
		{
			var up = FindChild(bguproot, bgtag);
			if (up == null)
			{
				Debug.LogWarning("背景アップがない: " + bgtag);
				return false;
			}
			if (IsBgUp) bgups[bgups.Count - 1].SetActive(false);
			// Remove then Add moves an already open up to the top, so it is never listed twice.
			bgups.Remove(up.gameObject);
			bgups.Add(up.gameObject);
			up.gameObject.SetActive(true);
			return true;
		}

		/// <summary> 一番上の背景アップを閉じ、そのタグを返す. </summary>
		public string BgUpClose()
		{
			// Empty when nothing is open; it is taken before the pop so the closed tag can be
			// returned.
			var tag = GetBgUpTag;
			if (IsBgUp)
			{
				bgups[bgups.Count - 1].SetActive(false);
				bgups.RemoveAt(bgups.Count - 1);
				// Shows the up that was underneath.
				if (IsBgUp) bgups[bgups.Count - 1].SetActive(true);
			}
			return tag;
		}

		/// <summary> 背景の並びで step 先(端は反対へ回る)の背景タグ. </summary>
		public string GetNextBgTag(string bgtag, int step)
		{
			// The stage clear background is never reached with the arrows.
			var bgs = GetBgs().FindAll(bg => bg.name != "ステージクリア");
			if (bgs.Count == 0) return bgtag;
			var index = bgs.FindIndex(bg => bg.name == bgtag);
			// The double modulo handles negative steps. For example, with 3 backgrounds, index 0
			// and step -1: (-1 % 3 + 3) % 3 = 2. An unknown tag gives index -1, so step 1 lands on
			// 0.
			return bgs[((index + step) % bgs.Count + bgs.Count) % bgs.Count].name;
		}
	}
}
