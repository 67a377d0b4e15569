/*
 * Runs the fourth escape stage as a chain of item puzzles that ends in the clear sequence. IInit
 * places the player outside, prepares the clear screen and hooks the fraction, panel lock and
 * background events; IFadeEnd then plays the opening. Each handler checks the selected item,
 * blocks input with EventLock while a coroutine plays sounds or tweens, then unlocks and shows a
 * text. Gloves lead to a dirty disk, washing gives a clean disk for the disk cover lock, the panel
 * lock opens the locker, and the fifth pickel swing breaks the rock and starts IClear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage04 : BaseGameManager
{
	[System.Serializable]
	public class Item
	{
		public EscapeSystem.BgObjEvent flyer;
		public EscapeSystem.BgObjEvent gloves;
		public EscapeSystem.BgObjEvent pickel;
		[Malee.Reorderable]
		public StageExtension.BgObjEventList dirtdisks;
	}
	[SerializeField]
	Item item;
	[System.Serializable]
	public class Bg
	{
		public EscapeSystem.BgObjEvent rock;
	}
	[SerializeField]
	Bg bg;
	[System.Serializable]
	public class BgUp {
		public Fraction fraction;
		public FrontAndBack fractions;
		public GameObject fraction_up;
		[Malee.Reorderable]
		public StageExtension.BgObjEventList disks;
		public TweenExtension.TweenObject coverlock_disk;
		public SpriteLock panellock;
		public BoxCover locker;
		[Malee.Reorderable]
		public StageExtension.GameObjectList locker_covers;
		[Malee.Reorderable]
		public StageExtension.SpriteRenderList rocks;
		public ShelfLock boxlock;
		public BoxCover post;
		public TweenExtension.TweenObject medal;
	}
	[SerializeField]
	BgUp bgup;
	[System.Serializable]
	public class ItemUp
	{
	}
	[SerializeField]
	ItemUp itemup;
	[SerializeField]
	List<int> panellock_answer;
	/// <summary>
	/// Number of pickel swings so far; also the index into bgup.rocks of the next crack sprite to
	/// enable.
	/// </summary>
	int pickel_count;
	protected override IEnumerator IInit()
	{
		yield return base.IInit();
		BgMove("中華風(外)", "中華風(外)");
		stagebehavior.Init(this);
		stagebehavior.SetLocation("中華風(外)");
		// IClear uses the same fadetime and clearanima test to choose FadeStart over a direct
		// EventStart, so the two checks must stay in step.
		if(fadetime > 0f && clearanima)GetClear.FadeInit(fadetime, GetClear.EventStart);
		GetClear.OnShow += IClean;
		OnBgShowEvent += OnBgShow;
		OnBgCloseEvent += OnBgClose;
		bgup.boxlock.OnCheck += (values) => {};
		bgup.fraction.OnMouseDonw += OnFraction;
		bgup.fraction.OnAlign += FractionAlign;
		bgup.panellock.OnCheck += PanelLockCheck;
	}
	protected override IEnumerator IFadeEnd()
	{
		// The post close-up is shown without its event and its cover opened before the base fade
		// ends, so this view is already set when the screen appears.
		stagebehavior.OnBgUpNoEventShow("中華風(外)の郵便受け", false);
		bgup.post.CoverOpen(false);
		EventLock(UI.ToolBarType.All, true);
		yield return base.IFadeEnd();
		AudioController.PlayMusic("outside");
		yield return CoroutineCommon.Wait(0.5f);
		yield return TextWindowEventShow_Stage("開始イベント");
		// The lock is applied again after the start text, held one frame, then released, so the
		// toolbar comes back only after the event.
		EventLock(UI.ToolBarType.All, true);
		yield return null;
		EventLock(UI.ToolBarType.All, false);
	}
	IEnumerator IClean(System.Action action)
	{
		// Registered on GetClear.OnShow: cleans dust, waits one frame, then calls the callback if
		// one was passed.
		yield return IDustClean();
		yield return null;
		if(action!=null)action();
	}
	IEnumerator IClear()
	{
		yield return CoroutineCommon.Wait(0.5f);
		AllBgUpClose();
		GetUpScreen.AllClose(false);
		EventLock(UI.ToolBarType.All, true);
		yield return TextWindowEventShow_Stage("クリア");
		EventLock(UI.ToolBarType.All, true);
		if(AdExtension.Singleton<AdManager>.Instance != null)AdExtension.Singleton<AdManager>.Instance.BannerHide();
		stagebehavior.BGMStop();
		yield return null;
		if(fadetime > 0f && clearanima)GetClear.FadeStart();
		else GetClear.EventStart();
	}
	void OnBgShow(string bgtag)
	{
		
	}
	void OnBgClose(string bgtag)
	{
		// アップを閉じたタイミングで自動で開くのはここ
		if(bgtag == "中華風(外)の箱" && bgup.panellock.IsAnswer)bgup.locker.CoverClose(false);
	}
	protected override void ItemUpEvent(string itemuptag)
	{
		base.ItemUpEvent(itemuptag);
	}
	protected override void UpCloseEvent(string upobjtag)
	{
		base.UpCloseEvent(upobjtag);
	}
	protected override void MoveButtonSwitch()
	{
		stagebehavior.ArrowButtonCheck();
	}
	public void FractionTextShow()
	{
		// The hint text shows only until FractionAlign sets the st4_fraction_ok flag.
		if(!Session.GetBool("st4_fraction_ok"))TextWindowShow_Common("中華風(外)の破片");
	}
	public void OnGetFlyer()
	{
		item.flyer.IsActive = false;
		GetItem.ItemGet("st4_item_flyer", "チラシ", true);
		GetUpScreen.NoEventShow("チラシ");
		TextWindowShow_Stage("チラシゲット");
	}
	public void OnGetGloves()
	{
		item.gloves.IsActive = false;
		GetItem.ItemGet("st4_item_gunte", "軍手", true);
		GetUpScreen.NoEventShow("軍手");
		TextWindowShow_Stage("軍手ゲット");
	}
	public void OnGetDirtDisk()
	{
		// Only the gloves work; with any other item selected a click does nothing. Input stays
		// locked until IDiskTweenFinish releases it.
		if(GetItem.SelectedItem == "軍手")
		{
			EventLock(true, true);
			bgup.medal.PlayForward();
		}
	}
	public void DiskTweenFinish()
	{
		StartCoroutine(IDiskTweenFinish());
	}
	IEnumerator IDiskTweenFinish()
	{
		yield return CoroutineCommon.Wait(0.5f);
		EventLock(false, true);
		// Every dirt disk object is hidden and the fraction puzzle reset, then gloves are selected
		// again, which OnFraction requires.
		for(int i = 0; i < item.dirtdisks.Count; i++)item.dirtdisks[i].IsActive = false;
		bgup.fraction.Init();
		GetItem.ItemGet("st4_item_panda_kakera", "汚れた円盤", true);
		GetItem.ItemSelect("軍手");
		GetUpScreen.NoEventShow("汚れた円盤");
		TextWindowShow_Stage("汚れた円盤ゲット");
	}
	public void OnWaterfall()
	{
		// OnWaterfall and OnPound both wash the dirty disk; only the waterfall shows a text when
		// another item is selected.
		if(GetItem.SelectedItem == "汚れた円盤")
		{
			GetItem.ItemUsed("汚れた円盤");
			GetUpScreen.RemoveUpObj("汚れた円盤");
			EventLock(true, true);
			StartCoroutine(IWashDirtDisk());
		}
		else TextWindowShow_Common("滝と池");
	}
	public void OnPound()
	{
		if(GetItem.SelectedItem == "汚れた円盤")
		{
			GetItem.ItemUsed("汚れた円盤");
			GetUpScreen.RemoveUpObj("汚れた円盤");
			EventLock(true, true);
			StartCoroutine(IWashDirtDisk());
		}
	}
	IEnumerator IWashDirtDisk()
	{
		// Waits for the wash sound's length plus half a second before granting the clean disk and
		// releasing input.
		yield return stagebehavior.IAudioLengthWait("wash");
		yield return CoroutineCommon.Wait(0.5f);
		GetItem.ItemGet("st4_item_panda_parts", "綺麗な円盤", true);
		GetUpScreen.NoEventShow("綺麗な円盤");
		EventLock(false, true);
		TextWindowShow_Stage("綺麗な円盤ゲット");
	}
	/// <summary>
	/// Returns true only with gloves selected, silently closing any open text; otherwise shows the
	/// fraction text and returns false.
	/// </summary>
	bool OnFraction()
	{
		if(GetItem.SelectedItem == "軍手")
		{
			if(GetTextWindow.IsActive)GetTextWindow.OnClose_NoSound();
			return true;
		}
		TextWindowShow_Stage("中華風(外)の破片");
		return false;
	}
	void FractionAlign()
	{
		AudioController.Play("glass");
		// This flag also silences FractionTextShow from now on.
		Session.SetBool("st4_fraction_ok", true);
		bgup.fraction_up.SetActive(true);
		bgup.fraction.Finish();
		bgup.fractions.OnFront();
		EventLock(true, true);
		StartCoroutine(IFractionAlign());
	}
	IEnumerator IFractionAlign()
	{
		yield return CoroutineCommon.Wait(0.5f);
		stagebehavior.OnBgUpNoEventShow("中華風(外)の破片アップ");
		EventLock(true, true);
		EventLock(false, true);
		TextWindowShow_Stage("破片揃う");
	}
	public void OnUseDisk()
	{
		if(GetItem.SelectedItem == "綺麗な円盤")
		{
			EventLock(true, true);
			// Each socket disk is drawn but its collider turned off, so it cannot be clicked
			// again.
			for(int i = 0; i < bgup.disks.Count; i++)
			{
				bgup.disks[i].IsRender = true;
				bgup.disks[i].IsColl = false;
			}
			GetItem.ItemUsed("綺麗な円盤");
			GetUpScreen.RemoveUpObj("綺麗な円盤");
			StartCoroutine(IUseDisk());
		}
		else TextWindowShow_Stage("ロッカーの穴");
	}
	IEnumerator IUseDisk()
	{
		// Plays glass, then lock_open, each for its full length, shows the fitted text, then
		// starts the cover tween; input stays locked until ICoverDiskLockTweenFinish.
		yield return stagebehavior.IAudioLengthWait("glass");
		EventLock(true, true);
		yield return stagebehavior.IAudioLengthWait("lock_open");
		yield return TextWindowEventShow_Stage("円盤はめた");
		EventLock(true, true);
		yield return CoroutineCommon.Wait(0.5f);
		AudioController.Play("statue");
		bgup.coverlock_disk.PlayForward();
	}
	public void CoverDiskLockTweenFinish()
	{
		StartCoroutine(ICoverDiskLockTweenFinish());
	}
	IEnumerator ICoverDiskLockTweenFinish()
	{
		yield return CoroutineCommon.Wait(0.5f);
		EventLock(false, true);
		TextWindowShow_Stage("カバー外れる");
	}
	void PanelLockCheck(List<int> values)
	{
		if(GetTextWindow.IsActive)GetTextWindow.OnClose_NoSound();
		// Only an exact match with panellock_answer counts; wrong entries change nothing.
		// locker_covers needs at least two entries: index 0 is hidden and index 1 shown.
		if(MyExtention.ListEqual(values, panellock_answer))
		{
			bgup.locker_covers[0].SetActive(false);
			bgup.locker_covers[1].SetActive(true);
			bgup.panellock.IsAnswer = true;
			EventLock(true, true);
			StartCoroutine(IPanelLockSucces());
		}
	}
	IEnumerator IPanelLockSucces()
	{
		EventLock(true, true);
		yield return stagebehavior.IAudioLengthWait("lock_open");
		// The close-up is closed after the unlock sound and before the locker cover opens.
		OnBgUpClose();
		EventLock(true, true);
		yield return CoroutineCommon.Wait(0.5f);
		bgup.locker.CoverOpen();
		yield return CoroutineCommon.Wait(0.5f);
		EventLock(false, true);
		TextWindowShow_Stage("ロッカー開ける");
	}
	public void OnGetPickel()
	{
		item.pickel.IsActive = false;
		GetItem.ItemGet("st4_item_pickel", "つるはし", true);
		GetUpScreen.NoEventShow("つるはし");
		TextWindowShow_Stage("つるはしゲット");
	}
	public void OnUsePickel()
	{
		if(GetItem.SelectedItem == "つるはし")
		{
			if(GetTextWindow.IsActive)GetTextWindow.OnClose_NoSound();
			// Swings one to four enable rocks[0] to rocks[3] and raise the count; the fifth swing,
			// with the count at 4, breaks the rock, so rocks needs at least four entries.
			if(pickel_count >= 4)
			{
				AudioController.Play("break_rock");
				EventLock(true, true);
				StartCoroutine(IRockBreak());
			}
			else
			{
				AudioController.Play("pickel");
				bgup.rocks[pickel_count].enabled = true;
				pickel_count++;
			}
		}
	}
	IEnumerator IRockBreak()
	{
		// Inside the camera fade the rock is removed and all close-ups closed, so the change
		// happens while the screen is covered.
		yield return CameraFade.Trans(0.5f, 1f, ()=>
		{
			bg.rock.IsActive = false;
			AllBgUpClose();
			EventLock(true, true);
		});
		EventLock(true, true);
		yield return IClear();
	}
}
