/*
 * Drives the full game scene through startup, turn ends, suffocation, goals, the escape menu and
 * game over. The class adds shorthands for reading on-screen state: the reminder line, whether the
 * end-turn button or goal panel is shown, and whether a quick save exists. Most tests call Start.
 * Tests that must set static flags, such as hardcore or accessibility mode, load the scene
 * themselves so the flags are in effect when it starts. Dispose fails a test if the Host logged
 * any exception.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static GameMode;
using static InputState;

public class GameSceneTests : GameTest, System.IDisposable
{
    public void Dispose() => Assert.Empty(Host.exceptions);

    static string Reminder => G.currentReminderText.text.text;
    /// <summary>
    /// Visibility is read from the button's parent object, not from the button itself.
    /// </summary>
    static bool EndTurnShown => G.endTurnButtonUp.transform.parent.gameObject.activeSelf;
    static bool GoalShown => G.goalTitleText.transform.parent.gameObject.activeSelf;
    static bool Saved => QuickSaveManager.SaveExists();

    static void See(string text) => Assert.True(OnScreen(text), text);
    static void Ok() => TapPopup("ButtonOneClicked");
    /// <summary>
    /// mode defaults to the enum's zero value, which is passed to StartGame in place of StartGame's
    /// own default.
    /// </summary>
    static void Start(GameMode mode = 0) { StartGame(mode); DismissAllPopups(); }
    /// <summary>
    /// Sends the message the end-turn button sends, then runs one frame so the game reacts.
    /// </summary>
    static void EndTurn() { G.gameObject.SendMessage("EndTurnButtonClicked"); Host.Frame(); }
    static void Over(bool won) { G.GameOver(won); Host.Frame(); }

    [Fact]
    public void StartTipsRoundTextSave()
    {
        Game.currentRace = RaceType.Human;
        // Loads the scene directly so the startup banner and tips can be observed; a quick save
        // must exist after 1.2 seconds.
        Host.LoadScene("game");
        Host.Run(1.2f);
        Assert.True(Saved);
        Assert.Equal((8, 8), (G.playerScoreGoal, G.finalRound));
        Assert.Contains("Round 1", Screen());
        See("Rank 1: Settle 8");
        Ok(); See("TIP: You can pinch");
        Host.Run(3f);
        Assert.DoesNotContain("Round 1", Screen());
    }

    [Fact]
    public void StartExpertPlacementAccessible()
    {
        Game.hardcoreMode = true;
        SaveManager.SetBool("accessibilityModeEnabled", true);
        Game.gameMode = PlacementMatch;
        Host.LoadScene("game");
        // The "Stars" object is parented under the space scene manager before the scene runs; with
        // accessibility on, it and bloom are expected to be disabled.
        GameObject space = new GameObject("Stars");
        space.transform.SetParent(G.spaceSceneManager.transform);
        Host.Run(1.5f);
        Assert.False(space.activeSelf || G.bloom.enabled);
        Assert.Equal((GenerationValues.PlayerScoreGoal(10), Helpers.HexToColor("4EB785FF")), (G.playerScoreGoal, G.roundText.color));
        Assert.StartsWith("You require two oxygen", G.oxygenTooltip.textToShow);
        Assert.EndsWith(" (Expert)", G.raceText.text);
        See("Settle as many colonists");
        Ok(); Assert.IsType<PopupGoals>(Pm.mCurrentPopup);
        DismissAllPopups();
        int oxygen = P.oxygen;
        // In this expert placement match, ending a turn costs 2 oxygen.
        EndTurn(); Ok(); Assert.Equal(oxygen - 2, P.oxygen);
    }

    [Fact]
    public void EndTurnOxygenProductionNextRound()
    {
        Start();
        // With finalRound set to 2, the round after this turn shows "Final Round!".
        G.finalRound = 2;
        Assert.False(GoalShown || G.raceSprite.gameObject.activeSelf);
        EndTurn(); See("You have 1 ready colonists.");
        // Confirming the end of turn moves to the enemy turn, leaves 1 oxygen and hides the
        // end-turn button.
        Ok(); Assert.Equal((EnemyTurn, 1, false), (G.inputState, P.oxygen, EndTurnShown));
        Host.Run(4.5f);
        Assert.Equal((Playing, 2, 2, 1), (G.inputState, G.currentRound, B.NumReadyColonists(), Singleton<CardManager>.Instance.hand.Count));
        See("Final Round!");
        Host.Run(4f);
        Assert.True(EndTurnShown);
    }

    [Fact]
    public void EndTurnSuffocateExpertFinalRound()
    {
        Start();
        Tap(C);
        // Ending a turn with a colonist selected is refused until the move is undone.
        EndTurn(); Assert.Equal("Finish your action first", Reminder);
        Host.Tap("undoButton", null);
        // Marks the centre colonist unready and adds two unready ones, so ending the turn drops
        // oxygen to -1 and enters Suffocating.
        C.colonists[0].SetReady(false);
        C.SpawnColonists(2, false);
        EndTurn(); Assert.Equal((Suffocating, -1), (G.inputState, P.oxygen));
        Lit(C);
        Assert.Contains("! 1 more suffocate!", Reminder);

        // Expert mode with Reptilius at 5,2, one settled colonist at home and 9 extra oxygen;
        // after the next turn, 1 oxygen is left in round 2.
        Game.hardcoreMode = true;
        B.GetCell(5, 2).SetCardType(CardType.Reptilius);
        Home.numSettled = 1;
        P.GainResource(ResourceType.Oxygen, 9);
        G.GoToNextTurn();
        Host.Run(6.5f);
        Assert.Equal((1, 2), (P.oxygen, G.currentRound));
        // Ending a turn in the final round leads to the loss message.
        G.currentRound = G.finalRound;
        EndTurn(); Ok(); Host.Frame();
        See("deemed incapable");
    }

    [Fact]
    public void InputStateHighlights()
    {
        Start();
        RectCell space = B.GetCell(5, 2), rock = B.GetCell(4, 1);
        space.SetCardType(CardType.OpenSpace);
        rock.SetCardType(CardType.RockWorld);
        Lit(C);
        Assert.Equal(Helpers.HexToColor("D88215FF"), G.endTurnButtonUp.color);
        Singleton<CardManager>.Instance.DrawCard(CardType.OrbitalLab);
        // Tapping the Orbital Lab card lights only the open space.
        TapCard(0); Lit(space);
        Tap(C); Tap(C); Lit(Home, space, rock);
        // After 5 hydrogen is spent, selecting the centre colonist lights nothing.
        Tap(C); P.SpendResource(ResourceType.Hydrogen, 5);
        Tap(C); Lit();
        // As Yang Ti, the centre lights itself and the reminder asks for something left to move
        // with.
        Tap(C); C.SetCardType(CardType.YangTi);
        Tap(C); Lit(C);
        Assert.Contains("left to move with!", Reminder);
        Tap(C); Lit(space, rock);
        Tap(space); Lit();
        // After the move to open space, the end-turn button turns green; before it, the button had
        // the HexToColor orange.
        Assert.Equal(Color.green, G.endTurnButtonUp.color);
    }

    [Fact]
    public void GoalChoiceProgressReward()
    {
        StartGame(0, RaceType.Formids);
        DismissAllPopups();
        // Clears the current goal so the two-goal choice can be shown and picked.
        Goal.CompleteGoal();
        Goal card = new Goal(RewardType.Card, 0, 0), gain = new Goal(RewardType.Resources, 0, 0);
        card.conditionType = gain.conditionType = ConditionType.GainMetal;
        Pm.ShowPopupGoalChoices(card, gain);
        TapPopup("ChooseGoalOne");
        P.GainResource(ResourceType.Metal, 3);
        // Both goals count metal gained, with a threshold of 4; 3 metal shows "(3/4)" and one more
        // completes the card goal.
        Assert.EndsWith("(3/4)", G.currentGoalText.text);
        P.GainResource(ResourceType.Metal, 1);
        Assert.Equal(("Goal Achieved!", "New Goal Next Turn"), (Reminder, G.currentGoalText.text));
        Assert.Contains(card.rewardCardType, Singleton<CardManager>.Instance.hand);
        Pm.ShowPopupGoalChoices(card, gain);
        TapPopup("ChooseGoalTwo");
        Assert.StartsWith("Gain:", G.rewardContainer.GetComponentsInChildren<CardObject>().Last().passiveText.text);
        // Thirty passes of ending a round: each one offers two goals whose first text lines must
        // differ.
        for (int i = 0; i < 30; i++)
        {
            Goal.CompleteGoal();
            G.currentRound = 1;
            P.GainResource(ResourceType.Oxygen, 2);
            EndTurn(); Ok(); Host.Run(4.5f);
            PopupGoals popup = (PopupGoals)Pm.mCurrentPopup;
            Assert.NotEqual(popup.goalOneText.text.Split('\n')[0], popup.goalTwoText.text.Split('\n')[0]);
            TapPopup("ChooseGoalOne");
        }
        Assert.EndsWith("(0/" + G.currentGoal.GetConditionThreshold() + ")", G.currentGoalText.text);
    }

    [Fact]
    public void EscapeSaveCancelAbandon()
    {
        Start();
        Escape(); See("quit?\n\n(Quitting a game in progress counts as a loss.)");
        // The second button cancels the quit; the third saves and returns to the main menu.
        TapPopup("ButtonTwoClicked");
        Escape(); TapPopup("ButtonThreeClicked");
        Assert.True(Host.activeScene == "mainmenu" && Saved);

        Start();
        LeaderboardService.submitted.Clear();
        // The first button abandons the game: the save is removed and one leaderboard result is
        // submitted.
        Escape(); Ok();
        Assert.True(Host.activeScene == "mainmenu" && !Saved);
        Assert.Single(LeaderboardService.submitted);   // the loss is processed

        Start();
        LeaderboardService.submitted.Clear();
        EndTurn(); Ok(); Host.Run(5f);
        Escape(); Ok(); Host.Frame();
        See("deemed incapable");
        // The abandon counter, read with a default of 3, must be 2 after this abandoned game.
        Assert.Equal((2, 1), (SaveManager.GetInt("numAbandonXPGames", 3), LeaderboardService.submitted.Count));
    }

    [Fact]
    public void EscapeOtherModes()
    {
        // Weekly cards are generated before each Izu mode start.
        RaceManager.GenerateWeeklyCards();
        Start(IzuMode);
        Home.numSettled = 2;
        Escape(); See("submit your score: 2.");
        Ok(); Assert.True(G.unlockScreen.gameObject.activeSelf && !Saved);

        Start(PlacementMatch);
        Assert.True(GoalShown);
        Home.numSettled = 11;
        Escape(); See("set your rank to 3.");
        Ok(); Assert.Equal(3, RankManager.GetRank(0, RaceType.Human));

        StartGame();
        // A second load of the same save makes Escape report that it was already loaded.
        Start();
        Escape(); See("You have already loaded this save.");

        StartGame(Tutorial);
        Assert.False(GoalShown);
        Escape(); Assert.True(G.tutorialQuitPopup.activeSelf);
    }

    [Fact]
    public void GameOverWonPracticeWeekly()
    {
        Start();
        // A win removes the save, records the Human win quest and a rank win, and plays the full
        // fanfare.
        Over(true);
        Assert.False(Saved);
        Assert.Contains(QuestType.WinHuman, UnlockManager.questConditionsMet);
        Assert.Equal(1, RankManager.GetNumWins(0, RaceType.Human));
        See("Game Over!");
        Host.Frame();
        Assert.True(Pm.fadeSprite.gameObject.activeSelf);
        Assert.Equal("fanfare_full", Singleton<SoundManager>.Instance.lastSound);
        Ok(); Assert.True(G.unlockScreen.gameObject.activeSelf);

        // Practice mode, an unlocked Yon and a random race pick; a loss leaves the rank unchanged
        // and offers another game.
        SaveManager.SetBool("practiceModeEnabled", true);
        SaveManager.SetBool("Unlocked_" + UnlockManager.GetUnlockTypeForRace(RaceType.Yon), true);
        Game.randomClicked = true;
        Start();
        Over(false); See("Practice Mode Defeat! (Rank not adjusted)");
        Ok(); See("Play again?");
        Ok(); Assert.False(G.IsGameOver());
        Assert.True(G.raceText.text.EndsWith(" (Random)") && G.raceSprite.gameObject.activeSelf);
        // Each GoToNextGame must pick a different race than the one before.
        for (int i = 0; i < 9; i++)
        {
            RaceType race = Game.currentRace;
            G.GoToNextGame();
            Assert.NotEqual(race, Game.currentRace);
        }
        Host.Run(1.5f); DismissAllPopups();
        Over(true); See("Practice Mode Victory! (Rank not adjusted)");

        RaceManager.GenerateWeeklyCards();
        Start(IzuMode);
        Over(true); See("You settled 0 happy");
    }

    [Fact]
    public void HoverCardReminderText()
    {
        Start();
        // A hover and a reminder are shown, then the race tooltip replaces the reminder with race
        // text; ShowReminderText returned null for "one".
        CardObject card = G.ShowHoveredCard(CardType.Origin, Home);
        ReminderText first = G.ShowReminderText("one");
        Host.Tap("raceTooltip", null);
        Host.Frame();
        Assert.Equal(("Origin", 1, true, "Humans:"), (card.titleText.text, G.hoverCardContainer.childCount, first == null, Reminder[..7]));
        Assert.StartsWith("Destroy Resources:", G.additionalCardInfoTextMesh.text);
    }
}
