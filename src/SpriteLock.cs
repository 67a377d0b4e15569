/*
 * A lock made of buttons whose sprites cycle through a shared list: Awake records each button's
 * starting index, each tap advances one index and reports the whole index list through OnCheck,
 * and Finish stops further input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// タップするたびに絵が順に変わるボタンのロック.
/// </summary>
public class SpriteLock : MonoBehaviour
{
    [SerializeField, Malee.Reorderable]
    StageExtension.ButtonSpriteList buttons = null;

    // ボタンが順に切り替わる絵
    [SerializeField]
    List<Sprite> sprites = null;

    List<int> values = new List<int>();

    // タップを受け付けるか (false を返すと受け付けない)
    public event Func<bool> OnPush;

    public event StageExtension.PushedKeyCheck OnCheck;

    public bool IsAnswer { get; set; }

    void Awake()
    {
        // 置かれている絵を初期値にする
        for (int i = 0; i < buttons.Count; i++)
        {
            // A button whose sprite is not in the list starts at index 0, since IndexOf returns
            // -1.
            values.Add(Mathf.Max(0, sprites.IndexOf(buttons[i].GetSprite)));
        }
    }

    // インスペクターから呼んでね
    public void OnButtonTap(int index)
    {
        // With several OnPush handlers only the last one's return value counts.
        if (IsAnswer || (OnPush != null && !OnPush()))
        {
            return;
        }

        AudioController.Play("lock_btn");
        // Wraps around: with 4 sprites, index 3 goes back to 0.
        values[index] = (values[index] + 1) % sprites.Count;
        buttons[index].GetSprite = sprites[values[index]];

        if (OnCheck != null)
        {
            OnCheck(values);
        }
    }

    // 正解時に呼んでね
    public void Finish()
    {
        IsAnswer = true;
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].IsColl = false;
        }
    }
}
