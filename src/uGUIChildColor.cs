/*
 * Applies one color to every Graphic in an inspector list, skipping empty slots and doing nothing
 * when the list is unassigned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 子の uGUI (Image, Text など) の色をまとめて変える.
/// </summary>
public class uGUIChildColor : MonoBehaviour
{
    [SerializeField]
    private List<Graphic> childs;

    public void SetColor(Color color)
    {
        if (childs == null)
            return;

        for (int i = 0; i < childs.Count; i++)
        {
            if (childs[i] != null)
            {
                childs[i].color = color;
            }
        }
    }
}
