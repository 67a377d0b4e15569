/*
 * Builds the NGUI stage-select screen. Awake makes sure stage 1 is marked released. Init turns the
 * base entry into one entry per label, reads each stage's release and clear flags from
 * PlayerPrefs, and lays the entries out in the grid. Start then fades in or finishes a locked
 * fade, and may show an interstitial ad. A tapped entry's number becomes a scene name such as
 * Stage03, and IOnButton plays a sound, locks the fade and starts the transition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using StageExtension;

namespace UI.StageSelect
{
    public class UIStageSelect : MonoBehaviour
    {
        //---------------------------------------------------------------------------
        //! タッチを受け付けるかどうか
        private bool istap = false;

        [SerializeField]
        private UIStageLevel baselevel = null;

        [SerializeField]
        //---------------------------------------------------------------------------
        //! ステージ
        [Malee.Reorderable]
        private StringList labels;

        //---------------------------------------------------------------------------
        //! 開始
        //---------------------------------------------------------------------------
        private void Awake()
        {
            // Written only when the key is missing, so stage 1 is open on first launch; an
            // existing value is left alone.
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
            AudioController.PlayMusic("op_end");

            if (!CameraFade.IsActive)
            {
                CameraFade.SetCameraActive(true);
            }

            // Entries are built before the fade, so they are in place when the screen appears.
            yield return StartCoroutine(Init());

            // Without a lock, this scene runs its own 0.5 second Out fade; with a lock, it only
            // clears the lock.
            if (!CameraFade.IsFadeLock)
            {
                yield return CameraFade.Start(CameraFade.Mode.Out, 0.5f);
            }
            else
            {
                CameraFade.IsFadeLock = false;
            }

            // Random.Range with ints returns 0 to 99, so a showrate of 30 shows the ad on 30 of
            // 100 rolls. The roll is skipped when no AdInterstitial instance exists.
            if ((AdInterstitial.Instance) && (Random.Range(0, 100) < Act.ActData.GetInt("stselect_showrate")))
            {
                AdInterstitial.Instance.StageSelectAdShow();
            }
        }

        //---------------------------------------------------------------------------
        //! 初期化
        private IEnumerator Init()
        {
            var fontcolor = Color.white;
            ColorUtility.TryParseHtmlString("#4C2D1E", out fontcolor);

            var grid = baselevel.Parent.GetComponent<UIGrid>();

            for (var i = 0; i < labels.Length; ++i)
            {
                UIStageLevel newlevel = null;

                // The first entry is the base itself; every later one is a copy added under the
                // same parent.
                if (i == 0)
                {
                    newlevel = baselevel.GetComponent<UIStageLevel>();
                }
                else
                {
                    newlevel = NGUITools.AddChild(baselevel.Parent, baselevel.gameObject).GetComponent<UIStageLevel>();
                }
                // Entries are numbered from 1 to match the stageN keys; for example, i = 0 reads
                // stage1_release.
                newlevel.Index = i + 1;
                newlevel.OnButtonClick += OnButtonTap;

                var releasetag = PublicMethod.StringBuild("stage", (i + 1), "_release");
                // Only a stored 1 counts; missing keys read as 0, meaning locked and not cleared.
                var isrelease = (PlayerPrefs.GetInt(releasetag, 0) == 1);
                newlevel.SetRelease(isrelease, labels[i]);

                if (newlevel.IsRelease)
                {
                    newlevel.Selection = labels[i];
                    var cleartag = PublicMethod.StringBuild("stage", (i + 1), "_clear");
                    newlevel.IsClear = (PlayerPrefs.GetInt(cleartag, 0) == 1);
                }
                else
                {
                    newlevel.IsClear = false;
                }

                grid.AddChild(newlevel.Cache);

                // Yields one frame per entry, spreading creation over frames.
                yield return null;
            }

            if (grid != null)
            {
                // Reposition lays out the grid once all entries have been added.
                grid.Reposition();
            }

            yield return null;
        }

        //---------------------------------------------------------------------------
        //! ステージ選択
        public void OnStage(int index)
        {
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
            StartCoroutine(IOnButton("Home"));
        }

        //---------------------------------------------------------------------------
        //! ボタン
        public void OnButtonTap(int value)
        {
            if (CameraFade.IsActive
            || istap)
            {
                return;
            }

            // d2 pads to two digits: 3 gives Stage03 and 12 gives Stage12. Names SceneMerge does
            // not recognise fall back to Home.
            string scenename = PublicMethod.StringBuild("Stage", value.ToString("d2"));
            scenename = SceneMerge.IsStage(scenename) ? scenename : "Home";

            StartCoroutine(IOnButton(scenename));
        }

        private IEnumerator IOnButton(string scenename)
        {
            AudioController.StopMusic(0.5f);
            // istap is set before the first yield, so it is already true when StartCoroutine
            // returns and any further tap is ignored.
            istap = true;
            var audio = AudioController.Play("btn_move");
            // Waits the clip length, or 0.5 seconds if no audio object was returned.
            yield return CoroutineCommon.Wait(audio ? audio.clipLength : 0.5f);
            CameraFade.IsFadeLock = true;
                
            yield return CameraFade.Trans(1.0f, scenename);
        }
    }
}
