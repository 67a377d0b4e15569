/*
 * An NGUI stage-select entry. It shows a stage number and label, switches between a released and a
 * locked look, and reports taps through OnButtonClick with its Index. UIStageSelect clones these
 * entries from a base entry and fills them.
 */
using UnityEngine;

namespace UI.StageSelect
{
    public delegate void ButtonTap(int value);

    public class UIStageLevel : MonoBehaviour
    {
        /* 公開プロパティ
        ------------------------------*/
        [SerializeField]
        private UI2DSprite release = null;

        [SerializeField]
        private UI2DSprite disable = null;

        [SerializeField]
        private UI2DSprite clear = null;

        [SerializeField]
        private UILabel number = null;

        [SerializeField]
        private UILabel selection = null;

        [SerializeField]
        private Collider2D coll = null;

        private int index;

        private Transform cache;

        public event ButtonTap OnButtonClick;

        public int Index
        {
            get { return index; }
            set
            {
                // Setting Index also writes it to the number label; for example, 3 becomes "3".
                index = value;
                Number = index.ToString();
            }
        }

        /* プロパティ
        ------------------------------*/
        public Transform Cache
        {
            get
            {
                // The transform is looked up once and then cached.
                if (cache == null)
                {
                    cache = transform;
                }
                return cache;
            }
        }

        public GameObject Parent
        {
            // Requires the entry to have a parent; UIStageSelect adds its clones under this same
            // parent.
            get { return Cache.parent.gameObject; }
        }

        /* プロパティ
        ------------------------------*/
        public bool IsClear
        {
            get { return clear.enabled; }
            set { clear.enabled = value; }
        }

        public void SetRelease(bool isrelease, string value)
        {
            IsRelease = isrelease;
            release.enabled = isrelease;
            // The released and locked sprites are always opposite, and the collider is enabled
            // only for released entries.
            disable.enabled = !release.enabled;
            coll.enabled = isrelease;

            if (isrelease)
            {
                Selection = value;
            }
            else
            {
                Color cl = Color.white;
                ColorUtility.TryParseHtmlString("#CEBDB8", out cl);
                // Locked entries replace the label with a placeholder, zero its spacing, and
                // recolor both labels with the parsed color.
                selection.text = "？？？？？？";
                selection.spacingX = 0;
                selection.spacingY = 0;
                selection.floatSpacingX = 0;
                selection.floatSpacingY = 0;
                selection.color = cl;
                number.color = cl;
            }
        }

        public bool IsRelease
        {
            get;
            private set;
        }

        public string Number
        {
            get { return number.text; }
            set { number.text = value; }
        }

        public string Selection
        {
            get { return selection.text; }
            set { selection.text = value; }
        }

        public void OnButtonTap()
        {
            // Raised only when there are subscribers; the argument is Index.
            if (OnButtonClick != null)
            {
                OnButtonClick(Index);
            }
        }
    }
}
