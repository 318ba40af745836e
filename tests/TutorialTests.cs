/*
 * Plays the tutorial through the shared host. PlayTo loops on TutorialManager.currentTutorialStep:
 * it taps the continue button when the step has one, and otherwise calls Act, which makes the taps
 * that step waits for. Tests then check what the tutorial shows or allows at chosen steps, such as
 * camera and popup placement, arrows, when the turn may end, when the board is blocked, and the
 * return to a ranked game after the last step. Steps only go forward, so each test starts its own
 * tutorial game and advances from there.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
    static Board Board => Singleton<Board>.Instance;
    static Player Player => Singleton<Player>.Instance;
    static CardManager Cards => Singleton<CardManager>.Instance;
    static TutorialManager Tutorial => Singleton<TutorialManager>.Instance;

    /// <summary>
    /// Sends the same message name the end-turn button uses, to the Game object, so the tutorial's
    /// own gating decides whether the turn ends.
    /// </summary>
    static void EndTurn() => Singleton<Game>.Instance.gameObject.SendMessage("EndTurnButtonClicked");

    // what each step without a continue button asks for, tapped on the board (a tap on a sector that is not marked
    // leaves the choice of a sector to explore)
    static void Act(int step)
    {
        RectCell ship = Board.GetCenterCell(), novalis = Board.GetCell(3, 2), rock = Board.GetCell(2, 2), water = Board.GetCell(3, 3);
        // Taps the unit's cell, its destination, then the sector to explore, in that order.
        void Move(RectCell from, RectCell to, RectCell explore) { Tap(from); Tap(to); Tap(explore); }
        // Steps missing from this switch get no taps; if such a step has no continue button,
        // PlayTo fails on it.
        switch (step)
        {
            case 6: Tap(ship); Tap(novalis); break;
            case 7: Tap(rock); break;
            case 9: Move(novalis, rock, Board.GetCell(1, 2)); break;
            // Steps 11 and 30 wait for the same two taps on one cell.
            case 11: case 30: Tap(rock); Tap(rock); break;
            case 13: Move(ship, novalis, water); Tap(novalis); Tap(novalis); break;
            case 14: Move(ship, novalis, novalis); Tap(novalis); Tap(novalis); break;
            case 19: EndTurn(); break;
            // Step 25 takes two full moves before it advances.
            case 25: Move(novalis, water, water); Move(novalis, water, water); break;
            case 29: Tap(water); Tap(water); Tap(water); Tap(water); break;
            case 31: TapCard(0); Tap(rock); break;
            case 33:
                // Ending the turn at step 33 leads, after 1.2 seconds, to the choice of colonists
                // to suffocate, made by tapping the water cell twice.
                EndTurn();
                Host.Run(1.2f);
                Assert.True(OnScreen("Choose a colonist to suffocate."));
                Tap(water);
                Tap(water);
                break;
            case 34: TapCard(0, 1f); break;
            case 35: Tap(rock); break;
        }
    }

    // plays on until step `last` shows (39: past the end)
    static void PlayTo(int last)
    {
        while (TutorialManager.currentTutorialStep < last)
        {
            int step = TutorialManager.currentTutorialStep;
            Host.Run(0.5f);
            // Each pass answers the step that is showing: the continue button when the step has
            // one, else the board actions from Act.
            if (TutorialManager.GetTutorialStepContinueButton(step))
                Assert.True(Host.Tap("continueButton", null));
            else
                Act(step);
            // Waits up to 20 half-second runs, ten seconds in all. The assert then fails with the
            // stuck step's number instead of looping forever.
            for (int i = 0; i < 20 && TutorialManager.currentTutorialStep == step; i++)
                Host.Run(0.5f);
            Assert.True(TutorialManager.currentTutorialStep > step, "the tutorial stays at step " + step);
        }
        // A last half second lets the popup of the target step appear before the caller checks it.
        Host.Run(0.5f);
    }

    [Fact]
    public void TutorialGameWalksFromStartToEnd()
    {
        Game game = StartGame(GameMode.Tutorial);
        // The tutorial hides the xp and help buttons and fixes the camera size and position, and
        // its first popup sits where step 0 places it.
        Assert.False(game.xpButton.gameObject.activeSelf || game.helpButton.gameObject.activeSelf);
        Assert.Equal(725, game.mainCamera.orthographicSize);
        Assert.Equal(new Vector3(45, 275, -10), game.mainCamera.transform.position);
        Assert.Equal(TutorialManager.GetTutorialStepPos(0), Singleton<PopupManager>.Instance.mCurrentPopup.transform.position);
        Assert.True(OnScreen("I am COM-78"));
        PlayTo(4);
        Assert.True(OnScreen(string.Format("for {0} colonists", game.playerScoreGoal)));
        PlayTo(6);
        // At step 6 the arrows hang under the centre cell and cell (3, 2), the two cells Act taps
        // for that step.
        Assert.Equal(new[] { Board.GetCenterCell().transform, Board.GetCell(3, 2).transform }, Tutorial.tutorialArrows.Select(a => a.transform.parent));
        PlayTo(13);
        Assert.Equal(2, Board.GetCenterCell().NumColonists());
        PlayTo(21);
        Assert.True(OnScreen(string.Format("only {0} rounds", game.finalRound)));
        Assert.Equal(new[] { CardType.MilitarySettlement }, Cards.hand);
        PlayTo(34);
        Assert.Equal(new[] { CardType.Metropolis }, Cards.hand);
        Assert.Equal(3, game.currentRound);
        Assert.Equal(1, Board.NumSettled());
        PlayTo(35);
        Host.Run(2f);
        Assert.True(OnScreen("tap on sector cards on the board to see them closer"));
        PlayTo(36);
        // At step 36 there is one arrow for each cell with a block above 1, and none of them
        // moves.
        Assert.Equal(Board.AllCells().Count(c => c.militaryBlock > 1), Tutorial.tutorialArrows.Count);
        Assert.NotEmpty(Tutorial.tutorialArrows);
        Assert.All(Tutorial.tutorialArrows, a => Assert.False(a.mover.enabled));
        SaveManager.SetBool("NewRankReached", false);
        PlayTo(39);
        Assert.True(SaveManager.GetBool("achievement" + Achievement.FinishTutorials, false));
        Assert.Equal(GameMode.Ranked, Game.gameMode);
        // The old Game compares equal to null because Unity's == treats a destroyed object as
        // null, which shows the scene was loaded again.
        Assert.True(game == null && Singleton<Game>.Instance != null, "the game scene loads again");
        Assert.True(OnScreen("Rank 1: Settle"));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void EndTurnWorksOnlyAtStepsNineteenAndThirtyThree()
    {
        Game game = StartGame(GameMode.Tutorial);
        // Before step 19, ending the turn only shows the reminder and the round stays 1.
        EndTurn();
        Assert.Equal("Follow the tutorial instructions.", game.currentReminderText.text.text);
        Assert.Equal(1, game.currentRound);
        PlayTo(19);
        EndTurn();
        Assert.Equal(2, game.currentRound);
        // Once step 19 has used its end of turn, a second try is refused again.
        EndTurn();
        Assert.Equal("Follow the tutorial instructions.", game.currentReminderText.text.text);
        Assert.Equal(2, game.currentRound);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void TutorialStepsGateTheBoard()
    {
        StartGame();
        // Outside the tutorial TutorialBefore is false; Host.Reset clears that game before the
        // tutorial starts in the same test.
        Assert.False(Tutorial.TutorialBefore(SpecialTutorialStep.MoveToWaterWorld), "only in the tutorial");
        Host.Reset();
        StartGame(GameMode.Tutorial);
        PopupManager popups = Singleton<PopupManager>.Instance;
        Assert.True(popups.BlockBoardActions(), "a talking step blocks the board");
        PlayTo(6);
        Assert.False(popups.BlockBoardActions(), "a step that asks for a move leaves the board open");
        Assert.True(Tutorial.TutorialBefore(SpecialTutorialStep.MoveToWaterWorld));
        Assert.False(Tutorial.IsSpecialStep(SpecialTutorialStep.EndTurnOne));
        PlayTo(19);
        Assert.True(Tutorial.IsSpecialStep(SpecialTutorialStep.EndTurnOne));
        EndTurn();
        Assert.True(popups.BlockBoardActions(), "the board waits while the turn ends");
        PlayTo(21);
        Assert.False(Tutorial.TutorialBefore(SpecialTutorialStep.MoveToWaterWorld));
        PlayTo(33);
        EndTurn();
        // Unlike the end of turn at step 19, the one at step 33 leaves the board open for the
        // suffocation choice.
        Assert.False(popups.BlockBoardActions(), "suffocating colonists are chosen on the board");
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void ActionStepsHideContinueAndMovesShowNoUndoBeforeStepEight()
    {
        StartGame(GameMode.Tutorial);
        PlayTo(6);
        PopupTutorial popup = (PopupTutorial)Singleton<PopupManager>.Instance.mCurrentPopup;
        // Step 6 waits for a move, so its popup hides the continue button, and the move made below
        // shows no undo button either.
        Assert.False(popup.continueButton.gameObject.activeSelf);
        Tap(Board.GetCenterCell());
        Tap(Board.GetCell(3, 2));
        Assert.False(popup.undoButton.gameObject.activeSelf);
    }

    [Fact]
    public void EscapeTogglesTheTutorialQuitPopup()
    {
        Game game = StartGame(GameMode.Tutorial);
        Assert.False(game.tutorialQuitPopup.activeSelf);
        // Escape opens and then closes the quit popup, while the tutorial popup stays the current
        // one.
        Host.PressKey(KeyCode.Escape);
        Host.Run(0.2f);
        Assert.True(game.tutorialQuitPopup.activeSelf);
        Assert.IsType<PopupTutorial>(Singleton<PopupManager>.Instance.mCurrentPopup);
        Host.PressKey(KeyCode.Escape);
        Host.Run(0.2f);
        Assert.False(game.tutorialQuitPopup.activeSelf);
    }
}
