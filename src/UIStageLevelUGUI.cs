/*
 * One uGUI stage button. IsRelease switches its tint and the released visuals together, and
 * IsClear shows or hides the clear mark. OnLevel passes the button itself to OnLevelClick, where
 * UIStageSelectUGUI reads Index and IsRelease.
 */
using UnityEngine;

public class UIStageLevelUGUI : MonoBehaviour
{
    //---------------------------------------------------------------------------
    //! ボタン
    [SerializeField]
    private uGUIChildColor button = null;

    //---------------------------------------------------------------------------
    //! リリース
    [SerializeField]
    private GameObject release = null;

    //---------------------------------------------------------------------------
    //! リリース
    [SerializeField]
    private GameObject release_number = null;

    //---------------------------------------------------------------------------
    //! クリア
    [SerializeField]
    private GameObject clear = null;

    //---------------------------------------------------------------------------
    //! 未所持のアニメーター
    [SerializeField]
    private Animator anima = null;

    //---------------------------------------------------------------------------
    //! リリースフラグ
    private bool isrelease = false;

    //---------------------------------------------------------------------------
    //! 未リリース時の色
    [SerializeField]
    private Color pre_color = Color.white;

    //---------------------------------------------------------------------------
    //! インデックス
    public int Index
    {
        // Set by UIStageSelectUGUI.Init to the list position plus one.
        get; set;
    }

    //---------------------------------------------------------------------------
    //! タップコールバック
    public event System.Action<UIStageLevelUGUI> OnLevelClick;

    //---------------------------------------------------------------------------
    //! リリース
    public bool IsRelease
    {
        get
        {
            return isrelease;
        }
        set
        {
            isrelease = value;
            // Released buttons are tinted white; locked ones use pre_color.
            var color = isrelease ? Color.white : pre_color;
            // Each part is null-checked, so any of them may be left unassigned.
            if (button != null)
            {
                button.SetColor(color);
            }

            if (release != null)
            {
                release.SetActive(isrelease);
            }

            if (release_number != null)
            {
                release_number.SetActive(isrelease);
            }
               
            if (anima != null)
            {
                // The animator runs only for released buttons.
                anima.enabled = isrelease;
            }
        }
    }

    //---------------------------------------------------------------------------
    //! クリア
    public bool IsClear
    {
        get
        {
            // Reads the clear object's own active flag, not whether it is active in the hierarchy.
            return clear.activeSelf;
        }
        set
        {
            clear.SetActive(value);
        }
    }

    //---------------------------------------------------------------------------
    //! ボタン タップ
    public void OnLevel()
    {
        // Passing the button itself lets one handler read both its Index and its IsRelease.
        if (OnLevelClick != null)
        {
            OnLevelClick(this);
        }
    }
}
