/*
 * Button-sequence lock: each tap grays and disables the tapped button, appends its index to a key
 * list, and raises OnPushButton and then OnCheck with that list. A listener judges the entry and
 * calls Finish or Error. Update keeps every button disabled for a short tap delay, or a longer
 * delay after an error, then restores colors and input. When an error delay ends, Init runs and
 * clears the entered keys.
 */
using Malee;
using System;
using System.Collections.Generic;
using UnityEngine;
using StageExtension;

public class ShelfLock : MonoBehaviour
{
    // 入力したキーの応答を受け取る
    public event Action OnPushButton;
    public event PushedKeyCheck OnCheck;

    [SerializeField, Reorderable]
    private Collider2DList buttons;

    private float starttime;

    public bool IsAnswer { get; set; }

    // エラー状態かどうか
    public bool IsError { get; private set; }

    // タップしたかどうか
    private bool istap;

    [SerializeField]
    private float tap_interval = 0.05f;    
    [SerializeField]
    private float err_interval = 1f;
    
    /// <summary>
    /// Collects every index tapped since the last Init; Finish does not clear it.
    /// </summary>
    private List<int> pushkeys = new List<int>();
    /// <summary>
    /// renders and initcolors are filled together in Awake, and only for buttons that have a
    /// SpriteRenderer.
    /// </summary>
    private List<SpriteRenderer> renders = new List<SpriteRenderer>();
    private List<Color> initcolors = new List<Color>();

    void Awake()
    {
        starttime = 0;

        // 各ボタンの色を取得しておく
        for (int i = 0; i < buttons.Count; ++i)
        {
            var sprender = buttons[i].GetComponent<SpriteRenderer>();
            if (sprender != null)
            {
                renders.Add(sprender);
                initcolors.Add(sprender.color);
            }
        }
    }

    // ロックを初期化
    public void Init()
    {
        // Init does nothing once the lock is solved, so a solved lock cannot be reset.
        if (IsAnswer == true) return;

        pushkeys.Clear();

        starttime = 0;

        IsError = false;
        istap = false;

        // ボタンの色を戻す
        for (int i = 0; i < renders.Count && i < initcolors.Count; ++i)
        {
            renders[i].color = initcolors[i];
        }

        // ボタンを押してもいいようにする
        for (int i = 0; i < buttons.Count; ++i)
        {
            buttons[i].enabled = true;
        }
    }
    // 不正解だった際に呼ぶ
    public void Error()
    {
        IsError = true;

        starttime = Time.timeSinceLevelLoad;

        // ボタンを押せないようにする
        for (int i = 0; i < buttons.Count && i < renders.Count; ++i)
        {
            buttons[i].enabled = false;
            renders[i].color = Color.gray;
        }
    }

    // インスペクターから呼んでね
    public void OnButtonTap(int index)
    {
        if (IsAnswer == true || IsError == true) return;

        istap = true;

        buttons[index].enabled = false;
        renders[index].color = Color.gray;
        starttime = Time.timeSinceLevelLoad;

        AudioController.Play("lock_btn");

        // 押したキーをリストに加える
        pushkeys.Add(index);
        InvokePushEvent();
    }

    private void InvokePushEvent()
    {
        // ボタンが押されたことを通知する
        if (OnPushButton != null) OnPushButton();

        // チェック処理を呼ぶ
        if (OnCheck != null)
        {
            // Listeners get the live pushkeys list rather than a copy, so it grows with each tap.
            OnCheck(pushkeys);
        }
    }

    // 正解時に呼んでね
    public void Finish()
    {
        IsAnswer = true;

        for (int i = 0; i < buttons.Count; ++i)
        {
            buttons[i].enabled = false;
        }

        for (int i = 0; i < renders.Count && i < initcolors.Count; ++i)
        {
            renders[i].color = initcolors[i];
        }
    }

    void Update()
    {
        if (IsAnswer == true) return;

        // With no tap and no error pending, the error branch still runs with starttime 0, so for
        // the first err_interval seconds after the level loads the buttons stay disabled.
        if (IsError == false && istap == true)
        {
            InitButton(tap_interval);
        }
        else
        {
            InitButton(err_interval);
        }
    }


    void InitButton(float interval)
    {
        // ボタンを押せないようにする
        for (int i = 0; i < buttons.Count; ++i)
        {
            buttons[i].enabled = false;
        }

        // Example: a tap at 10.00 s with tap_interval 0.05 keeps every button disabled until a
        // frame at 10.05 s or later, and then colors and input come back together.
        var diff = Time.timeSinceLevelLoad - starttime;

        if (diff >= interval)
        {
            starttime = 0;
            istap = false;

            for (int i = 0; i < renders.Count && i < initcolors.Count; ++i)
            {
                renders[i].color = initcolors[i];
            }

            // ボタンを押せるようにする
            for (int i = 0; i < buttons.Count; ++i)
            {
                buttons[i].enabled = true;
            }

            if (IsError == true)
            {
                Init();
            }
        }
    }
}
