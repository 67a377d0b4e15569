/*
 * Exposes a button's SpriteRenderer and TextMesh. Its text and color accessors tolerate an
 * unassigned TextMesh: reading gives an empty string or white, and writing is ignored.
 */
using UnityEngine;

public class ButtonTextMesh : MonoBehaviour
{
    [SerializeField]
    SpriteRenderer sprite = null;
    [SerializeField]
    TextMesh textmesh = null;

    public SpriteRenderer GetSprite
    {
        get
        {
            return sprite;
        }
    }

    public TextMesh GetTextMesh
    {
        get
        {
            return textmesh;
        }
    }

    public string Text
    {
        get
        {
            return textmesh != null ? textmesh.text : string.Empty;
        }
        set
        {
            if (textmesh != null)
            {
                textmesh.text = value;
            }
        }
    }
    public Color color
    {
        get
        {
            return textmesh != null ? textmesh.color : Color.white;
        }
        set
        {
            if (textmesh != null)
            {
                textmesh.color = value;
            }
        }
    }
}
