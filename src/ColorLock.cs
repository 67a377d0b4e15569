/*
 * Each button cycles through the serialized colors. pushkeys holds each button's current color
 * index, starting at 0, and is passed to OnCheck after every tap.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorLock : MonoBehaviour
{
    [SerializeField, Malee.Reorderable]
    StageExtension.ColorList colors = null;

    [SerializeField, Malee.Reorderable]
    StageExtension.ButtonSpriteList buttons = null;

    List<int> pushkeys = new List<int>();

    public event StageExtension.PushedKeyCheck OnCheck;

    public bool IsAnswer { get; set; }

    void Awake()
    {
        for( int i = 0; i < buttons.Count; i++ )
        {
            pushkeys.Add(0);
        }
    }

    public void OnButtonTap(int index)
    {
        if (IsAnswer)
        {
            return;
        }

        if (SingletonMonoBehaviour<AudioController>.Instance != null)
        {
            AudioController.Play("Key_btn");
        }
        // With three colors the index runs 0, 1, 2, 0. The button is tinted by the new index.
        pushkeys[index] = pushkeys[index] >= colors.Count - 1 ? 0 : pushkeys[index] + 1;
        buttons[index].color = colors[pushkeys[index]];

        if (OnCheck != null)
        {
            OnCheck(pushkeys);
        }
    }
}
