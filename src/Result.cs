/*
 * Drives the result screen. After the fade handoff and a two-second wait, Start plays the
 * background move animation. BgAnimaEvent, called with an event tag, starts the credit animations;
 * on finish it also shows the GUI 1.5 seconds later. The button handlers match the ending scene's,
 * except that declining a review only hides the review panel.
 */
using UnityEngine;
using System.Collections;

public class Result : MonoBehaviour
{
    //---------------------------------------------------------------------------
    //! すべて
    //---------------------------------------------------------------------------

    [SerializeField]
    private Animator bg_anima = null;

    [SerializeField]
    private Animator credit = null;

    [SerializeField]
    private GameObject review = null;

    [SerializeField]
    private Animator gui = null;

    private bool istap = false;

    //---------------------------------------------------------------------------
    //! 開始
    //---------------------------------------------------------------------------
    private IEnumerator Start()
    {
        // There is no else branch here: without the lock, this scene starts no fade of its own.
        if (CameraFade.IsFadeLock)
        {
            CameraFade.IsFadeLock = false;
            yield return new WaitWhile(() => { return CameraFade.IsActive; });
        }


        yield return CoroutineCommon.Wait(2.0f);

        bg_anima.Play("move");
    }

    public void BgAnimaEvent(string eventtag)
    {
        // Only the app and finish tags are handled; any other tag does nothing.
        switch (eventtag)
        {
            case "app":
                credit.Play("0_1_05");
                break;

            case "finish":
                credit.Play("1_0_1");
                // After finish, the GUI animation starts 1.5 seconds later through IWait.
                StartCoroutine(IWait());
                break;
        }
    }

    public void CreditFinish(string eventtag)
    {
    }

    private IEnumerator IWait()
    {
        yield return CoroutineCommon.Wait(1.5f);

        gui.Play("0_1_05");
    }

    //---------------------------------------------------------------------------
    //! ボタン ホーム
    //---------------------------------------------------------------------------
    public void OnReview()
    {
        if (SingletonMonoBehaviour<AudioController>.Instance)
        {
            AudioController.Play("item_up");
        }

        // Stores the review flag as 1 and sets AdInterstitial.IsExclusion before opening the
        // review URL from Act.ActData.
        PlayerPrefs.SetInt("レビュー", 1);
        AdInterstitial.IsExclusion = true;

        Application.OpenURL(Act.ActData.GetString("reviewurl"));
    }

    public void OnNotReview()
    {
        // Declining only hides the review panel; the scene stays as it is.
        review.SetActive(false);
    }

    public void OnHome()
    {
        // Blocks taps during a fade or after one tap was accepted. istap is never reset, so only
        // one scene change starts.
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
        title = PublicMethod.StringBuild(PublicMethod.MyEscapeURL(title));

        // 送信
        var senddata = PublicMethod.StringBuild("mailto:", toAddress, "?subject=", title);

        Application.OpenURL(senddata);
    }

    private IEnumerator OnButton(string scenename, IEnumerator ienumerator = null)
    {
        AudioController.StopMusic(0.5f);
        var audio = AudioController.Play("btn");
        // Waits the length of the button clip, or zero if no audio object was returned.
        yield return new WaitForSeconds(audio ? audio.clipLength : 0.0f);

        // The lock tells the next scene's Start to wait for this fade.
        CameraFade.IsFadeLock = true;
        yield return CameraFade.Trans(0.5f, scenename);
    }
}
