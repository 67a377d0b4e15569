/*
 * Drives a door that leads from a stage to its clear screen. Init reads the clear-animation and
 * fade settings from Act.ActData and registers ClearButtonAnimaEnd as the StageClear fade
 * callback. Open, OnTap and SetHalfOpen then start Animator states whose end handlers toggle the
 * door collider, the clear tap area and the background collision lock. ClearTransition shows the
 * stage clear either through that fade or at once. Init must run before the others, because every
 * path that reaches the manager uses the reference it stores.
 */
using EscapeSystem;
using EscapeSystem.ObjReference;
using System;
using System.Collections;
using UnityEngine;

namespace EscapeSystem.ObjReference
{
    /// <summary>
    /// シーン間遷移ドア.
    /// </summary>
    public class EscapeDoor : MonoBehaviour {
        [SerializeField] private Animator anima;
        /// <summary> ドア開閉の当たり判定. </summary>
        [SerializeField] private BoxCollider2D coll2d;
        /// <summary> クリア画面の当たり判定. </summary>
        [SerializeField] private GameObject clearcoll2d;

        /// <summary> ステージ管理者. </summary>
        private BaseGameManager manager;
        /// <summary> ドアが半開きであれば true を返す. </summary>
        private bool ishalfopen;
        /// <summary> フェードアウト時間. </summary>
        private float fadetime;
        /// <summary> クリア演出があるか否か. </summary>
        private bool clearanima;
        /// <summary> 半開き完成時の処理. </summary>
        private Action halfopenfinished;

        /// <summary> 上開きドアであれば true. </summary>
        public bool IsVertical { get; set; }
        /// <summary> 当たり判定の ON/OFF. </summary>
        public bool IsColl2D {
            get {
                // A door without a collider reports false and ignores writes.
                return coll2d != null ? coll2d.enabled : false;
            }
            set {
                if (coll2d != null) {
                    coll2d.enabled = value;
                }
            }
        }

        /// <summary> 当たり判定を有効にする. </summary>
        private void OnEnable() {
            // Turns the tap collider back on each time the door becomes active, so a collider left
            // off by Open or OnTap is restored.
            if (!IsColl2D) {
                IsColl2D = true;
            }
        }

        /// <summary> 初期化処理.(非MonoBehaviour) </summary>
        /// <param name="_manager"> ステージ管理者. </param>
        public void Init(BaseGameManager _manager) {
            manager = _manager;

            // Only the exact value "on" turns the clear animation on.
            clearanima = Act.ActData.GetString("clearanima") == "on";
            var clear_fadetime_ = Act.ActData.GetString("fadetime");
            var clear_fadetime_min = 0f;
            var clear_fadetime_max = 0f;
            // "fadetime" is read as a "min,max" pair, and a part that fails to parse leaves that
            // bound at 0. For example, "0.5,1.5" gives a random fade time between 0.5 and 1.5
            // seconds.
            float.TryParse(clear_fadetime_.Split(',')[0], out clear_fadetime_min);
            float.TryParse(clear_fadetime_.Split(',')[1], out clear_fadetime_max);
            fadetime = UnityEngine.Random.Range(clear_fadetime_min, clear_fadetime_max);
            manager.GetUIManager.GetStageClear.FadeInit(fadetime, ClearButtonAnimaEnd);
        }

        /// <summary>
        /// ドアを開く.
        /// </summary>
        public void Open(bool isfirst = true) {
            // The collider is switched off so the opening door cannot be tapped again during the
            // animation.
            IsColl2D = false;
            AnimationPlay(IsVertical ? "ドア開く(上)" : "ドア開く(左)");
        }

        /// <summary>
        /// アニメーション完成時に呼ばれる関数.
        /// </summary>
        private void AnimationEnd() {
            CoroutineCommon.Wait(() => {
                // Unlocks background taps and reveals the clear tap area once the open animation
                // has ended.
                manager.GetBgObj.IsCollLock = false;
                clearcoll2d.SetActive(true);
            });
        }

        /// <summary>
        /// ドアをタップしクリア画面に遷移.
        /// </summary>
        public void ClearTransition() {
            // Locking background collisions and hiding the clear tap area keep a second tap from
            // starting this again.
            manager.GetBgObj.IsCollLock = true;
            clearcoll2d.SetActive(false);

            // The StageClear fade is used only when the fade time is positive and the clear
            // animation is on. Its end callback, ClearButtonAnimaEnd, then does what the else
            // branch does directly.
            if (fadetime > 0f && clearanima) {
                manager.GetUIManager.GetStageClear.FadeStart();
            }
            else
            {
                manager.GetBgObj.ActiveStage("ステージクリア", "ステージクリア");
                manager.GetUIManager.GetUICamera.cachedCamera.enabled = true;
                manager.GetUIManager.GetStageClear.EventStart();
            }
        }

        /// <summary>
        /// シーン遷移前、ドアをタップした時に呼ばれるイベント.
        /// ドアを一旦揺らす.
        /// </summary>
        public void OnTap()
        {
            // A side-opening door loses its collider until TapAnimaFinish restores it, while an
            // upward-opening door stays tappable during the shake.
            if (!IsVertical) {
                IsColl2D = false;
            }
            AnimationPlay(IsVertical ? "ドア揺れる(上下)" : "ドア揺れる(左右)");
        }

        /// <summary>
        /// ドアを揺らすアニメーション完成時に起動するイベント.
        /// </summary>
        private void TapAnimaFinish() {
            IsColl2D = true;
        }

        /// <summary>
        /// ドアを半開きに設定する.
        /// </summary>
        public void SetHalfOpen(Action finished) {
            // Stored so HalfOpenFinish can call it once the half-open animation ends.
            halfopenfinished = finished;
            AnimationPlay("半開き");
        }

        /// <summary>
        /// 半開きドアのアニメーション再生を行う.
        /// </summary>
        public void HalfOpenWait() {
            // Plays the idle loop only after HalfOpenFinish has marked the door half open, and
            // only while the door is active in the hierarchy.
            if (ishalfopen && gameObject.activeInHierarchy) {
                AnimationPlay("半開き(待機)");
            }
        }

        /// <summary>
        /// HalfOpen完成時に呼ばれる関数.
        /// </summary>
        private void HalfOpenFinish() {
            ishalfopen = true;
            if (halfopenfinished != null) {
                halfopenfinished();
            }
        }

        /// <summary>
        /// フェード処理.
        /// </summary>
        private IEnumerator IFade() {
            CameraFade.IsLoadingTextShow = false;
            yield return CameraFade.Start(CameraFade.Mode.In, fadetime);
            manager.GetBgObj.ActiveStage("ステージクリア", "ステージクリア");
            manager.GetUIManager.GetUICamera.cachedCamera.enabled = true;
            manager.GetUIManager.GetStageClear.EventStart();
        }

        /// <summary> アニメーションの再生. </summary>
        /// <param name="animatag"> タグ名. </param>
        private void AnimationPlay(string animatag) {
            // With no Animator assigned, any requested animation goes straight to the StageClear
            // fade instead.
            if (anima != null) {
                anima.Play(animatag);
            }
            else {
                manager.GetUIManager.GetStageClear.FadeStart();
            }
        }

        /// <summary>
        /// ドアアニメション完成時のイベント.
        /// </summary>
        private void ClearButtonAnimaEnd() {
            // Runs as the fade-end callback given to FadeInit: it activates the clear stage,
            // enables the UI camera and starts the clear event.
            manager.GetBgObj.ActiveStage("ステージクリア", "ステージクリア");
            manager.GetUIManager.GetUICamera.cachedCamera.enabled = true;
            manager.GetUIManager.GetStageClear.EventStart();
        }
    }
}
