/*
 * Drives the main menu and the game scene through the test host, then checks the saved settings,
 * on-screen text and camera state that follow. Menu loads the main menu scene and runs one frame
 * before it reads the MainMenu singleton. Send taps a named menu button. Play taps LoadGame, waits
 * for the game scene and clears its opening popups. EndTurn ends a round, including the
 * confirmation and any suffocation taps. Tests change the save first and then build the menu or
 * game, because the menu reads the save when it is created.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Each call reloads the scene, so callers take the returned menu again rather than keep one
    /// from an earlier call.
    /// </summary>
    static MainMenu Menu()
    {
        Host.LoadScene("mainmenu");
        Host.Frame();
        return Singleton<MainMenu>.Instance;
    }

    // a button of the main menu, then (for a game) the game as the menu starts it, its popups tapped away
    static void Send(string message) => Host.Tap("MainMenu", message);

    /// <summary>
    /// Two seconds of run time lets the scene change started by LoadGame finish before the opening
    /// popups are dismissed.
    /// </summary>
    static void Play()
    {
        Send("LoadGame");
        Host.Run(2f);
        DismissAllPopups();
    }

    // End Turn (confirmed, once the popups are tapped away), colonists suffocating on the first sectors tapped, until the next round or the game's end
    static void EndTurn()
    {
        DismissAllPopups();
        G.gameObject.SendMessage("EndTurnButtonClicked");
        Host.Frame();
        // The confirmation is tapped only when a popup appears, so the helper also works when End
        // Turn goes straight through.
        if (Pm.IsShowingPopup())
            TapPopup("ButtonOneClicked");
        // Each pass taps the first cell that still holds a player unit while the game waits for a
        // suffocation choice; the cap of nine keeps the loop finite if that state never ends.
        for (int i = 0; i < 9 && G.inputState == InputState.Suffocating; i++)
            Tap(B.AllCells().First(c => c.hasPlayerUnit));
        // Five seconds lets the end-of-turn sequence run before callers read the round or
        // resources.
        Host.Run(5f);
    }

    [Fact]
    public void NextRaceGoesThroughTheUnlockedRacesThenRandom()
    {
        // Yon is the only race unlocked besides Human, so NextRace goes Human, then Yon, then
        // random, then back to Human.
        SaveManager.SetBool("Unlocked_" + UnlockType.Yon, true);
        MainMenu menu = Menu();
        Send("NextRace");
        // NextRace both shows the race name and stores its index under currentRace at once.
        Assert.Equal(("Yon", (int)RaceType.Yon), (menu.raceTextMesh.text, PlayerPrefs.GetInt("currentRace")));   // Formids and Rak'Thun are locked
        Play();
        // The home card follows the race: a Yon game starts with YangTi.
        Assert.Equal((CardType.YangTi, "Yon"), (Home.GetCardType(), G.raceText.text));
        menu = Menu();
        Send("NextRace");
        // After the last unlocked race the menu switches to random and names one of the two
        // unlocked races with the Random suffix.
        Assert.Matches("^(Human|Yon) \\(Random\\)$", menu.raceTextMesh.text);
        Send("NextRace");
        // One more press wraps back to Human and clears the random flag.
        Assert.Equal(("Human", false), (menu.raceTextMesh.text, Game.randomClicked));
    }

    [Fact]
    public void RandomPlaysARandomUnlockedRaceAndMeetsTheRandomQuest()
    {
        // Quest index 2 is the quest this test expects a random game to meet.
        SaveManager.SetInt("currentQuest", 2);
        SaveManager.SetBool("Unlocked_" + UnlockType.Yon, true);
        Menu();
        // Two presses: Human to Yon, then Yon to random.
        Send("NextRace"); Send("NextRace");
        Play();
        // The expected home card depends on which race random picked: YangTi for Yon and Novalis
        // otherwise.
        Assert.Equal((Game.currentRace == RaceType.Yon ? CardType.YangTi : CardType.Novalis, RaceManager.GetRaceName(Game.currentRace) + " (Random)"), (Home.GetCardType(), G.raceText.text));
        // One End Turn brings the game into round 2 before it is abandoned.
        EndTurn();
        Escape();
        TapPopup("ButtonOneClicked");   // Abandon: a loss in round 2
        Assert.Contains(QuestType.RandomRace, UnlockManager.questConditionsMet);
    }

    [Fact]
    public void ExpertOnlyOnceUnlockedThenTwoOxygenPerColonist()
    {
        MainMenu menu = Menu();
        // Before the unlock, the toggle changes nothing: the saved flag stays false and the race
        // text stays white.
        Send("ToggleHardcore");
        Assert.Equal((false, Color.white), (SaveManager.GetBool("hardcoreModeEnabled", false), menu.raceTextMesh.color));
        SaveManager.SetBool("Unlocked_" + UnlockType.HardcoreMode, true);
        // Once unlocked, the same toggle saves the flag and tints the race text green.
        Send("ToggleHardcore");
        Assert.Equal((true, Constants.takeoverGreen), (SaveManager.GetBool("hardcoreModeEnabled", false), menu.raceTextMesh.color));
        Play();
        Assert.Equal("Human (Expert)", G.raceText.text);
        EndTurn();
        Assert.Equal((2, 0), (G.currentRound, P.oxygen));   // 2 oxygen for the colonist (1 in a game not Expert)
    }

    [Fact]
    public void PracticeLeavesTheRankAsItWas()
    {
        SaveManager.SetInt("RankWins_Ranked_Human", 1);   // one more win would rank up
        MainMenu menu = Menu();
        Send("TogglePractice");
        Assert.Equal("Human (Practice)", menu.raceTextMesh.text);
        Play();
        // The board is set up so that activating the home ends the game in a victory, which the
        // popup text below shows.
        Put(5, 2, CardType.Metropolis).numSettled = 8;
        Home.SetCardType(CardType.Novalis2);
        Home.SpawnColonists(1);
        Activate(Home);
        Host.Frame();
        Assert.True(OnScreen("Practice Mode Victory! (Rank not adjusted)"));
        TapPopup("ButtonOneClicked");
        // The rank stays at 1 even though the saved single win plus this one would otherwise rank
        // up.
        Assert.Equal(1, RankManager.GetRank(GameMode.Ranked, RaceType.Human));
    }

    [Fact]
    public void PlacementMatchOffersTheRankAtItsEnd()
    {
        Menu();
        Send("LoadPlacementMatch");
        Host.Run(2f);
        Assert.True(OnScreen("Settle as many colonists as you can"));
        DismissAllPopups();
        // Eight End Turns play the placement match to its end, where a rank is offered.
        for (int i = 0; i < 8; i++)
            EndTurn();
        Assert.True(OnScreen("Would you like to set your rank to 1."));
        TapPopup("ButtonOneClicked");
        Host.Frame();
        Assert.Equal(("mainmenu", GameMode.Ranked), (Host.activeScene, Game.gameMode));   // Play is a ranked game again
    }

    [Fact]
    public void LoadGameStartsTheFirstRound()
    {
        Menu();
        Host.Tap("MainMenu", "LoadGame");
        Host.Run(2f);
        Assert.Equal("game", Host.activeScene);
        Assert.True(OnScreen("Round 1"));
        // The scene change logged no exceptions.
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void AbandonGivesUpTheSavedGameAsALoss()
    {
        // Going to the menu while a game runs leaves a quick save behind.
        StartGame().LoadMainMenu();
        Host.Run(0.2f);
        Assert.True(QuickSaveManager.SaveExists());
        LeaderboardService.submitted.Clear();
        RankManager.gameInProgress = false;   // the program started again
        // Abandon deletes the save and reports the game as a loss; the leaderboard receives the
        // rank, which is 1 on a fresh save.
        Host.Tap("MainMenu", "Abandon");
        Assert.False(QuickSaveManager.SaveExists());
        Assert.Equal(1, LeaderboardService.submitted[RaceManager.GetLeaderboardName(RaceType.Human)]);   // the loss is processed
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void RaceTextAndHardcoreColorsFollowTheSave()
    {
        PlayerPrefs.SetInt("currentRace", (int)RaceType.Void);   // not unlocked: Human
        MainMenu menu = Menu();
        Assert.Equal("Human", menu.raceTextMesh.text);
        Assert.Equal(Color.white, menu.raceTextMesh.color);
        Game.hardcoreMode = true;
        // UpdateHardcoreColors reads the static hardcore flag, not the saved setting, and tints
        // the race text.
        menu.UpdateHardcoreColors();
        Assert.Equal(Helpers.HexToColor("4EB785FF"), menu.raceTextMesh.color);

        // A saved weekly challenge game takes precedence over the random setting in the race text.
        StartGame(GameMode.IzuMode);
        PlayerPrefs.SetInt("randomClicked", 1);
        menu = Menu();
        Assert.Equal("Weekly Challenge", menu.raceTextMesh.text);
        Assert.True(QuickSaveManager.SaveExists());
        LeaderboardService.submitted.Clear();
        // After the weekly save is abandoned, the text falls back to the saved random choice.
        Host.Tap("MainMenu", "Abandon");
        Assert.Equal("Human (Random)", menu.raceTextMesh.text);
        Assert.Empty(LeaderboardService.submitted);   // no loss for a weekly game
    }

    [Fact]
    public void ScreensShowOneAtATimeAndEscapeGoesBack()
    {
        MainMenu menu = Menu();
        Host.Tap("MainMenu", "ShowUnlocks");
        // Showing one screen hides the other, and Escape closes whichever is open.
        Assert.True(menu.screenUnlocks.gameObject.activeSelf);
        // A fresh save has no wins.
        Assert.Contains("Total Wins: 0", Screen());
        Host.Tap("MainMenu", "ShowLeaderboards");
        Assert.False(menu.screenUnlocks.gameObject.activeSelf);
        Transform board = menu.screenLeaderboards.transform;
        Assert.True(board.gameObject.activeSelf);
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.False(board.gameObject.activeSelf);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void BetaBlockerShowsWithoutTheServerAndEscapeQuits()
    {
        Host.LoadScene("mainmenu");
        PlayerPrefs.SetInt("betaBlocked", 1);
        // The blocker is fetched before any frame runs, so the same object is checked on both
        // frames below.
        GameObject blocker = Object.FindObjectOfType<BetaBlocker>().blocker;
        Host.PressKey(KeyCode.Escape);   // let go while the saved flag lets it in: no quit
        Host.Frame();
        Assert.False(blocker.activeSelf);
        Host.Frame();
        Assert.False(Host.quit);
        Assert.True(blocker.activeSelf);   // no answer: blocked
        Host.PressKey(KeyCode.Escape);
        // A second Escape while blocked quits within 0.2 seconds.
        Host.Run(0.2f);
        Assert.True(Host.quit);

        // With the flag cleared, a fresh load shows the blocker after a single frame.
        PlayerPrefs.SetInt("betaBlocked", 0);
        Host.LoadScene("mainmenu");
        Host.Frame();
        Assert.True(Object.FindObjectOfType<BetaBlocker>().blocker.activeSelf);
    }

    [Fact]
    public void VersionShowsAndButtonQuitGoesToTheMainMenu()
    {
        Menu();
        Assert.Contains("v1.06m", Screen());
        Game game = StartGame();
        DismissAllPopups();
        // The loss's game over popup leads to the unlock screen, and eight seconds lets it finish
        // so that its quit button is active.
        game.GameOver(false);
        Host.Frame();
        TapPopup("ButtonOneClicked");
        Host.Run(8f);
        Assert.True(game.unlockScreen.buttonQuit.gameObject.activeInHierarchy);
        Host.Tap("buttonQuit", null);
        Host.Frame();
        Assert.Equal("mainmenu", Host.activeScene);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void CameraZoomsAndPansWithinBounds()
    {
        Camera cam = StartGame().mainCamera;
        Transform t = cam.transform;
        // Holding 9 zooms out until the size stops at 925.
        Host.HoldKey(KeyCode.Alpha9, true);
        Host.Run(22f);
        Assert.Equal(925f, cam.orthographicSize);
        Host.HoldKey(KeyCode.Alpha9, false);
        // Holding 8 zooms in: one frame takes the size from 925 to 923, and enough time brings it
        // down to the floor of 400.
        Host.HoldKey(KeyCode.Alpha8, true);
        Host.Frame();
        Assert.Equal(923f, cam.orthographicSize);
        Host.Run(27f);
        Assert.Equal(400f, cam.orthographicSize);
        Host.HoldKey(KeyCode.Alpha8, false);
        // A scroll of -100 takes the size from 400 to 450.
        Host.Scroll(-100f);
        Host.Frame();
        Assert.Equal(450f, cam.orthographicSize);
        // Dragging the pointer from x 1000 to 40 moves the camera to x 10.
        Drag(1000, 40);
        Assert.Equal(10f, t.position.x, 3);
        // A drag far past the edge clamps the camera at x -100.
        Drag(0, 1920 * 10);
        Assert.Equal(-100f, t.position.x);

        // While a UI item is pressed, mouse drags and scrolls leave both the position and the size
        // unchanged.
        tk2dUIManager.Instance.pressedUIItem = new GameObject("held").AddComponent<tk2dUIItem>();
        Drag(960, 0);
        Host.Scroll(100f);
        Host.Frame();
        Assert.Equal(-100f, t.position.x);
        Assert.Equal(450f, cam.orthographicSize);
        // An item under the pointer blocks the drag in the same way.
        tk2dUIManager.Instance.hitUIItem = tk2dUIManager.Instance.pressedUIItem;
        tk2dUIManager.Instance.pressedUIItem = null;
        Drag(960, 0);
        Assert.Equal(-100f, t.position.x);
        tk2dUIManager.Instance.hitUIItem = null;

        // A one-finger move of 960 pans the camera from -100 to -90 at this zoom.
        Host.Touches(Finger(0, 960, TouchPhase.Began));
        Host.Frame();
        Host.Touches(Finger(0, 0, TouchPhase.Moved));
        Host.Frame();
        Assert.Equal(-90f, t.position.x, 3);
        // A large vertical move clamps y at -100.
        Host.Touches(Finger(0, 0, TouchPhase.Moved, 20000f));
        Host.Frame();
        Assert.Equal(-100f, t.position.y);
        // Two fingers that start 100 apart and spread to 110 apart change the size from 450 to
        // 430.
        Host.Touches(Finger(0, 0, TouchPhase.Began), Finger(1, 100, TouchPhase.Began));
        Host.Frame();
        Host.Touches(Finger(0, 0, TouchPhase.Moved), Finger(1, 110, TouchPhase.Moved));
        Host.Frame();
        Assert.Equal(430f, cam.orthographicSize);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void MenuBackgroundMoverAndKeyboard()
    {
        Host.LoadScene("mainmenu");
        var sprites = Object.FindObjectOfType<ScrollingBackground>().spriteRenderers;
        Transform mover = Object.FindObjectOfType<RightLeftMover>().transform;
        Host.Frame();
        // The three background sprites start 1024 apart.
        Assert.Equal(new[] { -451f, 573f, 1597f }, sprites.ConvertAll(x => x.transform.localPosition.x));
        Host.Run(1.4f);
        // The mover leaves 1600 heading left and is at -800 after 1.4 seconds.
        Assert.Equal(-800f, mover.localPosition.x, 1);
        Host.Run(1.6f);
        Assert.Equal(1600f, mover.localPosition.x);   // back at 1600, waits 3 s, goes again
        Host.Run(2.8f);
        // It is still waiting at 1600 after 2.8 more seconds and moving again half a second later.
        Assert.Equal(1600f, mover.localPosition.x);
        Host.Run(0.5f);
        Assert.InRange(mover.localPosition.x, 0f, 1599f);
        Host.Run(82f);   // the first sprite goes round behind the last
        // The range allows for frame steps in the wrap.
        Assert.InRange(sprites[0].transform.localPosition.x - sprites[2].transform.localPosition.x, 1024f, 1025f);

        // OpenKeyboard reads its line from console input under the host, so one line is fed in and
        // the previous reader is put back after the frame.
        TextReader input = System.Console.In;
        System.Console.SetIn(new StringReader("Ada\n"));
        Host.Tap("iOSInput", "OpenKeyboard");
        Host.Frame();
        System.Console.SetIn(input);
        Assert.Equal("Ada", Object.FindObjectOfType<iOSInput>().inputField.text);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void RoundTextFliesThroughAndReminderTextsReplace()
    {
        Game game = StartGame();
        DismissAllPopups();
        Transform round = game.roundOverText.transform;
        game.gameObject.SendMessage("EndTurnButtonClicked");
        Host.Frame();
        TapPopup("ButtonOneClicked");
        // End Turn's parent object stays hidden while the round text plays.
        GameObject endTurn = game.endTurnButtonUp.transform.parent.gameObject;
        Assert.False(endTurn.activeSelf);
        Host.Run(0.3f);
        // At 0.3 seconds the text is at its entry point; at 0.8 it holds at y 883; by 1.3 it has
        // started to rise.
        Assert.Equal(new Vector3(1885f, 883f, 0f), round.position);
        Host.Run(0.5f);
        Assert.Equal(883f, round.position.y);
        Host.Run(0.5f);
        Assert.True(round.position.y > 883f);
        Host.Run(1.2f);
        // These checks use Unity's destroyed-object equality: the text object is gone and the
        // button shows again.
        Assert.True(round == null && game.roundOverText == null && endTurn.activeSelf);

        // A reminder shown with the defaults replaces the one before it, but "Two", shown with
        // both flags false, is not replaced by "Three".
        game.ShowReminderText("One");
        game.ShowReminderText("Two", 20f, Vector3.one, Color.red, false, false);
        game.ShowReminderText("Three");
        Host.Frame();
        Assert.False(OnScreen("One"));
        Assert.True(OnScreen("Two") && OnScreen("Three"));
        Assert.Empty(Host.exceptions);
    }

    /// <summary>
    /// The pointer is pressed at x from, moved to x to and released, at y 500, with one frame after
    /// each step.
    /// </summary>
    static void Drag(float from, float to)
    {
        Host.Mouse(0, true, new Vector3(from, 500f, 0f));
        Host.Frame();
        Host.Mouse(0, true, new Vector3(to, 500f, 0f));
        Host.Frame();
        Host.Mouse(0, false, new Vector3(to, 500f, 0f));
        Host.Frame();
    }

    /// <summary>
    /// Builds a touch for Host.Touches; y defaults to 0, so most calls move only sideways.
    /// </summary>
    static Touch Finger(int id, float x, TouchPhase phase, float y = 0f)
    {
        return new Touch { fingerId = id, position = new Vector2(x, y), phase = phase };
    }
}
