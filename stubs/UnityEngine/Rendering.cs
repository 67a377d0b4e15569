// Stand-in for Unity's UnityEngine (rendering): Camera (orthographic screen<->world mapping), SpriteRenderer, Sprite, TextMesh, Animator, Animation, ParticleSystem, Canvas. Nothing is drawn; state is kept.
namespace UnityEngine
{
	/// <summary>
	/// 画面 ↔ 世界は常に正射影として写す: 画面の中心 = カメラの位置, 画面の高さ = orthographicSize の 2 倍.
	/// 画面の z はカメラからの距離 (世界の z - カメラの z).
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;

		/// <summary> タグか名前が "MainCamera" の有効なカメラ, 無ければ最初の有効なカメラ. </summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (var go in Host.objects)
					if (go.activeInHierarchy)
						foreach (var c in go.components)
							if (c is Camera camera && camera.enabled && !c.destroyed)
							{
								if (go.tag == "MainCamera" || go.name == "MainCamera") return camera;
								first ??= camera;
							}
				return first;
			}
		}

		private float Unit { get { return 2f * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			var c = transform.position;
			return new Vector3(c.x + (position.x - Screen.width / 2f) * Unit, c.y + (position.y - Screen.height / 2f) * Unit, c.z + position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var c = transform.position;
			return new Vector3((position.x - c.x) / Unit + Screen.width / 2f, (position.y - c.y) / Unit + Screen.height / 2f, position.z - c.z);
		}
		/// <summary> 画面の点の世界位置から +z へ. </summary>
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), Vector3.forward); }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	/// <summary> 絵の無い名前だけの Sprite. </summary>
	public class Sprite : Object { }

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	/// <summary> Play したステートを記録する (CurrentState, PlayedStates). </summary>
	public class Animator : Behaviour
	{
		public readonly List<string> PlayedStates = new List<string>();
		public string CurrentState { get; private set; }
		[NonSerialized]
		private readonly Dictionary<int, float> layerweights = new Dictionary<int, float>();

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			CurrentState = stateName;
			PlayedStates.Add(stateName);
		}
		public void SetLayerWeight(int layerIndex, float weight) { layerweights[layerIndex] = weight; }
		public float GetLayerWeight(int layerIndex) { return layerweights.TryGetValue(layerIndex, out var w) ? w : layerIndex == 0 ? 1f : 0f; }
	}

	/// <summary> Play した名前を記録し (既定のクリップは ""), PlayLength 秒 (模擬時間) か Stop までは isPlaying. </summary>
	public class Animation : Behaviour
	{
		public readonly List<string> PlayedClips = new List<string>();
		public float PlayLength = 1f;
		private double playend = -1;

		public bool isPlaying { get { return Host.now < playend; } }
		public bool Play() { return Play(""); }
		public bool Play(string animation)
		{
			PlayedClips.Add(animation);
			playend = Host.now + PlayLength;
			return true;
		}
		public void Stop() { playend = -1; }
	}

	/// <summary> Play で isPlaying (Stop まで), PlayCount を数える. </summary>
	public class ParticleSystem : Component
	{
		public int PlayCount { get; private set; }
		public bool isPlaying { get; private set; }
		public void Play(bool withChildren = true)
		{
			PlayCount++;
			isPlaying = true;
		}
		public void Stop(bool withChildren = true) { isPlaying = false; }
	}

	public class Canvas : Behaviour
	{
		public static void ForceUpdateCanvases() { }
	}
}
