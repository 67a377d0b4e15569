/*
 * Tweens the alpha of a group of SpriteRenderers from _from to _to over interval seconds of real
 * time, after an optional delay. At the end it sets the end value, raises OnFinish once and
 * disables itself. Timing lives in starttime, delaytime and the isdelay and isstarted flags. Play
 * only re-enables the component, so a rerun needs ResetParam first; otherwise Update finishes at
 * once without raising OnFinish again.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SpriteGroupTweenAlpha : MonoBehaviour
{
    //---------------------------------------------------------------------------
    //! 色範囲
    [SerializeField]
    [MyRange(0.0f, 1.0f)]
    private float _from;

    [SerializeField]
    [MyRange(0.0f, 1.0f)]
    private float _to;

    //---------------------------------------------------------------------------
    //! 貼り付ける間隔(秒)
    public float interval = 1.0f;

    //---------------------------------------------------------------------------
    //! 貼り付ける遅延時間(秒)
    public float delay = 0.0f;

    [SerializeField]
    private List<SpriteRenderer> tween_groups = new List<SpriteRenderer>();

    [SerializeField]
    private Collider2D coll = null;

    public UnityEngine.Events.UnityEvent OnFinish;

    private bool isrender = false;

    //! アクティブの取得と設定
    public bool IsActive
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }

    public bool IsColl
    {
        get { return coll.enabled; }
        set { coll.enabled = value; }
    }

    //! 描画の取得と設定
    public bool IsRender
    {
        get { return isrender; }
        set
        {
            isrender = value;
            for (var i = 0; i < tween_groups.Count; ++i)
            {
                tween_groups[i].enabled = isrender;
            }
        }
    }

    //! 有効化の取得と設定
    public bool IsPlaying
    {
        get { return this.enabled; }
        private set { this.enabled = value; }
    }

    //! 終了
    public bool IsFinished
    {
        get;
        private set;
    }

    //! 開始時間（現在時間 + 遅延時間)
    float starttime = 0.0f;

    //! 遅延時間確認
    float delaytime = 0.0f;

    //! 遅延開始フラグ
    bool isdelay = false;

    //! 開始初期化フラグ
    bool isstarted = false;

    //! 画面更新
    void Update()
    {
        // マージ時に遅延を含めた時間
        if (delay > 0.0f)
        {
            // The delay deadline is taken once. Until realtimeSinceStartup passes it, Update
            // returns without touching the sprites.
            if (!isdelay)
            {
                isdelay = true;
                delaytime = Time.realtimeSinceStartup + delay;
            }
    
            var dis = Time.realtimeSinceStartup - delaytime;
            if ( dis <= 0.0f )
            {
                return;
            }
        }

        StartTimeInit();

        // Real time is used, so Time.timeScale does not change the tween speed.
        var diff = Time.realtimeSinceStartup - starttime;

        // 演出時間
        if (diff < interval)
        {
            // Example: _from 0, _to 1, interval 2 and diff 0.5 give alpha 0.25. An interval of 0
            // or less goes straight to the end branch.
            SpriteColorTween(diff);
        }
        // 終了
        else
        {
            if (!IsFinished)
            {
                IsFinished = true;

                // αを終了値にする
                SetSpriteGroupColor(_to);

                OnFinish.Invoke();
            }

            // performanceのため処理を切り上げます。
            IsPlaying = false;
        }
    }

    //! 開始回数別に初期化
    void StartTimeInit()
    {
        // starttime is taken only once per run; ResetParam clears isstarted to allow another run.
        if (!isstarted)
        {
            IsFinished = false;
            isstarted = true;
            starttime = Time.realtimeSinceStartup;
        }
    }

    //! TweenAlpha 開始
    public void Play()
    {
        IsPlaying = true;
    }

    //! 指定時間内の範囲を計算してスプライトに反映
    void SpriteColorTween(float diff)
    {
        // Mathf.Lerp clamps its factor to 0..1.
        var alpha = Mathf.Lerp(_from, _to, diff / interval);
        SetSpriteGroupColor(alpha);
    }

    private void SetSpriteGroupColor(float alpha)
    {
        for (var i = 0; i < tween_groups.Count; ++i)
        {
            tween_groups[i].SetColor(alpha);
        }
    }

    public void ResetParam()
    {
        // Clears both flags so the next Update re-arms the delay and the start time.
        isdelay = false;
        isstarted = false;
    }

    public void ResetParam(float from, float to)
    {
        // Restarts timing from this moment and clears IsFinished. isdelay keeps its value, so an
        // already elapsed delay is not applied again.
        isstarted = false;
        StartTimeInit();

        _from = from;
        _to = to;
    }
}
