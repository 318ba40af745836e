using UnityEngine;

// A tap shows a closer look: the card of cardType, or the text textToShow.
[RequireComponent(typeof(tk2dUIItem))]
public class TooltipShower : MonoBehaviour
{
    public CardType cardType = CardType.None;
    public string textToShow = string.Empty;

    void Awake()
    {
        GetComponent<tk2dUIItem>().OnClick += ShowTooltip;
    }

    public void ShowTooltip()
    {
        if (Helpers.IsGameScene())
        {
            if (cardType != CardType.None)
            {
                Singleton<Game>.Instance.ShowHoveredCard(cardType, null);
            }
            else if (!string.IsNullOrEmpty(textToShow))
            {
                Singleton<Game>.Instance.ShowReminderText(textToShow);
            }
        }
        else if (cardType != CardType.None)
        {
            Singleton<PopupManager>.Instance.ShowPopupOneButton(string.Format("{0}\n\n{1}\n\n{2}", Card.GetTitleText(cardType), Card.GetMiddleText(cardType), Card.GetPassiveText(cardType)));
        }
        else if (!string.IsNullOrEmpty(textToShow))
        {
            Singleton<PopupManager>.Instance.ShowPopupOneButton(textToShow);
        }
    }
}
