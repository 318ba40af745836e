/*
 * A popup with a message and three labelled buttons, each bound to its own action. Pressing a
 * button closes the popup and passes that button's action to Close. Init fills the texts, stores
 * the actions and wires the clicks. After that, an optional setup delegate can adjust the finished
 * popup.
 */
using System;
using TMPro;

public class PopupThreeButtons : Popup
{
    /// <summary>
    /// Receives the popup after Init has filled it, so the caller can change it further.
    /// </summary>
    public delegate void PopupThreeButtonsSetup(PopupThreeButtons popup);

    public TextMeshPro mainText;
    public TextMeshPro buttonOneText;
    public TextMeshPro buttonTwoText;
    public TextMeshPro buttonThreeText;
    public tk2dUIItem buttonOne;
    public tk2dUIItem buttonTwo;
    public tk2dUIItem buttonThree;
    Action buttonOneCallback;
    Action buttonTwoCallback;
    Action buttonThreeCallback;

    public void Init(string mainString, string buttonOneString, Action one, string buttonTwoString, Action two, string buttonThreeString, Action three, PopupThreeButtonsSetup setupCallback)
    {
        mainText.text = mainString;
        buttonOneText.text = buttonOneString;
        buttonTwoText.text = buttonTwoString;
        buttonThreeText.text = buttonThreeString;
        buttonOneCallback = one;
        buttonTwoCallback = two;
        buttonThreeCallback = three;
        buttonOne.OnClick += ButtonOneClicked;
        buttonTwo.OnClick += ButtonTwoClicked;
        buttonThree.OnClick += ButtonThreeClicked;
        // Runs last, so the setup sees the texts, actions and click handlers already in place.
        if (setupCallback != null)
        {
            setupCallback(this);
        }
    }

    public void ButtonOneClicked()
    {
        Close(buttonOneCallback);
    }

    public void ButtonTwoClicked()
    {
        Close(buttonTwoCallback);
    }

    public void ButtonThreeClicked()
    {
        Close(buttonThreeCallback);
    }
}
