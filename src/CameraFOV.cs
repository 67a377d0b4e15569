/*
 * Sets the attached camera's field of view once at start, scaled by screen height.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraFOV : MonoBehaviour
{
	[SerializeField, HideInInspector] Camera viewcamera;

	float def_fov = 115;
	
	void OnEnable()
	{
		if (viewcamera == null) {
			viewcamera = gameObject.GetComponent<Camera>();
		}
	}
	
	void Start()
	{
		UpdateFOV();
	}
	
	void UpdateFOV()
	{
		if (viewcamera == null) {
			return;
		}
		
		// A 960-pixel-high screen keeps 115; at 480 it becomes 57.5.
		viewcamera.fieldOfView = (def_fov / (960f / Screen.height));
	}
}
