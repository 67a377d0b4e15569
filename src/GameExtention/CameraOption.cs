/*
 * Records a camera placement as a reparented transform, copying a BaseCamera's position, rotation
 * and field of view.
 */
using UnityEngine;

namespace GameExtention
{
	public class CameraOption : MonoBehaviour
	{
		[SerializeField, HideInInspector]
		Transform points;
		public Transform Points
		{
			get
			{
				// Falls back to this object's own transform when none was serialized.
				if (points == null)
				{
					points = transform;
				}
				return points;
			}
		}

		[SerializeField, HideInInspector]
		float fov;
		public float FOV
		{
			get
			{
				return fov;
			}
		}

		public void SetParams(Transform parent, BaseCamera _camera)
		{
			Points.parent = parent;
			Points.position = _camera.Position;
			Points.localRotation = _camera.LocalRotation;
			fov = _camera.FOV;
			// The count already includes this transform, so the first child becomes "01".
			Points.name = parent.childCount.ToString("d2");
		}
	}
}
