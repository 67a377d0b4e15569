/*
 * Runs coroutines on a hidden Runner object that is created on first use and kept across scene
 * loads, so they outlive the scene that started them. Every Wait overload goes through IWait,
 * which skips one frame and then adds up frame times before calling the optional action.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// シーンをまたいで動くコルーチンの実行役 (見えないオブジェクト).
/// </summary>
public static class CoroutineCommon
{
    private class Runner : MonoBehaviour { }

    private static Runner instance;

    private static Runner GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("CoroutineCommon").AddComponent<Runner>();
                UnityEngine.Object.DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public static Coroutine Start(IEnumerator routine)
    {
        return GetInstance.StartCoroutine(routine);
    }

    /// <summary>
    /// StopCoroutine with an IEnumerator stops only the run that was started with that same
    /// enumerator object.
    /// </summary>
    public static void Stop(IEnumerator routine)
    {
        GetInstance.StopCoroutine(routine);
    }

    /// <summary> time 秒待つ (yield return で使う). </summary>
    public static Coroutine Wait(float time)
    {
        return Start(IWait(time, null));
    }

    /// <summary> 次のフレームで action を呼ぶ. </summary>
    public static Coroutine Wait(Action action)
    {
        return Start(IWait(0f, action));
    }

    /// <summary> time 秒後に action を呼ぶ. </summary>
    public static Coroutine Wait(float time, Action action)
    {
        return Start(IWait(time, action));
    }

    private static IEnumerator IWait(float time, Action action)
    {
        yield return null;
        // passed already includes the frame just skipped. For example, time 0 calls the action
        // right after that first frame.
        for (float passed = Time.deltaTime; passed < time; passed += Time.deltaTime)
        {
            yield return null;
        }
        if (action != null)
        {
            action();
        }
    }
}
