/*
 * Opens the native touch keyboard seeded with the input field's text and, once the player
 * finishes, copies the keyboard's text back into the field.
 */
using UnityEngine;
using TMPro;

public class iOSInput : MonoBehaviour
{
    TouchScreenKeyboard keyboard;
    public TMP_InputField inputField;
    bool started = false;

    public void OpenKeyboard()
    {
        keyboard = TouchScreenKeyboard.Open(inputField.text, TouchScreenKeyboardType.Default, false, false, false, false, string.Empty);
        started = true;
    }

    void Update()
    {
        if (started && keyboard.done)
        {
            started = false;
            inputField.text = keyboard.text;
        }
    }
}
