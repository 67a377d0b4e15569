/*
 * Extends CameraFade with an inspector-assigned Animation reference.
 */
using UnityEngine;

public class PrisonCameraFade : CameraFade {

	[SerializeField]
	Animation chains;
}
