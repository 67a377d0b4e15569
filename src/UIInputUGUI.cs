/*
 * Wraps one text field, either legacy InputField or TextMeshPro, shown on a canvas. ValueChanged
 * passes each edit through the OnValueChanged filter and writes the result back. EndEdit stores
 * the final text after an optional hiragana check. OnOK hides the canvas and reports both values
 * to OnEndEdit.
 */
using UnityEngine;
using TMPro;

public class UIInputUGUI : MonoBehaviour
{
    [SerializeField]
    private InputType inputtype;

    [SerializeField]
    private Canvas canvas;

    [SerializeField]
    private UnityEngine.UI.InputField input;

    [SerializeField]
    private TMP_InputField uiinput;

    /// <summary>
    /// Last filtered value from ValueChanged, compared with temp_endedit in OnOK.
    /// </summary>
    private string temp_value;

    private string temp_endedit;

    public bool IsActive
    {
        get
        {
            return canvas.enabled;
        }
        set
        {
            canvas.enabled = value;
        }
    }

    /// <summary>
    /// Because this is a Func, with several subscribers only the last one's return value is used.
    /// </summary>
    public event System.Func<string,string> OnValueChanged;

    public event System.Action<string,string> OnEndEdit;


    public void Init()
    {
        IsActive = false;
        if (input != null)
        {
            input.text = string.Empty;
        }
        else if (uiinput != null)
        {
            uiinput.text = string.Empty;
        }
    }

    public void ValueChanged(string value)
    {
        temp_value = value;

        if (OnValueChanged != null)
        {
            temp_value = OnValueChanged(temp_value);
        }
        if (input != null)
        {
            input.text = temp_value;
        }
        else if(uiinput != null)
        {
            uiinput.text = temp_value;
        }
    }



    public void EndEdit(string value)
    {
        if (inputtype == InputType.Hiragana)
        {
            // Text for which IsHiragana returns false is discarded, and the field is cleared.
            if (value.IsHiragana())
            {
                temp_endedit = value;
            }
            else
            {
                temp_endedit = string.Empty;
                if (input != null)
                {
                    input.text = string.Empty;
                }
                else if (uiinput != null)
                {
                    uiinput.text = string.Empty;
                }
            }
        }
        else if(inputtype == InputType.Standard || inputtype == InputType.Alphanumeric)
        {
            temp_endedit = value;
        }
    }

    public void OnOK()
    {
        IsActive = false;

        // When the live and final texts match, the first argument is empty: typing abc and ending
        // with abc reports (empty, abc). Before any edit both are null, so the report is (empty,
        // null).
        if (temp_value == temp_endedit)
        {
            if (OnEndEdit != null)
            {
                OnEndEdit(string.Empty, temp_endedit);
            }
        }
        else
        {
            if (OnEndEdit != null)
            {
                OnEndEdit(temp_value,temp_endedit);
            }
        }
    }



    private enum InputType
    {
        Standard,
        Alphanumeric,
        Hiragana
    }
}
