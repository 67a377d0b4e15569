/*
 * Drags an object with the pointer. OnMouseDown checks the collider and OnMouseDonwEvent, then
 * records the object's screen depth and its offset from the pointer. OnMouseDrag keeps that
 * offset, and OnMouseUp raises OnMouseUpEvent only for a drag it started.
 */
using System;
using UnityEngine;

/// <summary>
/// マウス (タッチ) でつかんで動かせるオブジェクト.
/// </summary>
public class DragMoveObject : MonoBehaviour
{
    [SerializeField]
    Collider2D coll = null;

    Vector3 screenpoint;
    Vector3 offset;
    bool isdrag;

    // つかめるかどうか (false を返すとつかめない)
    public event Func<bool> OnMouseDonwEvent;

    // 離したら呼ぶ
    public event Action<DragMoveObject> OnMouseUpEvent;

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

    public Vector3 Position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    void OnMouseDown()
    {
        if (!IsColl || (OnMouseDonwEvent != null && !OnMouseDonwEvent()))
        {
            return;
        }
        isdrag = true;
        screenpoint = Camera.main.WorldToScreenPoint(Position);
        // The offset keeps the grab point under the finger, so the object does not jump to the
        // pointer.
        offset = Position - PointerPosition();
    }

    void OnMouseDrag()
    {
        if (isdrag)
        {
            Position = PointerPosition() + offset;
        }
    }

    void OnMouseUp()
    {
        if (!isdrag)
        {
            return;
        }
        isdrag = false;
        if (OnMouseUpEvent != null)
        {
            OnMouseUpEvent(this);
        }
    }

    // 指の位置 (つかんだ時の奥行きのまま)
    Vector3 PointerPosition()
    {
        // Uses the depth recorded at grab time, so the point lands in the object's own plane.
        return Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenpoint.z));
    }
}
