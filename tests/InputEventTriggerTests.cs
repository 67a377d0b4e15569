/*
 * Drives the stage's input trigger with fake touches over host frames and checks three routes. A
 * tap at the screen centre fires the stage's Box event, and the tap particle effect is placed at x
 * 320, the touch's screen x. A Knob under the background camera still gets a stay after a drag is
 * let go and a new press is held. A collider on the UI camera's layer stops a later centre tap
 * from reaching Box. Each Input.SetTouches call is followed by Host.Frame, so every phase is seen
 * in its own frame.
 */
using EscapeSystem;
using UnityEngine;
using Xunit;

/// タップの振り分け(InputEventTrigger).
public class InputEventTriggerTests
{
	/// 押したまま止まった回数を数えるつまみ.
	class Knob : MonoBehaviour, IObjEvent
	{
		/// <summary>
		/// Counts ButtonStay calls. IsButtonDown and IsButtonUp are fixed to true and the other
		/// handlers are empty, so stays is the only thing this knob records.
		/// </summary>
		public int stays;
		public bool IsButtonDown { get { return true; } }
		public bool IsButtonUp { get { return true; } }
		public ObjectType type { get { return ObjectType.Object; } }
		public void ButtonDown() { }
		public void ButtonUp() { }
		public void ButtonMove() { }
		public void ButtonMoved() { }
		public void ButtonStay() { stays++; }
	}

	[Fact]
	public void TouchReachesTheObjectUnlessTheUILayerIsOver()
	{
		TestScene.Reset();
		StageScene<GameStage00> stage = null;
		int taps = 0;
		// The stage is built inside the Load callback so it exists before any tap. The tap effect
		// is switched ON and given a prefab holding a ParticleSystem, which FindObjectOfType later
		// locates.
		TestScene.Load("Stage01", () =>
		{
			stage = new StageScene<GameStage00>(new[] { "部屋" });
			stage.Event("Box", () => taps++);
			var effect = TestScene.Make("TapEffect");
			effect.AddComponent<ParticleSystem>();
			TestScene.Set(stage.input, "tapeffectactive", InputEventTrigger.TapEffectActive.ON);
			TestScene.Set(stage.input, "tapprefab", effect);
			stage.Start();
		});
		var centre = new Vector2(320, 568);
		// A full tap is a Began frame followed by an Ended frame at the same point, (320, 568).
		void Tap()
		{
			Input.SetTouches(new Touch { position = centre, phase = TouchPhase.Began });
			Host.Frame();
			Input.SetTouches(new Touch { position = centre, phase = TouchPhase.Ended });
			Host.Frame();
		}
		Tap();
		Assert.Equal(1, taps);
		Assert.Equal(320, UnityEngine.Object.FindObjectOfType<ParticleSystem>().transform.position.x);

		var knob = TestScene.Make("Knob", stage.root);
		knob.transform.position = new Vector3(3, 0, 0);
		knob.AddComponent<BoxCollider2D>();
		var stay = knob.AddComponent<Knob>();
		var point = stage.bgcamera.WorldToScreenPoint(knob.transform.position);
		// Began, Moved, Ended is a drag that is released. The second Began then Stationary is a
		// fresh hold, which must produce exactly one ButtonStay.
		foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended, TouchPhase.Began, TouchPhase.Stationary })
		{
			Input.SetTouches(new Touch { position = point, phase = phase });
			Host.Frame();
		}
		Assert.Equal(1, stay.stays); // ドラッグを離した後の長押しも届く

		var button = TestScene.Make("Button", stage.uicamera.gameObject);
		// Layer 5 is Unity's built-in UI layer. With this collider on the UI camera, which is
		// moved to x 100, the same centre tap must leave taps at 1.
		button.layer = 5;
		button.AddComponent<BoxCollider2D>();
		stage.uicamera.transform.position = new Vector3(100, 0, 0);
		Tap();
		Assert.Equal(1, taps);
		Assert.Empty(Host.Exceptions);
	}
}
