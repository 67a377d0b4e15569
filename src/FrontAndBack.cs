/*
 * Shows one of two serialized objects at a time: OnFront and OnBack both go through Switch, which
 * turns one on and the other off, while IsFront reads only the front object's own active flag.
 */
using UnityEngine;

/// <summary>
/// 表と裏のどちらか一方を見せる.
/// </summary>
public class FrontAndBack : MonoBehaviour
{
    [SerializeField]
    private GameObject front;

    [SerializeField]
    private GameObject back;

    /// <summary> 表を見せていれば true. </summary>
    public bool IsFront
    {
        get { return front.activeSelf; }
    }

    public void OnFront()
    {
        Switch(true);
    }

    public void OnBack()
    {
        Switch(false);
    }

    private void Switch(bool isfront)
    {
        front.SetActive(isfront);
        back.SetActive(!isfront);
    }
}
