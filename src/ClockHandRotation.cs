/*
 * Drives a clock puzzle with hour, minute and second hands. pushcounts holds hour 0–11, minute
 * 0–59 and second 0–59. Each tap updates a count, plays a sound and starts IRote, which animates
 * the hands for 0.1 s of real time, handles carries and passes pushcounts to OnCheck. isrotation
 * blocks taps until that animation ends, and IsAnswer blocks them entirely.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClockHandRotation : MonoBehaviour
{
    [SerializeField, Malee.Reorderable]
    StageExtension.BgObjEventList hands = null;

    List<int> pushcounts = new List<int>()
    {
        {0},
        {0},
        {0}
    };
    /// <summary>
    /// mincount and secocount total the minutes and seconds added since the last carry; reaching 60
    /// advances the next larger unit.
    /// </summary>
    int mincount = 0;
    int secocount = 0;

    public event StageExtension.PushedKeyCheck OnCheck;

    public bool IsAnswer { get; set; }

    bool isrotation = false;

    void Awake()
    {
        mincount = pushcounts[1];
    }

    public void OnHourTap()
    {
        if (IsAnswer || isrotation)
        {
            return;
        }

        isrotation = true;
        // Hour wraps 11 to 0. An hour tap resets the minute count and the minute tally, and IRote
        // turns the minute hand back to zero.
        pushcounts[0] = pushcounts[0] >= 11 ? 0 : pushcounts[0] + 1;
        pushcounts[1] = 0;
        mincount = 0;

        if( SingletonMonoBehaviour<AudioController>.Instance != null )
        {
            AudioController.Play("btn");
        }

        StartCoroutine(IRote(0, 0));
    }

    public void OnMinuteTap( int addmin )
    {
        if( IsAnswer || isrotation )
        {
            return;
        }

        isrotation = true;
        int temp = pushcounts[1] + addmin;
        // The wrap subtracts 60 once, so it holds while the sum stays below 120: 55 plus 10 gives
        // 5.
        pushcounts[1] = temp >= 60 ? temp - 60 : temp;
        mincount += addmin;

        if (SingletonMonoBehaviour<AudioController>.Instance != null)
        {
            AudioController.Play("btn");
        }

        StartCoroutine(IRote(1, addmin));
    }

    public void OnSecondTap( int addsecond )
    {
        if (IsAnswer || isrotation)
        {
            return;
        }

        isrotation = true;
        int temp = pushcounts[2] + addsecond;
        pushcounts[2] = temp >= 60 ? temp - 60 : temp;

        if (SingletonMonoBehaviour<AudioController>.Instance != null)
        {
            AudioController.Play("btn");
        }

        secocount += addsecond;
        StartCoroutine(IRote(2, addsecond));
    }

    IEnumerator IRote( int index, int addclock )
    {
        float starttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - starttime;
        float interval = 0.1f;

        // 30° per hour step (360/12) and 6° per minute or second step (360/60). The negative angle
        // turns the hand clockwise.
        float rote = index == 0 ? 30.0f : 6.0f;
        Quaternion target = Quaternion.Euler(0, 0, rote * -pushcounts[index]);

        Vector3 houreuler = hands[0].LocalRotation.eulerAngles;
        // The smaller hand creeps forward with the larger one: 0.5° per added minute for the hour
        // hand (30/60) and 0.1° per added second for the minute hand (6/60). The addclock offset
        // is applied once, to the current angle.
        Quaternion hourtarget = Quaternion.Euler(0, 0, houreuler.z - 0.5f * addclock);

        Vector3 mineuler = hands[1].LocalRotation.eulerAngles;
        Quaternion mintarget = Quaternion.Euler(0, 0, mineuler.z - 0.1f * addclock);

        // Lerps from the current rotation toward the target with t = elapsed/0.1. It uses
        // realtimeSinceStartup, so the time scale does not affect it, and the loop ends with an
        // exact snap to the target.
        while (diff <= interval)
        {
            if (index == 1)
            {
                hands[0].LocalRotation = Quaternion.Lerp(hands[0].LocalRotation, hourtarget, diff / interval);
            }
            else if (index == 0)
            {
                hands[1].LocalRotation = Quaternion.Lerp(hands[1].LocalRotation, Quaternion.identity, diff / interval);
            }
            hands[index].LocalRotation = Quaternion.Lerp(hands[index].LocalRotation, target, diff / interval);
            yield return null;

            diff = Time.realtimeSinceStartup - starttime;
        }

        hands[index].LocalRotation = target;

        // Carry check, e.g. minute 55 with mincount 55 plus 5 gives minute 0, mincount 60, and the
        // hour advances. Because of else-if, at most one carry happens per call.
        if (mincount >= 60)
        {
            mincount = 0;
            pushcounts[0] = pushcounts[0] >= 11 ? 0 : pushcounts[0] + 1;
        }
        else if (secocount >= 60)
        {
            secocount = 0;
            pushcounts[1] = pushcounts[1] >= 59 ? 0 : pushcounts[1] + 1;
        }

        if (index == 1)
        {
            hands[0].LocalRotation = hourtarget;
        }
        else if (index == 2)
        {
            hands[1].LocalRotation = mintarget;
        }

        if (OnCheck != null)
        {
            OnCheck(pushcounts);
        }

        isrotation = false;
    }
}
