/*
 * Stage-select screen built from uGUI buttons placed in the Inspector. Init numbers each button by
 * its list position, applies the stageN release and clear flags from PlayerPrefs, and subscribes
 * OnStage. Start then handles the fade and may show an ad. Taps on locked stages, taps during a
 * fade, and taps after one has been accepted are ignored. Accepted taps clear
 * AdInterstitial.IsExclusion, lock the fade and move to StageNN or Home.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Malee;

namespace UI.StageSelect
{
    public class UIStageSelectUGUI : MonoBehaviour
    {
        //---------------------------------------------------------------------------
        //! タッチを受け付けるかどうか
        private bool istap = false;

        //---------------------------------------------------------------------------
        //! ボタンリスト
        [SerializeField]
        [Malee.Reorderable]
        private UIStageLevelUGUIList buttons = null;

        //---------------------------------------------------------------------------
        //! 開始
        //---------------------------------------------------------------------------
        private void Awake()
        {
            // Written only when the key is missing, which opens stage 1 on first launch.
            if (!PlayerPrefs.HasKey("stage1_release"))
            {
                PlayerPrefs.SetInt("stage1_release", 1);

            }
        }

        //---------------------------------------------------------------------------
        //! 開始
        //---------------------------------------------------------------------------
        private IEnumerator Start()
        {
            if (!CameraFade.IsActive)
            {
                CameraFade.SetCameraActive(true);
            }

            yield return StartCoroutine(Init());

            if (!CameraFade.IsFadeLock)
            {
                yield return CameraFade.Start(CameraFade.Mode.Out, 0.5f);
            }
            else
            {
                CameraFade.IsFadeLock = false;
            }

            // Same 0..99 roll as the NGUI screen, with 50 passed as a second argument to GetInt.
            if ((AdInterstitial.Instance) && (Random.Range(0, 100) < Act.ActData.GetInt("stselect_showrate", 50)))
            {
                AdInterstitial.Instance.StageSelectAdShow();
            }
        }

        private IEnumerator Init()
        {
            for (var no = 0; no < buttons.Count; ++no)
            {
                // Null slots are skipped but still use up a number, so list position and stage
                // number stay aligned: slot 4 is always stage 5.
                if (buttons[no] == null) { continue; }

                var stage_tag = PublicMethod.StringBuild("stage", (no + 1), "_release");
                var clear_tag = PublicMethod.StringBuild("stage", (no + 1), "_clear");
                var isrelease = (PlayerPrefs.GetInt(stage_tag, 0) == 1);
                var isclear = (PlayerPrefs.GetInt(clear_tag, 0) == 1);
                buttons[no].Index = no + 1;
                buttons[no].IsRelease = isrelease;
                buttons[no].IsClear = isclear;
                // Init runs once from Start, so each button gets one subscription.
                buttons[no].OnLevelClick += OnStage;
            }

            yield return null;
        }

        //---------------------------------------------------------------------------
        //! ステージ選択
        public void OnStage(UIStageLevelUGUI button)
        {
            // Locked buttons are rejected here as well as being shown as locked.
            if (CameraFade.IsActive
            || istap
            || !button.IsRelease)
            {
                return;
            }

            // IsExclusion, which the review buttons in the ending and result scenes set to true,
            // is cleared when leaving this screen.
            AdInterstitial.IsExclusion = false;
            // For example, Index 7 gives Stage07; no scene check is made here.
            string scenename = PublicMethod.StringBuild("Stage", button.Index.ToString("d2"));
            StartCoroutine(IOnButton(scenename));
        }

        //---------------------------------------------------------------------------
        //! ボタン ホーム
        public void OnHome()
        {
            if (CameraFade.IsActive
            || istap)
            {
                return;
            }

            AdInterstitial.IsExclusion = false;
            StartCoroutine(IOnButton("Home"));
        }

        private IEnumerator IOnButton(string scenename)
        {
            AudioController.StopMusic(0.5f);
            istap = true;
            // Home plays btn and any stage plays get. Unlike UIStageSelect, there is no wait
            // before the transition.
            AudioController.Play((scenename == "Home") ? "btn" : "get");
            CameraFade.IsFadeLock = true;
                
            yield return CameraFade.Trans(1.0f, scenename);
        }
    }
}
