// Stand-in for Audio Toolkit (SingletonMonoBehaviour, AudioController, AudioObject): no sound device; static state keeps what plays, the music and the volumes.
using System.Collections.Generic;
using UnityEngine;

/// <summary> シーン中の唯一のコンポーネントを返す. </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}
}

/// <summary> 鳴っている一つの音. clipLength 秒で終わる (音楽は止めるまで鳴る). </summary>
public class AudioObject : Object
{
	public string audioID;
	public float clipLength;
	public float volume = 1f;
	public bool isMusic;

	private float starttime;
	private bool stopped;
	private bool paused;

	public AudioObject(string id, bool music)
	{
		name = id;
		audioID = id;
		isMusic = music;
		// Length comes from the static ClipLength setting, not from an audio clip as in Audio
		// Toolkit, so effects count as playing for that many seconds.
		clipLength = AudioController.ClipLength;
		starttime = Time.time;
	}

	public bool IsPlaying()
	{
		return !stopped && !paused && (isMusic || Time.time - starttime < clipLength);
	}

	public bool IsPaused()
	{
		return paused;
	}

	public void Stop()
	{
		stopped = true;
	}

	public void Pause(bool pause)
	{
		paused = pause;
	}
}

public class AudioController : SingletonMonoBehaviour<AudioController>
{
	/// <summary> 新しく鳴らす音の長さ (秒). </summary>
	public static float ClipLength = 1f;

	/// <summary> 鳴らした ID の記録 (効果音も音楽も順に). </summary>
	public static readonly List<string> Played = new List<string>();

	private static readonly List<AudioObject> playing = new List<AudioObject>();
	private static readonly Dictionary<string, float> categoryvolumes = new Dictionary<string, float>();
	private static float globalvolume = 1f;
	private static AudioObject music;

	public static AudioObject Play(string audioID)
	{
		return Add(new AudioObject(audioID, false));
	}

	public static AudioObject PlayMusic(string audioID)
	{
		StopMusic();
		music = Add(new AudioObject(audioID, true));
		return music;
	}

	private static AudioObject Add(AudioObject audio)
	{
		playing.RemoveAll(a => !a.IsPlaying() && !a.IsPaused());
		playing.Add(audio);
		Played.Add(audio.audioID);
		return audio;
	}

	public static bool IsPlaying(string audioID)
	{
		return playing.Exists(a => a.audioID == audioID && a.IsPlaying());
	}

	/// <summary> 止める (フェードは待たずに止める). </summary>
	public static void Stop(string audioID, float fadeOut = 0f)
	{
		playing.FindAll(a => a.audioID == audioID).ForEach(a => a.Stop());
		if (music != null && music.audioID == audioID)
		{
			music = null;
		}
	}

	public static void StopMusic(float fadeOut = 0f)
	{
		if (music != null)
		{
			music.Stop();
			music = null;
		}
	}

	/// <summary>
	/// fadeOut is ignored and the music pauses at once; Audio Toolkit fades it over that time, and
	/// UnpauseMusic here likewise ignores fadeIn.
	/// </summary>
	public static void PauseMusic(float fadeOut = 0f)
	{
		if (music != null)
		{
			music.Pause(true);
		}
	}

	public static void UnpauseMusic(float fadeIn = 0f)
	{
		if (music != null)
		{
			music.Pause(false);
		}
	}

	/// <summary> 今の音楽. なければ null. </summary>
	public static AudioObject GetCurrentMusic()
	{
		return music;
	}

	public static void SetGlobalVolume(float volume)
	{
		globalvolume = volume;
	}

	public static float GetGlobalVolume()
	{
		return globalvolume;
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		categoryvolumes[name] = volume;
	}

	public static float GetCategoryVolume(string name)
	{
		return categoryvolumes.TryGetValue(name, out var volume) ? volume : 1f;
	}

	/// <summary> 全てを初めの状態に戻す (Host.Reset が呼ぶ). </summary>
	[RuntimeInitializeOnLoadMethod]
	public static void Reset()
	{
		playing.Clear();
		Played.Clear();
		categoryvolumes.Clear();
		globalvolume = 1f;
		music = null;
		ClipLength = 1f;
	}
}
