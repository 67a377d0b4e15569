// Stand-in for Unity's UnityEngine (physics): 2D box colliders hit-tested by point/ray, LayerMask, Ray; no 3D colliders (Physics.Raycast hits nothing).
namespace UnityEngine
{
	public struct LayerMask
	{
		/// <summary>
		/// Only Unity's built-in layers are named here, so any user layer gives "" from LayerToName
		/// and -1 from NameToLayer, while Unity would return the names set in the project.
		/// </summary>
		private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public int value { get; set; }
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int bits) { return new LayerMask { value = bits }; }
		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }
	}

	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Transform transform { get; set; }
		public Vector3 point { get; set; }
		public float distance { get; set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Transform transform { get { return collider is null ? null : collider.transform; } }
		public Vector2 point { get; set; }
		public float distance { get; set; }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		/// <summary> 世界座標の箱. z は transform の z, 厚さ 0. </summary>
		public abstract Bounds bounds { get; }
	}

	/// <summary> 箱 = transform.position + offset, 大きさ size (既定 1x1). 回転・拡大は見ない. </summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public override Bounds bounds
		{
			get
			{
				var p = transform.position;
				// Unity's bounds follow the transform's scale and rotation; this box keeps size as
				// given.
				return new Bounds(new Vector3(p.x + offset.x, p.y + offset.y, p.z), new Vector3(size.x, size.y, 0f));
			}
		}
	}

	/// <summary>
	/// アクティブな物の有効な Collider2D が対象. 重なれば「手前」を返す: z が小さい方 (カメラは +z を向く),
	/// 同じ z なら後から作った物 (後の GameObject, 同じ物なら後の component).
	/// </summary>
	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			return Colliders(layerMask).Where(c => Inside(c.bounds, point)).FirstOrDefault();
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var best = new RaycastHit2D();
			float bestdistance = float.PositiveInfinity;
			direction = direction.normalized;
			foreach (var c in Colliders(layerMask))
			{
				float d = Entry(c.bounds, origin, direction, distance);
				if (d < bestdistance)
				{
					bestdistance = d;
					best = new RaycastHit2D { collider = c, point = origin + direction * d, distance = d };
				}
			}
			return best;
		}

		/// <summary> 手前から順に. </summary>
		private static IEnumerable<Collider2D> Colliders(int layerMask)
		{
			var list = new List<Collider2D>();
			foreach (var go in Host.objects)
				if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
					foreach (var c in go.components)
						if (c is Collider2D collider && collider.enabled && !c.destroyed) list.Add(collider);
			list.Reverse();
			return list.OrderBy(c => c.transform.position.z).ToList();
		}

		private static bool Inside(Bounds b, Vector2 p)
		{
			Vector3 lo = b.min, hi = b.max;
			return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y;
		}

		/// <summary> 光線が箱に入る距離 (中からなら 0). 当たらなければ無限大. </summary>
		private static float Entry(Bounds b, Vector2 origin, Vector2 direction, float distance)
		{
			float near = 0f, far = distance;
			Vector3 lo = b.min, hi = b.max;
			for (int axis = 0; axis < 2; axis++)
			{
				float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? direction.x : direction.y;
				float min = axis == 0 ? lo.x : lo.y, max = axis == 0 ? hi.x : hi.y;
				if (MathF.Abs(d) < 1e-9f)
				{
					if (o < min || o > max) return float.PositiveInfinity;
					continue;
				}
				float t1 = (min - o) / d, t2 = (max - o) / d;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) return float.PositiveInfinity;
			}
			return near;
		}
	}

	/// <summary> 3D の当たり判定は使われていないので, 何にも当たらない. </summary>
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = Physics2D.DefaultRaycastLayers)
		{
			// The ray, distance and mask are ignored and nothing is ever hit, where Unity would
			// test 3D colliders.
			hitInfo = default;
			return false;
		}
	}
}
