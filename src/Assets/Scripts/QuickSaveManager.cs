/*
 * Saves a running game into SaveManager keys and rebuilds it later. Save writes player stats, the
 * board, the card piles and the face-down board, then sets the saveExists flag. Load checks that
 * flag and restores in the order stats, board, cards, face-down board. A second later it slides
 * the loading screen away and returns the game to its base state. Board and pile data are stored
 * as comma-terminated lists of enum ints, so each parser skips the empty element after the last
 * comma. Both entry points do nothing in tutorial mode or once the game is over.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class QuickSaveManager  : Singleton<QuickSaveManager>
{
    /// <summary>
    /// Tweened to local Y 600 over one second, one second after a load has restored its data.
    /// </summary>
    public GameObject loadingScreen;
    /// <summary>
    /// True only while Load runs its restore steps. It is reset before the delayed callback fires.
    /// </summary>
    public static bool loading;

    private void Update()
    {

    }

    /// <summary>
    /// Reads only the flag, not the stored data. DeleteSave clears just this flag, so the old
    /// snapshot keys stay in place.
    /// </summary>
    internal static bool SaveExists()
    {
        return SaveManager.GetBool("saveExists", false);
    }

    internal static void DeleteSave()
    {
        SaveManager.SetBool("saveExists", false);
    }

    public void Save()
    {
        if (Singleton<Game>.Instance.IsGameOver())
        {
            return;
        }
        if (Game.gameMode == GameMode.Tutorial)
        {
            return;
        }
        SaveStats();
        SaveBoard();
        SaveCards();
        SaveFaceDownCards();
        // Set after all four save steps, so the flag marks a snapshot that this call has written
        // in full.
        SaveManager.SetBool("saveExists", true);
        // Counts how many times this snapshot has been loaded. Load increments it, so it reads 1
        // after the first load.
        SaveManager.SetInt("saveLoadedCount", 0);
        Debug.Log("GameSaved");
    }

    public void Load(bool deleteSave = false)
    {
        if (!SaveManager.GetBool("saveExists", false))
        {
            return;
        }
        if (Game.gameMode == GameMode.Tutorial)
        {
            return;
        }
        if (Singleton<Game>.Instance.IsGameOver())
        {
            return;
        }
        // With deleteSave the flag is cleared up front. The data below is still restored, but
        // SaveExists reports false afterwards, so this snapshot loads only once.
        if (deleteSave)
        {
            SaveManager.SetBool("saveExists", false);
        }
        // The default of -1 means a missing counter becomes 0 after this load.
        int saveLoadedCount = SaveManager.GetInt("saveLoadedCount", -1);
        SaveManager.SetInt("saveLoadedCount", saveLoadedCount + 1);
        loading = true;
        // Order matters. LoadFaceDownBoard reads the militaryBlock values set by LoadBoard and
        // removes cards from the explore decks that LoadCards has just filled, so it runs last.
        LoadStats();
        LoadBoard();
        LoadCards();
        LoadFaceDownBoard();
        Debug.Log("GameLoaded");
        loading = false;
        // After one second the loading screen tweens to local Y 600 over one second, and the game
        // switches to its base state.
        this.CallActionDelayed(delegate
        {
            this.loadingScreen.transform.DOLocalMoveY(600, 1);
            
            Singleton<Game>.Instance.GoToBaseState();
        }, 1f);
    }

    /// <summary>
    /// Encodes each cell, in AllCells order, as eight colon-separated ints: card type, colonists,
    /// bonus habitats, bonus military, stack size, military block, settled count and face-down
    /// type. Each cell ends with a comma, for example 4:2:0:0:1:0:0:9, for one cell.
    /// </summary>
    private void SaveBoard()
    {
        var savedBoard = string.Empty;
        for (int i = 0; i < Singleton<Board>.Instance.AllCells().Count; i++)
        {
            RectCell rectCell = Singleton<Board>.Instance.AllCells()[i];
            savedBoard += (int)rectCell.GetCardType() + ":";
            savedBoard = savedBoard + rectCell.NumColonists() + ":";
            savedBoard = savedBoard + rectCell.bonusHabitats + ":";
            savedBoard = savedBoard + rectCell.bonusMilitary + ":";
            savedBoard = savedBoard + rectCell.stackSize + ":";
            savedBoard = savedBoard + rectCell.militaryBlock + ":";
            savedBoard = savedBoard + rectCell.numSettled + ":";
            savedBoard = savedBoard + (int)rectCell.faceDownCardType + ":";
            // At this point the only trailing colon is the one after this cell's last field,
            // because earlier cells end with a comma. The trim therefore changes only this cell.
            savedBoard = savedBoard.TrimEnd(':');
            savedBoard += ",";
        }
        SaveManager.SetString("savedBoard", savedBoard);
    }

    /// <summary>
    /// Stores only each cell's face-down type, comma-terminated in AllCells order.
    /// LoadFaceDownBoard reads this key rather than the eighth field of savedBoard.
    /// </summary>
    public void SaveFaceDownCards()
    {

        var savedBoard = string.Empty;
        for (int i = 0; i < Singleton<Board>.Instance.AllCells().Count; i++)
        {
            RectCell rectCell = Singleton<Board>.Instance.AllCells()[i];
            savedBoard += (int)rectCell.faceDownCardType;
            savedBoard += ",";
        }
        SaveManager.SetString("faceDownBoard", savedBoard);
    }

    private void LoadBoard()
    {
        // The board is cleared first, so fields with a value of zero, which are skipped below,
        // leave their cells in the cleared state.
        Singleton<Board>.Instance.ClearBoard();
        string[] savedBoard = SaveManager.GetString("savedBoard", string.Empty).Split(',');
        // The loop stops one short because the trailing comma yields an empty last element. An
        // empty or missing save splits into one element, so nothing is loaded.
        for (int i = 0; i < savedBoard.Length - 1; i++)
        {
            string cellSave = savedBoard[i];
            // Saved cells beyond the current board size are ignored.
            if (i < Singleton<Board>.Instance.AllCells().Count)
            {
                RectCell rectCell = Singleton<Board>.Instance.AllCells()[i];
                string[] cellData = cellSave.Split(':');
                int currentCardInt = 0;
                // A field that fails to parse stays 0 and is treated like an empty value.
                int.TryParse(cellData[0], out currentCardInt);
                if (currentCardInt != 0)
                {
                    rectCell.SetCardType((CardType)currentCardInt, null, false);
                }
                int numColonists = 0;
                int.TryParse(cellData[1], out numColonists);
                if (numColonists != 0)
                {
                    rectCell.SpawnColonists(numColonists, true, false);
                }
                int bonusHabitats = 0;
                int.TryParse(cellData[2], out bonusHabitats);
                if (bonusHabitats != 0)
                {
                    rectCell.bonusHabitats = bonusHabitats;
                }
                int bonusMilitary = 0;
                int.TryParse(cellData[3], out bonusMilitary);
                if (bonusMilitary != 0)
                {
                    rectCell.bonusMilitary = bonusMilitary;
                }
                int stackSize = 0;
                int.TryParse(cellData[4], out stackSize);
                if (stackSize != 0)
                {
                    rectCell.stackSize = stackSize;
                }
                int militaryBlock = 0;
                int.TryParse(cellData[5], out militaryBlock);
                if (militaryBlock != 0)
                {
                    rectCell.SetMilitaryBlock(militaryBlock);
                }
                // The settled count is applied only when the record has a seventh field.
                if (cellData.Length > 6)
                {
                    int numSettled = 0;
                    int.TryParse(cellData[6], out numSettled);
                    if (numSettled != 0)
                    {
                        rectCell.numSettled = numSettled;
                    }
                }
                rectCell.UpdateCellDisplay();
            }
        }
        Player.Instance.UpdateResourceDisplay();
    }

    /// <summary>
    /// Restores face-down types and removes each one from the deck it would be dealt from. That is
    /// the mid explore deck when the cell's militaryBlock is 3 or more, otherwise the explore deck;
    /// a block of 3 checks only midExploreDeck.
    /// </summary>
    private void LoadFaceDownBoard()
    {
        string[] savedBoard = SaveManager.GetString("faceDownBoard", string.Empty).Split(',');
        for (int i = 0; i < savedBoard.Length - 1; i++)
        {
            if (i < Singleton<Board>.Instance.AllCells().Count)
            {
                RectCell rectCell = Singleton<Board>.Instance.AllCells()[i];
                int currentCardInt;
                int.TryParse(savedBoard[i], out currentCardInt);
                if (currentCardInt != 0)
                {
                    rectCell.faceDownCardType = (CardType)currentCardInt;

                    if (rectCell.militaryBlock >= 3 && CardManager.Instance.midExploreDeck.Contains(rectCell.faceDownCardType))
                    {
                        CardManager.Instance.midExploreDeck.Remove(rectCell.faceDownCardType);
                    }
                    if (rectCell.militaryBlock < 3 && CardManager.Instance.exploreDeck.Contains(rectCell.faceDownCardType))
                    {
                        CardManager.Instance.exploreDeck.Remove(rectCell.faceDownCardType);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores resources, mode, race, round and the active goal. The goal's reward is saved either
    /// as three resource amounts or as one card type, depending on rewardType, and LoadStats reads
    /// back the same branch.
    /// </summary>
    private void SaveStats()
    {
        SaveManager.SetInt("playerHydrogen", Player.Instance.NumResource(ResourceType.Hydrogen));
        SaveManager.SetInt("playerOxygen", Player.Instance.NumResource(ResourceType.Oxygen));
        SaveManager.SetInt("playerMetal", Player.Instance.NumResource(ResourceType.Metal));
        SaveManager.SetInt("gameMode", (int)Game.gameMode);
        SaveManager.SetInt("currentQuickSaveRace", (int)Game.currentRace);
        SaveManager.SetBool("randomClicked", Game.randomClicked);
        SaveManager.SetInt("currentRound", Singleton<Game>.Instance.currentRound);
        SaveManager.SetBool("currentGoalActive", Singleton<Game>.Instance.currentGoal != null);
        if (Singleton<Game>.Instance.currentGoal != null)
        {
            SaveManager.SetInt("currentGoalRewardType", (int)Singleton<Game>.Instance.currentGoal.rewardType);
            SaveManager.SetInt("currentGoalConditionType", (int)Singleton<Game>.Instance.currentGoal.conditionType);
            SaveManager.SetInt("currentGoalProgressInt", Goal.goalProgress);
            if (Singleton<Game>.Instance.currentGoal.rewardType == RewardType.Resources)
            {
                SaveManager.SetInt("currentGoalRewardHydrogen", Singleton<Game>.Instance.currentGoal.rewardResources.Get(ResourceType.Hydrogen));
                SaveManager.SetInt("currentGoalRewardOxygen", Singleton<Game>.Instance.currentGoal.rewardResources.Get(ResourceType.Oxygen));
                SaveManager.SetInt("currentGoalRewardMetal", Singleton<Game>.Instance.currentGoal.rewardResources.Get(ResourceType.Metal));
            }
            else
            {
                SaveManager.SetInt("currentGoalCardType", (int)Singleton<Game>.Instance.currentGoal.rewardCardType);
            }
        }
    }

    private void LoadStats()
    {
        // Resources are reset before the saved amounts are gained, so the totals equal the save
        // rather than adding to the current values.
        Player.Instance.ResetResources();
        Player.Instance.GainResource(ResourceType.Hydrogen, SaveManager.GetInt("playerHydrogen", -1), true, default(Vector3), false);
        Player.Instance.GainResource(ResourceType.Oxygen, SaveManager.GetInt("playerOxygen", -1), true, default(Vector3), false);
        Player.Instance.GainResource(ResourceType.Metal, SaveManager.GetInt("playerMetal", -1), true, default(Vector3), false);
        Game.gameMode = (GameMode)SaveManager.GetInt("gameMode", -1);
        Game.currentRace = (RaceType)SaveManager.GetInt("currentQuickSaveRace", -1);
        Game.randomClicked = SaveManager.GetBool("randomClicked", false);
        Singleton<Game>.Instance.currentRound = SaveManager.GetInt("currentRound", -1);
        Player.Instance.UpdateResourceDisplay();

        Singleton<Game>.Instance.UpdateRoundText();
        // The goal is cleared and redisplayed first, so a save with no active goal shows none.
        Singleton<Game>.Instance.currentGoal = null;
        Singleton<Game>.Instance.UpdateGoalDisplay();
        if (SaveManager.GetBool("currentGoalActive", false))
        {
            // The goal starts with placeholder card and condition values. The condition and reward
            // are then overwritten from the save.
            Goal goal = new Goal((RewardType)SaveManager.GetInt("currentGoalRewardType", -1), CardType.None, ConditionType.None);
            goal.conditionType = (ConditionType)SaveManager.GetInt("currentGoalConditionType", -1);
            // goalProgress is static on Goal and is restored separately from the goal instance.
            Goal.goalProgress = SaveManager.GetInt("currentGoalProgressInt", -1);
            if (goal.rewardType == RewardType.Resources)
            {
                goal.rewardResources = new Cost(SaveManager.GetInt("currentGoalRewardHydrogen", -1), SaveManager.GetInt("currentGoalRewardOxygen", -1), SaveManager.GetInt("currentGoalRewardMetal", -1), 0, 0);
            }
            else
            {
                goal.rewardCardType = (CardType)SaveManager.GetInt("currentGoalCardType", -1);
            }
            Singleton<Game>.Instance.currentGoal = goal;
            Singleton<Game>.Instance.UpdateGoalDisplay();
        }
    }

    /// <summary>
    /// Each pile is written as comma-terminated enum ints. Hand discard resources are saved by
    /// position in handCardObjects, so they can be matched to the redrawn hand by index.
    /// </summary>
    private void SaveCards()
    {
        string cards = string.Empty;
        foreach (CardType c in CardManager.Instance.hand)
        {
            cards += (int)c;
            cards += ",";
        }
        SaveManager.SetString("playerHand", cards);

        cards = string.Empty;
        foreach (CardObject c in CardManager.Instance.handCardObjects)
        {
            cards += (int)c.discardResourceType;
            cards += ",";
        }
        SaveManager.SetString("playerHandDiscardResources", cards);
        cards = string.Empty;
        foreach (CardType c in CardManager.Instance.playerDeck)
        {
            cards += (int)c;
            cards += ",";
        }
        SaveManager.SetString("playerDeck", cards);
        cards = string.Empty;
        foreach (CardType c in CardManager.Instance.exploreDeck)
        {
            cards += (int)c;
            cards += ",";
        }
        SaveManager.SetString("exploreDeck", cards);
        cards = string.Empty;
        foreach (CardType c in CardManager.Instance.midExploreDeck)
        {
            cards += (int)c;
            cards += ",";
        }
        SaveManager.SetString("midExploreDeck", cards);
        cards = string.Empty;
        foreach (CardType c in CardManager.Instance.discard)
        {
            cards += (int)c;
            cards += ",";
        }
        SaveManager.SetString("playerDiscard", cards);
        cards = string.Empty;
        // The current scavenge cost's values are saved by position, in the order LoadCards writes
        // them back into cost.values.
        foreach (int i in Card.GetCurrentScavenge(false).values)
        {
            cards += i;
            cards += ",";
        }
        SaveManager.SetString("currentScavenge", cards);
    }

    private void LoadCards()
    {
        // The deck and discard are cleared and the card pools regenerated before loading. Each
        // loaded card can then be removed from Card.playerCards or Card.exploreCards, so the pools
        // exclude cards already in the hand, deck, discard or explore deck.
        CardManager.Instance.DiscardTo(0);
        CardManager.Instance.playerDeck.Clear();
        CardManager.Instance.discard.Clear();
        CardType cardType = CardType.None;
        Card.playerCards = Card.GetAllPlayerCards(true, true, false);
        Card.exploreCards = Card.GetAllExploreCards(true);
        string[] cards = SaveManager.GetString("playerHand", string.Empty).Split(',');
        for (int i = 0; i < cards.Length - 1; i++)
        {
            int cardInt = 0;
            int.TryParse(cards[i], out cardInt);
            if (cardInt != 0)
            {
                cardType = (CardType)cardInt;
                CardManager.Instance.DrawCard(cardType, 7, false);
                if (Card.playerCards.Contains(cardType))
                {
                    Card.playerCards.Remove(cardType);
                }
            }
        }
        cards = SaveManager.GetString("playerHandDiscardResources", string.Empty).Split(',');
        for (int i = 0; i < cards.Length - 1; i++)
        {
            int cardInt = 0;
            int.TryParse(cards[i], out cardInt);
            if (cardInt != 0)
            {
                // Index i relies on DrawCard above having created handCardObjects in the saved
                // hand order. Entries of zero keep the object's current discard resource.
                CardManager.Instance.handCardObjects[i].discardResourceType = (ResourceType)cardInt;
                CardManager.Instance.handCardObjects[i].UpdateDiscardResourceSprite();
            }
        }
        cards = SaveManager.GetString("playerDeck", string.Empty).Split(',');
        for (int i = 0; i < cards.Length - 1; i++)
        {
            int cardInt = 0;
            int.TryParse(cards[i], out cardInt);
            if (cardInt != 0)
            {
                cardType = (CardType)cardInt;
                CardManager.Instance.playerDeck.Add(cardType);
                if (Card.playerCards.Contains(cardType))
                {
                    Card.playerCards.Remove(cardType);
                }
            }
        }
        cards = SaveManager.GetString("exploreDeck", string.Empty).Split(',');
        for (int i = 0; i < cards.Length - 1; i++)
        {
            int cardInt = 0;
            int.TryParse(cards[i], out cardInt);
            if (cardInt != 0)
            {
                cardType = (CardType)cardInt;
                CardManager.Instance.exploreDeck.Add(cardType);
                if (Card.exploreCards.Contains(cardType))
                {
                    Card.exploreCards.Remove(cardType);
                }
            }
        }
        cards = SaveManager.GetString("midExploreDeck", string.Empty).Split(',');
        // Only a non-empty saved list replaces midExploreDeck; with no entries the current deck is
        // kept. Cards loaded here are not removed from Card.exploreCards.
        if (cards.Length > 1)
        {
            CardManager.Instance.midExploreDeck.Clear();
            for (int i = 0; i < cards.Length - 1; i++)
            {
                int cardInt = 0;
                int.TryParse(cards[i], out cardInt);
                if (cardInt != 0)
                {
                    cardType = (CardType)cardInt;
                    CardManager.Instance.midExploreDeck.Add(cardType);
                }
            }
        }
        cards = SaveManager.GetString("playerDiscard", string.Empty).Split(',');
        for (int i = 0; i < cards.Length - 1; i++)
        {
            int cardInt = 0;
            int.TryParse(cards[i], out cardInt);
            if (cardInt != 0)
            {
                cardType = (CardType)cardInt;
                CardManager.Instance.discard.Add(cardType);
                if (Card.playerCards.Contains(cardType))
                {
                    Card.playerCards.Remove(cardType);
                }
            }
        }
        cards = SaveManager.GetString("currentScavenge", string.Empty).Split(',');
        // Values fill cost.values by position. The cost is pushed to the front of scavengesList
        // only when HasCost returns true.
        Cost cost = new Cost(0, 0, 0, 0, 0);
        for (int i = 0; i < cards.Length - 1; i++)
        {
            int numCost = 0;
            int.TryParse(cards[i], out numCost);
            cost.values[i] = numCost;
        }
        if (cost.HasCost())
        {
            Card.scavengesList.Insert(0, cost);
        }
        Singleton<Game>.Instance.UpdateDeckDiscardText();
    }
}
