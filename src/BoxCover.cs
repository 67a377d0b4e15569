/*
 * Switches a box between its closed and open child objects, playing the "box" sound when asked.
 * IsOpen reads the open object's active state, so it follows the last CoverSwitch.
 */
using UnityEngine;

/// <summary>
/// 箱のふた (閉じた絵と開いた絵を切り替える).
/// </summary>
public class BoxCover : MonoBehaviour
{
    [SerializeField]
    private GameObject close;

    [SerializeField]
    private GameObject open;

    public bool IsOpen
    {
        get { return open.activeSelf; }
    }

    public void CoverSwitch(bool isopen, bool issound)
    {
        if (issound)
        {
            AudioController.Play("box");
        }
        close.SetActive(!isopen);
        open.SetActive(isopen);
    }

    public void CoverOpen(bool issound = true)
    {
        CoverSwitch(true, issound);
    }

    public void CoverClose(bool issound = true)
    {
        CoverSwitch(false, issound);
    }
}
