using UnityEngine;

// A tap shows a closer look: the card of cardType (the weekly screen's), or the text textToShow (the game's).
[RequireComponent(typeof(tk2dUIItem))]
public class TooltipShower : MonoBehaviour
{
    public CardType cardType;
    public string textToShow;

    void Awake()
    {
        GetComponent<tk2dUIItem>().OnClick += ShowTooltip;
    }

    public void ShowTooltip()
    {
        if (cardType != CardType.None)
        {
            Singleton<PopupManager>.Instance.ShowPopupOneButton(string.Format("{0}\n\n{1}\n\n{2}", Card.GetTitleText(cardType), Card.GetMiddleText(cardType), Card.GetPassiveText(cardType)));
        }
        else if (!string.IsNullOrEmpty(textToShow))
        {
            Singleton<Game>.Instance.ShowReminderText(textToShow);
        }
    }
}
