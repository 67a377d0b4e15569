/*
 * Pushes one color or one alpha value onto every listed SpriteRenderer each frame, also in edit
 * mode, and forwards that value to an Inspector-wired event. The value comes from serialized
 * fields. Anything that changes those fields, such as an Animator, therefore changes the whole
 * group at once. animatype picks which of the two values and events is used.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[ExecuteInEditMode]
public class SpriteGroup : MonoBehaviour
{
    //---------------------------------------------------------------------------
    //! アニメの設定項目です。
    //---------------------------------------------------------------------------
    public enum Type
    {
        Color,  // 色
        Alpha,  // アルファ
    }

    [SerializeField]
    private Type animatype = Type.Color;

    [SerializeField]
    private StageExtension.ChangeAlpha OnChangeAlpha;

    [SerializeField]
    private StageExtension.ChangeColor OnChangeColor;

    [SerializeField]
    private Color color = Color.white;

    [SerializeField]
    private float alpha = 1.0f;

    //---------------------------------------------------------------------------
    //! SpriteGroup
    //---------------------------------------------------------------------------
    [SerializeField]
    private List<SpriteRenderer> groups = new List<SpriteRenderer>();

    /// <summary>
    /// LateUpdate runs after animations are evaluated, so the value applied is the one set during
    /// this frame.
    /// </summary>
    private void LateUpdate()
    {
        if (animatype == Type.Alpha)
        {
            SetSpriteGroupAlpha(alpha);

            // GetPersistentEventCount counts only listeners assigned in the Inspector, so
            // listeners added only by code are never invoked.
            if ((OnChangeAlpha != null) && (OnChangeAlpha.GetPersistentEventCount() > 0))
            {
                OnChangeAlpha.Invoke(alpha);
            }
        }
        else if (animatype == Type.Color)
        {
            SetSpriteGroupColor(color);

            if ((OnChangeColor != null) && (OnChangeColor.GetPersistentEventCount() > 0))
            {
                OnChangeColor.Invoke(color);
            }
        }
    }


    private void SetSpriteGroupColor(Color value)
    {
        for (var i = 0; i < groups.Count; i++)
        {
            // Null slots in the list are skipped.
            if (groups[i] != null)
            {
                groups[i].color = value;
            }
        }
    }

    private void SetSpriteGroupAlpha(float value)
    {
        for (var i = 0; i < groups.Count; i++)
        {
            if (groups[i] != null)
            {
                groups[i].SetColor(value);
            }
        }
    }
}
