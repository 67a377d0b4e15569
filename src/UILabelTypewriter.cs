/*
 * Types content into a label one character at a time. Play starts IPlay once; IPlay enables the
 * click collider, appends each character and waits delaychars, or delaynewline after a line break.
 * After delaylast it marks the text as finished. A click while typing shows the whole text at
 * once. A click after it finishes or is skipped clears the label, disables the collider and fires
 * unityevent.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using UnityEngine.Events;

public class UILabelTypewriter : MonoBehaviour
{
    [SerializeField]
    private UILabel label;

    [SerializeField]
    private float delaychars = 0.05f;

    [SerializeField]
    private float delaynewline = 1.0f;

    [SerializeField]
    private float delaylast;

    [SerializeField,TextArea]
	private string content;

    [SerializeField]
    private UnityEvent unityevent;

    private bool isskip;

    private Collider2D coll2d;

   
    /// <summary>
    /// The collider starts off, so clicks register only once playback begins.
    /// </summary>
    private void Awake()
    {
        coll2d = gameObject.GetComponent<Collider2D>();
        coll2d.enabled = false;
    }



    public bool IsPlaying
    {
        get;
        private set;
    }

    public void Play()
    {
        if (IsPlaying)
        {
            return;
        }
        IsPlaying = true;
        CoroutineCommon.Start(IPlay());
    }

    private IEnumerator IPlay()
    {
        coll2d.enabled = true;

        for (int i = 0; i < content.Length; i++)
        {
            // 一文字追加
            char newchara = content[i];
            StringBuilder builder = new StringBuilder();
            // Appends to whatever the label already holds, so the label should start empty for
            // only content to appear.
            builder.Append(label.text);
            builder.Append(newchara);


            label.text = builder.ToString();

            // 何秒か待つ
            // 改行以外なら
            if (newchara.ToString() != "\n")
            {
                yield return CoroutineCommon.Wait(delaychars);
            }
            else
            {
                yield return CoroutineCommon.Wait(delaynewline);
            }
            // A skip from OnClick is seen after the current wait, ending the loop without the
            // final delay.
            if (isskip)
            {
                yield break;
            }
        }
        if (!isskip)
        {
            yield return CoroutineCommon.Wait(delaylast);
            IsPlaying = false;
            // isskip marks the text as finished, so the next click closes instead of skipping.
            isskip = true;
        }
    }



    /// <summary>
    /// Uses real time, unaffected by time scale; with fadetime 2, after 0.5 seconds alpha is 1 -
    /// 0.25 = 0.75.
    /// </summary>
    public IEnumerator IFadeout(float fadetime)
    {
        float starttime = Time.realtimeSinceStartup;
        //現在の時間
        float diff = Time.realtimeSinceStartup - starttime;
        float interval = fadetime;

        while (diff <= interval)
        {
            float alpha = Mathf.Lerp(1f, 0f, diff / interval);
            label.SetColor(alpha);
            yield return null;
            diff = Time.realtimeSinceStartup - starttime;
        }
        // The loop exits once elapsed time passes fadetime, so alpha is set to exactly 0 here.
        label.SetColor(0f);
    }

    private void OnClick()
    {
        if (isskip)
        {
            coll2d.enabled = false;
            label.text = string.Empty;
            unityevent.Invoke();
        }
        else
        {
            // Clicks before Play do nothing, because IsPlaying is still false.
            if (IsPlaying)
            {
                CoroutineCommon.Stop(IPlay());
                isskip = true;
                label.text = content;
                IsPlaying = false;
            }
        }

    }
}
