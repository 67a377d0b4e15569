/*
 * A single volume slider that applies its value to the category chosen by soundtype and saves it
 * at once, under the same PlayerPrefs keys that UGUISoundVolume loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGUIVolumeContents : MonoBehaviour {
	[SerializeField]
	private SoundType soundtype;

	[SerializeField]
	private Slider volume;

	private string savetag;

	public float Volume {
		get { return volume.value; }
		set { volume.value = value; }
	}

	private enum SoundType {
		GLOBAL,
		BGM,
		SE
	}

	public void OnChanged() {
		switch (soundtype) {
			case SoundType.GLOBAL:
				savetag = "global_volume";
				AudioController.SetGlobalVolume(volume.value);
				break;
			case SoundType.BGM:
				savetag = "bgm_volume";
				AudioController.SetCategoryVolume("BGM", volume.value);
				break;
			case SoundType.SE:
				savetag = "se_volume";
				AudioController.SetCategoryVolume("SE", volume.value);
				AudioController.SetCategoryVolume("StageSE", volume.value);
				break;
		}

		// Saved on every change, not only when a panel closes.
		PlayerPrefs.SetFloat(savetag, volume.value);
	}
}
