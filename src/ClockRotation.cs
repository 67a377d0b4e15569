/*
 * Turns handles in 30° steps through 12 positions, with values holding each handle's position (11
 * wraps to 0). A tap plays a sound and runs IRotation through CoroutineCommon. While it runs, the
 * game's event lock is on and the handle's collider is off. After the 0.1 s animation it passes
 * values to OnCheck, snaps the handle and unlocks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClockRotation : MonoBehaviour
{
    [SerializeField, Malee.Reorderable]
    StageExtension.BgObjEventList handles = null;
    [SerializeField, Malee.Reorderable]
    StageExtension.BgObjEventList buttons = null;

    /// <summary>
    /// Needs at least as many entries as there are handles; each value is a step count from 0 to
    /// 11.
    /// </summary>
    [SerializeField]
    List<int> values = null;

    public bool IsAnswer
    {
        get;
        set;
    }

    public event StageExtension.PushedKeyCheck OnCheck;

    public void OnHandlesTap( int index )
    {
        if (IsAnswer)
        {
            return;
        }

        AudioController.Play("lock_btn");
        CoroutineCommon.Start(IRotation(index));
    }

    IEnumerator IRotation(int index)
    {
        Singleton<BaseGameManager>.Instance.EventLock(true);

        handles[index].IsColl = false;
        float starttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - starttime;
        float interval = 0.1f;

        values[index] = values[index] >= 11 ? 0 : values[index] + 1;

        // Step 3, for example, gives -90°: a quarter turn clockwise.
        Quaternion target = Quaternion.Euler(0f, 0f, -30 * values[index]);

        while (diff <= interval)
        {
            handles[index].LocalRotation = Quaternion.Lerp(handles[index].LocalRotation, target, diff / interval);
            yield return null;

            diff = Time.realtimeSinceStartup - starttime;
        }

        yield return null;

        // OnCheck sees the new value before the final snap, and may set IsAnswer.
        if( OnCheck != null )
        {
            OnCheck(values);
        }

        handles[index].LocalRotation = target;
        // An answer reached during OnCheck keeps this handle's collider off.
        if (IsAnswer == false)
        {
            handles[index].IsColl = true;
        }
        Singleton<BaseGameManager>.Instance.EventLock(false);
    }

    /// <summary>
    /// Acts on the separate buttons list, not on the handles.
    /// </summary>
    public void CollDisable()
    {
        for( int i = 0; i < buttons.Count; i++ )
        {
            buttons[i].IsColl = false;
        }
    }
}
