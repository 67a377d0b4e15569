/*
 * Turns a press and release on this object's collider into one of four swipe events. OnMouseDown
 * records the start point in world space, and then release or leaving the collider measures the
 * drag. Check fires right, left, up or down along the dominant axis when that axis exceeds
 * threshold, then zeroes the stored vectors.
 */
using UnityEngine;
using UnityEngine.Events;

public class Swipe : MonoBehaviour {
	private Vector3 start_pos;
	private Vector3 end_pos;
	private Vector3 direction;
	private Vector3 dir_zero = new Vector3(0, 0, 0);

	private bool limiter;

	[SerializeField]
	private UnityEvent swipe_start;
	[SerializeField]
	private UnityEvent swipe_up;
	[SerializeField]
	private UnityEvent swipe_down;
	[SerializeField]
	private UnityEvent swipe_left;
	[SerializeField]
	private UnityEvent swipe_right;

	[SerializeField]
	private Camera camera;

	[SerializeField]
	private float threshold = 0.1f;

	private void OnMouseDown() {
		start_pos = camera.ScreenToWorldPoint(Input.mousePosition);
		// limiter makes the end of a drag count only once, whichever of mouse-up or exit comes
		// first.
		limiter = true;
		if (swipe_start != null) {
			swipe_start.Invoke();
		}
	}

	private void OnMouseUp() {
		if (limiter) {
			end_pos = camera.ScreenToWorldPoint(Input.mousePosition);
			direction = end_pos - start_pos;

			Check();
		}
	}

	private void OnMouseExit() {
		if (limiter) {
			end_pos = camera.ScreenToWorldPoint(Input.mousePosition);
			direction = end_pos - start_pos;

			Check();
		}
	}

	private void Check() {
		limiter = false;

		float abs_x = Mathf.Abs(direction.x);
		float abs_y = Mathf.Abs(direction.y);

		// With threshold 0.1, a direction of (0.3, 0.1) fires right; equal x and y, or a dominant
		// axis at or below threshold, fires nothing.
		if (abs_y < abs_x && threshold < abs_x) {
			if (0 < direction.x) {
				if (swipe_right != null) {
					swipe_right.Invoke();
				}
			} else {
				if (swipe_left != null) {
					swipe_left.Invoke();
				}
			}
		} else if (abs_x < abs_y && threshold < abs_y) {
			if (0 < direction.y) {
				if (swipe_up != null) {
					swipe_up.Invoke();
				}
			} else {
				if (swipe_down != null) {
					swipe_down.Invoke();
				}
			}
		}

		Reset();
	}

	private void Reset() {
		start_pos = dir_zero;
		end_pos = dir_zero;
		direction = dir_zero;
	}
}
