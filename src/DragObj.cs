/*
 * Drags this object with the mouse at the screen depth of cache. OnMouseDown stores the offset
 * between the object and the cursor's world point, so the object keeps that offset instead of
 * jumping to the cursor. OnMouseDrag reapplies it each frame.
 */
using UnityEngine;

public class DragObj : MonoBehaviour
{
    [SerializeField]
    Transform cache = null;
    [SerializeField]
    Camera viewcamera = null;
    Vector3 screenpoint;
    Vector3 offset;

    void OnMouseDown()
    {
        // The depth comes from cache, but the offset is taken from this object's own position.
        screenpoint = viewcamera.WorldToScreenPoint(cache.position);
        Vector3 position = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenpoint.z);
        offset = transform.position - viewcamera.ScreenToWorldPoint(position);
    }
    void OnMouseUp()
    {

    }
    void OnMouseDrag()
    {
        Vector3 position = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenpoint.z);
        Vector3 curposition = viewcamera.ScreenToWorldPoint(position) + offset;
        transform.position = curposition;
    }

}
