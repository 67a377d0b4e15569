/*
 * Wraps a button's SpriteRenderer, 2D collider and a referenced GameObject, so callers can swap
 * its sprite and tint and switch drawing and hit-testing on or off. starttime and IsUpdate are
 * plain storage for callers.
 */
using UnityEngine;

public class ButtonSprite : MonoBehaviour
{
    [SerializeField]
    SpriteRenderer render = null;
    [SerializeField]
    Collider2D coll2d = null;

    [SerializeField]
    GameObject _self = null;

    public GameObject self
    {
        get
        {
            return _self;
        }
    }

    public Sprite GetSprite
    {
        get
        {
            // Unlike IsRender, this needs the renderer to be assigned.
            return render.sprite;
        }
        set
        {
            this.render.sprite = value;
        }
    }

    public Color color
    {
        get
        {
            return render.color;
        }
        set
        {
            render.color = value;
        }
    }

    public bool IsRender
    {
        get
        {
            // Reads false when no renderer is assigned, so false means either disabled or missing;
            // writes are then ignored.
            return render != null ? render.enabled : false;
        }
        set
        {
            if (render != null)
            {
                render.enabled = value;
            }
        }
    }

    public bool IsColl
    {
        get
        {
            // Same pattern as IsRender: false with no collider assigned, and setting it does
            // nothing then.
            return coll2d != null ? coll2d.enabled : false;
        }
        set
        {
            if( coll2d != null )
            {
                coll2d.enabled = value;
            }
        }
    }

    public float starttime
    {
        get;
        set;
    }
    public bool IsUpdate
    {
        get;
        set;
    }
}
