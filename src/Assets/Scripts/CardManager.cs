using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The hand, the player's deck and discard pile, and the decks that the board's face-down sectors come from.
public class CardManager : Singleton<CardManager>
{
    const int PLAYER_DECK_SIZE = 20;
    const int EXPLORE_DECK_SIZE = 12;
    const int MID_EXPLORE_DECK_SIZE = 8;
    const float HAND_CARD_SPACING = 170f;
    const float HOLD_TIME = 0.5f;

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
    CardObject castingCard;
    float heldFor;

    // A new game: the hand starts empty (the first card comes from the homeworld's production).
    public void Init()
    {
        // DiscardTo(0) comes before discard.Clear, so the last game's hand objects are destroyed
        // and its cards don't stay in the new discard pile.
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
            // An empty deck never stops a draw: the game is flagged and one fresh card is made.
            if (playerDeck.Count < 1)
            {
                Singleton<Game>.Instance.deckRanOut = true;
                playerDeck.Add(Card.GetNextPlayerCard());
            }
            type = playerDeck[0];
            playerDeck.RemoveAt(0);
        }
        // A top-of-deck draw has already left the deck, so with the hand full that card lands in
        // discard instead of going back.
        if (hand.Count >= maxHand && !ignoreHandLimit)
        {
            discard.Add(type);
            Singleton<Game>.Instance.ShowReminderText(string.Format("Hand is full! {0} discarded.", Card.GetTitleText(type)));
            return;
        }
        // hand and handCardObjects grow and shrink together; index i in one is index i in the
        // other.
        hand.Add(type);
        CardObject cardObject = Helpers.CreateInstance<CardObject>("Card", Singleton<Game>.Instance.handTransform, false);
        cardObject.SetCard(new Card(type), false);
        cardObject.SetDiscardResource();
        cardObject.uiItem.OnClick += () => HandCardTapped(cardObject);
        handCardObjects.Add(cardObject);
        LayoutHand();
    }

    // Discards the newest cards until n are left.
    public void DiscardTo(int n)
    {
        while (hand.Count > n)
        {
            discard.Add(RemoveFromHand(hand.Count - 1));
        }
    }

    CardType RemoveFromHand(int i)
    {
        CardType type = hand[i];
        hand.RemoveAt(i);
        Destroy(handCardObjects[i].gameObject);
        handCardObjects.RemoveAt(i);
        LayoutHand();
        return type;
    }

    // A tap on a card in the hand plays it when its cost can be paid: Card.Play marks where it can be built.
    void HandCardTapped(CardObject cardObject)
    {
        Game game = Singleton<Game>.Instance;
        Player player = Singleton<Player>.Instance;
        // A card already gone from the hand ignores the tap.
        if (!handCardObjects.Contains(cardObject) || Singleton<PopupManager>.Instance.BlockBoardActions() ||
            (game.inputState != InputState.Playing && game.inputState != InputState.CastingCard))
        {
            return;
        }
        // The cost is only checked here; BuildCard pays it once a sector is chosen.
        Cost cost = Card.GetCost(cardObject.card.type);
        if (player.hydrogen < cost.Get(ResourceType.Hydrogen) || player.oxygen < cost.Get(ResourceType.Oxygen) || player.metal < cost.Get(ResourceType.Metal))
        {
            game.ShowReminderText(Card.AddIcons(string.Format("Not enough resources! {0} costs {1}", Card.GetTitleText(cardObject.card.type), cost.CostString())));
            return;
        }
        // Stored before Play, since BuildCard reads both to know which card to remove and which to
        // build.
        castingCard = cardObject;
        castingCardType = cardObject.card.type;
        cardObject.card.Play();
    }

    // The card being played is built on the sector: the sector's card goes under it and its cost is paid.
    public void BuildCard(RectCell cell)
    {
        CardType type = castingCardType;
        Cost cost = Card.GetCost(type);
        RemoveFromHand(handCardObjects.IndexOf(castingCard));
        cell.SetCardType(type, null, false);
        // Worked: an empty sector (0) or a single card (1) becomes 2; a stack of 2 becomes 3.
        cell.stackSize = Mathf.Max(cell.stackSize, 1) + 1;   // the sector's own card is the first of the stack
        Player player = Singleton<Player>.Instance;
        player.SpendResource(ResourceType.Hydrogen, cost.Get(ResourceType.Hydrogen));
        player.SpendResource(ResourceType.Oxygen, cost.Get(ResourceType.Oxygen));
        player.SpendResource(ResourceType.Metal, cost.Get(ResourceType.Metal));
        Singleton<Game>.Instance.GoToBaseState();   // the card that Mirror Anomaly copies shows in Playing
        Card.lastActivatedCell = cell;   // Mirror Anomaly activates the card under it here
        Card.DoComesIntoPlayAbility(type, cell);
        // Formicary: "When you upgrade a world, gain {P}"
        Singleton<Board>.Instance.AllCells().Where(x => x.GetCardType() == CardType.Formicary).ToList().ForEach(x => x.SpawnColonists(1, true, false));
        Singleton<Game>.Instance.HandleCardPlayed(type);
    }

    // Holding a card in the hand discards it for one of the resource under it.
    void Update()
    {
        int i = handCardObjects.FindIndex(x => x.uiItem == tk2dUIManager.Instance.pressedUIItem);
        // The timer resets whenever no hand card is pressed; while one is, it adds each frame's
        // deltaTime.
        heldFor = i < 0 ? 0f : heldFor + Time.deltaTime;
        // Unlike a tap, a hold works only in Playing, not while a card is being cast.
        if (heldFor >= HOLD_TIME && Singleton<Game>.Instance.inputState == InputState.Playing && !Singleton<PopupManager>.Instance.BlockBoardActions())
        {
            // Reset so the next discard needs a new full half second.
            heldFor = 0f;
            Singleton<Player>.Instance.GainResource(handCardObjects[i].discardResourceType, 1);
            discard.Add(RemoveFromHand(i));
        }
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
            // Cards sit 170 apart from the hand's origin: the third card is at x = 340.
            handCardObjects[i].transform.localPosition = new Vector3(i * HAND_CARD_SPACING, 0, 0);
        }
    }
}
