/*
 * A two-button popup; each button closes it and runs its own action. The long Init sets the button
 * labels and the second action, then passes the message and first action to the short Init, which
 * wires both clicks. Called alone, the short Init leaves buttonTwoCallback as it was.
 */
using System;
using TMPro;

public class PopupTwoButtons : Popup
{
    public TextMeshPro mainText;
    public TextMeshPro buttonOneText;
    public TextMeshPro buttonTwoText;
    public tk2dUIItem buttonOne;
    public tk2dUIItem buttonTwo;
    Action buttonOneCallback;
    public Action buttonTwoCallback;

    public void Init(Action callback, string text)
    {
        buttonOneCallback = callback;
        mainText.text = text;
        buttonOne.OnClick += ButtonOneClicked;
        buttonTwo.OnClick += ButtonTwoClicked;
    }

    public void Init(string text, string buttonOneString, Action one, string buttonTwoString, Action two)
    {
        buttonTwoCallback = two;
        buttonOneText.text = buttonOneString;
        buttonTwoText.text = buttonTwoString;
        Init(one, text);
    }

    public void ButtonOneClicked()
    {
        Close(buttonOneCallback);
    }

    public void ButtonTwoClicked()
    {
        Close(buttonTwoCallback);
    }
}
