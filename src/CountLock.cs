/*
 * Records taps on buttons as a sequence of indices in pushkeys for a code lock. With
 * InputType.NONE, OnCheck receives the sequence after every tap; with OK it receives it only from
 * OnOK. The handler decides the outcome by calling Error, Clear or Finish, and Update later
 * restores input after interval seconds depending on ButtonType. Init resets keys and flags and
 * restores each mode's visuals. Finish makes Init and Update do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CountLock : MonoBehaviour
{
    enum InputType
    {
        NONE,
        OK
    }
    [SerializeField]
    InputType inputtype = InputType.NONE;

    enum ButtonType
    {
        NONE,
        SPRITE,
        COLOR,
        ANIMA
    }
    [SerializeField]
    ButtonType buttontype = ButtonType.NONE;

    [SerializeField]
    Collider2D okbutton = null;

    [SerializeField, Malee.Reorderable]
    StageExtension.Collider2DList buttons = null;

    [SerializeField, Malee.Reorderable]
    StageExtension.SpriteRenderList normals = null;

    /// <summary>
    /// Parallel lists of button renderers and their starting colors. Buttons without a
    /// SpriteRenderer are skipped, so the indices match buttons only when every button has one.
    /// </summary>
    List<SpriteRenderer> renders = new List<SpriteRenderer>();
    List<Color> initcolors = new List<Color>();

    List<int> pushkeys = new List<int>();

    SpriteRenderer ok_render = null;
    /// <summary>
    /// Read from the OK button's SpriteRenderer when OK input is used, and restored by Init in
    /// ANIMA mode.
    /// </summary>
    Color ok_initcolor;

    /// <summary>
    /// Level time of the last tap, clear or error; Update measures interval from it.
    /// </summary>
    float starttime = 0;
    int index = 0;
    [SerializeField]
    float interval = 1f;

    public event Action OnPushButton;

    public event StageExtension.PushedKeyCheck OnCheck;

    public bool IsAnswer { get; set; }
    public bool IsClear { get; private set; }
    public bool IsError { get; private set; }

    void Awake()
    {
        starttime = 0;
        for (int i = 0; i < buttons.Count; i++)
        {
            SpriteRenderer temp = buttons[i].GetComponent<SpriteRenderer>();
            if (temp != null)
            {
                renders.Add(temp);
                initcolors.Add(temp.color);
            }
        }

        if (inputtype == InputType.OK && okbutton != null)
        {
            ok_render = okbutton.GetComponent<SpriteRenderer>();
            ok_initcolor = ok_render.color;
        }
    }

    /// <summary>
    /// Clears IsClear and IsError, which otherwise make OnButtonTap and OnOK ignore input. In NONE
    /// mode only the keys and flags are reset.
    /// </summary>
    public void Init()
    {
        if (IsAnswer)
        {
            return;
        }

        //押下キーリセット
        pushkeys.Clear();
        starttime = 0;

        IsClear = false;
        IsError = false;

        if (buttontype == ButtonType.ANIMA)
        {
            for (int i = 0; i < renders.Count && i < initcolors.Count; i++)
            {
                renders[i].color = initcolors[i];
            }
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].enabled = true;
            }
            if (ok_render != null)
            {
                ok_render.color = ok_initcolor;
            }
            if (okbutton != null)
            {
                okbutton.enabled = true;
            }
        }
        else if (buttontype == ButtonType.SPRITE)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].enabled = true;
            }
            for (int i = 0; i < normals.Count; i++)
            {
                // In SPRITE mode, normals are hidden while waiting for input.
                normals[i].enabled = false;
            }
        }
        else if (buttontype == ButtonType.COLOR)
        {
            if (inputtype == InputType.OK)
            {
                okbutton.enabled = true;
            }
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].enabled = true;
            }
            for (int i = 0; i < normals.Count; i++)
            {
                normals[i].color = Color.white;
            }
        }
    }

    public void Error()
    {
        IsError = true;
        // Starts the timer that COLOR mode uses to call Init after interval seconds.
        starttime = Time.timeSinceLevelLoad;

        if (inputtype == InputType.OK)
        {
            okbutton.enabled = false;
        }
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].enabled = false;
        }
        for (int i = 0; i < normals.Count; i++)
        {
            if (normals[i] != null)
            {
                normals[i].color = Color.gray;
            }
        }
    }

    /// <summary>
    /// Empties the entered sequence in every mode. Only ANIMA sets IsClear and greys everything,
    /// and the ANIMA branch of Update clears it again through Init after interval.
    /// </summary>
    public void Clear()
    {
        pushkeys.Clear();
        if (buttontype == ButtonType.ANIMA)
        {
            starttime = Time.timeSinceLevelLoad;
            IsClear = true;
            for (int i = 0; i < renders.Count; i++)
            {
                renders[i].color = Color.gray;
            }
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].enabled = false;
            }
            if (ok_render != null)
            {
                ok_render.color = Color.gray;
            }
            if (okbutton != null)
            {
                okbutton.enabled = false;
            }
        }
        else if (buttontype == ButtonType.SPRITE)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].enabled = true;
            }
            for (int i = 0; i < normals.Count; i++)
            {
                normals[i].enabled = false;
            }
        }
        else if (buttontype == ButtonType.COLOR)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].enabled = true;
            }
            for (int i = 0; i < normals.Count; i++)
            {
                normals[i].color = Color.white;
            }
        }
    }

    public void OnButtonTap(int index)
    {
        if (IsAnswer || IsClear || IsError)
        {
            return;
        }
        if (buttontype == ButtonType.ANIMA)
        {
            // ANIMA greys the tapped button's normal and restarts the timer, which keeps all
            // buttons disabled in Update for interval seconds.
            buttons[index].enabled = false;
            normals[index].color = Color.gray;
            starttime = Time.timeSinceLevelLoad;
        }
        else if (buttontype == ButtonType.COLOR)
        {
            // In COLOR mode each button can be entered once until Init re-enables it.
            buttons[index].enabled = false;
        }
        else if (buttontype == ButtonType.NONE && normals.Count > 0)
        {
            // NONE mode disables every button and shows the pressed button's normal renderer.
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].enabled = false;
            }
            if (normals[index] != null)
            {
                normals[index].enabled = true;
            }
            starttime = Time.timeSinceLevelLoad;
        }
        AudioController.Play("lock_btn");
        // Taps 2, 0, 3 give [2,0,3]. With NONE input, OnCheck sees [2], then [2,0], then [2,0,3].
        pushkeys.Add(index);

        if (OnPushButton != null)
        {
            OnPushButton();
        }

        if (OnCheck != null && inputtype == InputType.NONE)
        {
            OnCheck(pushkeys);
        }
    }
    public void OnOK()
    {
        if (IsAnswer || IsClear || IsError)
        {
            return;
        }
        if (OnPushButton != null)
        {
            OnPushButton();
        }

        // OnPushButton fires for OK in either input mode, but the sequence is checked here only in
        // OK mode.
        if (OnCheck != null && inputtype == InputType.OK)
        {
            OnCheck(pushkeys);
        }
    }

    public void Finish()
    {
        // Setting IsAnswer makes Init and Update return early, so the disabled input stays
        // disabled.
        IsAnswer = true;
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].enabled = false;
        }
        if (okbutton != null)
        {
            okbutton.enabled = false;
        }
    }

    void Update()
    {
        if (IsAnswer)
        {
            return;
        }

        if (buttontype == ButtonType.ANIMA)
        {
            // Each frame disables all buttons. Once interval has passed since starttime, Init runs
            // in that same frame, re-enabling them and clearing pushkeys.
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].enabled = false;
            }
            float diff = Time.timeSinceLevelLoad - starttime;
            if (diff >= interval)
            {
                Init();
            }
        }
        else if (buttontype == ButtonType.SPRITE)
        {
            if (IsClear)
            {
                float diff = Time.timeSinceLevelLoad - starttime;
                if (diff >= interval)
                {
                    for (int i = 0; i < buttons.Count; i++)
                    {
                        buttons[i].enabled = true;
                    }
                    for (int i = 0; i < normals.Count; i++)
                    {
                        normals[i].enabled = false;
                    }
                }
            }
        }
        else if ( buttontype == ButtonType.COLOR)
        {
            // In COLOR mode an error keeps input off for interval seconds, then Init clears
            // IsError and whitens the normals.
            if( IsError )
            {
                if (inputtype == InputType.OK)
                {
                    okbutton.enabled = false;
                }

                for (int i = 0; i < buttons.Count; i++)
                {
                    buttons[i].enabled = false;
                }
                float diff = Time.timeSinceLevelLoad - starttime;
                if (diff >= interval)
                {
                    Init();
                }
            }
        }
    }
}
