/*
 * Runs the fifth escape stage: after a two-part opening it watches background moves to trigger a
 * one-time butterfly event, then a shelf puzzle where the shells must be scraped off and a lock
 * solved before the shelf opens. Picking up the scroll starts IClear. A session flag keeps the
 * butterfly event to a single run, and EventLock blocks input during each scripted sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage05 : BaseGameManager
{
	[System.Serializable]
	public class Item
	{
		public EscapeSystem.BgObjEvent dictionary;
		public EscapeSystem.BgObjEvent spatula;
		public EscapeSystem.BgObjEvent scroll;
	}
	[SerializeField]
	Item item;
	[System.Serializable]
	public class Bg
	{
		public Animator butterfly;
	}
	[SerializeField]
	Bg bg;
	[System.Serializable]
	public class BgUp
	{
		public SpriteLock bg07_shelflock;
		[Malee.Reorderable]
		public StageExtension.BgObjEventList shells;
		public ShelfCover bg07_shelf;
		public ShelfLock boxlock;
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
	List<int> bg07_shelflock_answer;
	protected override IEnumerator IInit()
	{
		yield return base.IInit();
		BgMove("中華風(外)", "中華風(外)");
		stagebehavior.Init(this);
		stagebehavior.SetLocation("中華風(外)");
		// The butterfly event runs only on the first arrival at this background: input is locked
		// as the move starts, and on finish the st5_butterfly_event flag is set before
		// ButterflyShowEvent, so later moves skip both handlers.
		stagebehavior.OnBgMoveNow += (bgtag) => { if(bgtag == "洋風(中)" && !Session.GetBool("st5_butterfly_event"))EventLock(true, true); };
		stagebehavior.OnBgMoveFinish += (bgtag) => { if(bgtag == "洋風(中)" && !Session.GetBool("st5_butterfly_event")){Session.SetBool("st5_butterfly_event", true); ButterflyShowEvent();} };
		if(fadetime > 0f && clearanima)GetClear.FadeInit(fadetime, GetClear.EventStart);
		GetClear.OnShow += IClean;
		OnBgShowEvent += OnBgShow;
		OnBgCloseEvent += OnBgClose;
		bgup.boxlock.OnCheck += (values) => {};
		// A push silently closes any open text window and always returns true.
		bgup.bg07_shelflock.OnPush += () => { if(GetTextWindow.IsActive)GetTextWindow.OnClose_NoSound(); return true; };
		bgup.bg07_shelflock.OnCheck += ShelfLockCheck;
	}
	protected override IEnumerator IFadeEnd()
	{
		EventLock(UI.ToolBarType.All, true);
		yield return base.IFadeEnd();
		AudioController.PlayMusic("outside");
		yield return CoroutineCommon.Wait(0.5f);
		yield return TextWindowEventShow_Stage("開始イベント1");
		EventLock(UI.ToolBarType.All, true);
		// Inside the camera fade the background, location and arrow buttons change while the
		// screen is covered.
		yield return CameraFade.Trans(0.5f, 1f, ()=>
		{
			BgMove("洋風(外)", "洋風(外)");
			stagebehavior.SetLocation("洋風(外)");
			stagebehavior.ArrowButtonCheck();
			EventLock(UI.ToolBarType.All, true);
		});
		yield return CoroutineCommon.Wait(1f);
		yield return TextWindowEventShow_Stage("開始イベント2");
		EventLock(UI.ToolBarType.All, true);
		yield return null;
		EventLock(UI.ToolBarType.All, false);
	}
	/// <summary>
	/// Cleans dust, waits a frame, then calls the given callback if it is not null.
	/// </summary>
	IEnumerator IClean(System.Action action)
	{
		yield return IDustClean();
		yield return null;
		if(action!=null)action();
	}
	IEnumerator IClear()
	{
		yield return CoroutineCommon.Wait(0.5f);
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
		if(bgtag == "洋風(中)の棚" && bgup.bg07_shelflock.IsAnswer)bgup.bg07_shelf.CoverClose(false);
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
	void ButterflyShowEvent()
	{
		EventLock(true, true);
		StartCoroutine(IButterflyShowEvent());
	}
	IEnumerator IButterflyShowEvent()
	{
		// Text, butterfly close-up, second text, close, then the fly animation with layer 1 weight
		// set to 1; input stays locked until ButterflyEventFinish unlocks it.
		yield return CoroutineCommon.Wait(1f);
		yield return TextWindowEventShow_Stage("光る蝶イベント前");
		EventLock(true, true);
		stagebehavior.OnBgUpShow("光る蝶");
		EventLock(true, true);
		yield return TextWindowEventShow_Stage("光る蝶イベント");
		EventLock(true, true);
		yield return CoroutineCommon.Wait(0.5f);
		OnBgUpClose();
		EventLock(true, true);
		yield return CoroutineCommon.Wait(0.5f);
		bg.butterfly.Play("st5_fly");
		bg.butterfly.SetLayerWeight(1, 1f);
	}
	public void ButterflyEventFinish()
	{
		StartCoroutine(IButterflyEventFinish());
	}
	IEnumerator IButterflyEventFinish()
	{
		yield return null;
		EventLock(false, true);
		TextWindowShow_Stage("光る蝶イベント終了");
	}
	public void OnGetDictionary()
	{
		item.dictionary.IsActive = false;
		GetItem.ItemGet("st5_item_dictionary", "辞書", true);
		GetUpScreen.NoEventShow("辞書");
		TextWindowShow_Stage("辞書ゲット");
	}
	public void OnGetSpatula()
	{
		item.spatula.IsActive = false;
		GetItem.ItemGet("st5_item_hera", "へら", true);
		GetUpScreen.NoEventShow("へら");
		TextWindowShow_Stage("へらゲット");
	}
	public void OnShelfCover()
	{
		// Three cases: shells still drawn shows the lock view; shells gone but lock unsolved shows
		// the lock close-up; solved opens the shelf cover. shells[0] is checked for all, since
		// IUseSpatula hides them together.
		if(bgup.shells[0].IsRender)stagebehavior.OnBgUpShow("棚のロック");
		else if(!bgup.bg07_shelflock.IsAnswer)stagebehavior.OnBgUpShow("棚のロックアップ");
		else bgup.bg07_shelf.CoverOpen();
	}
	public void OnShelfUpCover()
	{
		// The spatula is consumed here; without it, the lock close-up opens once the shells are
		// gone, or a text says they still stick.
		if(GetItem.SelectedItem == "へら")
		{
			GetItem.ItemUsed("へら");
			GetUpScreen.RemoveUpObj("へら");
			EventLock(true, true);
			StartCoroutine(IUseSpatula());
		}
		else if(!bgup.shells[0].IsRender)stagebehavior.OnBgUpShow("棚のロックアップ");
		else TextWindowShow_Stage("貝が引っ付いてる");
	}
	IEnumerator IUseSpatula()
	{
		yield return stagebehavior.IAudioLengthWait("scrape");
		for(int i = 0; i < bgup.shells.Count; i++)bgup.shells[i].IsRender = false;
		EventLock(false, true);
		TextWindowShow_Common("貝とる");
	}
	void ShelfLockCheck(List<int> values)
	{
		// On an exact match every shell is deactivated and the lock finished; wrong codes do
		// nothing.
		if(MyExtention.ListEqual(values, bg07_shelflock_answer))
		{
			for(int i = 0; i < bgup.shells.Count; i++)bgup.shells[i].IsActive = false;
			bgup.bg07_shelflock.Finish();
			EventLock(true, true);
			StartCoroutine(IShelfLockSucces());
		}
	}
	IEnumerator IShelfLockSucces()
	{
		EventLock(true, true);
		yield return stagebehavior.IAudioLengthWait("lock_open");
		// All close-ups are closed and the shelf view reopened without its event before the cover
		// opens, so the drawer is seen opening.
		AllBgUpClose();
		stagebehavior.OnBgUpNoEventShow("洋風(中)の棚");
		EventLock(true, true);
		yield return CoroutineCommon.Wait(0.5f);
		bgup.bg07_shelf.CoverOpen();
		yield return CoroutineCommon.Wait(0.5f);
		EventLock(false, true);
		TextWindowShow_Stage("引き出し開ける");
	}
	public void OnGetScroll()
	{
		// The scroll ends the stage: its close-up is shown and IClear runs with input locked.
		item.scroll.IsActive = false;
		EventLock(true, true);
		StartCoroutine(IGetScroll());
	}
	IEnumerator IGetScroll()
	{
		AudioController.Play("paper");
		stagebehavior.OnBgUpShow("巻物", false);
		EventLock(true, true);
		yield return IClear();
	}
}
