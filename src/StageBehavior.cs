/*
 * Drives moves between the background scenes of a stage, along with the sound, toolbar and
 * dialogue tied to them. Init must run first: it caches the manager's subsystems, wires the back
 * and arrow buttons and initialises child stage objects. A move goes through BgMove, which blocks
 * overlapping moves with ismove, then the IMoveBg coroutine. IMoveBg locks events and fades;
 * inside the fade callback it swaps the background, location text, button visibility and music,
 * and afterwards it unlocks and raises OnBgMoveFinish. Dialogue helpers use Session flags so that
 * once-only lines fire a single time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class StageBehavior : MonoBehaviour {
	[SerializeField] [MyRange(0.0f, 1f)] private float movetime;
	/// <summary>
	/// Colour passed to CameraFade.Trans as the fade colour for background moves.
	/// </summary>
	[SerializeField] private Color movecolor;

	private BaseGameManager manager;
	private EscapeSystem.BgObjManager GetBg;
	private EscapeSystem.UpScreenManager GetUpScreen;
	private EscapeSystem.ItemManager GetItem;
	private UIManager GetUI;
	private UIToolBar GetToolbar;

	private string st_leveltag;

	/// <summary>
	/// True from BgMove until IMoveBg finishes; while it is set, further BgMove calls are dropped,
	/// so a second tap during the fade starts nothing.
	/// </summary>
	private bool ismove;
	private AudioObject bgm;

	public UIButtonObj back { get; private set; }
	public UIBottombar.ArrowObj leftarrow { get; private set; }
	public UIBottombar.ArrowObj rightarrow { get; private set; }

	/// <summary>
	/// Keyed actions run by EventExecute; a key with no entry is only logged.
	/// </summary>
	public Dictionary<string, Action> Events = new Dictionary<string, Action>();

	/// <summary>
	/// Raised with the stage tag after the fade and the event unlock, whereas OnBgMoveNow fires
	/// earlier, inside the fade callback, right after the background swap.
	/// </summary>
	public event Action<string> OnBgMoveFinish;
	public event Action<string> OnBgMoveNow;

	#region 初期化
	public void Init(BaseGameManager _manager) {
		manager = _manager;
		GetBg = manager.GetBgObj;
		GetUpScreen = manager.GetUpScreen;
		GetItem = manager.GetItem;
		GetUI = manager.GetUIManager;
		GetToolbar = GetUI.ToolBar;
		back = GetUI.ToolBar.Bottombar.back;
		back.OnEvent += MoveBgBack;
		// Hidden first; ArrowButtonCheck below then sets its real state from the current
		// background.
		back.IsActive = false;

		leftarrow = GetUI.ToolBar.Bottombar.LeftArrow;
		leftarrow.SetEvent(OnLeft);
		rightarrow = GetUI.ToolBar.Bottombar.RightArrow;
		rightarrow.SetEvent(OnRight);

		// Needs back and both arrows assigned above, because ArrowButtonCheck uses them without
		// null checks.
		ArrowButtonCheck();

		st_leveltag = SceneMerge.GetActiveSceneID("stage_");

		manager.OnBgShowEvent += (string bgtag) => {
			OnBgShow(bgtag);
		};

		manager.OnBgCloseEvent += (string bgtag) => {
			OnBgClose(bgtag);
		};
		
		// Passing true includes inactive children, so stage objects that start hidden still
		// receive Init.
		var iStage = GetComponentsInChildren<StageExtension.IStageObject>(true);
		for (int i = 0, length = iStage.Length; i < length; i++) {
			iStage[i].Init(manager);
		}

		// The toolbar shows the mapped name of the starting background; for example, 洋風(外) is
		// shown as 西洋.
		GetUI.ToolBar.SetLocation(GetLocationName(GetBg.GetBgTag));
		OnBgMoveFinish += HandleOnBgMoveFinish;
	}

	/// <summary>
	/// Each button is shown unless the manager reports it as hidden for the current background tag.
	/// </summary>
	public void ArrowButtonCheck() {
		back.IsActive = !manager.IsBackHide(GetBg.GetBgTag);
		leftarrow.IsActive = !manager.IsLeftArrowHide(GetBg.GetBgTag);
		rightarrow.IsActive = !manager.IsRightArrowHide(GetBg.GetBgTag);
	}

	/// <summary>
	/// Applies the same visibility rules as ArrowButtonCheck but skips null buttons; the result
	/// comes from GetBg.GetBgTag, not from bgtag, so it must run after manager.BgMove has changed
	/// the background.
	/// </summary>
	public void BgMovedEvent(string bgtag) {
		if (back != null) {
			back.IsActive = !manager.IsBackHide(GetBg.GetBgTag);
		}

		if (leftarrow != null) {
			leftarrow.IsActive = !manager.IsLeftArrowHide(GetBg.GetBgTag);
		}

		if (rightarrow != null) {
			rightarrow.IsActive = !manager.IsRightArrowHide(GetBg.GetBgTag);
		}
	}

	/// <summary>
	/// Maps the tag it receives to a destination, and other tags do nothing; for example, left on
	/// 中華風(外) calls OnBg03Move, which moves to 滝.
	/// </summary>
	private void OnLeft(string bgtag) {
		if (bgtag == "中華風(外)") {
			OnBg03Move();
		} else if (bgtag == "洋風(外)") {
			OnBg08Move();
		}
	}

	private void OnRight(string bgtag) {
		if (bgtag == "滝") {
			OnBg04Move();
		}
	}

	/// <summary>
	/// 戻るボタン
	/// </summary>
	private void MoveBgBack() {
		// The back target depends on the current background: from 洞窟 it goes to 壊れた船 through
		// OnBg01Move, and both 洋風(中) and 和風(外) return to 洋風(外); unlisted tags do nothing.
		if (GetBg.GetBgTag == "壊れた船") {
			OnBg02Move();
		} else if (GetBg.GetBgTag == "洞窟") {
			OnBg01Move();
		} else if (GetBg.GetBgTag == "中華風(中)") {
			OnBg04Move();
		} else if (GetBg.GetBgTag == "洋風(中)") {
			OnBg06Move();
		} else if (GetBg.GetBgTag == "和風(外)") {
			OnBg06Move();
		} else if (GetBg.GetBgTag == "和風(中)") {
			OnBg08Move();
		} else if (GetBg.GetBgTag == "間欠泉") {
			OnBg09Move();
		}
	}

	/// <summary>
	/// 背景アップを出す
	/// </summary>
	public void OnBgUpShow(string bgtag) {
		OnBgUpShow(bgtag, true);
	}

	public void OnBgUpShow(string bgtag, bool issound) {
		if (issound) {
			AudioController.Play("up");
		}

		manager.BgUp(bgtag);
	}

	public void OnBgUpNoEventShow(string bgtag) {
		OnBgUpNoEventShow(bgtag, true);
	}

	public void OnBgUpNoEventShow(string bgtag, bool issound) {
		// The up sound is skipped while the get sound is playing, and this overload passes false
		// to BgUp, unlike OnBgUpShow.
		if (issound && !AudioController.IsPlaying("get")) {
			AudioController.Play("up");
		}

		manager.BgUp(bgtag, false);
	}
	#endregion

	private void OnBgShow(string bgtag) { }

	private void OnBgClose(string bgtag) { }

	private void HandleOnBgMoveFinish(string value) {}
	
	/// <summary>
	/// アイテムを入手した時の画面
	/// </summary>
	public void OnItemUpShow(string uptag) {
		GetUpScreen.Show(uptag);
	}

	/// <summary>
	/// 入手出来ないアイテムを選んだ時
	/// </summary>
	public void OnNoneGetItem() {
		// Random.Range with int bounds excludes the maximum, so the tag is 入手不可_1 or 入手不可_2,
		// looked up in the common text set.
		string str = PublicMethod.StringBuild("入手不可_", UnityEngine.Random.Range(1, 3));

		manager.TextWindowShow("共通", str);
	}

	public IEnumerator IMoveBg(string leveltag, string stagetag) {
		yield return IMoveBg(leveltag, stagetag, null, null);
	}

	public IEnumerator IMoveBg(string leveltag, string stagetag, Action fadeevent) {
		yield return IMoveBg(leveltag, stagetag, fadeevent, null);
	}

	public IEnumerator IMoveBg(string leveltag, string stagetag, Action fadeevent, Action fadefinishevent) {
		// An open text window is closed without sound so that it does not remain over the new
		// background.
		if (manager.GetTextWindow.IsActive) {
			manager.GetTextWindow.OnClose_NoSound();
		}

		// Locks events for the whole transition; the matching EventLock(false, true) comes after
		// the fade.
		manager.EventLock(true, true);
        // Stopping first means rapid moves never stack two copies of the move sound.
        if (AudioController.IsPlaying("btn_move")) {
            AudioController.Stop("btn_move");
        }

		var audioclip = AudioController.Play("btn_move");
		// The fade argument is half the move sound's length; with no clip it falls back to 0.25,
		// which gives 0.125.
		float cliplength = audioclip != null ? audioclip.clipLength : 0.25f;
		// The callback does the actual swap, in this order: BgShow, OnBgMoveNow, the music change
		// and the caller's fadeevent.
		yield return CameraFade.Trans(cliplength / 2f, 0, movecolor, () => {
			BgShow(leveltag, stagetag);
			if (OnBgMoveNow != null) {
				OnBgMoveNow(stagetag);
			}

			//背景BGM変更
			BGMChange(stagetag);

			if (fadeevent != null) {
				fadeevent();
			}
		});
		yield return null;

		manager.EventLock(false, true);
		// Cleared here, so a coroutine started directly rather than through BgMove also releases
		// the guard.
		ismove = false;

		if (fadefinishevent != null) {
			fadefinishevent();
		}

		if (OnBgMoveFinish != null) {
			OnBgMoveFinish(stagetag);
		}

		// Once the st8_clear session flag is set, every completed move sets IsCollLock on the
		// background manager.
		if (Session.GetBool("st8_clear")) {
			GetBg.IsCollLock = true;
		}
	}

	/// <summary>
	/// Picks music by tag: any tag containing (中) gets inside, 滝 gets waterfall and all others get
	/// outside; a track that is already playing keeps running, so moving between two (中)
	/// backgrounds does not restart it.
	/// </summary>
	public void BGMChange(string stagetag) {
		if (stagetag.Contains("(中)")) {
			//中
			if(!AudioController.IsPlaying("inside")) {
				AudioController.StopMusic(0.2f);
				AudioController.PlayMusic("inside");
			}
		} else if (stagetag == "滝") {
			//滝
			if(!AudioController.IsPlaying("waterfall")) {
				AudioController.StopMusic(0.2f);
				AudioController.PlayMusic("waterfall");
			}
		} else if(!AudioController.IsPlaying("outside")) {
			//外
			AudioController.StopMusic(0.2f);
			AudioController.PlayMusic("outside");
		}
	}
	
	/// <summary>
	/// Maps the six 外/中 style tags to display names; other tags, such as 滝, are returned unchanged.
	/// </summary>
	private string GetLocationName(string stagetag) {
		string ret = stagetag;

		if (ret == "中華風(外)") {
			ret = "アジア";
		} else if (ret == "中華風(中)") {
			ret = "アジアの建物";
		} else if (ret == "洋風(外)") {
			ret = "西洋";
		} else if (ret == "洋風(中)") {
			ret = "西洋の建物";
		} else if (ret == "和風(外)") {
			ret = "和風";
		} else if (ret == "和風(中)") {
			ret = "和風の建物";
		}

		return ret;
	}

	public void SetLocation(string stagetag) {
		GetUI.ToolBar.SetLocation(GetLocationName(stagetag));
	}

	/// <summary>
	/// 背景移動
	/// </summary>
	public void BgShow(string leveltag, string stagetag) {
		// Order matters here: manager.BgMove must change the background before BgMovedEvent and
		// BGMVolume read GetBg.GetBgTag.
		manager.BgMove(leveltag, stagetag);
		GetUI.ToolBar.SetLocation(GetLocationName(stagetag));
		BgMovedEvent(stagetag);

		// If a close-up is open after the move, all close-ups are closed and the bottom toolbar is
		// hidden.
		if (manager.IsBgUp) {
			manager.AllBgUpClose();
			GetUI.ToolBar.IsToolBarActive(ToolBarType.Bottom, false);
		}

		manager.BgMovedEvent(stagetag);

		BGMVolume();
	}

	/// <summary>
	/// The only place where ismove is set; the coroutine is started through CoroutineCommon, not on
	/// this component.
	/// </summary>
	private void BgMove(string leveltag, string bgtag) {
		if (ismove) {
			return;
		}

		ismove = true;

		CoroutineCommon.Start(IMoveBg(leveltag, bgtag));
	}
	#region ItemGet/シリフ

	/// <summary>
	/// アイテム取得のセリフ
	/// </summary>
	/// <param name="savetag">セーブキー</param>
	public void GetItemSeif(string savetag, string calltag) {
		// The savetag session flag makes this run once per flag, so later calls with the same
		// savetag do nothing.
		if (!Session.GetBool(savetag)) {
			Session.SetBool(savetag, true);
			GetUpScreen.AllClose(false);
			manager.AllBgUpClose();

			string leveltag = string.Empty;
			// An empty calltag picks a random common line, アイテム入手時_1 or _2; otherwise calltag is
			// looked up under the stage's level tag.
			if (string.IsNullOrEmpty(calltag)) {
				leveltag = "共通";
				calltag = PublicMethod.StringBuild("アイテム入手時_", UnityEngine.Random.Range(1, 3));
			} else {
				leveltag = st_leveltag;
			}
			
			manager.TextWindowShow(leveltag, calltag);
		}
	}

	/// <summary>
	/// ワンステージシリフ
	/// </summary>
	public void OnceStageSerif(string savetag, string calltag) {
        if (!Session.GetBool(savetag)) {
            Session.SetBool(savetag, true);
			manager.TextWindowShow_Stage(calltag);
        }
    }

	/// <summary>
	/// Coroutine form of OnceStageSerif: it waits for the stage text event the first time and ends
	/// at once on later calls.
	/// </summary>
	public IEnumerator OnceStageSerif_Event(string savetag, string calltag) {
		if (!Session.GetBool(savetag)) {
			Session.SetBool(savetag, true);
			yield return manager.TextWindowEventShow_Stage(calltag);
		} else {
			yield break;
		}
	}


	public IEnumerator IInputSerif(bool issuccess) {
		// Yields 入力_正解_1 or _2 on success and 入力_間違う_1 or _2 on failure, chosen at random.
		string tag = issuccess ? "入力_正解_" : "入力_間違う_";
		tag = PublicMethod.StringBuild(tag, UnityEngine.Random.Range(1, 3));
		yield return manager.TextWindowEventShow("共通", tag);
	}

	public IEnumerator IInputSerif() {
		yield return manager.TextWindowEventShow_Common("開いた");
	}

	public void InputFailed() {
		string tag = "入力_失敗";
		tag = PublicMethod.StringBuild(tag);
		manager.TextWindowShow("共通", tag);
	}

	public void OnSerif_Stage(string calltag) {
		manager.TextWindowShow_Stage(calltag);
	}

	public void OnOnceSerif_Stage(string calltag) {
		// The once-key is scene name, "_", calltag and "_st"; for example, scene A with tag B
		// gives A_B_st. The _com suffix used by OnOnceSerif_Common keeps the stage and common
		// flags for the same calltag apart.
		string savetag = PublicMethod.StringBuild(SceneMerge.GetActiveSceneName(), "_", calltag, "_st");
		if (!Session.GetBool(savetag)) {
			Session.SetBool(savetag, true);
			manager.TextWindowShow_Stage(calltag);
		}
	}

	public void OnSerif_Common(string calltag) {
		manager.TextWindowShow_Common(calltag);
	}

	public void OnOnceSerif_Common(string calltag) {
		string savetag = PublicMethod.StringBuild(SceneMerge.GetActiveSceneName(), "_", calltag, "_com");
		if (!Session.GetBool(savetag)) {
			Session.SetBool(savetag, true);
			manager.TextWindowShow_Common(calltag);
		}
	}
	#endregion

	public void SoundPlay(string audioid) {
		AudioController.Play(audioid);
	}

	/// <summary>
	/// BGMの音量を調整
	/// </summary>
	private void BGMVolume() {
		// Reads the current background tag, so it must run after the move: 居間 gets 0.6, トンネル gets
		// 0.4 and every other tag gets 1.
		string bgtag = GetBg.GetBgTag;
		float v = 1f;

		if (bgtag == "居間") {
			v = 0.6f;
		} else if (bgtag == "トンネル") {
			v = 0.4f;
		}

		// The volume is set only on the current music object, and nothing happens when no music is
		// playing.
		bgm = AudioController.GetCurrentMusic();
		if (bgm != null) {
			bgm.volume = v;
		}
	}

	public void BGMStop() {
		AudioController.StopMusic(0.5f);
    }

    public IEnumerator IAudioLengthWait(string audiotag) {
        yield return IAudioLengthWait(audiotag, 0.5f);
    }

    /// <summary>
    /// Waits for the clip length plus waittime, so a 2 s clip with the default 0.5 waits 2.5 s; if
    /// Play returns null, only waittime is waited.
    /// </summary>
    public IEnumerator IAudioLengthWait(string audiotag, float waittime) {
        float cliplength = waittime;
        var audio = AudioController.Play(audiotag);
        if (audio != null) {
            cliplength = audio.clipLength + waittime;
        }
        yield return CoroutineCommon.Wait(cliplength);
    }

	/// <summary>
	/// イベントを呼び出す
	/// </summary>
	public void EventExecute(string key) {
		if (Events != null) {
			if (Events.ContainsKey(key)) {
				Events[key]();
			} else {
				Debug.LogFormat("None Event: {0}", key);
			}
		}
	}

	/// <summary>
	/// セーフデータを初期化する
	/// </summary>
	public void Clear() {
		Session.AllDelete();
	}

	/// <summary>
	/// セッションのフラグをセットする
	/// </summary>
	public void SetOnFlag(string flagtag) {
		Session.SetBool(flagtag, true);
	}

	public void SetOffFlag(string flagtag) {
		Session.SetBool(flagtag, false);
	}

	/// <summary>
	/// Unlike SetOnFlag, these write 1 or 0 to PlayerPrefs rather than to Session.
	/// </summary>
	public void SetOnData(string flagtag) {
		PlayerPrefs.SetInt(flagtag, 1);
	}

	public void SetOffData(string flagtag) {
		PlayerPrefs.SetInt(flagtag, 0);
	}

	/// <summary>
	/// 選択したアイテムが同じかどうか
	/// </summary>
	public bool IsItemtoUp(string selectitem, string upobj) {
		// True only when both the selected item and the open close-up tag match.
		return GetItem.SelectedItem == selectitem && GetUpScreen.GetUpObjTag == upobj;
	}

	public void ShelfToDrawerSound(bool isshelf) {
		string tag = string.Empty;

		if (isshelf) {
			tag = "shelf_box_open";
		} else {
			tag = "drawer";
		}

		AudioController.Play(tag);
	}

	#region ST01
	/// <summary>
	/// Each of these moves to one background, passing the same string as both level tag and stage
	/// tag.
	/// </summary>
	public void OnBg01Move() {
		BgMove("壊れた船", "壊れた船");
	}

	public void OnBg02Move() {
		BgMove("洞窟", "洞窟");
	}

	public void OnBg03Move() {
		BgMove("滝", "滝");
	}

	public void OnBg04Move() {
		BgMove("中華風(外)", "中華風(外)");
	}

	public void OnBg05Move() {
		BgMove("中華風(中)", "中華風(中)");
	}

	public void OnBg06Move() {
		BgMove("洋風(外)", "洋風(外)");
	}

	public void OnBg07Move() {
		BgMove("洋風(中)", "洋風(中)");
	}

	public void OnBg08Move() {
		BgMove("和風(外)", "和風(外)");
	}

	public void OnBg09Move() {
		BgMove("和風(中)", "和風(中)");
	}

	public void OnBg10Move() {
		BgMove("間欠泉", "間欠泉");
	}
	#endregion

	#region Sceneから呼び出されるModuleは戻り値void以外使用不可
	/// <summary>
	/// Empty void target, in line with the region title's rule that modules called from a scene may
	/// only use void-returning methods.
	/// </summary>
	public void VoidMethod() { }
	#endregion
}
