/*
 * Checks the quick save of a game in progress. Each test starts a game through the shared GameTest
 * helpers and changes board, card, resource or goal state. It then calls Save and loads the game
 * scene again, so that scene's first turn finds the save and loads it. BoardState and CardState
 * flatten the state into strings: they are taken right after saving and compared after the reload,
 * so any field that fails to come back shows as a text mismatch. Other tests cover when no save is
 * written, how face-down cards leave the explore decks, the saveLoadedCount counter, and that a
 * deleted save stays gone.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    /// <summary>
    /// These properties read the singleton on every use, so after Reload they refer to the instance
    /// that is current then, not one held from before the scene loaded again.
    /// </summary>
    static Board Board { get { return Singleton<Board>.Instance; } }
    static CardManager Cards { get { return Singleton<CardManager>.Instance; } }
    static QuickSaveManager Saves { get { return Singleton<QuickSaveManager>.Instance; } }

    static string BoardState()
    {
        // One entry per cell in AllCells order, joined by ';', with the fields joined by ':'. The
        // cell changed below reads JungleWorld:2:2:1:2: and so on, so both a changed value and a
        // changed cell order break the comparison.
        return string.Join(";", Board.AllCells().Select(c => string.Join(":", c.GetCardType(), c.NumColonists(), c.bonusHabitats,
            c.bonusMilitary, c.stackSize, c.militaryBlock, c.numSettled, c.faceDownCardType)));
    }

    // the hand with each card's discard resource, the player deck, the discard and the current scavenge
    static string CardState()
    {
        // Five sections joined by ';': hand, player deck and discard as comma lists, then each
        // hand card's discard resource, then the scavenge cost values. An empty list leaves its
        // section empty.
        List<CardType>[] lists = { Cards.hand, Cards.playerDeck, Cards.discard };
        return string.Join(";", lists.Select(l => string.Join(",", l))) + ";" + string.Join(",", Cards.handCardObjects.Select(c => c.discardResourceType))
            + ";" + string.Join(",", Card.GetCurrentScavenge().values);
    }

    // the game scene loaded again: its first turn finds the save and loads it
    static Game Reload()
    {
        // Half a second is enough for the first turn to start the load, but the loading screen is
        // still up afterwards, so callers that need the finished load run the host longer.
        Host.LoadScene("game");
        Host.Run(0.5f);
        return Singleton<Game>.Instance;
    }

    [Fact]
    public void SavedGameComesBackWhenTheGameSceneLoadsAgain()
    {
        Game game = StartGame();
        DismissAllPopups();
        // The chosen cell is empty and has a military block, so setting its type, colonists and
        // counters gives values that differ from any starting cell.
        RectCell cell = Board.AllCells().First(c => c.GetCardType() == CardType.None && c.militaryBlock > 0);
        cell.SetCardType(CardType.JungleWorld);
        cell.SpawnColonists(2);
        cell.bonusHabitats = 2;
        cell.bonusMilitary = 1;
        cell.stackSize = 2;
        cell.numSettled = 1;
        Cards.DrawCard();
        Cards.DrawCard();
        Cards.handCardObjects[0].discardResourceType = ResourceType.Metal;
        Cards.handCardObjects[1].discardResourceType = ResourceType.Oxygen;
        Cards.discard.Add(CardType.Waystation);
        // With the 9 hydrogen and 1 oxygen expected after loading, these calls start from 5
        // hydrogen and 2 oxygen.
        Singleton<Player>.Instance.GainResource(ResourceType.Hydrogen, 4);
        Singleton<Player>.Instance.SpendResource(ResourceType.Oxygen, 1);
        game.currentRound = 3;
        Goal goal = game.currentGoal = new Goal(RewardType.Resources, CardType.None, ConditionType.None);
        Goal.goalProgress = 1;
        Game.randomClicked = true;
        Saves.Save();
        // Captured after Save, so these strings are exactly what the save should restore.
        string board = BoardState();
        string cards = CardState();

        // These statics outlive the scene, so they are set to other values here; the later check
        // of Ranked, Human and true then shows they were read back from the save.
        Game.currentRace = RaceType.Formids;
        Game.gameMode = GameMode.PlacementMatch;
        Game.randomClicked = false;
        game = Reload();
        GameObject loadingScreen = Saves.loadingScreen;
        Assert.True(loadingScreen.activeSelf);
        // The loading screen sits at y -455 while loading and has moved to 600 once 2.5 more
        // seconds have run, after which input is back to Playing.
        Assert.Equal(-455f, loadingScreen.transform.localPosition.y);
        Host.Run(2.5f);
        Assert.Equal(600f, loadingScreen.transform.localPosition.y);
        Assert.Equal(InputState.Playing, game.inputState);

        Assert.Equal(board, BoardState());
        Assert.Equal(cards, CardState());
        Player player = Singleton<Player>.Instance;
        Assert.Equal((9, 1, 1), (player.hydrogen, player.oxygen, player.metal));
        Assert.Equal((GameMode.Ranked, RaceType.Human, true, 3), (Game.gameMode, Game.currentRace, Game.randomClicked, game.currentRound));
        Assert.Equal((goal.rewardType, goal.conditionType, 1), (game.currentGoal.rewardType, game.currentGoal.conditionType, Goal.goalProgress));
        Assert.Equal(goal.rewardResources.values, game.currentGoal.rewardResources.values);
        Assert.Contains(Screen(), t => t.Contains("Round 3"));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void NoSaveInTheTutorialNorAfterGameOver()
    {
        // A tutorial game writes no save, even when Save is called directly.
        StartGame(GameMode.Tutorial);
        Saves.Save();
        Assert.False(QuickSaveManager.SaveExists());

        Game game = StartGame();
        // Ending the game removes the save that starting it wrote, and a later Save does not
        // create it again.
        game.GameOver(false);
        Assert.False(QuickSaveManager.SaveExists());
        Saves.Save();
        Assert.False(QuickSaveManager.SaveExists());
        Assert.Empty(Host.exceptions);
    }

    // a face-down card's type leaves the loaded deck of its block; the rest of the saved decks comes back
    [Fact]
    public void FaceDownCardsLeaveTheirDecksOnLoad()
    {
        StartGame();
        DismissAllPopups();
        // near comes from an empty cell with block below 3 and deep from a cell with block 3 or
        // more, so each belongs to a different explore deck.
        CardType near = Board.AllCells().First(c => c.GetCardType() == CardType.None && c.militaryBlock < 3).faceDownCardType;
        CardType deep = Board.AllCells().First(c => c.militaryBlock >= 3).faceDownCardType;
        // The first of the eight types from 300 up that no cell holds face down; since no cell
        // claims it, it must survive the load.
        CardType other = Enumerable.Range(300, 8).Cast<CardType>().First(t => Board.AllCells().All(c => c.faceDownCardType != t));
        Cards.DrawCard();
        Cards.exploreDeck.Clear();
        Cards.exploreDeck.Add(near);
        Cards.midExploreDeck.Clear();
        Cards.midExploreDeck.AddRange(new[] { deep, other });
        Saves.Save();
        Reload();
        // near leaves the explore deck and deep leaves the mid deck, while other stays.
        Assert.Empty(Cards.exploreDeck);
        Assert.Equal(new[] { other }, Cards.midExploreDeck);
    }

    [Fact]
    public void LoadedSaveIsCountedAndTheMenuSaysSo()
    {
        StartGame();
        DismissAllPopups();
        // Before any load, Escape offers to save and quit.
        Escape();
        Assert.True(OnScreen("Save and quit?"));

        Reload();
        // The extra 2.5 seconds let the loading screen finish before popups are dismissed.
        Host.Run(2.5f);
        DismissAllPopups();
        Assert.Equal(1, SaveManager.GetInt("saveLoadedCount", -1));
        Host.PressKey(KeyCode.Escape);
        Host.Run(0.3f);
        Assert.True(OnScreen("You have already loaded this save. End the turn to save again."));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void LoadTrueDeletesTheSaveAndDeleteSaveEndsIt()
    {
        StartGame();
        DismissAllPopups();
        // Loading with true deletes the save and counts one load. The plain Load that follows
        // finds no save and leaves the count at 1.
        Saves.Load(true);
        Assert.False(QuickSaveManager.SaveExists());
        Assert.Equal(1, SaveManager.GetInt("saveLoadedCount", -1));
        Saves.Load();
        Assert.Equal(1, SaveManager.GetInt("saveLoadedCount", -1));

        Saves.Save();
        Assert.True(QuickSaveManager.SaveExists());
        // After DeleteSave, the reload starts a fresh game at round 1 and resets the load count to
        // 0.
        QuickSaveManager.DeleteSave();
        Assert.False(QuickSaveManager.SaveExists());
        Game game = Reload();
        Assert.Equal(1, game.currentRound);
        Assert.Equal(0, SaveManager.GetInt("saveLoadedCount", -1));
        Assert.Empty(Host.exceptions);
    }

    // the scavenge loaded is the saved one, not a new Cost made inside the loading loop
    [Fact]
    public void LoadedScavengeIsTheSavedOne()
    {
        // The goal rewards a card so that rewardCardType has to round-trip as well.
        StartGame().currentGoal = new Goal(RewardType.Card, 0, 0) { rewardCardType = CardType.Waystation };
        Cards.DrawCard();
        // Inserting at index 0 makes this cost the current scavenge; it loads back with its two
        // unset values as zeros, five values in all.
        Card.scavengesList.Insert(0, new Cost(1, 2, 3));
        Saves.Save();
        Reload();
        Assert.Equal(new[] { 1, 2, 3, 0, 0 }, Card.GetCurrentScavenge().values);
        Assert.Equal(CardType.Waystation, Singleton<Game>.Instance.currentGoal.rewardCardType);
    }

    // a new game saved with an empty hand must not take back the cards of an earlier, given-up save
    [Fact]
    public void SaveWithAnEmptyHandKeepsItsOwnCards()
    {
        StartGame();
        Cards.DrawCard();
        // This save is deleted at once, so the reload begins a new game whose hand is empty.
        Saves.Save();
        QuickSaveManager.DeleteSave();
        Reload();
        Assert.Empty(Cards.hand);
        string cards = CardState();
        // The second reload loads the new game's own save, whose empty hand must not be filled
        // from the deleted one.
        Reload();
        Host.Run(2.5f);
        Assert.Equal(cards, CardState());
    }
}
