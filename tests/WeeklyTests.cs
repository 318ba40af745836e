/*
 * Tests the weekly challenge and the race data kept by RaceManager. A day is simulated by setting
 * RaceManager.dayOffset against today. The week's cards are then made either by loading the main
 * menu or by calling GenerateWeeklyCards(true); the Players, Goals and Home properties read the
 * result on each use. PlayWeekly goes from the menu through the weekly screen into a game. Restart
 * clears the static player cards and game mode, as a new run would. LeaderboardService.submitted
 * records scores by board name and is cleared in the constructor, so each test sees only its own
 * submissions.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class WeeklyTests : GameTest
{
    static readonly DateTime Tuesday = new DateTime(2025, 3, 11);   // day 70: week (70 + 1) / 7 = 10
    static CardType[] Players => RaceManager.GetWeeklyPlayerCards().ToArray();
    static CardType[] Goals => RaceManager.GetWeeklyGoalCards().ToArray();
    static CardType Home => RaceManager.GetWeeklyHomeworld();

    public WeeklyTests()
    {
        LeaderboardService.submitted.Clear();
    }

    // GenerateWeeklyCards takes today plus dayOffset
    static void SetDay(DateTime day) => RaceManager.dayOffset = (day - DateTime.Now.Date).Days;

    static MainMenu Menu(DateTime day)
    {
        SetDay(day);
        Host.LoadScene("mainmenu");
        // One frame lets the menu scene start before its singleton is read.
        Host.Frame();
        return Singleton<MainMenu>.Instance;
    }

    static ScreenIzu ShowIzu()
    {
        Host.Tap("MainMenu", "ShowIzu");
        Host.Frame();
        return Singleton<MainMenu>.Instance.screenIzu;
    }

    static Game PlayWeekly(bool hardcore = false)
    {
        Menu(Tuesday);
        // Hardcore is set on the screen before Play is tapped, since pressing Play reads it.
        ShowIzu().isHardcore = hardcore;
        Host.Tap("ScreenIzu", "PlayIzuMode");
        Host.Run(1.5f);
        return Singleton<Game>.Instance;
    }

    // the program started again
    static void Restart()
    {
        RaceManager.GetWeeklyPlayerCards().Clear();
        Game.gameMode = GameMode.Ranked;
    }

    [Fact]
    public void RaceDataDealsNamesAndRanksTheRace()
    {
        // With hardcore enabled, the race's board name gets a _hardcore suffix, and the value sent
        // is the current rank.
        SaveManager.SetBool("Unlocked_RakThun", true);
        SaveManager.SetBool("hardcoreModeEnabled", true);
        Game game = StartGame(GameMode.Ranked, RaceType.RakThun);
        Assert.Equal("Rak'Thun", game.raceText.text);
        Assert.Contains(Singleton<Board>.Instance.AllCells(), c => c.GetCardType() == CardType.Reptilius);
        game.GameOver(true);
        Host.Run(0.2f);
        Assert.Equal(Singleton<RankManager>.Instance.currentRank, LeaderboardService.submitted["RakThun_Rank_Leaderboard_hardcore"]);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void RaceDataRules()
    {
        Assert.Equal(new[] { CardType.Novalis }, RaceManager.GetAllHomeworldsForRace(RaceType.Human));
        SaveManager.SetBool("Unlocked_Minos", true);
        // Unlocking Minos adds it as a second human homeworld, after Novalis.
        Assert.Equal(new[] { CardType.Novalis, CardType.Minos }, RaceManager.GetAllHomeworldsForRace(RaceType.Human));
        Assert.Equal(new[] { CardType.TempleOfDiscovery, CardType.TempleOfKnowledge, CardType.TempleOfLife, CardType.TempleOfMight }, RaceManager.GetGoalPoolForRace(RaceType.RakThun));
        Assert.Equal("Yon_Rank_Leaderboard", RaceManager.GetLeaderboardName(RaceType.Yon));
        // Races unlock in order: Formids, then RakThun, and once all are unlocked there is none
        // left.
        Assert.Equal(RaceType.Formids, RaceManager.GetNextUnlockableRace());
        SaveManager.SetBool("Unlocked_Formids", true);
        Assert.Equal(RaceType.RakThun, RaceManager.GetNextUnlockableRace());
        UnlockManager.UnlockAll();
        Assert.Equal(RaceType.None, RaceManager.GetNextUnlockableRace());
        // Twenty random draws for GasWorld each keep the GasWorld foundation category.
        Assert.All(Enumerable.Range(0, 20), i => Assert.Equal(CardType.GasWorld, Card.GetFoundationCategory(RaceManager.GetRandomCard(CardType.GasWorld))));

        Menu(Tuesday);
        Assert.Equal(("2", "1"), (RaceManager.GetWeekString(), RaceManager.GetLastWeekString()));
        // in a weekly game: the week's
        Game.gameMode = GameMode.IzuMode;
        // In a weekly game the race is ignored: the goal pool is the week's goals, the homeworld
        // is the week's, and random cards come from the week's player and goal cards.
        Assert.Equal(Goals.OrderBy(c => c), RaceManager.GetGoalPoolForRace(RaceType.Void).OrderBy(c => c));
        Assert.Equal(new[] { Home }, RaceManager.GetAllHomeworldsForRace(RaceType.Formids));
        Assert.All(Enumerable.Range(0, 20), i => Assert.Contains(RaceManager.GetRandomCard(CardType.None, false), Players.Concat(Goals)));
        SetDay(Tuesday.AddDays(4));   // a Saturday: to the next one
        RaceManager.GenerateWeeklyCards(true);
        // The description runs from the simulated day to seven days later.
        Assert.Equal(Tuesday.AddDays(4).ToLongDateString() + " to " + Tuesday.AddDays(11).ToLongDateString(), RaceManager.GetWeeklyDescText());
    }

    [Fact]
    public void WeeklyCardsAreTheSameAllWeek()
    {
        Menu(Tuesday);
        CardType[] players = Players, goals = Goals;
        CardType home = Home;
        // The week deals 10 distinct player cards and 5 distinct goal cards.
        Assert.Equal(10, players.Distinct().Count());
        Assert.Equal(5, goals.Distinct().Count());
        // By the formula above, day 75 gives (75 + 1) / 7 = 10, the same week, so every card is
        // unchanged; day 76 gives 77 / 7 = 11, a new week with new player cards.
        SetDay(Tuesday.AddDays(5));   // Sunday
        RaceManager.GenerateWeeklyCards(true);
        Assert.Equal(players.Concat(goals).Append(home), Players.Concat(Goals).Append(Home));
        SetDay(Tuesday.AddDays(6));
        RaceManager.GenerateWeeklyCards(true);
        Assert.NotEqual(players, Players);
    }

    [Fact]
    public void WeeklyCardsRules()
    {
        Menu(Tuesday);
        CardType[] players = Players;
        Menu(Tuesday.AddDays(7));   // made once a run
        Assert.Equal(players, Players);
        // Tries up to 52 weeks until one deals DecrepitBoostDepot as a goal, which shows that it
        // can be dealt at all.
        for (int w = 0; w < 52 && !Goals.Contains(CardType.DecrepitBoostDepot); w++)
        {
            SetDay(Tuesday.AddDays(7 * w));
            RaceManager.GenerateWeeklyCards(true);
        }
        Assert.Contains(CardType.DecrepitBoostDepot, Goals);
        Assert.Equal(CardType.Tarova, Home);
        SetDay(new DateTime(2017, 9, 23));   // week 38 of 2017 (its seed gives Origin in week 37 of 2018)
        RaceManager.GenerateWeeklyCards(true);
        Assert.Equal(CardType.Tarova, Home);

        // a weekly game saved: kept the same week, reset with a popup the next; a ranked save is kept
        Restart();
        PlayWeekly();
        Restart();
        Menu(Tuesday.AddDays(5));
        Assert.True(QuickSaveManager.SaveExists());
        Restart();
        Menu(Tuesday.AddDays(7));
        Assert.False(QuickSaveManager.SaveExists());
        Assert.True(OnScreen("Saved game from previous Weekly Challenge reset."));
        // A ranked game's save is still there two weeks on.
        StartGame();
        Restart();
        Menu(Tuesday.AddDays(14));
        Assert.True(QuickSaveManager.SaveExists());
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void WeeklyScreenShowsTheWeekAndPlays()
    {
        MainMenu menu = Menu(Tuesday);
        ScreenIzu izu = ShowIzu();
        // The pool text lists the week number, the player cards, the homeworld, then the goal
        // cards, one title per line.
        Assert.Equal("Week 10, 2025 Player Cards: \n" + string.Concat(Players.Select(c => Card.GetTitleText(c) + "\n")) + "\nHomeworld: " +
            Card.GetTitleText(Home) + "\n\nGoal Cards:\n" + string.Concat(Goals.Select(c => Card.GetTitleText(c) + "\n")), izu.currentCardPool.text);
        // The week described runs from three days before the simulated day to four days after it.
        Assert.Equal(Tuesday.AddDays(-3).ToLongDateString() + " to " + Tuesday.AddDays(4).ToLongDateString(), izu.weekDescText.text);
        // One tooltip per card, in the order players, homeworld, goals: 10 + 1 + 5 = 16.
        Assert.Equal(Players.Append(Home).Concat(Goals), izu.currentCardPool.GetComponentsInChildren<TooltipShower>().Select(t => t.cardType));
        izu.HandleBackClicked();
        // Opening the screen again rebuilds the tooltips instead of adding to them, so the count
        // stays 16.
        ShowIzu();   // made again, not added
        Assert.Equal(16, izu.currentCardPool.GetComponentsInChildren<TooltipShower>().Length);
        // Tapping the first tooltip opens a popup that begins with the first player card's title.
        Host.Tap("CardTooltip(Clone)", null);
        Assert.StartsWith(Card.GetTitleText(Players[0]) + "\n", ((PopupOneButton)Singleton<PopupManager>.Instance.mCurrentPopup).mainText.text);

        izu.isHardcore = true;
        Host.Tap("ScreenIzu", "PlayIzuMode");
        // Pressing Play hides the screen, stores the hardcore choice and names the race line
        // before the game scene loads.
        Assert.False(izu.gameObject.activeSelf);
        Assert.True(SaveManager.GetBool("hardcoreModeEnabled", false));
        Assert.Equal("Weekly Challenge", menu.raceTextMesh.text);
        Host.Run(1.5f);
        Assert.Equal((GameMode.IzuMode, true), (Game.gameMode, Game.hardcoreMode));
        Assert.Equal("Weekly Challenge (Expert)", Singleton<Game>.Instance.raceText.text);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void WeeklyGameDealsTheWeekAndScoresIt()
    {
        Game game = PlayWeekly();
        // A weekly game sets a score goal of 999 and asks for as many settled colonists as
        // possible.
        Assert.Equal(999, game.playerScoreGoal);
        Assert.True(OnScreen("Settle as many colonists as you can before the end of the final round!"));
        Assert.EndsWith("final round to set a high score!", game.roundTextTooltip.textToShow);
        Assert.All(Singleton<CardManager>.Instance.playerDeck, c => Assert.Contains(c, Players));
        Board board = Singleton<Board>.Instance;
        Assert.Contains(board.AllCells(), c => c.GetCardType() == Home);
        DismissAllPopups();
        // Three colonists are settled and the round set to the last, so ending the turn ends the
        // game and submits 3.
        board.GetCell(0, 0).numSettled = 3;
        game.currentRound = game.finalRound;
        game.gameObject.SendMessage("EndTurnButtonClicked");
        Host.Frame();
        TapPopup("ButtonOneClicked");
        Host.Run(0.2f);
        Assert.True(OnScreen("You settled 3 happy colonists!"));
        Assert.Equal(3, LeaderboardService.submitted["IzuMode2"]);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void SubmitScoreFromTheMenu()
    {
        PlayWeekly(true);
        DismissAllPopups();
        // The score offered from the Escape menu is the settled count, 2.
        Singleton<Board>.Instance.GetCell(0, 0).numSettled = 2;
        Host.PressKey(KeyCode.Escape);
        Host.Run(0.3f);
        Assert.True(OnScreen("Would you like to submit your score: 2."));
        TapPopup("ButtonThreeClicked");   // Cancel
        Assert.Empty(LeaderboardService.submitted);
        Host.PressKey(KeyCode.Escape);
        Host.Run(0.3f);
        TapPopup("ButtonOneClicked");   // Submit Score
        // The hardcore game submits under a board with a Hardcore_ prefix, and submitting removes
        // the save.
        Assert.Equal(2, LeaderboardService.submitted["Hardcore_IzuMode2"]);
        Assert.False(QuickSaveManager.SaveExists());
        Assert.Empty(Host.exceptions);
    }
}
