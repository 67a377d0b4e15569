/*
 * Simulates pointer gestures the way Unity delivers them: Input.mousePosition is set and mouse
 * messages are sent to the object. The checks cover swipe directions, dragging under a view camera
 * that is not the main one, and the joystick's clamped axis and knob position. MakeCamera returns
 * an active root camera at the given z.
 */
using UI;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// 身ぶり (Swipe, DragObj, UIJoyStick). マウスは SendMessage で Unity のように送る.
public class GestureTests
{
	static Camera MakeCamera(float z = 0f)
	{
		var camera = TestScene.Make("Camera").AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 0, z);
		camera.gameObject.SetActive(true);
		return camera;
	}

	[Fact]
	public void SwipeRaisesTheDirectionsEvent()
	{
		TestScene.Reset();
		var go = TestScene.Make("Swipe");
		var swipe = TestScene.Add<Swipe>(go, ("camera", MakeCamera()));
		var got = new List<string>();
		// Each direction event appends its own name, so the list records which swipes fired and in
		// what order.
		foreach (var side in new[] { "up", "down", "left", "right" }) ((UnityEvent)TestScene.Get(swipe, "swipe_" + side)).AddListener(() => got.Add(side));
		go.SetActive(true);
		void Drag(float x, float y, string end)
		{
			Input.mousePosition = new Vector3(320, 568);
			go.SendMessage("OnMouseDown");
			Input.mousePosition = new Vector3(320 + x, 568 + y);
			go.SendMessage(end);
		}

		// A mostly rightward 100 px drag gives right, and a mostly downward one ended by leaving
		// the object gives down. A 5 px drag gives nothing, and neither does an up without a prior
		// down.
		Drag(100, 20, "OnMouseUp");
		Drag(10, -100, "OnMouseExit");
		Drag(5, 5, "OnMouseUp");
		go.SendMessage("OnMouseUp");
		Assert.Equal(new[] { "right", "down" }, got);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void DragObjFollowsThePointer()
	{
		TestScene.Reset();
		var camera = MakeCamera(-10);
		var go = TestScene.Make("Obj");
		go.transform.position = new Vector3(1, 1, 0);
		TestScene.Add<DragObj>(go, ("cache", go.transform), ("viewcamera", camera));
		go.SetActive(true);
		var main = MakeCamera(-10); // 別の所にあるメインカメラ
		main.tag = "MainCamera";
		main.transform.position = new Vector3(5, 0, -10);

		Input.mousePosition = camera.WorldToScreenPoint(new Vector3(1.5f, 1, 0));
		go.SendMessage("OnMouseDown");
		Input.mousePosition = camera.WorldToScreenPoint(new Vector3(-2.5f, 3, 0));
		go.SendMessage("OnMouseDrag");
		// The grab was 0.5 right of the centre at (1, 1), and the object keeps that offset: a
		// pointer at x −2.5 puts it at −3.
		Assert.True(go.transform.position == new Vector3(-3, 3, 0));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void JoyStickAxisIsClampedToTheRadius()
	{
		TestScene.Reset();
		var ui = TestScene.Make("UI");
		ui.AddComponent<Camera>().orthographicSize = 568;
		ui.AddComponent<UICamera>();
		var pad = TestScene.Make("Pad", ui);
		var bg = TestScene.Make("Bg", pad).AddComponent<UI2DSprite>();
		var stick = TestScene.Make("Stick", bg.gameObject).AddComponent<UI2DSprite>();
		var joystick = TestScene.Add<UIJoyStick>(pad, ("joystick", stick), ("bgsprite", bg));
		ui.SetActive(true);
		joystick.Init();
		Assert.False(joystick.IsActive);
		joystick.IsActive = true;
		var got = Vector2.zero;
		joystick.JoyStickEvent = axis => got = axis;

		joystick.JoyStickDown();
		Input.mousePosition = new Vector3(327, 568);
		Host.Frame();
		// 7 px right gives 7 / 35 = 0.2. A 100 px pull down clamps to (0, −1) with the knob at
		// −35, so the radius here is 35.
		Assert.True(joystick.Axis == new Vector2(0.2f, 0));
		Input.mousePosition = new Vector3(320, 468);
		Host.Frame();
		Assert.True(got == new Vector2(0, -1));
		Assert.True(stick.transform.localPosition == new Vector3(0, -35, 0));
		joystick.JoyStickUp();
		Assert.True(stick.transform.localPosition == Vector3.zero);
		Assert.Empty(Host.Exceptions);
	}
}
