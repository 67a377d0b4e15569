/*
 * Runs a swap puzzle. The first tap raises a content; the next tap lowers it again and, if it hit
 * a different content, swaps the two sprites. orders records which original index sits in each
 * slot and is passed to OnCheck after each swap. IsAnswer blocks further input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChangeLock : MonoBehaviour
{
    [SerializeField, Malee.Reorderable]
    StageExtension.BgObjEventList contents = null;
    int pre_index = 0;

    bool iscontent_up = false;

    /// <summary>
    /// Starts as 0..n-1. Tapping 0 then 2 on three contents turns [0,1,2] into [2,1,0].
    /// </summary>
    List<int> orders = new List<int>();
    float init_ypos = 0;

    public bool IsAnswer
    {
        get;
        set;
    }

    public event Action<List<int>> OnCheck;
    // Use this for initialization
    void Awake()
    {
        IsAnswer = false;
        for (int i = 0; i < contents.Count; i++)
        {
            orders.Add(i);
        }
        if (contents.Count > 0)
        {
            // Used by PointReset as the resting height for every content.
            init_ypos = contents[0].LocalPosition.y;
        }
    }

    public void ContentsShow()
    {
        for (int i = 0; i < contents.Count; i++)
        {
            contents[i].IsRender = true;
        }
    }

    public void PointReset()
    {
        for (int i = 0; i < contents.Count; i++)
        {
            contents[i].LocalPosition = contents[i].LocalPosition.SetY(init_ypos);
        }
    }

    public void OnContents(int index)
    {
        if (IsAnswer)
        {
            return;
        }

        if (iscontent_up == false)
        {
            iscontent_up = true;
            pre_index = index;
            // Raising and lowering by the same 0.2 returns the first pick to where it started.
            contents[pre_index].LocalPosition += Vector3.up * 0.2f;
        }
        else
        {
            iscontent_up = false;
            contents[pre_index].LocalPosition += Vector3.down * 0.2f;

            // Tapping the raised content again just lowers it, with no swap and no check.
            if (pre_index != index)
            {
                Sprite temp = contents[pre_index].sprite;
                contents[pre_index].sprite = contents[index].sprite;
                contents[index].sprite = temp;
                //記録配列入れ替え
                int idtemp = orders[pre_index];

                orders[pre_index] = orders[index];
                orders[index] = idtemp;

                if (OnCheck != null)
                {
                    OnCheck(orders);
                }
            }
        }
    }
}
