/*
 * Shows two cards as a choice: each card's own UI item becomes one of the two buttons, and
 * clicking a card sends its type to CardManager.
 */
using UnityEngine;

public class PopupTwoCardChoices : PopupTwoButtons      //two cards shown, which to keep
{
    public CardObject cardOne;
    public CardObject cardTwo;
    public Transform background;

    public void Init(string mainString, CardType cardTypeOne, CardType cardTypeTwo)
    {
        // Second callback is set directly, while the first goes through the inherited two-argument
        // Init.
        buttonTwoCallback = CardTwoChosen;

        Init(CardOneChosen, mainString);

        // Both cards sit under the background at local y 20, at x 33 and x 217.
        cardOne = Helpers.CreateInstance<CardObject>("Card", background, true);
        cardTwo = Helpers.CreateInstance<CardObject>("Card", background, true);

        cardOne.transform.SetLocalPositionY(20);
        cardTwo.transform.SetLocalPositionY(20);

        cardOne.transform.SetLocalPositionX(33);
        cardTwo.transform.SetLocalPositionX(217);

        // The card UI items replace the inherited buttons, so clicks on the cards themselves make
        // the choice.
        buttonOne = cardOne.uiItem;
        buttonTwo = cardTwo.uiItem;

        buttonOne.OnClick += ButtonOneClicked;
        buttonTwo.OnClick += ButtonTwoClicked;

        cardOne.SetCard(new Card(cardTypeOne), true);
        cardTwo.SetCard(new Card(cardTypeTwo), true);

        //Fix colliders being too short.
        var collider = cardOne.GetComponent<BoxCollider>();
        collider.size = new Vector3(collider.size.x, collider.size.y, 200f);

        var colliderTwo = cardTwo.GetComponent<BoxCollider>();
        colliderTwo.size = new Vector3(colliderTwo.size.x, colliderTwo.size.y, 200f);
    }

    protected override void OnEnable() { } //No tweening
    protected override void OnDisable() { } //No tweening

    public void CardOneChosen()
    {
        // Reads the type from the card object, so it only works once SetCard has run.
        Singleton<CardManager>.Instance.ChooseCardType(cardOne.card.type);
    }

    public void CardTwoChosen()
    {
        Singleton<CardManager>.Instance.ChooseCardType(cardTwo.card.type);
    }
}
