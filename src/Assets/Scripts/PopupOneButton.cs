/*
 * A popup with one message and one button; pressing the button closes the popup and then runs the
 * callback given to Init.
 */
using System;
using TMPro;
using UnityEngine;

public class PopupOneButton : Popup
{
    public TextMeshPro mainText;
    public tk2dUIItem button;
    Action buttonOneCallback;

    // no caller shows a sprite
    public void Init(Action callback, string text, Sprite sprite, Color color)
    {
        buttonOneCallback = callback;
        mainText.text = text;
        button.OnClick += ButtonOneClicked;
    }

    public void ButtonOneClicked()
    {
        Close(buttonOneCallback);
    }
}
