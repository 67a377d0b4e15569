/*
 * Checks the title scene and the volume panels. StartHome resets the engine, builds Home with a
 * sound panel and runs until music plays. Each scene button loads its own scene, and a second tap
 * during the fade is ignored. Saved volumes apply at start, slider changes reach the audio
 * categories, the playing music and PlayerPrefs, and a sound panel created later removes itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// タイトル画面(Home), 音量パネル(UGUISoundVolume, UGUIVolumeContents).
public class HomeTests
{
	static UGUISoundVolume SoundPanel(GameObject root)
	{
		var go = TestScene.Make("SoundVolume", root);
		return TestScene.Add<UGUISoundVolume>(go, ("self", go.AddComponent<Canvas>()), ("global", go.AddComponent<Slider>()),
			("bgm", TestScene.Make("Bgm", go).AddComponent<Slider>()), ("se", TestScene.Make("Se", go).AddComponent<Slider>()));
	}

	static Home StartHome(out UGUISoundVolume sound)
	{
		TestScene.Reset();
		Home home = null;
		UGUISoundVolume panel = null;
		TestScene.Load("Home", () =>
		{
			var root = TestScene.Make("Home");
			home = TestScene.Add<Home>(root, ("actpackage", root.AddComponent<ActPackage>()), ("escape", root.AddComponent<AdEscapeBanner>()),
				("dialog", TestScene.Make("Dialog", root)), ("title", root.AddComponent<Animator>()),
				("bgs", new List<GameObject> { TestScene.Make("Short", root), TestScene.Make("Anima", root) }));
			panel = SoundPanel(root);
			root.SetActive(true);
		});
		// Waiting for music means the start sequence has run, so the title tune and the show state
		// can be checked right away.
		Host.RunUntil(() => AudioController.GetCurrentMusic() != null);
		sound = panel;
		return home;
	}

	[Fact]
	public void TitleOpensAddressesAndPanelAndEachButtonLoadsItsScene()
	{
		var home = StartHome(out var sound);
		Assert.Equal("title", AudioController.GetCurrentMusic().audioID);
		Assert.Equal("show", home.GetComponent<Animator>().CurrentState);
		Assert.True(home.GetComponent<AdEscapeBanner>().IsShow);
		home.OnMail();
		home.OpenPolicy();
		home.OnOtherEscape();
		Assert.StartsWith("mailto:support@game-studio.example?subject=", Application.OpenedURLs[0]);
		Assert.EndsWith("privacypolicy.html", Application.OpenedURLs[1]);
		Assert.Equal("https://game-studio.example/escape", Application.OpenedURLs[2]);
		home.OnSoundControl();
		Assert.True(sound.GetComponent<Canvas>().enabled);

		// Each case starts from a freshly reset engine, so LoadedScenes holds only Home and the
		// scene loaded by the first tap.
		foreach (var (tap, scene) in new (Action<Home>, string)[] { (h => h.OnGameStart(), "OP"), (h => h.OnStageSelect(), "Select"), (h => h.OnDialogNo(), "Stage01") })
		{
			home = StartHome(out sound);
			tap(home);
			home.OnStageSelect(); // フェード中の二度目のタップは無視される
			Host.Run(2);
			Assert.Equal(new[] { "Home", scene }, Host.LoadedScenes);
		}
		Assert.False(UI.CharaSwitch.IsChara);
		Assert.Equal(0, PlayerPrefs.GetInt("ischara"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SavedVolumesApplyAtStartAndChangesAreAppliedAndSaved()
	{
		TestScene.Reset();
		PlayerPrefs.SetFloat("bgm_volume", 0.5f);
		var root = TestScene.Make("Root");
		var sound = SoundPanel(root);
		var bgm = (Slider)TestScene.Get(sound, "bgm");
		// Hooks the slider to OnBGMVolChanged by hand, as a scene's event binding would.
		bgm.onValueChanged.AddListener(v => sound.OnBGMVolChanged());
		var se = TestScene.Make("Se", root);
		// soundtype 2 goes through TestScene.Set, which converts it if the field is an enum; here
		// it selects the StageSE category and se_volume.
		var contents = TestScene.Add<UGUIVolumeContents>(se, ("soundtype", 2), ("volume", se.AddComponent<Slider>()));
		root.SetActive(true);
		Assert.Equal(0.5f, AudioController.GetCategoryVolume("BGM"));
		Assert.Equal(0.5f, bgm.value);

		var music = AudioController.PlayMusic("title");
		// Setting the value raises onValueChanged, so 0.25 reaches the category and the playing
		// music; the saved pref is checked after Hide.
		bgm.value = 0.25f;
		sound.Hide();
		Assert.Equal(0.25f, AudioController.GetCategoryVolume("BGM"));
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("bgm_volume"));
		Assert.Equal(0.25f, music.volume);
		Assert.False(sound.GetComponent<Canvas>().enabled);

		contents.Volume = 0.1f;
		contents.OnChanged();
		Assert.Equal(0.1f, AudioController.GetCategoryVolume("StageSE"));
		Assert.Equal(0.1f, PlayerPrefs.GetFloat("se_volume"));

		// 次のシーンの二つ目のパネルは自分を消す
		var second = SoundPanel(TestScene.Make("Root2"));
		second.transform.parent.gameObject.SetActive(true);
		Host.Frame();
		// == is Unity's overloaded equality, which is true for a destroyed object, so this
		// confirms that the second panel destroyed itself.
		Assert.True(second == null);
		Assert.Empty(Host.Exceptions);
	}
}
