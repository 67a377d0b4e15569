/*
 * Runs an escape stage that starts at "滝". A key opens a door, a placed table part turns 60
 * degrees per tap, a jewel opens a post box, and a ShelfLock guards a drawer. Session bools mark
 * the first outer visit and the finished table puzzle so those events do not repeat. Getting the
 * letter plays its text and then IClear, which ends the stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AdExtension;
using EscapeSystem;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class Stage03 : BaseGameManager
{
    #region Bindアイテム
    [System.Serializable]
    public class Item
    {
        public BgObjEvent tableparts;
        public BgObjEvent doorkey;
        public BgObjEvent jewel;
        public BgObjEvent letter;
    }

    [SerializeField]
    private Item item;
    #endregion

    #region Bind背景
    [System.Serializable]
    public class Bg
    {
        public SpriteGroupTweenAlpha door;
        public SpriteRenderer tableparts;
    }

    [SerializeField]
    private Bg bg;
    #endregion

    #region Bind背景アップ
    /// <summary>
    /// When the drawer lock is solved, drawercovers[0] is hidden and [1] shown; using the jewel
    /// renders postcovers[0], clears its IsColl and activates [1].
    /// </summary>
    [System.Serializable]
    public class BgUp
    {
        public Animator doorlock_anima;
        public BgObjEvent tableparts;
        [Malee.Reorderable]
        public StageExtension.BgObjEventList postcovers;
        public ShelfLock shelflock;
        [Malee.Reorderable]
        public StageExtension.BgObjEventList drawercovers;
        public ShelfCover drawer;
        public BoxCover post;
        public ShelfLock boxlock;
    }

    [SerializeField]
    private BgUp bgup;
    #endregion

    #region Bindアイテムアップ
    [System.Serializable]
    public class ItemUp
    {

    }

    [SerializeField]
    private ItemUp itemup;
    #endregion

    /// <summary>
    /// Key sequence the drawer lock must match; its length also sets when checking begins.
    /// </summary>
    [SerializeField]
    private List<int> drawerlock_answer;

    // テーブルタップカウンタ
    private int table_tapcount = 1;

    protected override IEnumerator IInit()
    {
        yield return base.IInit();

        BgMove("滝", "滝");

        stagebehavior.Init(this);
        stagebehavior.SetLocation("滝");

        if (fadetime > 0 && clearanima)
        {
            GetClear.FadeInit(fadetime, GetClear.EventStart);
        }

        GetClear.OnShow += IClean;

        OnBgShowEvent += (bgtag) => { OnBgShow(bgtag); };
        OnBgCloseEvent += (bgtag) => { OnBgClose(bgtag); };

        bgup.shelflock.OnCheck += DrawerLockCheck;

        bgup.boxlock.OnCheck += (List<int> values) =>
        {
        };

        // On the first arrival at "中華風(外)" the flag is set and input locked; IStageTextShow
        // unlocks after one second and shows the arrival text.
        stagebehavior.OnBgMoveFinish += (bgtag) =>
        {
            if (bgtag == "中華風(外)" && Session.GetBool("st3_firstmove") == false)
            {
                Session.SetBool("st3_firstmove", true);
                EventLock(true, true);
                StartCoroutine(IStageTextShow());
            }
        };
    }

    IEnumerator IStageTextShow()
    {
        yield return CoroutineCommon.Wait(1f);
        EventLock(false, true);
        TextWindowShow_Stage("アジア来た");
    }

    #region 開始、終了
    protected override IEnumerator IFadeEnd()
    {
        EventLock(ToolBarType.All, true);

        yield return base.IFadeEnd();

        AudioController.PlayMusic("waterfall");

        yield return stagebehavior.IAudioLengthWait("splash", 1.5f);

        yield return TextWindowEventShow_Stage("開始イベント");

        EventLock(ToolBarType.All, true);

        yield return null;

        EventLock(ToolBarType.All, false);
    }

    IEnumerator IClean(System.Action action)
    {
        yield return IDustClean();

        yield return null;

        if (action != null) action();
    }

    IEnumerator IClear()
    {
        yield return CoroutineCommon.Wait(0.5f);

        AllBgUpClose();

        EventLock(ToolBarType.All, true);

        yield return TextWindowEventShow_Stage("クリア");

        EventLock(ToolBarType.All, true);

        if (AdManager.Instance != null) AdManager.Instance.BannerHide();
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
    #endregion

    #region 背景関連
    void OnBgShow(string bgtag)
    {
    }

    /// <summary>
    /// Leaving the drawer view closes a solved drawer silently or resets an unsolved lock, which
    /// clears its keys. Leaving the post view closes the post cover once postcovers[0] is rendered,
    /// which happens only after the jewel is used.
    /// </summary>
    void OnBgClose(string bgtag)
    {
        if (bgtag == "中華風(内)の引き出し")
        {
            if (bgup.shelflock.IsAnswer == true)
            {
                bgup.drawer.CoverClose(false);
            }
            else
            {
                bgup.shelflock.Init();
            }
        }
        else if (bgtag == "中華風(外)の郵便受け")
        {
            if (bgup.postcovers[0].IsRender == true)
            {
                bgup.post.CoverClose(false);
            }
        }
    }
    #endregion

    #region アイテム関連
    protected override void ItemUpEvent(string itemuptag)
    {
        base.ItemUpEvent(itemuptag);
    }
    #endregion

    #region アップ関連
    protected override void UpCloseEvent(string upobjtag)
    {
        base.UpCloseEvent(upobjtag);
    }
    #endregion

    protected override void MoveButtonSwitch()
    {
        stagebehavior.ArrowButtonCheck();
    }

    #region 背景イベント
    public void OnGetTableParts()
    {
        item.tableparts.IsActive = false;
        GetItem.ItemGet("st3_item_table", "テーブルパーツ表", true);
        GetUpScreen.NoEventShow("テーブルパーツ表");

        TextWindowShow_Stage("テーブルパーツゲット");
    }

    public void OnGetDoorKey()
    {
        item.doorkey.IsActive = false;
        GetItem.ItemGet("st3_item_chuka_key", "ドア鍵", true);
        GetUpScreen.NoEventShow("ドア鍵");

        TextWindowShow_Stage("ドアカギゲット");
    }

    /// <summary>
    /// Does nothing unless the door key is selected; the door lock animator then plays, and
    /// DoorAnimaFinish continues when called.
    /// </summary>
    public void OnUseDoorKey()
    {
        if (GetItem.SelectedItem == "ドア鍵")
        {
            GetItem.ItemUsed("ドア鍵");
            GetUpScreen.RemoveUpObj("ドア鍵");

            AudioController.Play("door_open");

            EventLock(true, true);
            bgup.doorlock_anima.enabled = true;
        }
    }
    
    public void DoorAnimaFinish()
    {
        StartCoroutine(IDoorAnimaFinish());
    }
    IEnumerator IDoorAnimaFinish()
    {
        AllBgUpClose();

        EventLock(true, true);

        yield return TextWindowEventShow_Common("開いた");

        EventLock(true, true);

        bg.door.Play();
        yield return new WaitWhile(() =>
        {
            return bg.door.IsPlaying;
        });

        yield return CoroutineCommon.Wait(0.5f);
        EventLock(false, true);

        TextWindowShow_Stage("ドア開けた後");
    }

    public void TableTextShow()
    {
        if (bg.tableparts.enabled == true)
        {
            TextWindowShow_Common("中華風(内)のテーブル");
        }
        else
        {
            TextWindowShow_Stage("中華風(内)のテーブル");
        }
    }

    /// <summary>
    /// Branches in order: after the table event a tap opens the close-up, and with a table-part
    /// item selected the part is placed. Otherwise, once the part is placed, it is rotated. Placing
    /// uses up the item, so later taps reach the rotation branch.
    /// </summary>
    public void OnTable()
    {
        if (Session.GetBool("st3_tableparts_event") == true)
        {
            stagebehavior.OnBgUpShow("中華風(内)のテーブルアップ");
        }
        else if (GetItem.SelectedItem.Contains("テーブルパーツ") == true)
        {
            AudioController.Play("put");
            GetItem.ItemUsed("テーブルパーツ表");
            GetUpScreen.RemoveUpObj("テーブルパーツ表");

            bg.tableparts.enabled = true;
            bgup.tableparts.IsRender = true;

            TextWindowShow_Stage("テーブルパーツセット");
        }
        else if (bg.tableparts.enabled == true)
        {
            EventLock(true, true);

            StartCoroutine(ITablePartsRotation());
        }
    }

    /// <summary>
    /// Each frame lerps from the current rotation, not the start, by diff/interval, so the motion
    /// eases out over 0.5 s; the final assignment snaps to the exact target. Input stays locked
    /// from OnTable until the rotation or the table event ends.
    /// </summary>
    IEnumerator ITablePartsRotation()
    {
        AudioController.Play("move_table");

        ++table_tapcount;

        var starttime = Time.timeSinceLevelLoad;
        var diff = Time.timeSinceLevelLoad - starttime;
        var interval = 0.5f;
        var target = Quaternion.Euler(0, 0, 60 * table_tapcount);

        while (diff < interval)
        {
            bgup.tableparts.LocalRotation = Quaternion.Lerp(bgup.tableparts.LocalRotation, target, diff / interval);
            yield return null;
            diff = Time.timeSinceLevelLoad - starttime;
        }
        yield return null;
        bgup.tableparts.LocalRotation = target;

        // Example: successive taps take the counter from 2 to 6, with targets of 120, 180, 240,
        // 300 and 360 degrees; the fifth tap reaches 6 and starts the table event.
        if (table_tapcount >= 6)
        {
            yield return ITableEvent();
        }
        else
        {
            yield return null;
            EventLock(false, true);
        }
    }

    IEnumerator ITableEvent()
    {
        // The flag is set before any wait so OnTable routes later taps to the close-up.
        Session.SetBool("st3_tableparts_event", true);
        yield return stagebehavior.IAudioLengthWait("lock_open");

        stagebehavior.OnBgUpNoEventShow("中華風(内)のテーブルアップ");

        EventLock(true, true);
        yield return CoroutineCommon.Wait(0.5f);
        EventLock(false, true);
        TextWindowShow_Stage("テーブルパーツ回転後");
    }

    /// <summary>
    /// Called by the ShelfLock on every tap with its live key list, and taps are ignored until the
    /// list is as long as the answer. With a four-key answer, taps one to three return early and
    /// the fourth is compared. A mismatch calls Error, which disables the buttons and, after
    /// err_interval, clears the keys through Init.
    /// </summary>
    void DrawerLockCheck(List<int> values)
    {
        if (GetTextWindow.IsActive == true)
        {
            GetTextWindow.OnClose_NoSound();
        }

        if (values.Count < drawerlock_answer.Count) return;

        if (MyExtention.ListEqual(values, drawerlock_answer) == true)
        {
            bgup.shelflock.Finish();

            bgup.drawercovers[0].IsActive = false;
            bgup.drawercovers[1].IsActive = true;

            StartCoroutine(IDrawerLockSucces());
        }
        else
        {
            bgup.shelflock.Error();
            TextWindowShow_Common("不正解");
        }
    }
    IEnumerator IDrawerLockSucces()
    {
        EventLock(true, true);

        yield return stagebehavior.IAudioLengthWait("lock_open");
        OnBgUpClose();

        EventLock(true, true);
        yield return CoroutineCommon.Wait(0.5f);
        bgup.drawer.CoverOpen();
        yield return CoroutineCommon.Wait(0.5f);

        EventLock(false, true);
        TextWindowShow_Stage("引き出し開ける");
    }

    public void PostTextShow()
    {
        if (bgup.postcovers[0].IsRender == false)
        {
            TextWindowShow_Stage("中華風(外)の郵便受け");
        }
        else
        {
            TextWindowShow_Common("中華風(外)の郵便受け");
        }
    }

    public void OnGetJewel()
    {
        item.jewel.IsActive = false;
        GetItem.ItemGet("st3_item_magatama", "勾玉", true);
        GetUpScreen.NoEventShow("勾玉");

        TextWindowShow_Stage("勾玉ゲット");
    }

    /// <summary>
    /// With the jewel selected, the post covers are switched and the jewel is used up; IUseJewel
    /// opens the post after the jewel sound.
    /// </summary>
    public void OnUseJewel()
    {
        if (GetItem.SelectedItem == "勾玉")
        {
            bgup.postcovers[0].IsColl = false;
            bgup.postcovers[0].IsRender = true;
            bgup.postcovers[1].IsActive = true;

            GetItem.ItemUsed("勾玉");
            GetUpScreen.RemoveUpObj("勾玉");

            EventLock(true, true);
            StartCoroutine(IUseJewel());
        }
        else
        {
            TextWindowShow_Common("開かない");
        }
    }

    IEnumerator IUseJewel()
    {
        yield return stagebehavior.IAudioLengthWait("magatama", 0.5f);
        EventLock(true, true);

        bgup.post.CoverOpen();
        yield return stagebehavior.IAudioLengthWait("lock_open");

        EventLock(false, true);
        TextWindowShow_Common("開いた");
    }

    public void OnGetLetter()
    {
        item.letter.IsActive = false;

        AudioController.Play("get");

        EventLock(true, true);

        StartCoroutine(IGetLetter());
    }

    /// <summary>
    /// Picking up the letter ends the stage: its text and up view play under an input lock, then
    /// IClear runs.
    /// </summary>
    IEnumerator IGetLetter()
    {
        yield return CoroutineCommon.Wait(0.5f);
        yield return TextWindowEventShow_Stage("手紙ゲット");

        EventLock(true, true);

        AudioController.Play("paper");
        GetUpScreen.NoEventShow("手紙");

        EventLock(true, true);

        yield return IClear();
    }
    #endregion
}
