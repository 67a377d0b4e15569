// Stand-in for Unity's UnityEngine (player loop): Host (frames, messages, coroutines, destroys, scene loads, Instantiate), Time, yield instructions.
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Unity のプレイヤーループの代わり (スクリプトからは見えない部分). テストと example が動かす.
	/// 1 フレーム: Start (未実行のもの) → Update → コルーチン再開 → LateUpdate → 破棄 → シーン読込 → 時間を Time.deltaTime 進める.
	/// メッセージやコルーチンの例外は Unity と同じく止めずに出力し, Exceptions に貯める.
	/// </summary>
	public static class Host
	{
		/// <summary> SceneManager.LoadScene(名前) で, そのシーンの物を作る. </summary>
		public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
		/// <summary> 読み込んだシーンの名前 (順に). </summary>
		public static readonly List<string> LoadedScenes = new List<string>();
		/// <summary> メッセージ・コルーチン・sceneLoaded で起きた例外. </summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static double now, levelload;
		internal static int frame;
		internal static Scene scene = new Scene("");
		private static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<(Object target, double time)> destroys = new List<(Object, double)>();
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		private static string pendingscene;
		private static LoadSceneMode pendingmode;
		private static bool initialized;

		/// <summary> 全て消して初めからにする (DontDestroyOnLoad の物も, 時間, 入力, シーン, PlayerPrefs, 開いた URL, 乱数の種). 最後に RuntimeInitializeOnLoadMethod を呼ぶ. </summary>
		public static void Reset()
		{
			pendingscene = null;
			foreach (var go in objects.ToArray())
				if (go.transform.parent is null) DestroyNow(go);
			objects.Clear();
			starts.Clear();
			coroutines.Clear();
			destroys.Clear();
			now = levelload = 0;
			frame = 0;
			scene = new Scene("");
			SceneBuilders.Clear();
			LoadedScenes.Clear();
			Exceptions.Clear();
			Application.OpenedURLs.Clear();
			SceneManager.ClearEvents();
			Input.Reset();
			// Unity reports the real window size through read-only Screen.width and height; here
			// every Reset sets them to 640 by 1136.
			Screen.width = 640;
			Screen.height = 1136;
			PlayerPrefs.Reset();
			// Unity seeds Random differently each run; each Reset here reseeds with 0, so random
			// sequences repeat from one reset to the next.
			Random.InitState(0);
			initialized = true;
			// Unity runs RuntimeInitializeOnLoadMethod methods once when the player starts; here
			// they run again on every Reset.
			RunInitializers();
		}

		/// <summary> n フレーム進める. </summary>
		public static void Frame(int n = 1)
		{
			if (!initialized)
			{
				initialized = true;
				RunInitializers();
			}
			for (int i = 0; i < n; i++)
			{
				frame++;
				foreach (var mb in starts.ToArray())
				{
					if (mb.destroyed) starts.Remove(mb);
					else if (mb.isActiveAndEnabled)
					{
						starts.Remove(mb);
						mb.started = true;
						Call(mb, "Start");
					}
				}
				Each("Update");
				foreach (var c in coroutines.ToArray())
					if (!c.done && c.stepframe != frame) Step(c);
				coroutines.RemoveAll(c => c.done);
				Each("LateUpdate");
				var due = destroys.Where(d => d.time <= now + 1e-6).ToList();
				destroys.RemoveAll(d => d.time <= now + 1e-6);
				foreach (var d in due) DestroyNow(d.target);
				if (pendingscene != null) LoadPendingScene();
				Input.EndFrame();
				now += Time.deltaTime;
			}
		}

		/// <summary> seconds 秒ぶんのフレームを進める. </summary>
		public static void Run(float seconds) { Frame((int)Math.Ceiling(seconds / Time.deltaTime - 1e-4)); }

		/// <summary> cond が true になるまで進める (最長 maxSeconds 秒). なったら true. </summary>
		public static bool RunUntil(Func<bool> cond, float maxSeconds = 60f)
		{
			double end = now + maxSeconds;
			while (!cond())
			{
				if (now >= end - 1e-6) return false;
				Frame();
			}
			return true;
		}

		private static void Each(string message)
		{
			foreach (var go in objects.ToArray())
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour mb && mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, message);
		}

		private static void RunInitializers()
		{
			var assemblies = AppDomain.CurrentDomain.GetAssemblies().ToList();
			try { assemblies.Add(Assembly.Load("Assembly-CSharp")); } catch (Exception) { }
			string self = typeof(Host).Assembly.GetName().Name;
			var found = new List<(MethodInfo method, RuntimeInitializeOnLoadMethodAttribute attribute)>();
			foreach (var assembly in assemblies.Distinct())
			{
				if (assembly.GetName().Name != self && !assembly.GetReferencedAssemblies().Any(r => r.Name == self)) continue;
				Type[] types;
				try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (var type in types)
					foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						var attribute = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
						if (attribute != null) found.Add((m, attribute));
					}
			}
			foreach (var (method, attribute) in found.OrderBy(f => f.attribute.loadType == RuntimeInitializeLoadType.BeforeSceneLoad ? 0 : 1))
			{
				try { method.Invoke(null, null); }
				catch (TargetInvocationException e) { Report(e.InnerException, method.DeclaringType.Name + "." + method.Name); }
			}
		}

		// ---- メッセージ ----

		/// <summary> 名前のメソッド (引数 0 か 1, private も) を呼ぶ. IEnumerator を返せばコルーチンとして始める. 無ければ false. </summary>
		internal static bool Call(Component c, string name, object arg = null)
		{
			var m = FindMethod(c.GetType(), name);
			if (m == null) return false;
			try
			{
				var result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
				// Any message that returns IEnumerator, Awake and Update included, is started as a
				// coroutine here, whereas Unity accepts this for Start but reports an error for
				// messages such as Update.
				if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Report(e.InnerException, c.GetType().Name + "." + name); }
			return true;
		}

		private static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var found)) return found;
			for (var t = type; found == null && t != null && t != typeof(Component); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && !m.IsGenericMethod && m.GetParameters().Length <= 1);
			return methods[(type, name)] = found;
		}

		private static void Report(Exception e, string where)
		{
			Console.WriteLine("Exception in " + where + ": " + e);
			Exceptions.Add(e);
		}

		internal static void Activate(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				if (c is MonoBehaviour mb) starts.Add(mb);
				Call(c, "Awake");
			}
			if (c is Behaviour b && b.isenabled && !b.onenabled && !c.destroyed && c.gameObject.activeInHierarchy)
			{
				b.onenabled = true;
				Call(c, "OnEnable");
			}
		}

		internal static void Deactivate(Component c)
		{
			if (c is Behaviour b && b.onenabled)
			{
				b.onenabled = false;
				Call(c, "OnDisable");
			}
			if (c is MonoBehaviour mb) StopCoroutines(mb, null);
		}

		internal static void Enable(Behaviour b, bool on)
		{
			if (on == b.onenabled) return;
			b.onenabled = on;
			Call(b, on ? "OnEnable" : "OnDisable");
		}

		internal static void ActiveChanged(GameObject go, bool on)
		{
			foreach (var c in go.components.ToArray())
			{
				if (go.activeInHierarchy != on) return;
				if (on) Activate(c);
				else Deactivate(c);
			}
			foreach (var child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf && go.activeInHierarchy == on) ActiveChanged(child.gameObject, on);
		}

		// ---- コルーチン ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner.gameObject.activeInHierarchy)
			{
				Console.WriteLine("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (var c in coroutines)
				if (ReferenceEquals(c.owner, owner) && (routine == null || c.routine == routine)) c.done = true;
		}

		/// <summary> 待ちが明けていれば次の yield まで進める. null は次のフレーム, WaitForSeconds は模擬時間, IEnumerator (WaitWhile なども) は入れ子で, Coroutine は終わるまで. </summary>
		private static void Step(Coroutine c)
		{
			if (c.owner == null)
			{
				c.done = true;
				return;
			}
			if ((c.waitfor != null && !c.waitfor.done) || now < c.resumetime - 1e-6) return;
			c.waitfor = null;
			c.resumetime = 0;
			c.stepframe = frame;
			while (c.stack.Count > 0)
			{
				var top = c.stack.Peek();
				bool next;
				try { next = top.MoveNext(); }
				catch (Exception e)
				{
					Report(e, c.owner.GetType().Name + " coroutine");
					break;
				}
				if (c.done) return;
				if (!next)
				{
					c.stack.Pop();
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator sub) c.stack.Push(sub);
				else if (y is Coroutine other)
				{
					if (other.done) continue;
					c.waitfor = other;
					return;
				}
				else
				{
					if (y is WaitForSeconds wait) c.resumetime = now + wait.seconds;
					return;
				}
			}
			c.done = true;
		}

		// ---- 破棄 ----

		internal static void DestroyLater(Object target, float t) { destroys.Add((target, now + t)); }

		internal static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (var c in go.components.ToArray()) DestroyNow(c);
				go.transform.parent?.children.Remove(go.transform);
				objects.Remove(go);
			}
			else if (o is Component c && !(o is Transform))
			{
				Deactivate(c);
				if (c.awoken) Call(c, "OnDestroy");
				c.gameObject.components.Remove(c);
			}
			o.destroyed = true;
		}

		// ---- シーン ----

		internal static void RequestScene(string name, LoadSceneMode mode)
		{
			pendingscene = name;
			pendingmode = mode;
		}

		/// <summary> フレームの終わりに: DontDestroyOnLoad 以外を破棄, シーン名を変え, ビルダーを走らせ, sceneLoaded を出す. </summary>
		private static void LoadPendingScene()
		{
			string name = pendingscene;
			var mode = pendingmode;
			pendingscene = null;
			if (mode == LoadSceneMode.Single)
			{
				foreach (var go in objects.ToArray())
					if (go.transform.parent is null && !go.keep) DestroyNow(go);
				scene = new Scene(name);
				levelload = now;
			}
			LoadedScenes.Add(name);
			if (SceneBuilders.TryGetValue(name, out var build)) build();
			try { SceneManager.Loaded(new Scene(name), mode); }
			catch (Exception e) { Report(e, "sceneLoaded"); }
		}

		// ---- Instantiate ----

		/// <summary>
		/// 階層ごと複製する. Unity の直列化と同じく public か [SerializeField] の欄 (stubs の型は全ての欄) を写し,
		/// List/配列/[Serializable] は作り直し, 複製元の階層内への参照は複製側へ付け替える. 有効なら Awake/OnEnable.
		/// </summary>
		internal static T Clone<T>(T original, Transform parent) where T : Object
		{
			var source = original as GameObject ?? (original as Component)?.gameObject;
			if (source is null)
			{
				var copy = original.Copy();
				copy.name = original.name + "(Clone)";
				return (T)copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CloneTree(source, map);
			root.name = source.name + "(Clone)";
			foreach (var pair in map)
			{
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
				else if (pair.Key is GameObject g && !ReferenceEquals(g, source)) ((GameObject)pair.Value).active = g.active;
			}
			if (parent is null)
			{
				root.transform.localPosition = source.transform.position;
				root.transform.localRotation = source.transform.rotation;
			}
			else root.transform.SetParent(parent, false);
			root.SetActive(source.active);
			return (T)map[original];
		}

		private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name) { layer = source.layer, tag = source.tag, active = false };
			Transform t = go.transform, st = source.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			map[source] = go;
			map[st] = t;
			foreach (var c in source.components)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				if (c is Behaviour b) ((Behaviour)copy).isenabled = b.isenabled;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in st.children) CloneTree(child.gameObject, map).transform.SetParent(t, false);
			return go;
		}

		private static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
		{
			for (var t = source.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Host).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					// Unity does not serialize readonly fields, so its clone keeps its own
					// initializer value; this check does not skip them, and a public or
					// [SerializeField] readonly field is copied from the source.
					if (!engine && (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serialized(f.FieldType))) continue;
					f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
				}
			}
		}

		/// <summary>
		/// シーンの物と同じく (Unity の直列化は null を残さない), 直列化される欄のうち null の string, List, 配列,
		/// [Serializable] の型 (UnityEvent など) を空のもので埋める. AddComponent が Awake の前に呼ぶ.
		/// </summary>
		internal static void FillSerialized(object target, int depth = 0)
		{
			for (var t = target.GetType(); t != null && t != typeof(object) && t.Assembly != typeof(Host).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(target) != null) continue;
					var type = f.FieldType;
					bool list = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
					bool custom = type.IsClass && !type.IsAbstract && type.IsSerializable && type.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(type)
						&& !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null;
					object made = type == typeof(string) ? "" : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0)
						: list || (custom && depth < 7) ? Activator.CreateInstance(type, true) : null;
					if (made == null) continue;
					if (custom) FillSerialized(made, depth + 1);
					f.SetValue(target, made);
				}
		}

		private static bool Serialized(Type t)
		{
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
				|| (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || t.IsSerializable;
		}

		private static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			if (value == null || value is string || value is Delegate || value.GetType().IsValueType || depth > 10) return value;
			var type = value.GetType();
			if (value is Array array)
			{
				var result = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) result.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return result;
			}
			if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var result = (IList)Activator.CreateInstance(type);
				foreach (var item in list) result.Add(CopyValue(item, map, depth + 1));
				return result;
			}
			if (!type.IsSerializable || type.Assembly == typeof(object).Assembly) return value;
			var made = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
			CopyFields(value, made, map, depth + 1);
			return made;
		}
	}

	/// <summary> 模擬時間: 1 フレーム 1/60 秒. 全て Host.Reset からの時間. </summary>
	public static class Time
	{
		/// <summary>
		/// Unity measures each real frame's length; here every frame lasts exactly 1/60 second.
		/// </summary>
		public static float deltaTime { get { return 1f / 60f; } }
		public static float unscaledDeltaTime { get { return deltaTime; } }
		public static float time { get { return (float)Host.now; } }
		/// <summary>
		/// Unity counts wall-clock seconds since startup and ignores frames; here it is the
		/// simulated time, the same value as Time.time.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)Host.now; } }
		public static float timeSinceLevelLoad { get { return (float)(Host.now - Host.levelload); } }
		public static int frameCount { get { return Host.frame; } }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal Coroutine waitfor;
		internal double resumetime;
		internal int stepframe = -1;
		internal bool done;
		internal IEnumerator routine { get { return stack.Count > 0 ? stack.Last() : null; } }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary> keepWaiting の間, 毎フレーム待つ. </summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}
}
