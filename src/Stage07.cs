/*
 * Runs one escape stage. IInit places the player at the starting background, gives the starting
 * item and subscribes to clear, background and lock events, and IFadeEnd plays the opening text
 * sequence. Public handlers, called from scene objects, drive item pickup and use, lock answer
 * checks and cover opening. Each finish method starts the next step of the ending: vine tween,
 * then clear butterfly, then background tween, then IClear. Lock IsAnswer flags and the Session
 * bool "st7_key_use" are shared state: they decide whether covers reopen, close when a view
 * closes, or show hint text. EventLock(true) is set before each coroutine and released at its end.
 */
using System.Collections;
using System.Collections.Generic;
using AdExtension;
using EscapeSystem;
using UnityEngine;

public class Stage07 : BaseGameManager
{
    [SerializeField]
    private Item item;

    [SerializeField]
    private Bg bg;

    [SerializeField]
    private BgUp bgup;

    [SerializeField]
    private ItemUp itemup;

    /// <summary>
    /// Compared to the digits reported by the shelf lock's OnCheck through MyExtention.ListEqual;
    /// cylinderlock_answer is used the same way for the cylinder lock.
    /// </summary>
    [SerializeField]
    private List<int> shelflock_answer;

    [SerializeField]
    private List<int> cylinderlock_answer;

    [System.Serializable]
    public class Item
    {
        public BgObjEvent crochet;
        public BgObjEvent knife;
        public UpObjEvent report;
    }

    [System.Serializable]
    public class Bg
    {
        public Animator butterfly;
        public SpriteGroupTweenAlpha vine;
        public SpriteGroupTweenAlpha bg09;
        public Animator clear_butterfly;
    }

    [System.Serializable]
    public class BgUp
    {
        public ShelfCover shelf;
        public SpriteLock shelflock;
        public FrontAndBack boxlocks;
        public ShelfCover box;
        public Cylinder cylinderlock;
        public CylinderCover cylinder_cover;
        public GameObject cylinder_top;
    }

    [System.Serializable]
    public class ItemUp
    {
        public GameObject plate;
        public GameObject crochet;
        public BoxCover box;
    }

    protected override IEnumerator IInit()
    {
        // Base initialisation must finish before the stage moves the background or subscribes to
        // events.
        yield return base.IInit();

        BgMove("和風(中)", "和風(中)");
        stagebehavior.Init(this);
        stagebehavior.SetLocation("和風(中)");

        // The same fadetime and clearanima test appears in IClear, so the fade is only prepared
        // when IClear will call FadeStart instead of EventStart.
        if (fadetime > 0 && clearanima)
        {
            GetClear.FadeInit(fadetime, GetClear.EventStart);
        }

        // GetClear calls IClean when shown, so dust cleanup runs before the clear screen's
        // continuation.
        GetClear.OnShow += IClean;

        OnBgShowEvent += delegate (string bgtag) { OnBgShow(bgtag); };
        OnBgCloseEvent += delegate (string bgtag) { OnBgClose(bgtag); };

        GetItem.ItemGet("st6_item_box", "つづら");
        bgup.shelflock.OnCheck += ShlefLockCheck;
        // Pushing the cylinder locks input; CylinderLockCheck releases it on a wrong answer, and
        // ICylinderLockSucces releases it on a right one.
        bgup.cylinderlock.OnPush += delegate { EventLock(true); };
        bgup.cylinderlock.OnCheck += CylinderLockCheck;
    }

    /// <summary>
    /// The toolbar lock is applied again after each wait or text window, so input stays blocked
    /// through the whole opening until IButterflyMoveFinish releases it.
    /// </summary>
    protected override IEnumerator IFadeEnd()
    {
        EventLock(UI.ToolBarType.All);
        yield return base.IFadeEnd();
        AudioController.PlayMusic("inside");

        EventLock(UI.ToolBarType.All);
        // The box cover opens without sound before its close-up is shown, so the opening text
        // plays over the open box.
        itemup.box.CoverOpen(false);

        GetUpScreen.NoEventShow("つづら");

        EventLock(UI.ToolBarType.All);
        yield return CoroutineCommon.Wait(0.5f);

        yield return TextWindowEventShow_Stage("開始イベント1");

        GetUpScreen.AllClose(false);

        EventLock(UI.ToolBarType.All);
        yield return CoroutineCommon.Wait(0.5f);

        bg.butterfly.Play("st7_fly");
    }

    /// <summary>
    /// Waits for dust cleanup and one more frame, then runs the callback; a null callback is
    /// skipped.
    /// </summary>
    private IEnumerator IClean(System.Action action)
    {
        yield return IDustClean();
        yield return null;
        if (action != null)
        {
            action();
        }
    }

    private IEnumerator IClear()
    {
        yield return CoroutineCommon.Wait(0.5f);
        AllBgUpClose();
        EventLock(UI.ToolBarType.All);

        yield return TextWindowEventShow_Stage("クリア");
        EventLock(UI.ToolBarType.All);

        // AdManager.Instance may be null, so the banner is hidden only when an instance exists.
        if (AdManager.Instance != null)
        {
            AdManager.Instance.BannerHide();
        }

        stagebehavior.BGMStop();
        yield return null;
        if (fadetime > 0 && clearanima)
        {
            GetClear.FadeStart();
        }
        else
        {
            GetClear.EventStart();
        }
    }

    /// <summary>
    /// 背景遷移などの表示にトリガー発火
    /// </summary>
    /// <param name="bgtag"></param>
    private void OnBgShow(string bgtag)
    {

    }

    /// <summary>
    /// 背景遷移などの終了にトリガー発火
    /// </summary>
    /// <param name="bgtag"></param>
    private void OnBgClose(string bgtag)
    {
        // Closing a view resets its cover silently, but only once that puzzle is solved; an
        // unsolved cover was never opened. OnShelfCover, OnScopeCover or the box lock sequence
        // reopen it.
        if (bgtag == "木づつみ")
        {
            if (bgup.cylinderlock.IsAnswer)
            {
                bgup.cylinder_cover.CoverClose(false);
            }
        }
        else if (bgtag == "和風(外)の箱" && Session.GetBool("st7_key_use"))
        {
            bgup.box.CoverClose(false);
        }
        else if (bgtag == "洋風(中)のキャビネット" && bgup.shelflock.IsAnswer)
        {
            bgup.shelf.CoverClose(false);
        }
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

    /// <summary>
    /// 蝶が自動で移動した時に呼び出し
    /// </summary>
    public void ButterflyMoveFinish()
    {
        StartCoroutine(IButterflyMoveFinish());
    }

    private IEnumerator IButterflyMoveFinish()
    {
        yield return TextWindowEventShow_Stage("開始イベント2");
        EventLock(UI.ToolBarType.All);
        // The background swap runs inside the fade callback, so the move to the new location
        // happens while the screen is covered.
        yield return CameraFade.Trans(1.0f, 1.0f, delegate
        {
            bg.butterfly.gameObject.SetActive(false);
            BgMove("洋風(中)", "洋風(中)");
            stagebehavior.SetLocation("洋風(中)");
            stagebehavior.ArrowButtonCheck();
            EventLock(UI.ToolBarType.All);
        });
        yield return CoroutineCommon.Wait(0.5f);

        yield return TextWindowEventShow_Stage("開始イベント3");

        EventLock(UI.ToolBarType.All);
        yield return null;
        // After one frame the toolbar lock is released, which ends the locking started in
        // IFadeEnd.
        EventLock(UI.ToolBarType.All, false);
    }

    public void OnShelfCover()
    {
        // Before the code is solved, the shelf shows the lock close-up; after that it simply
        // opens.
        if (bgup.shelflock.IsAnswer == false)
        {
            stagebehavior.OnBgUpShow("キャビネットのロック");
        }
        else
        {
            bgup.shelf.CoverOpen();
        }
    }

    /// <summary>
    /// 棚の暗証番号の回答チェック
    /// </summary>
    /// <param name="values"></param>
    private void ShlefLockCheck(List<int> values)
    {
        // A wrong shelf code does nothing, so the lock stays usable; unlike CylinderLockCheck,
        // there is no EventLock(false) here.
        if (MyExtention.ListEqual(values, shelflock_answer))
        {
            bgup.shelflock.Finish();
            EventLock(true);
            StartCoroutine(IShelfLockOpen());
        }
    }

    private IEnumerator IShelfLockOpen()
    {
        // Waits for the whole "lock_open" clip, then closes the lock close-up before the cover
        // opens behind it.
        yield return stagebehavior.IAudioLengthWait("lock_open");
        OnBgUpClose();
        EventLock(true);

        ///背景が暗くてみえないので、処理を少し待ってから開始
        yield return CoroutineCommon.Wait(0.5f);
        bgup.shelf.CoverOpen();

        EventLock(false);
        TextWindowShow_Stage("洋風の棚開いた");
    }

    public void OnGetCrochet()
    {
        item.crochet.IsActive = false;
        GetItem.ItemGet("st7_item_crochet", "かぎ針編み", true);

        GetUpScreen.NoEventShow("かぎ針編み");
        TextWindowShow_Stage("かぎ針編みゲット");
    }

    public void OnUseCrochet()
    {
        // Only the selected crochet is used up; any other selection just shows the base plate
        // text.
        if (GetItem.SelectedItem == "かぎ針編み")
        {
            GetItem.ItemUsed("かぎ針編み");
            GetUpScreen.RemoveUpObj("かぎ針編み");
            EventLock(true);
            StartCoroutine(IUseCrochet());
        }
        else
        {
            TextWindowShow_Stage("つづらの底板");
        }
    }

    private IEnumerator IUseCrochet()
    {
        yield return CoroutineCommon.Wait(0.5f);

        itemup.crochet.SetActive(true);
        yield return stagebehavior.IAudioLengthWait("metal");

        // The plate and crochet are hidden together after the "metal" sound, so the report
        // underneath becomes reachable.
        itemup.plate.SetActive(false);
        itemup.crochet.SetActive(false);

        EventLock(false);
        TextWindowShow_Stage("底板外す");
    }

    /// <summary>
    /// つづら内部のレポートを調べたら呼び出し
    /// </summary>
    public void OnGetReport()
    {
        item.report.IsActive = false;
        GetItem.ItemGet("st7_item_report", "レポート", true);

        GetUpScreen.NoEventShow("レポート");
        TextWindowShow_Stage("レポートゲット");
    }

    /// <summary>
    /// 蝶のクリア演出が終了したら呼び出し
    /// </summary>
    public void OnGetKey()
    {
        // The starting box item is used and its close-up removed when the key is given, so the key
        // replaces it.
        GetItem.ItemUsed("つづら");
        GetItem.ItemGet("st7_item_key", "カギ", true);

        GetUpScreen.NoEventShow("カギ");
        GetUpScreen.RemoveUpObj("つづら");

        TextWindowShow_Stage("カギゲット");
    }

    public void OnUseKey()
    {
        if (GetItem.SelectedItem == "カギ")
        {
            // The flag is written to Session before the animation, so OnBgClose and BoxTextShow
            // treat the box as unlocked from this point.
            Session.SetBool("st7_key_use", true);
            GetItem.ItemUsed("カギ");
            GetUpScreen.RemoveUpObj("カギ");
            EventLock(true);
            StartCoroutine(IBoxLockOpen());
        }
    }
    private IEnumerator IBoxLockOpen()
    {
        yield return CoroutineCommon.Wait(0.5f);
        // Back, then front, then the "lock_open" sound, then the locks are hidden, with 0.5 s
        // between steps, before the box cover opens.
        bgup.boxlocks.OnBack();
        yield return CoroutineCommon.Wait(0.5f);
        bgup.boxlocks.OnFront();
        yield return stagebehavior.IAudioLengthWait("lock_open");

        yield return CoroutineCommon.Wait(0.5f);
        bgup.boxlocks.gameObject.SetActive(false);
        yield return CoroutineCommon.Wait(0.5f);

        bgup.box.CoverOpen();
        EventLock(false);
        TextWindowShow_Stage("和風の棚開いた");
    }

    private void CylinderLockCheck(List<int> values)
    {
        if (MyExtention.ListEqual(values, cylinderlock_answer))
        {
            bgup.cylinderlock.Finish();
            EventLock(true);
            StartCoroutine(ICylinderLockSucces());
        }
        else
        {
            // A wrong cylinder answer must unlock here, because the OnPush handler locked input
            // before the check.
            EventLock(false);
        }
    }

    private IEnumerator ICylinderLockSucces()
    {
        yield return stagebehavior.IAudioLengthWait("lock_open");
        bgup.cylinder_cover.CoverOpen();
        // The top is hidden once, while the cover can later be closed by OnBgClose and reopened by
        // OnScopeCover.
        bgup.cylinder_top.SetActive(false);
        EventLock(false);
        TextWindowShow_Stage("万華鏡開いた");
    }

    public void OnScopeCover()
    {
        // Until the cylinder is solved, touching the cover does nothing.
        if (bgup.cylinderlock.IsAnswer)
        {
            bgup.cylinder_cover.CoverOpen();
        }
    }

    public void OnGetKnife()
    {
        item.knife.IsActive = false;
        GetItem.ItemGet("st7_item_dagger", "小刀", true);
        GetUpScreen.NoEventShow("小刀");

        TextWindowShow_Stage("小刀ゲット");
    }

    public void OnVine()
    {
        // Using the knife leaves input locked; VineTweenFinish and the later steps do not release
        // it, and IClear relocks it before the clear screen.
        if (GetItem.SelectedItem == "小刀")
        {
            GetItem.ItemUsed("小刀");
            GetUpScreen.RemoveUpObj("小刀");
            AudioController.Play("swish");
            EventLock(true);
            bg.vine.Play();
        }
        else
        {
            TextWindowShow_Common("和風(中)のツタ");
        }
    }

    /// <summary>
    /// 経路が開けたら呼び出し
    /// </summary>
    public void VineTweenFinish()
    {
        StartCoroutine(IVineTweenFinish());
    }

    private IEnumerator IVineTweenFinish()
    {
        yield return CoroutineCommon.Wait(0.5f);
        // Starts the clear butterfly animation; its end is expected to call ClearButterflyFinish,
        // which plays the bg09 tween leading to BackGroundTweenFinish.
        bg.clear_butterfly.gameObject.SetActive(true);
        bg.clear_butterfly.Play("fly");
    }

    public void ClearButterflyFinish()
    {
        AudioController.Play("kira");
        bg.bg09.Play();
    }

    public void BackGroundTweenFinish()
    {
        StartCoroutine(IClear());
    }

    public void ShelfTextShow()
    {
        // The hint text is shown only while the shelf code is unsolved; BoxTextShow applies the
        // same rule to the key flag.
        if (bgup.shelflock.IsAnswer == false)
        {
            TextWindowShow_Common("洋風(中)のキャビネット");
        }
    }

    public void BoxTextShow()
    {
        if (Session.GetBool("st7_key_use") == false)
        {
            TextWindowShow_Common("和風(外)の箱");
        }
    }
}
