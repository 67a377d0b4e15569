/*
 * Runs the title screen. Awake marks the home transition and picks a background by whether
 * "stage8_clear" is saved. Start fades the screen and then shows ads and the title along one of
 * three paths, chosen by the "transit_severcheck" flag and AdUtility.IsAd. The guarded button
 * handlers share the istap flag and the CameraFade state to allow one scene change per visit, and
 * every scene change goes through IOnButton.
 */
using System.Collections;
using UnityEngine;

public class Home : MonoBehaviour {
    [SerializeField] ActPackage actpackage;
	[SerializeField] private AdEscapeBanner escape;
    [SerializeField] private GameObject dialog;
    [SerializeField] private Animator title;
    [SerializeField] private Animator bloom_anima;
    [SerializeField] private UnityStandardAssets.ImageEffects.BloomOptimized bloom;
    [SerializeField] private System.Collections.Generic.List<GameObject> bgs; // 0: 短縮演出 1: アニメ演出

    private bool iscleared;
    private bool istap;
    private bool isotherescape;

    private void Awake() {
        BlackBord.SetBool("transit_home", true);
        // bgs[0] is shown until that stage is cleared, and bgs[1] after.
        iscleared = (PlayerPrefs.GetInt("stage8_clear") == 1);
        bgs[0].SetActive(!iscleared);
        bgs[1].SetActive(iscleared);
    }

    /// <summary>
    /// 初期化処理.
    /// </summary>
    IEnumerator Start() {

        #region 画面フェード処理
        // The fade camera is activated only on the first pass, before "transit_severcheck" has
        // been stored.
        if (!BlackBord.GetBool("transit_severcheck")) {
            CameraFade.SetCameraActive(true);
        }
        #endregion

        GameInit();

		escape.Init();

        #region 広告処理.
        if (AdExtension.Singleton<AdInterstitial>.Instance != null) {
            AdExtension.Singleton<AdInterstitial>.Instance.Init();
        }
        if (BlackBord.GetBool("transit_severcheck")) {
            if (AdUtility.IsAd) {
                // エスケイプ広告.
                var ispackage = false;
                // When the package is hidden, the escape banner and the title show. This handler
                // is attached before Show, so it is in place when Show runs.
                actpackage.OnHide += () => {
                    AudioController.Play("btn_close");
                    escape.Show();
                    title.Play("show");
                };
                actpackage.OnLoaded += (success, message) => {
                    ispackage = true;
                };
                // Waits for OnLoaded whether the load succeeded or not, because ispackage is set
                // regardless of the success argument.
                if (actpackage.EnableDisplay()) {
                    actpackage.Load();
                    yield return new WaitWhile(() => !ispackage);
                }
                // Releases the fade lock and waits until no fade is running before showing the
                // package.
                CameraFade.IsFadeLock = false;
                yield return new WaitWhile(() => CameraFade.IsActive);
                actpackage.Show();
            }
            else {
                CameraFade.IsFadeLock = false;
                yield return new WaitWhile(() => CameraFade.IsActive);
                AdShow();
            }
        }
        else {
            // On the first visit the screen fades out over 0.5 seconds, then the flag is recorded
            // so later visits take the branch above.
            yield return CameraFade.Start(CameraFade.Mode.Out, 0.5f);
            BlackBord.SetBool("transit_severcheck", true);
            AdShow();
        }        
        #endregion
        AudioController.PlayMusic("title");
    }

	private void AdShow() {
		// The banner needs both ads on and the recorded flag, while the title animation plays in
		// every case.
		if (AdUtility.IsAd && BlackBord.GetBool("transit_severcheck")) {
			escape.Show();
		}
        title.Play("show");
	}

    /// <summary>
    /// スタートボタン押下処理.
    /// </summary>
    public void OnGameStart() {
        // Taps are ignored while a fade runs or after a transition has begun, so a double tap
        // cannot load a scene twice.
        if (CameraFade.IsActive || istap) {
            return;
        }
        istap = true;
        StartCoroutine(IOnButton("OP", isstart: true));
    }

    /// <summary>
    /// 「はい」押下処理.
    /// </summary>
    public void OnDialogYes() {
        if (dialog != null) {
            dialog.SetActive(false);
        }
        // Sets istap so the guarded buttons ignore taps while the scene loads.
        istap = true;
        StartCoroutine(IOnButton("Stage01", isstart: true));
    }

    /// <summary>
    /// 「いいえ」押下処理.
    /// </summary>
    public void OnDialogNo() {
        if (dialog != null) {
            dialog.SetActive(false);
        }
        istap = true;
        // Differs from OnDialogYes only by switching the character before loading the same scene.
        UI.CharaSwitch.Change();
        StartCoroutine(IOnButton("Stage01", isstart: true));
    }

    /// <summary> ステージ選択押下処理. </summary>
    public void OnStageSelect() {
        if (CameraFade.IsActive || istap) {
            return;
        }
        istap = true;
        StartCoroutine(IOnButton("Select"));
    }

    /// <summary>
    /// 他のエスケープ遊び押下時処理.
    /// </summary>
    public void OnOtherEscape() {
        isotherescape = true;
        var url = "https://game-studio.example/escape"; // 公式サイト
        Application.OpenURL(url);
    }

    /// <summary>
    /// プリズンボタン押下時の処理.
    /// </summary>
    /// <param name="scenename"> シーン名. </param>
    private IEnumerator IOnButton(string scenename, bool isstart=false) {

        // Hides the banner only when the ad manager exists and ads are on.
        if (AdExtension.Singleton<AdManager>.Instance != null && AdUtility.IsAd) {
			escape.Hide();
        }

        AudioController.Play("get");
        // Locks the fade before starting the 0.5-second transition to the named scene.
        CameraFade.IsFadeLock = true;
        yield return CameraFade.Trans(0.5f, scenename);
    }

    #region 問い合わせ
    public void OnMail() {
        if (CameraFade.IsActive || istap) {
            return;
        }
        AudioController.Play("btn");
        var to = "support@game-studio.example";
        // The subject joins platform, app version, title and a report label with spaces, and is
        // URL-escaped before it goes into the mailto link.
        var subject = PublicMethod.StringBuild("android", " ", "1.0.2", " ", "伝説の虹", "：不具合報告");
        subject = PublicMethod.StringBuild(PublicMethod.MyEscapeURL(subject));
        var url = PublicMethod.StringBuild("mailto:", to, "?subject=", subject);
        Application.OpenURL(url);
    }
    #endregion

    /// <summary>
    /// コンテニュー.
    /// </summary>
    public void OnContinue() {
        StartCoroutine(IOnButton("Stage01"));
    }

    /// <summary>
    /// プライバシーポリシー押下時の処理.
    /// </summary>
    public void OpenPolicy() {
        if (CameraFade.IsActive || istap) {
            return;
        }
        AudioController.Play("btn");
        Application.OpenURL("https://game-studio.example/api/template/escape/privacypolicy.html");
    }

    /// <summary>
    /// ゲームデータの初期化.
    /// </summary>
    void GameInit() {
    }

    public void BloomAnimaFinish() {
        // Stops the bloom animator, then fixes the threshold at 0.1 and the intensity at 0.6
        // before showing the title.
        bloom_anima.enabled = false;
        bloom.threshold = 0.1f;
        bloom.intensity = 0.6f;
        title.Play("show");
    }

    public void TitleAnimaFinish() {
        // The rainbow state plays on animator layer 1, and only after the clear is saved.
        if (iscleared) {
            title.Play("rainbow", 1);
        }
    }

    public void OnSoundControl() {
        // Opens the volume panel only when its singleton exists.
        if (Singleton<UGUISoundVolume>.Instance) {
            Singleton<UGUISoundVolume>.Instance.Show();
        }
    }
}
