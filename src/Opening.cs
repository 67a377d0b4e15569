/*
 * Runs the opening scene. After the same fade handoff used by the other scenes, it starts the op
 * music and plays text pages op1 to op7 in order, one second apart. Partway through it switches to
 * the wave music and sound, then leaves for Stage01 with a locked fade.
 */
using UnityEngine;
using System.Collections;

public class Opening : MonoBehaviour
{
    [SerializeField]
    private UI.UIToolBar toolbar = null;

    /// <summary>テキストウィンドウ</summary>
    [SerializeField]
    private UI.UITextWindow textwindow = null;

    //---------------------------------------------------------------------------
    //! 初期化
    //---------------------------------------------------------------------------
    private void Awake()
    {
        toolbar.Init();
        textwindow.Init();
    }

    //---------------------------------------------------------------------------
    //! 開始
    //---------------------------------------------------------------------------
    private IEnumerator Start()
    {
        // A set IsFadeLock means the previous scene left with a locked transition, so the lock is
        // cleared and only that fade is awaited.
        if (CameraFade.IsFadeLock)
        {
            CameraFade.IsFadeLock = false;
            yield return new WaitWhile(() => { return CameraFade.IsActive; });
        }
        else
        {
            CameraFade.SetCameraActive(true);
            yield return CameraFade.Start(CameraFade.Mode.Out, 2.0f);
        }

        // Music starts only after the fade handling, whereas the ending scene starts its music
        // first.
        AudioController.PlayMusic("op");

        yield return IOPStart();
    }

    private IEnumerator IOPFinish()
    {
        CameraFade.IsFadeLock = true;
        AudioController.StopMusic(1.0f);
        yield return CameraFade.Trans(1.0f, "Stage01", 1.0f, Color.black);
    }

    private IEnumerator ITextShow(float startwaittime, string calltag)
    {
        yield return CoroutineCommon.Wait(startwaittime);

        yield return textwindow.OnGameOutShow("op", calltag);
    }

    private IEnumerator ITextShow(float startwaittime, string calltag, float endwaittime)
    {
        yield return CoroutineCommon.Wait(startwaittime);

        yield return textwindow.OnGameOutShow("op", calltag);

        yield return CoroutineCommon.Wait(endwaittime);
    }

    private IEnumerator IOPStart()
    {
        yield return ITextShow(1.0f, "op1");
        yield return ITextShow(1.0f, "op2");
        yield return ITextShow(1.0f, "op3");
        yield return ITextShow(1.0f, "op4");

        AudioController.PlayMusic("wave");

        yield return ITextShow(1.0f, "op5");

        AudioController.Play("wave");

        yield return ITextShow(1.0f, "op6");
        yield return ITextShow(1.0f, "op7");

        AudioController.StopMusic(0.2f);

        // Locking before Trans signals the next scene's Start to wait on this fade rather than run
        // its own.
        CameraFade.IsFadeLock = true;

        yield return CameraFade.Trans(1.0f, "Stage01");
    }
}
