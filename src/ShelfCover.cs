/*
 * Two-state cover that swaps a closed and an open object, optionally playing a sound first; IsOpen
 * reads the open object's active state, and the parameterless overloads always play the sound.
 */
using UnityEngine;

public class ShelfCover : MonoBehaviour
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
        if (issound == true)
        {
            // An object named "drawer" gets the drawer sound; any other name gets the box sound.
            if (gameObject.name == "drawer")
            {
                AudioController.Play("drawer");
            }
            else
            {
                AudioController.Play("box");
            }
        }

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
