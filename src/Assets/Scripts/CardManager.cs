using System;
using System.Collections.Generic;
using UnityEngine;

// The hand, the player's deck and discard pile, and the decks that the board's face-down sectors come from.
public class CardManager : Singleton<CardManager>
{
    const int PLAYER_DECK_SIZE = 20;
    const int EXPLORE_DECK_SIZE = 12;
    const int MID_EXPLORE_DECK_SIZE = 8;
    const float HAND_CARD_SPACING = 170f;

    [NonSerialized]
    public List<CardType> hand = new List<CardType>();
    [NonSerialized]
    public List<CardObject> handCardObjects = new List<CardObject>();
    public List<CardType> playerDeck = new List<CardType>();
    public List<CardType> exploreDeck = new List<CardType>();
    public List<CardType> midExploreDeck = new List<CardType>();
    public List<CardType> discard = new List<CardType>();
    public CardType castingCardType;
    public bool canRewindCard;

    // A new game: the hand starts empty (the first card comes from the homeworld's production).
    public void Init()
    {
        DiscardTo(0);
        playerDeck.Clear();
        exploreDeck.Clear();
        midExploreDeck.Clear();
        discard.Clear();
        for (int i = 0; i < PLAYER_DECK_SIZE; i++)
        {
            playerDeck.Add(Card.GetNextPlayerCard());
        }
        for (int i = 0; i < EXPLORE_DECK_SIZE; i++)
        {
            exploreDeck.Add(Card.GetNextExploreCard());
        }
        for (int i = 0; i < MID_EXPLORE_DECK_SIZE; i++)
        {
            midExploreDeck.Add(Card.GetNextDeepSpaceCard());
        }
    }

    // None draws the top of the deck. A card that finds the hand full goes to the discard pile.
    public void DrawCard(CardType type = CardType.None, int maxHand = 7, bool ignoreHandLimit = false)
    {
        if (type == CardType.None)
        {
            if (playerDeck.Count < 1)
            {
                Singleton<Game>.Instance.deckRanOut = true;
                playerDeck.Add(Card.GetNextPlayerCard());
            }
            type = playerDeck[0];
            playerDeck.RemoveAt(0);
        }
        if (hand.Count >= maxHand && !ignoreHandLimit)
        {
            discard.Add(type);
            Singleton<Game>.Instance.ShowReminderText(string.Format("Hand is full! {0} discarded.", Card.GetTitleText(type)));
            return;
        }
        hand.Add(type);
        CardObject cardObject = Helpers.CreateInstance<CardObject>("Card", Singleton<Game>.Instance.handTransform, false);
        cardObject.SetCard(new Card(type), false);
        cardObject.SetDiscardResource();
        handCardObjects.Add(cardObject);
        LayoutHand();
    }

    // Discards the newest cards until n are left.
    public void DiscardTo(int n)
    {
        while (hand.Count > n)
        {
            int last = hand.Count - 1;
            discard.Add(hand[last]);
            hand.RemoveAt(last);
            Destroy(handCardObjects[last].gameObject);
            handCardObjects.RemoveAt(last);
        }
        LayoutHand();
    }

    // The card kept from an event's choice of two (its button has closed the choice).
    public void ChooseCardType(CardType type)
    {
        DrawCard(type, 7, false);
    }

    void LayoutHand()
    {
        for (int i = 0; i < handCardObjects.Count; i++)
        {
            handCardObjects[i].transform.localPosition = new Vector3(i * HAND_CARD_SPACING, 0, 0);
        }
    }
}
