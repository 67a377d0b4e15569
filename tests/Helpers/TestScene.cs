/*
 * Replaces Unity's scene loading and serialization for the tests. Load registers a builder under
 * the scene name before loading it and advancing a frame. Make and Add create inactive roots and
 * fill serialized fields by reflection. RunTalking advances time while tapping away text windows
 * and logging their call tags. StageScene assembles a stage's common objects under one inactive
 * root and binds the manager, and its Start activates the root and runs until the opening has
 * finished.
 */
using System.Reflection;
using EscapeSystem;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// テスト用: シーンが持つ物を組み立てる(Unity のシーン読込とシリアライザの代わり).
/// 物は非アクティブで作り, フィールドを入れてから Activate する.
/// </summary>
static class TestScene
{
	/// <summary> エンジンを初めの状態に戻す. </summary>
	public static void Reset()
	{
		// Texts and shown are static like the engine state, so they are cleared together with it;
		// otherwise a test would see the tags left by the test before it.
		Host.Reset();
		Texts.Clear();
		shown = null;
	}

	/// <summary> RunTalking が読んだテキストの呼び出しタグ(出た順). </summary>
	public static readonly List<string> Texts = new List<string>();

	/// <summary> 開いているテキストの呼び出しタグ(閉じていれば null). </summary>
	private static string shown;

	/// <summary> name のシーンを builder で作って読み込む. </summary>
	public static void Load(string name, Action builder)
	{
		// A later Load under the same name overwrites the builder, because the dictionary indexer
		// replaces entries.
		Host.SceneBuilders[name] = builder;
		SceneManager.LoadScene(name);
		Host.Frame();
	}

	/// <summary> 物を作る. 親がなければ非アクティブの根. </summary>
	public static GameObject Make(string name, GameObject parent = null)
	{
		var go = new GameObject(name);
		// Only roots are made inactive. Children follow their root, so the whole tree stays
		// inactive until the root is activated after its fields are filled.
		if (parent == null) go.SetActive(false);
		else go.transform.SetParent(parent.transform);
		return go;
	}

	/// <summary> 部品を足し, [SerializeField] の欄を入れる. </summary>
	public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
	{
		var c = go.AddComponent<T>();
		foreach (var (field, value) in fields) Set(c, field, value);
		return c;
	}

	/// <summary> 非公開の欄も含め, 名前で値を入れる. </summary>
	public static void Set(object target, string field, object value)
	{
		// Walks from the runtime type up through its base types, because GetField does not return
		// private fields declared in a base class.
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// An enum field accepts a raw number, such as 2, through Enum.ToObject. Any other
			// value must already match the field type, or SetValue throws.
			if (f != null) { f.SetValue(target, f.FieldType.IsEnum ? Enum.ToObject(f.FieldType, value) : value); return; }
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	/// <summary>
	/// Reads a field by name with the same base-type search as Set, for private events and nested
	/// objects that a test needs to reach.
	/// </summary>
	public static object Get(object target, string field)
	{
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) return f.GetValue(target);
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	/// <summary> テキストウィンドウを閉じながら, cond が成り立つまで進める. </summary>
	public static bool RunTalking(Func<bool> cond, float maxseconds = 120f)
	{
		// The window is looked up only once. If there is none, Texts stays empty and cond alone
		// decides.
		var window = UnityEngine.Object.FindObjectOfType<UITextWindow>();
		return Host.RunUntil(() =>
		{
			if (window != null && window.IsActive)
			{
				// A tag is recorded only when it differs from the one still open, so a text tapped
				// over several frames is logged once. Because shown resets when the window closes,
				// the same tag shown again later is logged again.
				if (window.GetCallTag != shown) Texts.Add(shown = window.GetCallTag);
				window.OnTap();
			}
			if (window == null || !window.IsActive) shown = null;
			return cond();
		}, maxseconds);
	}
}

/// <summary>
/// ステージのシーンに共通の物: 管理者 T, 背景, アップ画面, アイテム, テキストウィンドウ, カメラ, 入力, UI(ツールバー・クリア画面).
/// 背景は bgs の名前の子, 背景アップは "BgUp" の子, アップ画面は ups の名前の UpObj.
/// </summary>
class StageScene<T> where T : BaseGameManager
{
	public GameObject root;
	public T manager;
	public StageBehavior behavior;
	public UITextWindow text;
	public UIToolBar toolbar;
	public UIBottombar bottombar;
	public UIStageClear clear;
	/// <summary> クリア画面(出ていれば active). </summary>
	public GameObject clearscreen;
	/// <summary> ツールバーの場所の名前. </summary>
	public UILabel location;
	public InputEventTrigger input;
	public Camera bgcamera;
	public Camera uicamera;

	/// <summary>
	/// Null bgups or ups mean none, but bgs must not be null, since foreach over null throws.
	/// </summary>
	public StageScene(string[] bgs, string[] bgups = null, string[] ups = null)
	{
		root = TestScene.Make("Stage");
		var bg = TestScene.Make("BgObjManager", root);
		bg.AddComponent<BgObjManager>();
		foreach (var name in bgs) TestScene.Make(name, bg);
		var bguproot = TestScene.Make("BgUp", bg);
		foreach (var name in bgups ?? new string[0]) TestScene.Make(name, bguproot);
		var up = TestScene.Make("UpScreenManager", root);
		up.AddComponent<UpScreenManager>();
		foreach (var name in ups ?? new string[0]) TestScene.Add<UpObj>(TestScene.Make(name, up), ("uptag", name));
		TestScene.Make("ItemManager", root).AddComponent<ItemManager>();
		text = TestScene.Make("TextWindow", root).AddComponent<UITextWindow>();
		bgcamera = TestScene.Make("BgCamera", root).AddComponent<Camera>();
		bgcamera.gameObject.AddComponent<BgCamera>();
		TestScene.Make("UpCamera", root).AddComponent<Camera>().gameObject.AddComponent<UpCamera>();
		input = TestScene.Add<InputEventTrigger>(TestScene.Make("Input", root), ("bgobjlayers", (LayerMask)1), ("upobjlayers", (LayerMask)1));

		var ui = TestScene.Make("UI", root);
		var uicam = TestScene.Make("UICamera", ui);
		uicamera = uicam.AddComponent<Camera>();
		uicam.AddComponent<UICamera>();
		location = TestScene.Make("Location", ui).AddComponent<UILabel>();
		toolbar = TestScene.Add<UIToolBar>(TestScene.Make("ToolBar", ui), ("location", location));
		bottombar = TestScene.Add<UIBottombar>(TestScene.Make("Bottom", toolbar.gameObject),
			("backbutton", TestScene.Make("Back", toolbar.gameObject).AddComponent<UIButtonObj>()),
			("leftarrow", TestScene.Make("Left", toolbar.gameObject).AddComponent<UIBottombar.ArrowObj>()),
			("rightarrow", TestScene.Make("Right", toolbar.gameObject).AddComponent<UIBottombar.ArrowObj>()),
			("upclose", TestScene.Make("UpClose", toolbar.gameObject).AddComponent<UIButtonObj>()));
		TestScene.Add<UITopbar>(TestScene.Make("Top", toolbar.gameObject), ("select", TestScene.Make("Select", toolbar.gameObject).AddComponent<UIButtonObj>()));
		clearscreen = TestScene.Make("Screen", ui);
		clear = TestScene.Add<UIStageClear>(TestScene.Make("Clear", ui), ("screen", clearscreen));
		ui.AddComponent<UIManager>();

		// The manager is added last, with stagebehavior bound, so every other stage object already
		// exists when it is made.
		behavior = TestScene.Make("StageBehavior", root).AddComponent<StageBehavior>();
		manager = TestScene.Add<T>(TestScene.Make("Manager", root), ("stagebehavior", behavior));
	}

	/// <summary> シーン上の名前の物に BgObjEvent(当たり判定付き) を付け, タップで handler を呼ぶ. </summary>
	public BgObjEvent Event(string name, UnityEngine.Events.UnityAction handler, GameObject parent = null)
	{
		// With no parent given, the event object hangs from the stage root; the BoxCollider2D
		// gives it a hit area for taps.
		var go = TestScene.Make(name, parent ?? root);
		go.AddComponent<BoxCollider2D>();
		var ev = go.AddComponent<BgObjEvent>();
		ev.TapEvent.AddListener(handler);
		return ev;
	}

	/// <summary> 管理者の [SerializeField] の欄を入れる. </summary>
	public void Bind(params (string field, object value)[] fields)
	{
		foreach (var (field, value) in fields) TestScene.Set(manager, field, value);
	}

	/// <summary> 止めておいた透明度の演出. 終われば finish を呼ぶ. </summary>
	public SpriteGroupTweenAlpha Alpha(string name, UnityEngine.Events.UnityAction finish = null)
	{
		var go = TestScene.Make(name, root);
		var alpha = TestScene.Add<SpriteGroupTweenAlpha>(go, ("coll", go.AddComponent<BoxCollider2D>()));
		// Disabled at once, so the fade waits until a test enables it; finish listens on OnFinish.
		alpha.enabled = false;
		if (finish != null) alpha.OnFinish.AddListener(finish);
		return alpha;
	}

	/// <summary> 錠のボタン(当たり判定と絵)を n 個. </summary>
	public StageExtension.Collider2DList Buttons(int n)
	{
		var buttons = new StageExtension.Collider2DList();
		for (int i = 0; i < n; i++)
		{
			var go = TestScene.Make("Button" + i, root);
			go.AddComponent<SpriteRenderer>();
			buttons.Add(go.AddComponent<BoxCollider2D>());
		}
		return buttons;
	}

	/// <summary> handler を呼び, テキストを閉じながら seconds 秒(演出が済むまで)進める. </summary>
	public void Play(Action handler, float seconds = 4f)
	{
		handler();
		// The condition is never true, so the run never ends early; it goes on for the full
		// seconds while closing texts.
		TestScene.RunTalking(() => false, seconds);
	}

	/// <summary> 子 "close" と "open" を持つふた (ShelfCover・BoxCover・CylinderCover). </summary>
	public C Cover<C>(string name) where C : Component
	{
		var go = TestScene.Make(name, root);
		var open = TestScene.Make("open", go);
		open.SetActive(false);
		return TestScene.Add<C>(go, ("close", TestScene.Make("close", go)), ("open", open));
	}

	/// <summary> 絵と当たり判定の n 個のボタン(ButtonSprite)を buttonsfield に, k 枚の絵を "sprites" に持つ錠 (SpriteLock・Cylinder). </summary>
	public C Lock<C>(string buttonsfield, int n, int k) where C : Component
	{
		var buttons = new StageExtension.ButtonSpriteList();
		var sprites = new List<Sprite>();
		for (int i = 0; i < n; i++)
		{
			var go = TestScene.Make("Button" + i, root);
			buttons.Add(TestScene.Add<ButtonSprite>(go, ("render", go.AddComponent<SpriteRenderer>()), ("coll2d", go.AddComponent<BoxCollider2D>())));
		}
		for (int i = 0; i < k; i++) sprites.Add(new Sprite());
		return TestScene.Add<C>(TestScene.Make(typeof(C).Name, root), (buttonsfield, buttons), ("sprites", sprites));
	}

	/// <summary> action の後, テキスト calltag が出て閉じられるまで進める. </summary>
	public void Step(Action action, string calltag)
	{
		action();
		// Fails, with calltag as the message, unless the text has been shown and closed within ten
		// seconds. Texts spans the whole test, so a tag seen earlier passes as soon as the window
		// is closed.
		Xunit.Assert.True(TestScene.RunTalking(() => TestScene.Texts.Contains(calltag) && !text.IsActive, 10), calltag);
	}

	/// <summary> クリアのテキストとクリア画面まで進め, stageN_clear と stage(N+1)_release の保存を確かめる. </summary>
	public void StepToClear(int no)
	{
		// Allows up to twenty seconds to reach the clear screen. For no = 1, stage1_clear and
		// stage2_release must then both be 1.
		Xunit.Assert.True(TestScene.RunTalking(() => clearscreen.activeSelf, 20));
		Xunit.Assert.Contains("クリア", TestScene.Texts);
		Xunit.Assert.Equal(1, PlayerPrefs.GetInt($"stage{no}_clear"));
		Xunit.Assert.Equal(1, PlayerPrefs.GetInt($"stage{no + 1}_release"));
	}

	/// <summary> 根を有効にし, 開始(フェードと開始イベント)が済むまで進める. </summary>
	public void Start(Func<bool> started = null)
	{
		root.SetActive(true);
		// By default the start counts as done when the camera fade is over and more than 1.5
		// seconds have passed since the level loaded.
		TestScene.RunTalking(started ?? (() => !CameraFade.IsActive && Time.timeSinceLevelLoad > 1.5f));
	}
}
