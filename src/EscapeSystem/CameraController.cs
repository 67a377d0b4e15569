/*
 * Finds the scene's background and up cameras once, when constructed; a property is null if no
 * such camera existed at that time.
 */
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// ステージのカメラ(背景用・アップ用)をまとめる.
	/// </summary>
	public class CameraController
	{
		public BgCamera GetBgCamera { get; private set; }
		public UpCamera GetUpCamera { get; private set; }

		public CameraController()
		{
			GetBgCamera = UnityEngine.Object.FindObjectOfType<BgCamera>();
			GetUpCamera = UnityEngine.Object.FindObjectOfType<UpCamera>();
		}
	}
}
