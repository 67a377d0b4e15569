/*
 * Tracks a full-screen fade as a static alpha, where 0 is clear and 1 is covered. The fade is
 * animated by coroutines on one CameraFade object, which is found or created on first use and kept
 * across scenes. Start fades one way. Trans fades in, runs an action or loads a scene, waits, then
 * fades out. Every coroutine is wrapped in IRun, so IsActive tells whether any of them is still
 * running. A scene-loading Trans stays covered after the load until IsFadeLock is cleared.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 画面全体を色で覆うフェード. 最初に使われた時に作られ, シーンをまたいで残る.
/// </summary>
public class CameraFade : MonoBehaviour
{
    public enum Mode
    {
        In,     // 色で覆う
        Out,    // 色を外す
    }

    private static CameraFade instance;

    // 現在の不透明度
    private static float alpha;

    // 実行中のフェード数
    private static int running;

    /// <summary> 遷移先のシーンが準備中の間 true にしておく. </summary>
    public static bool IsFadeLock { get; set; }

    /// <summary> フェード中なら true. </summary>
    public static bool IsActive
    {
        get { return running > 0; }
    }

    /// <summary> 読み込み中の文字を出しているか. </summary>
    public static bool IsLoadingTextShow { get; set; }

    private static CameraFade GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<CameraFade>();
                if (instance == null)
                {
                    instance = new GameObject("CameraFade").AddComponent<CameraFade>();
                }
                DontDestroyOnLoad(instance.gameObject);
                // A new instance means coroutines on the old one can no longer finish their
                // decrement, so the count restarts from zero.
                running = 0;
            }
            return instance;
        }
    }

    // アプリ起動時の状態
    [RuntimeInitializeOnLoadMethod]
    private static void Init()
    {
        IsFadeLock = false;
        IsLoadingTextShow = false;
        alpha = 0f;
        running = 0;
    }

    /// <summary> フェード用カメラの ON/OFF (ON で画面を覆った状態になる). </summary>
    public static void SetCameraActive(bool isactive)
    {
        // Jumps straight to covered or clear, with no animation.
        alpha = isactive ? 1f : 0f;
    }

    /// <summary> time 秒かけて覆う(In)/外す(Out). </summary>
    public static Coroutine Start(Mode mode, float time)
    {
        return GetInstance.StartCoroutine(IRun(IFade(mode, time)));
    }

    /// <summary> 覆って action を呼び, waittime 秒待って外す. </summary>
    public static Coroutine Trans(float time, float waittime, Action action)
    {
        return Trans(time, waittime, Color.black, action);
    }

    public static Coroutine Trans(float time, float waittime, Color fadecolor, Action action)
    {
        return GetInstance.StartCoroutine(IRun(ITrans(time, waittime, action, null)));
    }

    /// <summary> 覆ってシーンを読み込み, 新しいシーンの準備 (IsFadeLock) を待って外す. </summary>
    public static Coroutine Trans(float time, string scenename)
    {
        return Trans(time, scenename, 0f, Color.black);
    }

    public static Coroutine Trans(float time, string scenename, float waittime, Color fadecolor)
    {
        return GetInstance.StartCoroutine(IRun(ITrans(time, waittime, null, scenename)));
    }

    /// <summary> 読み込み中の文字を time 秒で消す. </summary>
    public static IEnumerator ILoadingTextFadeOut(float time)
    {
        yield return IWait(time);
        IsLoadingTextShow = false;
    }

    // 実行中として数える
    private static IEnumerator IRun(IEnumerator routine)
    {
        running++;
        // The decrement runs only after the nested routine has fully finished.
        yield return routine;
        running--;
    }

    private static IEnumerator ITrans(float time, float waittime, Action action, string scenename)
    {
        yield return IFade(Mode.In, time);

        if (action != null)
        {
            action();
        }

        if (scenename != null)
        {
            IsLoadingTextShow = true;
            SceneManager.LoadScene(scenename);
            // The frame yielded here gives LoadScene time to take effect. The loop then waits
            // until the new scene is active and IsFadeLock has been cleared.
            yield return null;
            while (SceneManager.GetActiveScene().name != scenename || IsFadeLock)
            {
                yield return null;
            }
        }

        yield return IWait(waittime);
        yield return IFade(Mode.Out, time);
    }

    private static IEnumerator IFade(Mode mode, float time)
    {
        float from = alpha;
        float to = mode == Mode.In ? 1f : 0f;
        // Starts from the current alpha. For example, at alpha 0.5, fading In over 1 s gives 0.75
        // at 0.5 s. With time 0 the loop is skipped and alpha is set straight away.
        for (float passed = 0; passed < time; passed += Time.deltaTime)
        {
            alpha = Mathf.Lerp(from, to, passed / time);
            yield return null;
        }
        alpha = to;

        if (mode == Mode.Out)
        {
            // 画面が見えたら読み込み中の文字も消える
            IsLoadingTextShow = false;
        }
    }

    private static IEnumerator IWait(float time)
    {
        for (float passed = 0; passed < time; passed += Time.deltaTime)
        {
            yield return null;
        }
    }
}
