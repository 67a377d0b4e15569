using UnityEngine;

namespace EscapeSystem
{
	/// <summary> アップ画面を写すカメラ. </summary>
	public class UpCamera : GameExtention.BaseCamera
	{
		public enum CameraType
		{
			/// <summary> 2D の当たり判定で拾う. </summary>
			Camera2D,
			/// <summary> 3D の Raycast で拾う. </summary>
			Camera3D,
		}

		[SerializeField]
		public CameraType cameratype;
	}
}
