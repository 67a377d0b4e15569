/*
 * Keeps a persistent sound-settings panel as a singleton. Awake loads the saved global, BGM and SE
 * volumes, defaulting to 1, into AudioController and the sliders. The slider callbacks change
 * volumes live, and Hide saves them to PlayerPrefs and applies the BGM value to the playing track.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UGUISoundVolume : Singleton<UGUISoundVolume> {
	[SerializeField]
	private Canvas self;

	[SerializeField]
	private Slider global;
	[SerializeField]
	private Slider bgm;
	[SerializeField]
	private Slider se;

	public event Action OnShow;
	public event Action OnHide;

	private void Awake() {
		// A duplicate instance stops here, so only the first instance survives scene loads and
		// initialises.
		if (!CheckInstance())
			return;

		DontDestroyOnLoad(this);
		Init();
	}

	private void Init() {
		float globalv = PlayerPrefs.GetFloat("global_volume", 1f);
		float bgmv = PlayerPrefs.GetFloat("bgm_volume", 1f);
		float sev = PlayerPrefs.GetFloat("se_volume", 1f);
		
		AudioController.SetGlobalVolume(globalv);
		AudioController.SetCategoryVolume("BGM", bgmv);
		AudioController.SetCategoryVolume("SE", sev);
		// The SE value also drives the StageSE category, and OnSEVolChanged keeps both categories
		// in step.
		AudioController.SetCategoryVolume("StageSE", sev);

		global.value = globalv;
		bgm.value = bgmv;
		se.value = sev;
	}

	public void EventInit() {
		// Drops every subscriber of OnShow and OnHide.
		OnShow = null;
		OnHide = null;
	}

	public void Show() {
        AudioController.Play("btn");

        self.enabled = true;
        if (OnShow != null) {
            OnShow();
        }
    }

	public void Hide() {
        AudioController.Play("btn");

        DataSave();

        self.enabled = false;
        if (OnHide != null) {
            OnHide();
        }
    }

	private void DataSave() {
		PlayerPrefs.SetFloat("global_volume", global.value);
		PlayerPrefs.SetFloat("bgm_volume", bgm.value);
		PlayerPrefs.SetFloat("se_volume", se.value);

		BGMVolumeUpdate();
	}

	public void OnGlobalVolChanged() {
		AudioController.SetGlobalVolume(global.value);
	}

	public void OnBGMVolChanged() {
		AudioController.SetCategoryVolume("BGM", bgm.value);
	}

	public void OnSEVolChanged() {
		AudioController.SetCategoryVolume("SE", se.value);
		AudioController.SetCategoryVolume("StageSE", se.value);
	}

	private void BGMVolumeUpdate() {
		var currentbgm = AudioController.GetCurrentMusic();

		if (currentbgm != null) {
			currentbgm.volume = bgm.value;
		}
	}

    public void OnSEPlay() {
        AudioController.Play("btn");
    }
}
