// Stand-in for Unity's UnityEngine (input): Input (set by the host), Touch, TouchPhase, Screen.
namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>
	/// 入力は Host 側が決める: mousePosition の setter, SetMouseButton, SetTouches.
	/// Down/Up は次の Host.Frame の終わりまで true. タッチは Frame の終わりに Began/Moved → Stationary, Ended/Canceled → 消える.
	/// </summary>
	public static class Input
	{
		private static readonly List<Touch> touchlist = new List<Touch>();
		private static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];

		public static Vector3 mousePosition { get; set; }
		public static Touch[] touches { get { return touchlist.ToArray(); } }
		public static int touchCount { get { return touchlist.Count; } }
		public static Touch GetTouch(int index) { return touchlist[index]; }
		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetMouseButtonUp(int button) { return up[button]; }

		public static void SetTouches(params Touch[] newtouches)
		{
			touchlist.Clear();
			touchlist.AddRange(newtouches);
		}
		public static void SetMouseButton(int button, bool pressed)
		{
			if (held[button] == pressed) return;
			held[button] = pressed;
			if (pressed) down[button] = true;
			else up[button] = true;
		}

		internal static void EndFrame()
		{
			Array.Clear(down);
			Array.Clear(up);
			touchlist.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touchlist.Count; i++) touchlist[i] = new Touch { fingerId = touchlist[i].fingerId, position = touchlist[i].position, phase = TouchPhase.Stationary };
		}
		internal static void Reset()
		{
			EndFrame();
			Array.Clear(held);
			touchlist.Clear();
			mousePosition = Vector3.zero;
		}
	}

	/// <summary> 画面の大きさ (Host が決める. Host.Reset で 640x1136). </summary>
	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
	}
}
