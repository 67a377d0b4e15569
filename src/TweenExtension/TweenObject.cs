/*
 * Moves the object's local position from one point to another over a set time in a coroutine, then
 * raises OnFinish; IsColl toggles an optional collider.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace TweenExtension
{
    /// <summary>
    /// from から to へ一定時間で動かし, 終わったら OnFinish を呼ぶ.
    /// </summary>
    public class TweenObject : MonoBehaviour
    {
        [SerializeField]
        private Collider2D coll = null;

        // 動かす位置 (ローカル座標)
        [SerializeField]
        private Vector3 from;
        [SerializeField]
        private Vector3 to;

        // 演出時間(秒)
        [SerializeField]
        private float duration = 1f;

        public UnityEvent OnFinish;

        public bool IsColl
        {
            get { return coll != null && coll.enabled; }
            set
            {
                if (coll != null)
                {
                    coll.enabled = value;
                }
            }
        }

        /// <summary> from から to へ再生する. </summary>
        public void PlayForward()
        {
            // Each call starts a separate coroutine, so calling again mid-move runs two that both
            // write the position.
            StartCoroutine(IPlay());
        }

        private IEnumerator IPlay()
        {
            // Progress is time/duration with time summed from frame times, e.g. 0.25 s into 1 s
            // puts the object a quarter of the way; a duration of 0 or less skips the loop.
            for (float time = 0; time < duration; time += Time.deltaTime)
            {
                transform.localPosition = Vector3.Lerp(from, to, time / duration);
                yield return null;
            }
            // The loop ends before progress reaches 1, so the exact end point is set here.
            transform.localPosition = to;

            if (OnFinish != null)
            {
                OnFinish.Invoke();
            }
        }
    }
}
