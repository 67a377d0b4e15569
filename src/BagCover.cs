/*
 * Shows one of two child objects to represent the cover as closed or open, optionally playing a
 * sound; IsOpen reads the open object's active flag, and the parameterless overloads always play
 * the sound.
 */
using UnityEngine;

public class BagCover : MonoBehaviour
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
            AudioController.Play("shelf_open");
        }
        // Both objects are set on every call, so the closed and open visuals always end up in
        // opposite states.
        close.SetActive(!isopen);
        open.SetActive(isopen);
    }

    public void CoverOpen(bool issound)
    {
        CoverSwitch(true, issound);
    }

    public void CoverOpen()
    {
        CoverOpen(true);
    }

    public void CoverClose(bool issound)
    {
        CoverSwitch(false, issound);
    }

    public void CoverClose()
    {
        CoverClose(true);
    }
}
