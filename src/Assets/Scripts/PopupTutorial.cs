/*
 * Shows one tutorial step's text, optionally with a continue button. That button closes the popup
 * and then calls TutorialManager.ContinueClicked.
 */
using TMPro;
using UnityEngine;

public class PopupTutorial : Popup
{
    public TextMeshPro mainText;
    public tk2dUIItem continueButton;
    public tk2dUIItem undoButton;

    // a step without the continue button goes on when its action is done
    public void Init(string text, bool showContinueButton, Vector3 startPos)
    {
        mainText.text = text;
        continueButton.gameObject.SetActive(showContinueButton);
        undoButton.gameObject.SetActive(false);
        // Vector3.zero means no position was given, so the popup keeps its own; a position at the
        // exact origin cannot be requested.
        if (startPos != Vector3.zero)
        {
            transform.position = startPos;
        }
        continueButton.OnClick += ContinueClicked;
    }

    public void ContinueClicked()
    {
        Close(Singleton<TutorialManager>.Instance.ContinueClicked);
    }
}
