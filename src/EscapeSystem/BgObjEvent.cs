/*
 * Acts as a tap target. ButtonDown arms a tap, ButtonMoved cancels it, and ButtonUp invokes the
 * scene-wired tapevent only if the tap was not cancelled, then rearms. IsButtonDown and IsButtonUp
 * accept events only while the component is enabled and its collider is on. The collider and
 * renderer are fetched lazily and cached, and the render, collision and sprite setters do nothing
 * when that component is missing.
 */
using UnityEngine;
using UnityEngine.Events;

namespace EscapeSystem
{
	/// <summary>
	/// 背景上のタップできる物.
	/// 指を離した時、シーンで繋いだイベント(ステージの公開ハンドラ)を呼ぶ.
	/// </summary>
	public class BgObjEvent : MonoBehaviour, IObjEvent
	{
		[SerializeField]
		private ObjectType objtype;
		/// <summary> タップ時のイベント. </summary>
		[SerializeField]
		private UnityEvent tapevent = new UnityEvent();

		private Collider2D coll;
		private SpriteRenderer render;
		/// <summary> 押した後に指が外れたら true(タップを取り消す). </summary>
		private bool iscancel;

		public ObjectType type { get { return objtype; } }
		public UnityEvent TapEvent { get { return tapevent; } }

		/// <summary>
		/// Cached on first use; GetComponent runs again as long as none is found.
		/// </summary>
		private Collider2D GetColl { get { if (coll == null) coll = GetComponent<Collider2D>(); return coll; } }
		private SpriteRenderer GetRender { get { if (render == null) render = GetComponent<SpriteRenderer>(); return render; } }

		public bool IsButtonDown { get { return enabled && IsColl; } }
		public bool IsButtonUp { get { return enabled && IsColl; } }

		public bool IsActive
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}

		/// <summary> 表示の ON/OFF. </summary>
		public bool IsRender
		{
			get { return GetRender != null && GetRender.enabled; }
			set { if (GetRender != null) GetRender.enabled = value; }
		}

		/// <summary> 当たり判定の ON/OFF. </summary>
		public bool IsColl
		{
			get { return GetColl != null && GetColl.enabled; }
			set { if (GetColl != null) GetColl.enabled = value; }
		}

		public Vector3 LocalPosition
		{
			get { return transform.localPosition; }
			set { transform.localPosition = value; }
		}

		public Quaternion LocalRotation
		{
			get { return transform.localRotation; }
			set { transform.localRotation = value; }
		}

		public Sprite sprite
		{
			get { return GetRender != null ? GetRender.sprite : null; }
			set { if (GetRender != null) GetRender.sprite = value; }
		}

		public void ButtonDown()
		{
			iscancel = false;
		}

		public void ButtonUp()
		{
			if (!iscancel)
			{
				tapevent.Invoke();
			}
			// Reset so that a cancelled press does not carry over to the next one.
			iscancel = false;
		}

		/// <summary> ドラッグ中(タップ扱いのまま). </summary>
		public void ButtonMove()
		{
		}

		/// <summary> 押したまま指が外れた. </summary>
		public void ButtonMoved()
		{
			iscancel = true;
		}

		/// <summary> 押したまま止まっている(タップ扱いのまま). </summary>
		public void ButtonStay()
		{
		}
	}
}
