/*
 * Holds the player's three resource totals and keeps the on-screen numbers in step with them.
 * Every change goes through GainResource, which also handles card draws, plays a sound for gains
 * and refreshes the display; spending is a negative, silent gain. UpdateResourceDisplay recomputes
 * board-wide figures (settled count, free habitats, military, ready and exposed colonists, oxygen
 * due) and then checks the current goal, so it must run after any change a goal may watch.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

// The player's hydrogen, oxygen and metal, and the totals shown around the board.
public class Player : Singleton<Player>
{
    // what the tutorial's first turns need
    const int STARTING_HYDROGEN = 5;
    const int STARTING_OXYGEN = 2;
    const int STARTING_METAL = 1;

    public int hydrogen;
    public int oxygen;
    public int metal;
    /// <summary>
    /// UpdateResourceDisplay uses index 0 for hydrogen, 1 for oxygen and 2 for metal. All three
    /// entries must be assigned.
    /// </summary>
    public TextMeshPro[] resourceTypeDisplays = new TextMeshPro[3];

    public void Init()
    {
        hydrogen = STARTING_HYDROGEN;
        oxygen = STARTING_OXYGEN;
        metal = STARTING_METAL;
        UpdateResourceDisplay();
    }

    public void ResetResources()
    {
        hydrogen = 0;
        oxygen = 0;
        metal = 0;
        UpdateResourceDisplay();
    }

    public int NumResource(ResourceType type)
    {
        switch (type)
        {
            case ResourceType.Hydrogen:
                return hydrogen;
            case ResourceType.Oxygen:
                return oxygen;
            case ResourceType.Metal:
                return metal;
        }
        // Card, Colonist and any other type keep no total here, so they read as 0.
        return 0;
    }

    // absolute: the amount becomes the new total (a loaded save)
    public void GainResource(ResourceType type, int amount, bool absolute = false, Vector3 origin = default(Vector3), bool silent = false)
    {
        switch (type)
        {
            case ResourceType.Hydrogen:
                hydrogen = absolute ? amount : hydrogen + amount;
                break;
            case ResourceType.Oxygen:
                oxygen = absolute ? amount : oxygen + amount;
                break;
            case ResourceType.Metal:
                metal = absolute ? amount : metal + amount;
                break;
            case ResourceType.Card:
                // Cards are not counted. Each unit of amount draws one card, and a zero or
                // negative amount draws none.
                for (int i = 0; i < amount; i++)
                {
                    Singleton<CardManager>.Instance.DrawCard(CardType.None, 7, false);
                }
                break;
        }
        // Only positive amounts play the coin sound. SpendResource passes a negative amount with
        // silent set, so spending never plays it.
        if (!silent && amount > 0)
        {
            Singleton<SoundManager>.Instance.PlaySound("coin");
        }
        UpdateResourceDisplay();
    }

    // The total may go below zero: at the end of a turn that means colonists suffocate.
    public void SpendResource(ResourceType type, int amount, bool playSound = true)
    {
        // For example, spending 3 oxygen with 2 in stock passes -3 and leaves a total of -1.
        GainResource(type, -amount, false, default(Vector3), true);
        if (playSound && amount > 0)
        {
            Singleton<SoundManager>.Instance.PlaySound("spend");
        }
    }

    // Resources, cards drawn, and colonists that appear on the given sector.
    public void Gain(Cost cost, RectCell cell = null)
    {
        // Each type goes through GainResource on its own, so the display refresh and goal check
        // run once per type.
        GainResource(ResourceType.Hydrogen, cost.Get(ResourceType.Hydrogen));
        GainResource(ResourceType.Oxygen, cost.Get(ResourceType.Oxygen));
        GainResource(ResourceType.Metal, cost.Get(ResourceType.Metal));
        GainResource(ResourceType.Card, cost.Get(ResourceType.Card));
        if (cell != null && cost.Get(ResourceType.Colonist) > 0)
        {
            // Colonists need a sector to appear on. Without a cell, the Colonist part of the cost
            // is dropped.
            cell.SpawnColonists(cost.Get(ResourceType.Colonist), true, false);
        }
    }

    public void UpdateResourceDisplay()
    {
        resourceTypeDisplays[0].text = hydrogen.ToString();
        resourceTypeDisplays[1].text = oxygen.ToString();
        resourceTypeDisplays[2].text = metal.ToString();
        Game game = Singleton<Game>.Instance;
        Board board = Singleton<Board>.Instance;
        int freeHabitats = 0;
        foreach (RectCell cell in board.AllCells())
        {
            // Free habitats on a sector are its houses minus its settled colonists, with a floor
            // of 0. A sector with 2 houses and 3 settled colonists adds 0, not -1.
            freeHabitats += Mathf.Max(0, cell.GetNumHouses() - cell.numSettled);
        }
        game.playerScoreText.text = string.Format("{0}/{1}", board.NumSettled(), game.playerScoreGoal);
        game.habitatsText.text = freeHabitats.ToString();
        game.militaryTotalText.text = board.TotalMilitary().ToString();
        game.readyColonistsText.text = string.Format("{0}/{1}", board.NumReadyColonists(), board.NumExposedColonists());
        // For example, if GetColonistOxygenAmount returned 2, four exposed colonists would show
        // "-8".
        game.oxygenDepletionText.text = string.Format("-{0}", board.NumExposedColonists() * Game.GetColonistOxygenAmount());
        // what a goal watches changed: check it
        game.CheckGoalCompletion();
    }

    // An event: a choice of two plans, one of which goes into the hand (CardManager.ChooseCardType).
    public void ShowFTLEvent(RectCell cell)
    {
        List<CardType> cards = Card.GetAllPlayerCards(true);
        // Offers the first two entries of the list from Card.GetAllPlayerCards.
        Singleton<PopupManager>.Instance.ShowChooseTwoCardsPopup("FTL Event!\n\nA passing freighter offers you two plans. Choose one to keep.", cards[0], cards[1]);
    }
}
