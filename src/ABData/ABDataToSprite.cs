/*
 * Holds a sprite name and puts a loaded sprite on whichever SpriteRenderer or UI2DSprite it
 * references. ABDataManager collects these components, loads the asset named by SpriteName and
 * passes the result to Set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ABData
{
    public class ABDataToSprite : MonoBehaviour
    {
        public SpriteRenderer render;
        public UI2DSprite ui2d;
        [SerializeField]
        string parentpath;
        [SerializeField]
        string spritename;
        [SerializeField]
        string imgpath;

        public string GetImgPath
        {
            get
            {
                return imgpath;
            }
        }
        public string ParentPath
        {
            get
            {
                return parentpath;
            }
        }

        /// <summary>
        /// The getter prefers the SpriteRenderer and falls back to the UI2DSprite, while the setter
        /// writes to both when both are assigned.
        /// </summary>
        public Sprite GetSprite
        {
            get
            {
                if (render != null)
                {
                    return render.sprite;
                }
                else if (ui2d != null)
                {
                    return ui2d.sprite2D;
                }

                return null;
            }
            set
            {
                if (render != null)
                {
                    render.sprite = value;
                }
                if (ui2d != null)
                {
                    ui2d.sprite2D = value;
                }
            }
        }

        public string SpriteName
        {
            get
            {
                // An empty name becomes "Dummy", so the loader asks for an asset of that name
                // instead of an empty one.
                return string.IsNullOrEmpty(spritename) ? "Dummy" : spritename;
            }
        }

        public string FileName
        {
            get
            {
                // For example, "door" gives "door.png" and an empty name gives "Dummy.png".
                return SpriteName + ".png";
            }
        }

        public void Set( Sprite sprite )
        {
            // Does nothing when neither target is assigned.
            if( render != null || ui2d != null )
            {
                this.GetSprite = sprite;
            }
        }
    }
}
