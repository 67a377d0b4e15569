/*
 * Runs one escape stage that starts at the "壊れた船" location, gives the diary, and plays the opening
 * dialogue. Taps on scene objects grant items, use the selected item or open covers. A button lock
 * guards a treasure box, and its OnCheck result either finishes the lock and opens the box or
 * shows an error. Using the translation book on the wall starts the closing sequence, and
 * FadeInFinish then runs IClear and hands off to the clear screen. Multi-step events hold input
 * with EventLock and release it at the end.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Malee;
using UnityEngine;
using AdExtension;
using EscapeSystem;
using UI;

public class Stage02 : BaseGameManager
{
    #region Bindアイテム
    /// <summary>
    /// Scene objects that are hidden once picked up.
    /// </summary>
    [System.Serializable]
    public class Item
    {
        [SerializeField]
        public StageExtension.BgObjEventList knifes;
        public BgObjEvent coinbook;
        public BgObjEvent translatebook;
    }

    [SerializeField]
    private Item item;
    #endregion

    #region Bind操作オブジェクト
    [SerializeField]
    private SpriteGroupTweenAlpha bg_statue;
    [SerializeField]
    private TweenExtension.TweenObject up_statue;
    [SerializeField]
    private SpriteRenderer rope;

    [SerializeField]
    private BgObjEvent shipcover;

    [SerializeField]
    private CountLock boxlock;
    /// <summary>
    /// Exact key-index sequence the box lock must produce, compared in BoxLockCheck.
    /// </summary>
    [SerializeField]
    private List<int> boxlock_answer;

    [SerializeField]
    private Collider2D boxcover;
    [SerializeField]
    private BoxCover boxcover_obj;
    [SerializeField]
    private SpriteGroupTweenAlpha coin;

    [SerializeField]
    private Animator camera_anima;
    [SerializeField]
    private SpriteGroupTweenAlpha fadein;
    [SerializeField]
    private GameObject dust;
    #endregion

    protected override IEnumerator IInit()
    {
        yield return base.IInit();

        BgMove("壊れた船", "壊れた船");

        stagebehavior.Init(this);
        stagebehavior.SetLocation("壊れた船");

        // The clear screen fades over fadetime before its event only when a fade time is set and
        // clearanima is on; IClear uses the same test.
        if (fadetime > 0 && clearanima)
        {
            GetClear.FadeInit(fadetime, GetClear.EventStart);
        }

        GetClear.OnShow += IClean;

        OnBgShowEvent += (bgtag) => { OnBgShow(bgtag); };
        OnBgCloseEvent += (bgtag) => { OnBgClose(bgtag); };

        GetItem.ItemGet("st1_item_diary", "日記");

        boxlock.OnCheck += BoxLockCheck;
        // Any key press dismisses an open text window silently so it does not cover the lock.
        boxlock.OnPushButton += () =>
        {
            if (GetTextWindow.IsActive == true)
            {
                GetTextWindow.OnClose_NoSound();
            }
        };
    }

    #region 開始、終了
    protected override IEnumerator IFadeEnd()
    {
        // The toolbar lock is set again after every awaited step so input stays blocked for the
        // whole opening; only the last line releases it.
        EventLock(ToolBarType.All, true);

        yield return base.IFadeEnd();

        AudioController.PlayMusic("outside");

        yield return CoroutineCommon.Wait(0.5f);
        yield return TextWindowEventShow_Stage("開始イベント1");

        EventLock(ToolBarType.All, true);

        yield return CoroutineCommon.Wait(0.5f);
        GetUpScreen.NoEventShow("日記開く");

        EventLock(ToolBarType.All, true);

        yield return CoroutineCommon.Wait(0.5f);
        yield return TextWindowEventShow_Common("日記内容");

        GetUpScreen.Close();

        EventLock(ToolBarType.All, true);

        yield return CoroutineCommon.Wait(0.5f);
        yield return TextWindowEventShow_Stage("開始イベント2");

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

    /// <summary>
    /// Closes every up view, plays the clear text over a looping water sound, then stops the audio,
    /// hides the banner if an ad manager exists and starts the clear screen.
    /// </summary>
    IEnumerator IClear()
    {
        AllBgUpClose();
        GetUpScreen.AllClose(false);

        EventLock(ToolBarType.All, true);

        AudioController.Play("water1_loop");
        yield return TextWindowEventShow_Stage("クリア");

        EventLock(ToolBarType.All, true);

        AudioController.Stop("water1_loop", 0.2f);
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
    /// Leaving the treasure-box view resets an unsolved lock through Init, or silently closes the
    /// box cover once the lock is solved.
    /// </summary>
    void OnBgClose(string bgtag)
    {
        if (bgtag == "洞窟の宝箱" && boxlock.IsAnswer == false)
        {
            boxlock.Init();
        }
        else if (bgtag == "洞窟の宝箱" && boxlock.IsAnswer == true)
        {
            boxcover_obj.CoverClose(false);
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

    /// <summary>
    /// Locks input and moves the statue after its dialogue; StatueMoveFinish releases the lock 0.5
    /// s after it is called.
    /// </summary>
    public void OnStatue()
    {
        EventLock(true, true);

        StartCoroutine(IOnStatue());
    }
    IEnumerator IOnStatue()
    {
        yield return TextWindowEventShow_Stage("像移動前");

        EventLock(true, true);

        AudioController.Play("statue");

        up_statue.IsColl = false;
        bg_statue.Play();
        up_statue.PlayForward();
    }

    public void StatueMoveFinish()
    {
        StartCoroutine(IStatueMoveFinish());
    }
    IEnumerator IStatueMoveFinish()
    {
        yield return CoroutineCommon.Wait(0.5f);
        EventLock(false, true);

        TextWindowShow_Stage("像移動後");
    }

    /// <summary>
    /// Enabling boxcover here makes the treasure box tappable from this point; every knife object
    /// is hidden and the box lock is reset.
    /// </summary>
    public void OnGetKnife()
    {
        boxcover.enabled = true;
        for (int i = 0; i < item.knifes.Count; ++i)
        {
            item.knifes[i].IsActive = false;
        }

        GetItem.ItemGet("st2_item_knife", "小刀", true);
        GetUpScreen.NoEventShow("小刀");

        TextWindowShow_Stage("小刀ゲット");

        boxlock.Init();
    }

    /// <summary>
    /// Checked in order: while the rope is shown, only a selected knife cuts it and anything else
    /// gives the common text; once it is cut and shipcover is still enabled, a tap opens the ship
    /// cover.
    /// </summary>
    public void OnRope()
    {
        if (rope.enabled == true)
        {
            if(GetItem.SelectedItem == "小刀")
            {
                AudioController.Play("swish");
                rope.enabled = false;
                GetItem.ItemUsed("小刀");
                GetUpScreen.RemoveUpObj("小刀");

                TextWindowShow_Stage("ロープ切る");
            }
            else
            {
                TextWindowShow_Common("紐など");
            }
        }
        else if (shipcover.enabled == true)
        {
            if(GetTextWindow.IsActive == true)
            {
                GetTextWindow.OnClose_NoSound();
            }

            AudioController.Play("box");
            rope.enabled = false;
            shipcover.IsActive = false;
        }
    }

    public void OnGetCoinBook()
    {
        item.coinbook.IsActive = false;

        GetItem.ItemGet("st2_item_coin_zukan", "コイン本", true);
        GetUpScreen.NoEventShow("コイン本");

        TextWindowShow_Stage("コイン本ゲット");
    }

    /// <summary>
    /// Until the lock is solved, the tap opens the lock view instead of the box.
    /// </summary>
    public void OnBoxCover()
    {
        if (boxlock.IsAnswer == true)
        {
            boxcover_obj.CoverOpen();
        }
        else
        {
            stagebehavior.OnBgUpShow("洞窟の宝箱ロック");
        }
    }

    /// <summary>
    /// Receives the full list of entered key indices. An exact match with boxlock_answer finishes
    /// the lock, enables the box cover collider and starts the opening. Anything else calls Error
    /// and shows the incorrect text, with no length check first.
    /// </summary>
    void BoxLockCheck(List<int> values)
    {
        if (GetTextWindow.IsActive == true)
        {
            GetTextWindow.OnClose_NoSound();
        }

        if (MyExtention.ListEqual(values, boxlock_answer) == true)
        {
            boxlock.Finish();

            boxcover.enabled = true;

            StartCoroutine(IBoxLockSucces());
        }
        else
        {
            boxlock.Error();
            TextWindowShow_Common("不正解");
        }
    }
    /// <summary>
    /// Waits for the lock-open sound, closes the lock view, and opens the cover half a second
    /// later, so the box opens only after the view is gone.
    /// </summary>
    IEnumerator IBoxLockSucces()
    {
        EventLock(true, true);

        yield return stagebehavior.IAudioLengthWait("lock_open");
        yield return CoroutineCommon.Wait(0.5f);

        OnBgUpClose();
        yield return CoroutineCommon.Wait(0.5f);

        boxcover_obj.CoverOpen();

        EventLock(false, true);
        TextWindowShow_Common("開いた");
    }

    /// <summary>
    /// Starts the coin fade and locks input; CoinAlphaFinish unlocks it 0.5 s after it is called
    /// and shows the follow-up text.
    /// </summary>
    public void OnCoin()
    {
        AudioController.Play("coin");

        coin.IsColl = false;
        coin.Play();
        EventLock(true, true);
    }
    public void CoinAlphaFinish()
    {
        StartCoroutine(ICoinAlphaFinish());
    }
    IEnumerator ICoinAlphaFinish()
    {
        yield return CoroutineCommon.Wait(0.5f);
        EventLock(false, true);

        yield return null;

        TextWindowShow_Stage("コイン透過後");
    }

    public void OnGetTranslateBook()
    {
        item.translatebook.IsActive = false;

        GetItem.ItemGet("st2_item_translation_book", "翻訳本", true);
        GetUpScreen.NoEventShow("翻訳本");

        TextWindowShow_Stage("翻訳本ゲット");
    }

    /// <summary>
    /// Only the translation book triggers the ending, and it is used up before the locked water
    /// sequence starts.
    /// </summary>
    public void OnWall()
    {
        if (GetItem.SelectedItem == "翻訳本")
        {
            if (GetTextWindow.IsActive == true)
            {
                GetTextWindow.OnClose_NoSound();
            }

            GetItem.ItemUsed("翻訳本");
            GetUpScreen.RemoveUpObj("翻訳本");

            EventLock(true, true);
            StartCoroutine(IWaterEvent());
        }
        else
        {
            TextWindowShow_Common("洞窟の文字");
        }
    }

    /// <summary>
    /// After the decoding text it closes all views, shows dust, and runs the rumble with the camera
    /// animator. It then stops the rumble and starts the water sound and the fade-in tween;
    /// clearing continues in FadeInFinish.
    /// </summary>
    IEnumerator IWaterEvent()
    {
        yield return TextWindowEventShow_Stage("解読");

        EventLock(ToolBarType.All, true);

        yield return CoroutineCommon.Wait(1f);

        AllBgUpClose();
        GetUpScreen.AllClose(false);

        EventLock(ToolBarType.All, true);

        yield return CoroutineCommon.Wait(0.5f);
        dust.SetActive(true);

        yield return CoroutineCommon.Wait(0.5f);
        yield return TextWindowEventShow_Stage("地響き前");

        EventLock(ToolBarType.All, true);

        AudioController.Play("gogogo");
        camera_anima.enabled = true;

        yield return CoroutineCommon.Wait(0.5f);
        yield return TextWindowEventShow_Stage("地響き");

        EventLock(ToolBarType.All, true);

        yield return CoroutineCommon.Wait(1f);

        AudioController.Stop("gogogo", 0.2f);

        AudioController.Play("water1");
        fadein.Play();
    }
    public void FadeInFinish()
    {
        StartCoroutine(IClear());
    }
    #endregion
}
