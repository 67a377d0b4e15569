/*
 * Collects every UpObj under it at Init, inactive ones included, hides them and turns the up
 * camera off. Show swaps the visible piece for the tagged one, turns the camera on and reports to
 * UpScreenChanged. AllClose hides the piece, clears the tag, turns the camera off and reports the
 * close. isevent decides whether the manager's open and close handlers run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// アップ画面(アイテムのアップなど)の管理.
	/// 子の UpObj をタグで出し、出している間は UpCamera を有効にする. 一度に一枚.
	/// </summary>
	public class UpScreenManager : MonoBehaviour
	{
		private BaseGameManager manager;
		private List<UpObj> upobjs = new List<UpObj>();

		/// <summary> 表示中のアップのタグ(なければ空). </summary>
		public string GetUpObjTag { get; private set; }
		public bool IsShow { get { return !string.IsNullOrEmpty(GetUpObjTag); } }
		/// <summary> true ならアップ画面をタップできない. </summary>
		public bool IsColl { get; set; }

		public void Init(BaseGameManager _manager)
		{
			manager = _manager;
			GetUpObjTag = string.Empty;
			upobjs = new List<UpObj>(GetComponentsInChildren<UpObj>(true));
			upobjs.ForEach(obj => obj.gameObject.SetActive(false));
			SetCamera(false);
		}

		private void SetCamera(bool isactive)
		{
			// Either the controller or its up camera may be missing; the camera is then left
			// alone.
			var upcamera = manager.GetCameraCon != null ? manager.GetCameraCon.GetUpCamera : null;
			if (upcamera != null) upcamera.IsActive = isactive;
		}

		/// <summary> アップを出す(ItemUpEvent あり). </summary>
		public void Show(string uptag)
		{
			Show(uptag, true);
		}

		/// <summary> アップを出す(ItemUpEvent なし). </summary>
		public void NoEventShow(string uptag)
		{
			Show(uptag, false);
		}

		private void Show(string uptag, bool isevent)
		{
			var obj = upobjs.GetValue(uptag);
			if (obj == null)
			{
				Debug.LogWarning("アップがない: " + uptag);
				return;
			}
			var pre = upobjs.GetValue(GetUpObjTag);
			// The previous piece is hidden first, so only one piece is shown at a time.
			if (pre != null) pre.gameObject.SetActive(false);
			obj.gameObject.SetActive(true);
			GetUpObjTag = uptag;
			SetCamera(true);
			manager.UpScreenChanged(uptag, true, isevent);
		}

		/// <summary> アップを閉じる(UpCloseEvent あり). </summary>
		public void Close()
		{
			AllClose(true);
		}

		/// <summary> アップを閉じる. </summary>
		public void AllClose(bool isevent)
		{
			if (!IsShow)
			{
				return;
			}
			// The tag is saved before clearing so the callback still receives it.
			var uptag = GetUpObjTag;
			var obj = upobjs.GetValue(uptag);
			if (obj != null) obj.gameObject.SetActive(false);
			GetUpObjTag = string.Empty;
			SetCamera(false);
			manager.UpScreenChanged(uptag, false, isevent);
		}

		/// <summary> 使い終わったアイテムのアップを外す. </summary>
		public void RemoveUpObj(string uptag)
		{
			if (GetUpObjTag == uptag)
			{
				// A piece that is being shown is closed without UpCloseEvent before it is dropped
				// from the list.
				AllClose(false);
			}
			var obj = upobjs.GetValue(uptag);
			if (obj != null)
			{
				upobjs.Remove(obj);
				obj.gameObject.SetActive(false);
			}
		}
	}
}
