/*
 * Copies the text of copybase into label whenever the two differ, checking every frame.
 */
using UnityEngine;

public class UILabelCopy : MonoBehaviour
{
    //---------------------------------------------------------------------------
    //! テキストラベル
    [SerializeField]
    private UILabel label = null;

    //---------------------------------------------------------------------------
    //! コピー用ベースラベル
    [SerializeField]
    private UILabel copybase = null;

    //---------------------------------------------------------------------------
    //! 一回処理を行ったら無効化を行うか
    [SerializeField]
    private bool runonce = true;

    private void Update()
    {
        if ((label != null)
        && (copybase != null)
        && (label.text != copybase.text))
        {
            label.text = copybase.text;
            // With runonce set, the component disables itself after the first copy. If the texts
            // never differ, it keeps checking every frame.
            if (runonce)
            {
                enabled = false;
            }
        }
    }
}
