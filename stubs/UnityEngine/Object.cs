// Stand-in for Unity's UnityEngine (objects): Object, GameObject, Component, Behaviour, MonoBehaviour.
using System.Collections;

namespace UnityEngine
{
	/// <summary> エンジンのオブジェクト. 破棄済みは null と等しい (Unity と同じ). </summary>
	public class Object
	{
		private string objectname = "";
		internal bool destroyed;

		public virtual string name { get { return objectname; } set { objectname = value; } }

		public static bool operator ==(Object x, Object y)
		{
			bool xnull = x is null || x.destroyed;
			bool ynull = y is null || y.destroyed;
			return xnull || ynull ? xnull && ynull : ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object other ? this == other : o is null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		internal Object Copy() { return (Object)MemberwiseClone(); }

		/// <summary> フレームの終わりに (t 秒後なら t 秒後のフレームの終わりに) 破棄する. </summary>
		public static void Destroy(Object obj, float t = 0f) { if (!(obj is null)) Host.DestroyLater(obj, t); }
		public static T Instantiate<T>(T original) where T : Object { return Host.Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Host.Clone(original, parent); }

		/// <summary> シーンの読み込みで破棄しない (ルートの GameObject に印を付ける). </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			// Marks the root of any object's hierarchy, whereas Unity only applies
			// DontDestroyOnLoad to root objects and warns for others.
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (var go in Host.objects.ToArray())
				if (go.activeInHierarchy)
					foreach (var c in go.components)
						if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool keep;
		public int layer;
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			this.components.Add(transform);
			Host.objects.Add(this);
			foreach (var type in components) AddComponent(type);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary> 有効になれば Awake/OnEnable, 無効になれば OnDisable (子も含む). </summary>
		public void SetActive(bool value)
		{
			if (active == value || destroyed) return;
			bool before = activeInHierarchy;
			active = value;
			if (before != activeInHierarchy) Host.ActiveChanged(this, !before);
		}

		/// <summary> 直列化される欄の null を空のもので埋めてから (シーンの物と同じ), 有効なら Awake/OnEnable. </summary>
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Host.FillSerialized(c);
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy) Host.Activate(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(transform, includeInactive, list);
			return list.ToArray();
		}
		private static void Collect<T>(Transform t, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			foreach (var c in t.gameObject.components)
				if (c is T found && !c.destroyed) list.Add(found);
			foreach (var child in t.children) Collect(child, includeInactive, list);
		}

		/// <summary> 全ての MonoBehaviour の名前の合うメソッド (private も) を呼ぶ. 非アクティブには送らない. </summary>
		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) received |= Host.Call(c, methodName, value);
			// Prints a console line and carries on, where Unity reports a missing receiver through
			// its error log.
			if (!received) Console.WriteLine("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		internal bool awoken;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		internal bool isenabled = true;
		internal bool onenabled;

		/// <summary> 切り替えで OnEnable/OnDisable (コルーチンは止めない: Unity と同じ). </summary>
		public bool enabled
		{
			get { return isenabled; }
			set
			{
				if (isenabled == value) return;
				isenabled = value;
				if (awoken && gameObject.activeInHierarchy) Host.Enable(this, value);
			}
		}
		public bool isActiveAndEnabled { get { return isenabled && gameObject.activeInHierarchy; } }
	}

	/// <summary> メッセージ (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) は名前で呼ばれる. </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		/// <summary> 最初の yield まですぐ走らせる. 非アクティブなら null (Unity と同じ). </summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.done = true; }
		public void StopCoroutine(IEnumerator routine) { Host.StopCoroutines(this, routine); }
		public void StopAllCoroutines() { Host.StopCoroutines(this, null); }
	}
}
