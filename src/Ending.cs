/*
 * Runs the ending scene. After the fade handoff, Start plays the ending music and, one second
 * later, the eye animation. EyeAnimaFinish then drives a fixed script: two white transitions, text
 * pages ed1 to ed5, sound cues, a shake and the whale reveal, and finally it shows the GUI.
 * FadeinFinish and EyeAnimaFinish are public entry points that only start their coroutines. The
 * button handlers open the review page, compose a mail, or leave for Home or Select. istap and
 * CameraFade.IsActive together keep a second scene change from starting.
 */
using UnityEngine;
using System.Collections;

public class Ending : MonoBehaviour
{
    [SerializeField]
    private UI.UIToolBar toolbar = null;

    /// <summary>テキストウィンドウ</summary>
    [SerializeField]
    private UI.UITextWindow textwindow = null;

    /// <summary>UI</summary>
    [SerializeField]
    private Animator gui = null;

    /// <summary>
    /// Turned off by the callback of the first white transition in IEyeAnimaFinish.
    /// </summary>
    [SerializeField]
    private GameObject effectcamera;

    [SerializeField]
    private Animator eye = null;

    [SerializeField]
    private SpriteRenderer fader = null;

    /// <summary>
    /// Hidden until the second white transition's callback enables it.
    /// </summary>
    [SerializeField]
    private SpriteRenderer whale = null;

    /// <summary>
    /// Enabled while the gogogo sound plays, and disabled again by the second transition's
    /// callback.
    /// </summary>
    [SerializeField]
    private Animator shake = null;

    //---------------------------------------------------------------------------
    //! すべて
    //---------------------------------------------------------------------------

    private bool istap = false;

    //---------------------------------------------------------------------------
    //! 初期化
    //---------------------------------------------------------------------------
    private void Awake()
    {
        // Awake runs before Start, so both UI parts are initialised before Start begins fading or
        // showing text.
        toolbar.Init();
        textwindow.Init();
    }

    //---------------------------------------------------------------------------
    //! 開始
    //---------------------------------------------------------------------------
    private IEnumerator Start()
    {
        AudioController.PlayMusic("ed");

        // A set IsFadeLock means the previous scene left through a locked CameraFade.Trans, as
        // OnButton does here. The lock is cleared and this scene only waits for that fade to end
        // instead of starting its own.
        if (CameraFade.IsFadeLock)
        {
            CameraFade.IsFadeLock = false;
            yield return new WaitWhile(() => { return CameraFade.IsActive; });
        }
        else
        {
            CameraFade.SetCameraActive(true);
            // With no handoff, the fade camera is turned on and an Out fade of 2 seconds runs
            // before the sequence.
            yield return CameraFade.Start(CameraFade.Mode.Out, 2.0f);
        }

        yield return IEDStart();
    }

    public void FadeinFinish()
    {
        // Starts the coroutine that shows the GUI half a second later.
        StartCoroutine(IFadeinFinish());
    }

    private IEnumerator IFadeinFinish()
    {
        yield return CoroutineCommon.Wait(0.5f);
        gui.gameObject.SetActive(true);
    }

    private IEnumerator ITextShow(float startwaittime, string calltag)
    {
        yield return CoroutineCommon.Wait(startwaittime);

        // Shows the page tagged calltag from the ed set and resumes only when the window's
        // coroutine has completed, so successive calls play one after another.
        yield return textwindow.OnGameOutShow("ed", calltag);
    }

    private IEnumerator ITextShow(float startwaittime, string calltag, float endwaittime)
    {
        yield return CoroutineCommon.Wait(startwaittime);

        yield return textwindow.OnGameOutShow("ed", calltag);

        yield return CoroutineCommon.Wait(endwaittime);
    }

    private IEnumerator IEDStart()
    {
        yield return CoroutineCommon.Wait(1.0f);
        eye.Play("start");
    }

    public void EyeAnimaFinish()
    {
        StartCoroutine(IEyeAnimaFinish());
    }

    private IEnumerator IEyeAnimaFinish()
    {
        // First white transition, with timings 0.5 and 3.0. Its callback hides the effect camera
        // and the fader sprite.
        yield return CameraFade.Trans(0.5f, 3.0f, Color.white, () =>
        {
            effectcamera.SetActive(false);
            fader.enabled = false;
        });

        yield return ITextShow(1.0f, "ed1");
        yield return ITextShow(1.0f, "ed1_1");

        // The gogogo sound starts together with the shake and runs through page ed2. It is stopped
        // with a 0.2 argument just before the geyser sound starts.
        AudioController.Play("gogogo");

        shake.enabled = true;

        yield return ITextShow(1.0f, "ed2");

        AudioController.Stop("gogogo", 0.2f);
        AudioController.Play("geyser");

        // Second white transition: its callback stops the shake and reveals the whale sprite.
        yield return CameraFade.Trans(0.5f, 3.0f, Color.white, () => { shake.enabled = false; whale.enabled = true; });

        yield return ITextShow(3.0f, "ed3");
        yield return ITextShow(2.0f, "ed3_1");
        yield return ITextShow(2.0f, "ed4");
        yield return ITextShow(1.0f, "ed5");

        AudioController.StopMusic(1.0f);
        // Waits one frame after the music stop call, then shows the GUI with the closing buttons.
        yield return null;
        gui.gameObject.SetActive(true);
    }

    //---------------------------------------------------------------------------
    //! ボタン ホーム
    //---------------------------------------------------------------------------
    public void OnReview()
    {
        // The item_up sound is played only when an AudioController instance exists.
        if (SingletonMonoBehaviour<AudioController>.Instance)
        {
            AudioController.Play("item_up");
        }

        // Stores a review flag of 1 in PlayerPrefs and sets AdInterstitial.IsExclusion before
        // opening the review URL read from Act.ActData.
        PlayerPrefs.SetInt("レビュー", 1);
        AdInterstitial.IsExclusion = true;

        Application.OpenURL(Act.ActData.GetString("reviewurl"));
    }

    public void OnNotReview()
    {
        OnHome();
    }

    public void OnHome()
    {
        // Ignores the tap while a fade runs or after a button has already been accepted. istap is
        // never cleared here, so only one scene change can start from this object.
        if (CameraFade.IsActive
        || istap)
        {
            return;
        }
        istap = true;
        StartCoroutine(OnButton("Home"));
    }

    public void OnSelect()
    {
        if (CameraFade.IsActive
        || istap)
        {
            return;
        }
        istap = true;
        StartCoroutine(OnButton("Select"));
    }

    public void OnMail()
    {
        AudioController.Play("btn");

        // メールアドレス
        var toAddress = "support@mail.example";

        // 件名 (日本語を入れるとソフトウェアキーボードの変換中文字になってしまう)
        var title = PublicMethod.StringBuild("android", " ", "1.0.2", " ", "伝説の虹", "：不具合報告");
        // The subject passes through MyEscapeURL before it is placed after ?subject= in the mailto
        // string.
        title = PublicMethod.StringBuild(PublicMethod.MyEscapeURL(title));

        // 送信
        var senddata = PublicMethod.StringBuild("mailto:", toAddress, "?subject=", title);

        Application.OpenURL(senddata);
    }

    private IEnumerator OnButton(string scenename, IEnumerator ienumerator = null)
    {
        AudioController.StopMusic(0.5f);
        var audio = AudioController.Play("btn");
        // Waits for the button clip's length so the sound is heard before the transition; if Play
        // returned no audio object, the wait is zero.
        yield return new WaitForSeconds(audio ? audio.clipLength : 0.0f);

        // Setting IsFadeLock before Trans tells the next scene's Start to wait on this fade
        // instead of starting its own.
        CameraFade.IsFadeLock = true;
        yield return CameraFade.Trans(0.5f, scenename);
    }
}
