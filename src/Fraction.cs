/*
 * Drag-and-drop alignment puzzle: a part released inside its own frame snaps to the frame's center
 * and has IsColl cleared, and OnAlign is raised once no part has IsColl left. Each release handler
 * calls SetParts with a fixed index. Init sets IsColl back on every part unless the puzzle is
 * solved, and Finish clears it on all of them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Fraction : MonoBehaviour
{
    /// <summary>
    /// ranges[i] is the frame for parts[i]; Awake wires indices 0 to 2 by hand, so both lists need
    /// at least three entries.
    /// </summary>
    [SerializeField]
    private List<BoxCollider2D> ranges;

    [SerializeField]
    private List<DragMoveObject> parts;

    private int flag;

    // タップしたかどうか
    private bool istap;

    // 板の正解を受け取る
    public bool IsAnswer { get; private set; }

    // タップ時に正解判定を行うかどうか
    public event Func<bool> OnMouseDonw;

    // 全ての板がそれぞれの枠に入ったら呼ぶ
    public event Action OnAlign;

    void Awake()
    {
        parts[0].OnMouseUpEvent += Parts0_UpEvent;
        parts[1].OnMouseUpEvent += Parts1_UpEvent;
        parts[2].OnMouseUpEvent += Parts2_UpEvent;

        for (int i = 0; i < parts.Count; ++i)
        {
            parts[i].OnMouseDonwEvent += OnMouseDonwEvent;
        }
    }

    // 板を初期化
    public void Init()
    {
        if (IsAnswer == true) return;

        for (int i = 0; i < parts.Count; ++i)
        {
            parts[i].IsColl = true;
        }
    }

    // 正解時に呼ぶ
    public void Finish()
    {
        IsAnswer = true;

        for (int i = 0; i < parts.Count; ++i)
        {
            parts[i].IsColl = false;
        }
    }

    /// <summary>
    /// 板をタップしたら呼ばれるメソッド
    /// </summary>
    bool OnMouseDonwEvent()
    {
        if (OnMouseDonw == null)
        {
            return false;
        }
        else
        {
            return OnMouseDonw();
        }
    }

    /// <summary>
    /// 板を離したら呼ぶメソッド
    /// </summary>
    void Parts0_UpEvent(DragMoveObject value)
    {
        SetParts(0, value);
    }
    void Parts1_UpEvent(DragMoveObject value)
    {
        SetParts(1, value);
    }
    void Parts2_UpEvent(DragMoveObject value)
    {
        SetParts(2, value);
    }

    void SetParts(int index, DragMoveObject value)
    {
        var pos = value.Position;
        // z is zeroed before the bounds test so the part's depth alone cannot keep it out of its
        // frame.
        pos.z = 0;

        if (ranges[index].bounds.Contains(pos) == true)
        {
            value.IsColl = false;
            value.Position = ranges[index].bounds.center;
        }

        // isend ends false only if every part has IsColl false, since the loop stops at the first
        // part that still has it; with no parts it stays true and OnAlign is not raised.
        bool isend = true;

        for (int i = 0; i < parts.Count; ++i)
        {
            isend = parts[i].IsColl;
            if (isend == true) break;
        }

        if (isend == false)
        {
            if (OnAlign != null) OnAlign();
        }
    }
}
