/*
 * Runs a three-tab hint panel for the current stage. Init hides the canvas, hooks ad movie events
 * and starts IDataDL. IDataDL loads three texts through hintdl into datas: a hint, a hint and an
 * answer, matching tab indices 0, 1 and 2. It then opens tab 0. OnTab shows tab 0 at once but
 * gates tabs 1 and 2 behind a Session flag, and while that flag is unset the dialog offers a
 * movie. OnMovieYes sets the flag and plays the movie, and MovieEvent then shows datas[selecttab]
 * after a short wait. Show and Close_NoSE toggle the canvas, the ads and the music in opposite
 * directions.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using System;
using EscapeSystem;
using AdExtension;

namespace UI
{
    public class UIHint : MonoBehaviour
    {
        [SerializeField]
        private GameObject body = null;

        [SerializeField]
        private Canvas canvas = null;

        [SerializeField]
        private HintTextDL hintdl;

        /// <summary>
        /// IDataDL reads indices 0, 1 and 2, so at least three entries are needed.
        /// </summary>
        [SerializeField]
        private string[] paths;

        [SerializeField]
        private Text u_contents = null;

        [SerializeField]
        private TextMeshProUGUI tmp_contents = null;

        [SerializeField]
        private ScrollRect scrollrect = null;


        [SerializeField]
        private List<GameObject> tabactives = null;

        [SerializeField]
        private List<GameObject> logos = null;

        [SerializeField]
        private Dialog dialog;

        /// <summary>
        /// Session key built in OnTab and reused by OnMovieYes, so a tab must be chosen before a
        /// movie is accepted.
        /// </summary>
        private string checktag = null;

        /// <summary>
        /// Kept across the movie so AnswerShow knows which text to reveal; it is set even when
        /// OnTab returns early.
        /// </summary>
        private int selecttab = 0;

        private int stageindex = 0;

        /// <summary>
        /// Filled in tab order by IDataDL and holds nothing until its first load completes.
        /// </summary>
        private List<string> datas = new List<string>();

        #region プロパティ
        public string TextContents
        {
            // Prefers the legacy Text; the TextMeshPro label is used only when it is unset, and
            // with neither set the getter gives an empty string and the setter does nothing.
            get
            {
                string value = string.Empty;
                if (u_contents != null)
                {
                    value = u_contents.text;
                }
                else if (tmp_contents != null)
                {
                    value = tmp_contents.text;
                }
                return value;
            }
            set
            {
                if (u_contents != null)
                {
                    u_contents.text = value;
                }
                else if (tmp_contents != null)
                {
                    tmp_contents.text = value;
                }
            }
        }

        public event Action OnShow;
        public event Action OnClose;
        #endregion


        /// <summary>
        /// Confirm dialog shown before a movie; its Text property follows the same
        /// Text-then-TextMeshPro rule as TextContents.
        /// </summary>
        [System.Serializable]
        public class Dialog
        {
            public GameObject body;

            public Text u_infotext;
            public TextMeshProUGUI tmp_infotext;

            [SerializeField]
            private List<GameObject> buttons;

            public bool IsActive
            {
                get
                {
                    return body.activeSelf;
                }
                set
                {
                    body.SetActive(value);
                }
            }


            public string Text
            {
                get
                {
                    string value = string.Empty;
                    if (u_infotext != null)
                    {
                        value = u_infotext.text;
                    }
                    else if (tmp_infotext != null)
                    {
                        value = tmp_infotext.text;
                    }
                    return value;
                }
                set
                {
                    if (u_infotext != null)
                    {
                        u_infotext.text = value;
                    }
                    else if (tmp_infotext != null)
                    {
                        tmp_infotext.text = value;
                    }
                }
            }

            /// <summary>
            /// The getter reads only the first button, so it needs a non-empty list and treats that
            /// button as the state of all; the setter changes every button.
            /// </summary>
            public bool IsButtonActive
            {
                get
                {
                    return buttons[0].activeSelf;
                }
                set
                {
                    for (int i = 0; i < buttons.Count; i++)
                    {
                        buttons[i].SetActive(value);
                    }
                }
            }
        }

        /// <summary>
        /// Set once all three texts are loaded, so a repeated IDataDL skips loading but still
        /// resets to tab 0.
        /// </summary>
        public bool IsDLFinish
        {
            get;
            private set;
        }

        public bool IsActive
        {
            get
            {
                return canvas.enabled;
            }
            set
            {
                canvas.enabled = value;
            }
        }


        /// <summary>
        /// Removing a handler that was never added has no effect on a C# event, so this runs the
        /// same whether or not Init subscribed.
        /// </summary>
        private void OnDestroy()
        {
            AdInterstitial.OnMovieEvent -= MovieEvent;
            if (AdInterstitial.Instance != null)
            {
                AdInterstitial.Instance.MovieDispose();
            }
        }

        public void Init()
        {
            if (IsActive)
            {
                IsActive = false;
            }
            // Passed to every hintdl.Init call in IDataDL.
            stageindex = SceneMerge.GetActiveSceneID();
            if (AdInterstitial.Instance != null)
            {
                // The static event is hooked only when an ad instance exists; without one
                // MovieFinish never runs.
                AdInterstitial.OnMovieEvent += MovieEvent;
            }
            if (dialog.IsActive)
            {
                dialog.IsActive = false;
            }
            StartCoroutine(IDataDL());

            // Scene 8 starts with the first logo hidden; OnTab later sets both logos per tab.
            if (SceneMerge.GetActiveSceneID() == 8)
            {
                logos[0].SetActive(false);
            }
        }

        /// <summary>
        /// Only FINISH and CLOSE lead to MovieFinish; any other state is ignored.
        /// </summary>
        private void MovieEvent(string movietype, AdExtension.MovieState state, object log)
        {
            if (state == AdExtension.MovieState.FINISH
                || state == AdExtension.MovieState.CLOSE)
            {
                MovieFinish();
            }
        }

        /// <summary>
        /// Each hintdl.Init result is awaited before GetData reads it, so the three loads run one
        /// after another; the third is read under the key answer rather than hint.
        /// </summary>
        private IEnumerator IDataDL()
        {
            if (!IsDLFinish)
            {
                yield return hintdl.Init(stageindex, new string[] { paths[0] });
                datas.Add(hintdl.GetData("hint"));

                yield return hintdl.Init(stageindex, new string[] { paths[1] });
                datas.Add(hintdl.GetData("hint"));

                yield return hintdl.Init(stageindex, new string[] { paths[2] });
                datas.Add(hintdl.GetData("answer"));

                IsDLFinish = true;
            }
            // Waits one frame before opening tab 0, on the first run and on every later one.
            yield return null;
            Hint01Show();
        }

        public void Show()
        {
            Show(true);
        }

        /// <summary>
        /// Close_NoSE undoes each of these steps: the canvas is disabled, the rectangle is swapped
        /// back for both banners and music resumes.
        /// </summary>
        public void Show(bool issound)
        {
            AudioController.PauseMusic(0f);
            if (issound)
            {
                AudioController.Play("up");
            }
            IsActive = true;
            if(OnShow != null)
            {
                OnShow();
            }
            if (AdManager.Instance)
            {
                AdManager.Instance.BannerHide();
                AdManager.Instance.RectangleShow("上段レクタングル");
            }
            

        }

        /// <summary>
        /// Plays the close sound, then runs the silent close; callers that need no sound use
        /// Close_NoSE directly.
        /// </summary>
        public void Close()
        {
            Sound_Close();
            Close_NoSE();
        }

        public void Close_NoSE()
        {
            IsActive = false;
            if(OnClose != null)
            {
                OnClose();
            }
            if (AdManager.Instance)
            {
                AdManager.Instance.RectangleHide();
                AdManager.Instance.BannerShow("上段バナー");
                AdManager.Instance.BannerShow("下段バナー");
            }
            AudioController.UnpauseMusic(0f);
        }

        /// <summary>
        /// Reselecting the visible tab returns early with no sound or refresh, but selecttab is
        /// still updated first.
        /// </summary>
        public void OnTab(int index)
        {
            selecttab = index;
            if (tabactives[selecttab].activeSelf)
            {
                return;
            }
            Sound_OK();
            for (int i = 0; i < tabactives.Count; i++)
            {
                tabactives[i].SetActive(i == index);
            }
            dialog.Text = string.Empty;
            dialog.IsActive = false;

            // Logo 0 shows on tabs 0 and 1, logo 1 only on tab 2.
            logos[0].SetActive(!(index == 2));
            logos[1].SetActive(index == 2);

            // Tab 0 is never gated. For example, OnTab(2) with the flag unset shows the dialog,
            // while with the flag set it shows datas[2], the answer text.
            if (index == 0)
            {
                TextContents = datas[index];
            }
            else
            {
                // Tabs 1 and 2 build the key from the same argument.
                checktag = PublicMethod.StringBuild("hint_and_answer");
                if (!Session.GetBool(checktag))
                {
                    // When a movie is ready the dialog asks to watch it, using the first word for
                    // tab 1 and the second for tab 2; otherwise it shows a try-later message.
                    if (AdInterstitial.IsMovie)
                    {
                        string word = index == 1 ? "ヒント" : "答え";
                        dialog.Text = string.Format("動画を視聴して\n{0}を見ますか？", word);
                        TextContents = string.Empty;
                        dialog.IsActive = true;
                    }
                    else
                    {
                        dialog.Text = "時間をしばらくおいて\n再度ご視聴下さい";
                        TextContents = string.Empty;
                        dialog.IsActive = false;
                        dialog.IsActive = true;
                    }
                }
                else
                {
                    TextContents = datas[index];
                }
            }
            // Makes Unity rebuild canvas layouts now, so the changed text is measured in this
            // frame.
            Canvas.ForceUpdateCanvases();
        }

        /// <summary>
        /// Uses selecttab, so it reveals whichever tab was current when the movie ended.
        /// </summary>
        private void AnswerShow()
        {
            TextContents = datas[selecttab];
        }

        private void Sound_OK()
        {
            AudioController.Play("btn");
        }

        private void Sound_Close()
        {
            AudioController.Play("btn_close");
        }

        /// <summary>
        /// Resets the view to tab 0 without sound and without changing the logos or selecttab.
        /// </summary>
        private void Hint01Show()
        {
            for (int i = 0; i < tabactives.Count; i++)
            {
                tabactives[i].SetActive(i == 0);
            }
            TextContents = datas[0];
            dialog.IsActive = false;
        }


        /// <summary>
        /// The Session flag is set before the movie plays, so from then on OnTab shows tabs 1 and 2
        /// directly.
        /// </summary>
        public void OnMovieYes()
        {
            dialog.IsActive = false;
            Session.SetBool(checktag, true);
            Sound_OK();
            if (AdInterstitial.Instance != null)
            {
                AdInterstitial.Instance.MovieShow();
            }
        }

        /// <summary>
        /// Declining returns to the first hint tab.
        /// </summary>
        public void OnMovieNo()
        {
            Hint01Show();
            Sound_Close();
        }

        /// <summary>
        /// Hands AnswerShow to CoroutineCommon.Wait with a 0.1 delay instead of calling it inside
        /// the ad callback.
        /// </summary>
        private void MovieFinish()
        {
            CoroutineCommon.Wait(0.1f, AnswerShow);
        }
    }
}
