// Unity の役をする例: タイトル(Home)のシーンの物を組み立てて動かし, スタートを押して
// オープニング(OP)の文を読み進め, Stage01 が読み込まれるまでを出力する.
using System.Reflection;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;

// Prints every scene the host reports as loaded, so the output shows the move from OP to Stage01.
SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[scene] " + scene.name);
// The OP objects are built only when that scene is loaded, not at start.
Host.SceneBuilders["OP"] = () =>
{
	// OP シーンの物: Opening, ツールバー(下と上), テキストウィンドウ.
	var op = Make("Opening", null);
	var toolbar = Make("ToolBar", op).AddComponent<UIToolBar>();
	Make("Bottombar", toolbar.gameObject).AddComponent<UIBottombar>();
	Make("Topbar", toolbar.gameObject).AddComponent<UITopbar>();
	var text = Make("TextWindow", op);
	// The text window's own window field must be filled before the window itself is handed to
	// Opening.
	Add<Opening>(op, ("toolbar", toolbar), ("textwindow", Add<UITextWindow>(text, ("window", Make("Window", text)))));
	// Roots start inactive (see Make), so every field is filled before the objects are switched
	// on.
	op.SetActive(true);
};

// Home シーンの物: Home, タイトルと光のアニメーター, ダイアログ, 広告の代わり, 背景二つ.
var home = Make("Home", null);
var title = Make("Title", home).AddComponent<Animator>();
var dialog = Make("Dialog", home);
dialog.SetActive(false);
var game = Add<Home>(home,
	("actpackage", Make("ActPackage", home).AddComponent<ActPackage>()),
	("escape", Make("AdEscapeBanner", home).AddComponent<AdEscapeBanner>()),
	("dialog", dialog),
	("title", title),
	("bloom_anima", Make("BloomAnima", home).AddComponent<Animator>()),
	("bloom", Make("Bloom", home).AddComponent<UnityStandardAssets.ImageEffects.BloomOptimized>()),
	("bgs", new List<GameObject> { Make("BgShort", home), Make("BgAnima", home) }));
// Switching Home on comes last, after all of its fields have been filled by Add.
home.SetActive(true);

// ループ: タイトルが出たらスタートを押し, 文が出たら一秒読んでタップする.
bool titleshown = false;
// These hold the last printed values, so a line is printed only when the music or the text
// changes.
string music = null, shown = null;
float tapat = 0;
UITextWindow window = null;
bool loaded = Host.RunUntil(() =>
{
	// The flag makes OnGameStart run once, even though the title stays in "show" on later frames.
	if (!titleshown && title.CurrentState == "show")
	{
		titleshown = true;
		Console.WriteLine("[title] show");
		game.OnGameStart();
	}
	var current = AudioController.GetCurrentMusic()?.audioID;
	if (current != music) Console.WriteLine("[music] " + (current ?? "(stop)"));
	music = current;
	// Once a window is found it is kept, and later passes stop searching.
	window ??= Object.FindObjectOfType<UITextWindow>();
	if (window != null && window.IsActive)
	{
		if (window.GetText != shown)
		{
			shown = window.GetText;
			// A new text arms a tap one second later: text first seen at 3.2 s is tapped on the
			// first pass at 4.2 s or after.
			tapat = Time.time + 1f;
			Console.WriteLine("[text] " + window.GetCallTag + ": " + shown);
		}
		else if (Time.time >= tapat) window.OnTap();
	}
	else shown = null;
	return SceneManager.GetActiveScene().name == "Stage01";
}, 120f);
Console.WriteLine(loaded ? "Stage01 loaded." : "Stage01 was not loaded within 120 s.");
// The exit code is 0 only if Stage01 loaded and the host recorded no exceptions.
return loaded && Host.Exceptions.Count == 0 ? 0 : 1;

// 物を作る. 親がなければ非アクティブの根.
static GameObject Make(string name, GameObject parent)
{
	var go = new GameObject(name);
	if (parent == null) go.SetActive(false);
	else go.transform.SetParent(parent.transform);
	return go;
}

// 部品を足し, [SerializeField] の欄を名前で入れる(Unity のシリアライザの代わり).
static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
{
	var c = go.AddComponent<T>();
	foreach (var (field, value) in fields)
		typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, value);
	return c;
}
