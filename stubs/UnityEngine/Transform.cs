// Stand-in for Unity's UnityEngine (Transform): hierarchy, position (world = parent's world + local; rotation/scale ignored for it), rotation.
using System.Collections;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		private Transform parenttransform;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position
		{
			// World position is the parent's world position plus localPosition, so the parent's
			// rotation and scale are ignored, unlike Unity, which applies both. The setter undoes
			// only that sum.
			get { return parenttransform is null ? localPosition : parenttransform.position + localPosition; }
			set { localPosition = parenttransform is null ? value : value - parenttransform.position; }
		}
		public Quaternion rotation
		{
			get { return parenttransform is null ? localRotation : parenttransform.rotation * localRotation; }
			set { localRotation = parenttransform is null ? value : Quaternion.Inverse(parenttransform.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Transform parent { get { return parenttransform; } set { SetParent(value, true); } }
		public Transform root { get { return parenttransform is null ? this : parenttransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform p) { SetParent(p, true); }
		/// <summary> 親を変える. 親の有効/無効が変われば OnEnable/OnDisable も. </summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			bool before = gameObject.activeInHierarchy;
			Vector3 pos = position;
			Quaternion rot = rotation;
			parenttransform?.children.Remove(this);
			parenttransform = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
			if (before != gameObject.activeInHierarchy) Host.ActiveChanged(gameObject, !before);
		}

		/// <summary> 名前 ("a/b" で孫) で子を探す. </summary>
		public Transform Find(string n)
		{
			Transform found = this;
			foreach (var part in n.Split('/'))
			{
				found = found.children.FirstOrDefault(c => c.name == part);
				if (found is null) return null;
			}
			return found;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
