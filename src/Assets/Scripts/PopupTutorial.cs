using TMPro;
using UnityEngine;

public class PopupTutorial : Popup
{
    public TextMeshPro mainText;
    public TextMeshPro continueText;
    public tk2dUIItem continueButton;
    public tk2dUIItem undoButton;

    public void Init(string text, bool showContinueButton, Vector3 startPos)
    {
        mainText.text = text;
        continueText.text = showContinueButton ? "Continue" : string.Empty;
        continueButton.gameObject.SetActive(showContinueButton);
        undoButton.gameObject.SetActive(false);
        if (startPos != Vector3.zero)
        {
            transform.position = startPos;
        }
        Wire(continueButton, ContinueClicked);
    }

    public void ContinueClicked()
    {
        if (!continueButton.gameObject.activeSelf)
        {
            return;   //this step goes on when its action is done
        }
        Close(Singleton<TutorialManager>.Instance.ContinueClicked);
    }
}
