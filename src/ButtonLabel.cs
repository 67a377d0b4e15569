/*
 * Exposes the sprite and tint of a serialized label SpriteRenderer; both accessors need the
 * renderer to be assigned.
 */
using UnityEngine;

public class ButtonLabel : MonoBehaviour
{
    [SerializeField]
    SpriteRenderer label = null;

    public Sprite LabelSprite
    {
        get
        {
            return label.sprite;
        }
        set
        {
            label.sprite = value;
        }
    }

    public Color SpriteColor
    {
        get
        {
            return label.color;
        }
        set
        {
            label.color = value;
        }
    }
}
