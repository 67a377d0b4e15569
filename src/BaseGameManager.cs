/*
 * Runs one stage. Start first runs IInit, which finds the scene's managers and passes itself to
 * each. It then either waits out a fade begun by the previous scene (IsFadeLock) or fades in on
 * its own, and last runs IFadeEnd, which marks the stage as started. Once init is done, Update
 * polls the input trigger every frame. Background moves, background ups and item ups all come back
 * to ButtonCheck, which works out the close, back and arrow buttons from the open ups and the
 * three tag lists. EventLock and CollCheck share islock to decide whether the background and the
 * up screen accept taps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EscapeSystem;
using EscapeSystem.ObjReference;
using UI;

/// <summary>
/// ステージ管理の基底.
/// シーン上の各部品(UI・背景・アップ画面・アイテム・テキストウィンドウ・カメラ・入力・ドア)を探して初期化し、
/// フェードイン後にステージ開始イベント(IFadeEnd)を走らせる.
/// </summary>
public class BaseGameManager : MonoBehaviour
{
	/// <summary> ステージ内の移動・セリフ. </summary>
	[SerializeField]
	protected StageBehavior stagebehavior;

	/// <summary> 戻るボタンを出す背景. </summary>
	[SerializeField]
	private List<string> backbgs = new List<string>();
	/// <summary> 左矢印を出す背景. </summary>
	[SerializeField]
	private List<string> leftbgs = new List<string>();
	/// <summary> 右矢印を出す背景. </summary>
	[SerializeField]
	private List<string> rightbgs = new List<string>();

	/// <summary> クリア画面前のフェード時間. </summary>
	protected float fadetime;
	/// <summary> クリア演出があるか否か. </summary>
	protected bool clearanima;

	/// <summary>
	/// Optional: if the scene has no InputEventTrigger, Update simply never polls input.
	/// </summary>
	private InputEventTrigger inputtrigger;
	/// <summary> 初期化が済めば true. </summary>
	private bool isinit;
	/// <summary> フェードが終わりステージが始まれば true. </summary>
	private bool isstart;
	/// <summary> EventLock の状態. </summary>
	private bool islock;

	/// <summary> 背景アップを表示した時. </summary>
	public event Action<string> OnBgShowEvent;
	/// <summary> 背景アップを閉じた時. </summary>
	public event Action<string> OnBgCloseEvent;

	#region プロパティ
	/// <summary> ステージをクリアしていれば true(脱出ドアが開く). </summary>
	public bool IsCleared { get; set; }
	public UIManager GetUIManager { get; private set; }
	public BgObjManager GetBgObj { get; private set; }
	public UpScreenManager GetUpScreen { get; private set; }
	public ItemManager GetItem { get; private set; }
	public UITextWindow GetTextWindow { get; private set; }
	public CameraController GetCameraCon { get; private set; }
	public EscapeDoor GetEscapeDoor { get; private set; }
	/// <summary>
	/// Reads through GetUIManager, so it can only be used after IInit has found the UIManager.
	/// </summary>
	public UIStageClear GetClear { get { return GetUIManager.GetStageClear; } }
	/// <summary> 背景アップを開いていれば true. </summary>
	public bool IsBgUp { get { return GetBgObj.IsBgUp; } }
	#endregion

	#region 開始
	protected IEnumerator Start()
	{
		yield return StartCoroutine(IInit());

		// A true lock means a scene-loading CameraFade.Trans is holding the screen covered for
		// this scene. Clearing the flag lets it fade out, and IsActive stays true until that fade
		// coroutine ends.
		if (CameraFade.IsFadeLock)
		{
			CameraFade.IsFadeLock = false;
			yield return new WaitWhile(() => { return CameraFade.IsActive; });
		}
		else
		{
			// No transition is pending, so the screen jumps to fully covered (alpha 1) and fades
			// out over one second.
			CameraFade.SetCameraActive(true);
			yield return CameraFade.Start(CameraFade.Mode.Out, 1.0f);
		}

		yield return StartCoroutine(IFadeEnd());
	}

	protected void Update()
	{
		// Input is not polled until IInit has set isinit, so the trigger never runs against
		// managers that are still unset.
		if (isinit && inputtrigger != null)
		{
			inputtrigger.InputUpdate();
		}
	}

	/// <summary>
	/// 初期化処理. シーン上の部品を探して初期化する.
	/// </summary>
	protected virtual IEnumerator IInit()
	{
		GetUIManager = FindObjectOfType<UIManager>();
		GetBgObj = FindObjectOfType<BgObjManager>();
		GetUpScreen = FindObjectOfType<UpScreenManager>();
		GetItem = FindObjectOfType<ItemManager>();
		GetTextWindow = FindObjectOfType<UITextWindow>();
		GetEscapeDoor = FindObjectOfType<EscapeDoor>();
		inputtrigger = FindObjectOfType<InputEventTrigger>();
		// Created before the managers' Init calls because UpScreenManager.Init reads GetCameraCon
		// to switch the up camera off.
		GetCameraCon = new CameraController();

		// クリア演出の設定(EscapeDoor と同じ読み方).
		clearanima = Act.ActData.GetString("clearanima") == "on";
		// fadetime is "min,max" in seconds. For example "0.5,1.5" gives min 0.5 and max 1.5, and a
		// random time between them. An entry that does not parse stays 0.
		var times = Act.ActData.GetString("fadetime").Split(',');
		float min = 0f, max = 0f;
		float.TryParse(times[0], out min);
		if (times.Length > 1) float.TryParse(times[1], out max);
		fadetime = UnityEngine.Random.Range(min, max);

		// The text window and input/door parts are optional. BgObj, UpScreen, Item and UIManager
		// are used without null checks, so the scene must contain them.
		if (GetTextWindow != null) GetTextWindow.Init();
		GetBgObj.Init(this);
		GetUpScreen.Init(this);
		GetItem.Init(this);
		GetUIManager.Init(this);

		if (inputtrigger != null) inputtrigger.Init(this);
		if (GetEscapeDoor != null) GetEscapeDoor.Init(this);

		isinit = true;
		yield return null;
	}

	/// <summary>
	/// フェード終了時処理.
	/// </summary>
	protected virtual IEnumerator IFadeEnd()
	{
		if (AdManager.Instance != null) AdManager.Instance.BannerShow();
		// Set before ButtonCheck. From here on, BgMove also refreshes the buttons; moves made
		// during IInit leave the toolbar alone.
		isstart = true;
		ButtonCheck();
		yield return null;
	}
	#endregion

	#region ロック
	/// <summary> タップ(背景・アップ)とツールバーを止める/戻す. </summary>
	public void EventLock(bool islock, bool istoolbar = true)
	{
		// Stored for CollCheck. With istoolbar false the toolbar is left as it is, which lets the
		// ToolBarType overload pick the type itself.
		this.islock = islock;
		CollCheck();
		if (istoolbar && GetUIManager.ToolBar != null)
		{
			GetUIManager.ToolBar.IsToolBarActive(ToolBarType.All, !islock);
		}
	}

	/// <summary> タップと指定のツールバーを止める/戻す. </summary>
	public void EventLock(ToolBarType type, bool islock = true)
	{
		EventLock(islock, false);
		if (GetUIManager.ToolBar != null)
		{
			GetUIManager.ToolBar.IsToolBarActive(type, !islock);
		}
	}

	/// <summary> アップ画面が開いている間は背景をタップさせない. </summary>
	private void CollCheck()
	{
		// Background taps are blocked while locked or while an item up is shown. The up screen is
		// blocked only by the lock.
		GetBgObj.IsColl = islock || GetUpScreen.IsShow;
		GetUpScreen.IsColl = islock;
	}
	#endregion

	#region テキスト
	public void TextWindowShow(string level, string calltag)
	{
		GetTextWindow.Show(level, calltag);
	}

	public void TextWindowShow_Stage(string calltag)
	{
		TextWindowShow(SceneMerge.GetActiveSceneID("stage_"), calltag);
	}

	public void TextWindowShow_Common(string calltag)
	{
		TextWindowShow("共通", calltag);
	}

	/// <summary> テキストを出し、閉じられるまで待つ. </summary>
	public IEnumerator TextWindowEventShow(string level, string calltag)
	{
		TextWindowShow(level, calltag);
		// If Show left the window inactive, the loop exits at once without waiting a frame.
		while (GetTextWindow.IsActive)
		{
			yield return null;
		}
	}

	public IEnumerator TextWindowEventShow_Stage(string calltag)
	{
		return TextWindowEventShow(SceneMerge.GetActiveSceneID("stage_"), calltag);
	}

	public IEnumerator TextWindowEventShow_Common(string calltag)
	{
		return TextWindowEventShow("共通", calltag);
	}
	#endregion

	#region 背景
	/// <summary> 背景を切り替える. </summary>
	public void BgMove(string leveltag, string stagetag)
	{
		GetBgObj.ActiveStage(leveltag, stagetag);
		// Before the stage starts, the buttons are not touched; IFadeEnd refreshes them once.
		if (isstart) ButtonCheck();
	}

	/// <summary> 背景アップを出す. </summary>
	public void BgUp(string bgtag, bool isevent = true)
	{
		// An unknown up tag changes nothing: no event is raised and the buttons are not updated.
		if (!GetBgObj.BgUp(bgtag))
		{
			return;
		}
		if (isevent && OnBgShowEvent != null)
		{
			OnBgShowEvent(bgtag);
		}
		ButtonCheck();
	}

	/// <summary> 一番上の背景アップを閉じる. </summary>
	public void OnBgUpClose()
	{
		if (!IsBgUp)
		{
			return;
		}
		var bgtag = GetBgObj.BgUpClose();
		if (OnBgCloseEvent != null)
		{
			OnBgCloseEvent(bgtag);
		}
		ButtonCheck();
	}

	/// <summary> 背景アップを全て閉じる. </summary>
	public void AllBgUpClose()
	{
		// Each call pops one up and fires its close event, so the loop ends once the stack is
		// empty.
		while (IsBgUp)
		{
			OnBgUpClose();
		}
	}

	/// <summary> 背景の移動が済んだ時. </summary>
	public void BgMovedEvent(string bgtag)
	{
		if (GetUpScreen.IsShow)
		{
			// Any item up is closed without UpCloseEvent when the background changes.
			GetUpScreen.AllClose(false);
		}
		ButtonCheck();
	}

	public bool IsBackHide(string bgtag)
	{
		// The button is hidden while any up is open or when the tag is not listed. For example,
		// with backbgs {"A"} and tag "B", it is hidden.
		return GetUpScreen.IsShow || IsBgUp || !backbgs.Contains(bgtag);
	}

	public bool IsLeftArrowHide(string bgtag)
	{
		return GetUpScreen.IsShow || IsBgUp || !leftbgs.Contains(bgtag);
	}

	public bool IsRightArrowHide(string bgtag)
	{
		return GetUpScreen.IsShow || IsBgUp || !rightbgs.Contains(bgtag);
	}

	/// <summary> 左矢印: 並びの前の背景へ. </summary>
	public void StageLeftMove(string bgtag)
	{
		// Step -1 wraps from the first background to the last.
		var next = GetBgObj.GetNextBgTag(bgtag, -1);
		// The same tag is passed as both level and stage tag, so the background is found by that
		// name.
		BgMove(next, next);
	}

	/// <summary> 右矢印: 並びの次の背景へ. </summary>
	public void StageRightMove(string bgtag)
	{
		var next = GetBgObj.GetNextBgTag(bgtag, 1);
		BgMove(next, next);
	}

	/// <summary> アップを閉じるボタンと移動ボタンの表示切り替え. </summary>
	private void ButtonCheck()
	{
		if (GetUIManager.ToolBar != null)
		{
			// The close button shows when either an item up or a background up is open.
			GetUIManager.ToolBar.Bottombar.UpClose.IsActive = GetUpScreen.IsShow || IsBgUp;
		}
		MoveButtonSwitch();
	}

	/// <summary> 戻る・矢印ボタンの表示切り替え. </summary>
	protected virtual void MoveButtonSwitch()
	{
		var toolbar = GetUIManager.ToolBar;
		if (toolbar == null)
		{
			return;
		}
		var tag = GetBgObj.GetBgTag;
		toolbar.Bottombar.back.IsActive = !IsBackHide(tag);
		toolbar.Bottombar.LeftArrow.IsActive = !IsLeftArrowHide(tag);
		toolbar.Bottombar.RightArrow.IsActive = !IsRightArrowHide(tag);
	}
	#endregion

	#region アップ画面
	/// <summary> 閉じるボタン: アイテムのアップ、なければ背景アップを閉じる. </summary>
	public void UpScreenClose()
	{
		// An item up is closed first; background ups are closed only when no item up is shown.
		if (GetUpScreen.IsShow) GetUpScreen.Close();
		else OnBgUpClose();
	}

	/// <summary> アップ画面の開閉時に UpScreenManager から呼ばれる. </summary>
	internal void UpScreenChanged(string uptag, bool isshow, bool isevent)
	{
		// Runs on both open and close, so tap blocking and buttons follow the up screen.
		CollCheck();
		ButtonCheck();
		if (isevent)
		{
			if (isshow) ItemUpEvent(uptag);
			else UpCloseEvent(uptag);
		}
	}

	/// <summary> アイテムのアップを出した時. </summary>
	protected virtual void ItemUpEvent(string itemuptag)
	{
		// By default, opening an item up closes any text without a sound.
		if (GetTextWindow.IsActive) GetTextWindow.OnClose_NoSound();
	}

	/// <summary> アップを閉じた時. </summary>
	protected virtual void UpCloseEvent(string upobjtag)
	{
		if (GetTextWindow.IsActive) GetTextWindow.OnClose_NoSound();
	}
	#endregion

	#region ドア・クリア
	/// <summary> 脱出ドアをタップした時(シーンから呼ぶ). </summary>
	public void OnEscapeDoor()
	{
		EscapeDoorOpen();
	}

	/// <summary> 脱出ドアを開く. </summary>
	protected virtual void EscapeDoorOpen(bool isfirst = true)
	{
		// IsCleared is set before the door is asked to open.
		IsCleared = true;
		GetEscapeDoor.Open(isfirst);
	}

	/// <summary> クリア画面の前に画面を片付け、使わないメモリを開放する. </summary>
	protected IEnumerator IDustClean()
	{
		// Closes the text, the item up (without events) and every background up (with close
		// events) before collecting.
		if (GetTextWindow.IsActive) GetTextWindow.OnClose_NoSound();
		GetUpScreen.AllClose(false);
		AllBgUpClose();
		yield return null;
		GC.Collect();
		yield return null;
	}
	#endregion
}
