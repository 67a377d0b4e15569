/*
 * Models a dial lock whose values are indices into sprites, read from each dial's starting sprite
 * in Awake. A tap raises OnPush and blocks further taps while ITurn waits interval seconds. ITurn
 * then moves that dial on by one, wrapping after the last sprite, and passes the whole value list
 * to OnCheck. Finish marks the lock answered and disables every dial.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ダイヤル錠: タップしたダイヤルが一目盛り回る.
/// </summary>
public class Cylinder : MonoBehaviour
{
    [SerializeField, Malee.Reorderable]
    StageExtension.ButtonSpriteList dials = null;

    // ダイヤルの目盛りの絵
    [SerializeField]
    List<Sprite> sprites = null;

    // 一目盛り回る時間(秒)
    [SerializeField]
    float interval = 0.2f;

    List<int> values = new List<int>();

    bool isturn;

    // ダイヤルを回し始めたら呼ぶ
    public event Action OnPush;

    // 回し終わったら値を渡す
    public event StageExtension.PushedKeyCheck OnCheck;

    public bool IsAnswer { get; set; }

    void Awake()
    {
        for (int i = 0; i < dials.Count; i++)
        {
            // A starting sprite that is not in the list gives IndexOf -1, which is clamped to 0.
            values.Add(Mathf.Max(0, sprites.IndexOf(dials[i].GetSprite)));
        }
    }

    // インスペクターから呼んでね
    public void OnDialTap(int index)
    {
        if (IsAnswer || isturn)
        {
            return;
        }

        if (OnPush != null)
        {
            OnPush();
        }
        StartCoroutine(ITurn(index));
    }

    IEnumerator ITurn(int index)
    {
        isturn = true;
        dials[index].IsColl = false;
        AudioController.Play("lock_btn");

        for (float time = 0; time < interval; time += Time.deltaTime)
        {
            yield return null;
        }

        // Wraps around; with 4 sprites, value 3 becomes 0.
        values[index] = (values[index] + 1) % sprites.Count;
        dials[index].GetSprite = sprites[values[index]];
        // If Finish ran during the turn, the dial stays disabled.
        dials[index].IsColl = !IsAnswer;
        isturn = false;

        if (OnCheck != null)
        {
            OnCheck(values);
        }
    }

    // 正解時に呼んでね
    public void Finish()
    {
        IsAnswer = true;
        for (int i = 0; i < dials.Count; i++)
        {
            dials[i].IsColl = false;
        }
    }
}
