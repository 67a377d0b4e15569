/*
 * Wraps the Camera on the same GameObject: position and rotation go through the transform, while
 * FOV, IsActive and the screen conversions go through GetCamera.
 */
using UnityEngine;

namespace GameExtention
{
	/// <summary>
	/// 同じオブジェクトの Camera を包むカメラの基底.
	/// </summary>
	public class BaseCamera : MonoBehaviour
	{
		private Camera cam;

		/// <summary>
		/// The component is looked up on first use and cached; a destroyed Camera also compares
		/// equal to null, so the lookup then runs again.
		/// </summary>
		public Camera GetCamera { get { if (cam == null) cam = GetComponent<Camera>(); return cam; } }

		public Vector3 Position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion LocalRotation
		{
			get { return transform.localRotation; }
			set { transform.localRotation = value; }
		}

		public float FOV
		{
			get { return GetCamera.fieldOfView; }
			set { GetCamera.fieldOfView = value; }
		}

		/// <summary> カメラが写していれば true. </summary>
		public bool IsActive
		{
			// Reading needs the object active in the hierarchy and the component enabled, but
			// writing only toggles the component, so setting true on an inactive object still
			// reads false.
			get { return gameObject.activeInHierarchy && GetCamera.enabled; }
			set { GetCamera.enabled = value; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return GetCamera.ScreenToWorldPoint(position);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return GetCamera.ScreenPointToRay(position);
		}
	}
}
