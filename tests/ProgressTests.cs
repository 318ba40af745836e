/*
 * Plays whole games and checks the rank, experience, unlocks and quests that follow. Victory ends
 * a game and builds a fresh VictoryScreen that shows the result. EndGame ends a game through
 * GameOver, or by abandoning it in round 2 through Escape, then taps the game over popup to reach
 * the unlock screen. TapThrough skips the screen's line-by-line reveal and waits for the bar. The
 * static UnlockManager members are called directly through the using static import.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static UnlockManager;

public class ProgressTests : GameTest
{
    static RankManager Rank => Singleton<RankManager>.Instance;

    static VictoryScreen Victory(Game game, bool won)
    {
        game.GameOver(won);
        Host.Frame();
        // The screen is created after GameOver and a frame, so it reads the wins and rank-up that
        // the game over stored.
        return new GameObject().AddComponent<VictoryScreen>();
    }

    // the game over popup's first button (Okay starts the experience screen)
    static UnlockScreen EndGame(Game game, bool won, bool abandon = false)
    {
        DismissAllPopups();
        if (abandon)
        {
            // The round is set to 2 before Escape, whose popup's first button confirms the
            // abandon.
            game.currentRound = 2;
            Escape();
            TapPopup("ButtonOneClicked");
        }
        else
        {
            game.GameOver(won);
        }
        Host.Frame();
        TapPopup("ButtonOneClicked");
        return game.unlockScreen;
    }

    // a tap shows all the lines at once, then the bar fills
    static UnlockScreen TapThrough(UnlockScreen screen)
    {
        Host.Mouse(0, true, Vector3.zero);
        Host.Frame();
        Host.Mouse(0, false, Vector3.zero);
        Host.Run(1.2f);
        return screen;
    }

    [Fact]
    public void TwoWinsRankUpOnTheVictoryScreen()
    {
        // The first win shows that one more win will rank up; the second win ranks up to 2.
        Assert.True(Victory(StartGame(), true).oneMoreWinText.gameObject.activeSelf);
        Game game = StartGame();
        VictoryScreen victory = Victory(game, true);
        Assert.Equal(new[] { "Victory!", "Unlocked rank 2 rewards.", "Wins: 2" }, new[] { victory.titleText.text, victory.rewardText.text, victory.winsText.text });
        Assert.Equal(new[] { true, false }, new[] { victory.rankUpText.gameObject.activeSelf, victory.oneMoreWinText.gameObject.activeSelf });
        Assert.StartsWith("TIP: Each exposed colonist", game.tipText.text);
        StartGame();
        // The next game's rank tip asks for 10 settled colonists at rank 2.
        Assert.Contains(Screen(), t => t.StartsWith("Rank 2: Settle 10"));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void PlacementSetsTheRankLossesNeverLowerIt()
    {
        Game game = StartGame(GameMode.PlacementMatch);
        // Thirteen settled colonists in the placement match lead to rank 4, and the two losses
        // after it leave that rank unchanged.
        Singleton<Board>.Instance.GetCenterCell().numSettled = 13;
        EndGame(game, false);
        Assert.Equal("Defeat!", Victory(StartGame(), false).titleText.text);
        // a ranked game left in progress is a loss
        StartGame();
        Host.LoadScene("mainmenu");
        LeaderboardService.submitted.Clear();
        Singleton<MainMenu>.Instance.Abandon();
        Assert.Equal(4, LeaderboardService.submitted[RaceManager.GetLeaderboardName(RaceType.Human)]);   // a loss, processed at rank 4
        Assert.Equal(4, RankManager.GetRank(GameMode.Ranked, RaceType.Human));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void ExperienceScreenShowsBonusesLevelAndUnlock()
    {
        UnlockScreen screen = EndGame(StartGame(), false);
        // The bar starts at 0 of the 250 needed for level 2.
        Assert.Equal("0/250", screen.tweenText.text);
        Host.Run(1.1f);
        // After 1.1 seconds only the first two bonus lines are revealed, and quit is still hidden.
        Assert.Equal("Experience Gained\n\nGame Finished: +100\nRank Bonus: +2\n", screen.totalTextMesh.text);
        Assert.False(screen.buttonQuit.gameObject.activeSelf);
        string[] lines = TapThrough(screen).totalTextMesh.text.Split('\n');
        // The fifth line holds a random bonus from 10 to 50, parsed from after its plus sign.
        int fate = int.Parse(lines[4].Split('+')[1]);
        Assert.InRange(fate, 10, 50);
        // The total is 100 + 2 + 200 + fate, so 302 + fate.
        Assert.Equal(new[] { "First Game Bonus: +200", "", "Total: +" + (302 + fate) }, lines.Skip(5).Take(3));
        Assert.Equal(new[] { "Level 2", "Level Up!" }, new[] { screen.levelText.text, screen.tweenText.text });
        // Level 2 takes 250, which leaves 302 + fate - 250 = 52 + fate.
        Assert.Equal(52 + fate, CurrentExperience());
        Assert.StartsWith("You have unlocked: Sirius", screen.mainText.text);
        Assert.Equal(CardType.Sirius, screen.unlockVisualContainer.GetComponentInChildren<CardObject>().card.type);
        // This game counts as one of the three needed for Formids.
        Assert.Equal("Race Unlock Progress\nFormids: 1/3 Games\n(Unlock with Human or Random)", screen.raceUnlockProgressText.text);
        screen.buttonQuit.SimulateClick();
        Host.Frame();
        Assert.Equal("mainmenu", Host.activeScene);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void RandomWinBonusesQuestsAndRaceUnlock()
    {
        // Two games are already counted, so this game reaches the three that unlock Formids.
        SaveManager.SetInt("raceUnlocksGamesTotal", 2);
        Game.randomClicked = true;
        UnlockScreen screen = TapThrough(EndGame(StartGame(), true));
        // A random win adds the win, random and first-quest bonuses.
        Assert.Contains("Win Bonus: +20\nRandom Bonus: +50\nQuest: Win a ranked game as Human: +100\n", screen.totalTextMesh.text);
        Assert.StartsWith("You have unlocked: The Formids race\nFormids: their homeworld", screen.mainText.text);
        Assert.Equal("Formids", screen.unlockSprite.sprite.name);
        // the next quest; the level 2 unlock put off by the race
        screen = TapThrough(EndGame(StartGame(), false));
        // The second game earns neither a win nor a first game bonus, but does earn the random
        // bonus and the second quest's reward.
        Assert.Contains("+100\nRandom Bonus: +50\nQuest: Finish a game with a random race: +125\n", screen.totalTextMesh.text);
        Assert.DoesNotMatch("Win|First", screen.totalTextMesh.text);
        Assert.StartsWith("You have unlocked: Sirius", screen.mainText.text);
        // Rak'Thun needs four games, and one has been counted.
        Assert.Contains("Rak'Thun: 1/4 Games", screen.raceUnlockProgressText.text);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void AbandonsGiveXpThreeTimesADay()
    {
        UnlockAll();
        SaveManager.SetInt("UnlockLevel", 10);
        for (int i = 0; i < 5; i++)
        {
            // Abandons one to three earn XP and the fourth earns none; resetting the saved abandon
            // day before the fifth lets it earn XP again.
            if (i == 4)
            {
                SaveManager.SetString("abandonXPDay", "");
            }
            int before = CurrentExperience();
            UnlockScreen screen = TapThrough(EndGame(StartGame(), false, true));
            Assert.Equal(i != 3, CurrentExperience() > before);
            // At level 10 the bar is out of 700.
            Assert.Equal(CurrentExperience() + "/700", screen.tweenText.text);
            Assert.True(screen.cardIdeasButton.gameObject.activeSelf);
            Assert.StartsWith(i != 3 ? "You have unlocked everything" : "You can only gain XP from abandoning 3", screen.mainText.text);
        }
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void MissedUnlocksFirstNewestCardDealtFirst()
    {
        Assert.DoesNotContain(CardType.StimTrialDepot, Card.GetAllPlayerCards(true));
        SaveManager.SetInt("UnlockLevel", 3);
        // At level 3 the same query returns Sirius, then StimTrialDepot, then None, so each call
        // uses up one missed unlock.
        Assert.Equal(new[] { UnlockType.Sirius, UnlockType.StimTrialDepot, UnlockType.None }, new[] { 3, 3, 3 }.Select(UnlockTriggeredByLevelUp));
        Assert.Equal(4, GetNextUnlockLevel());
        StartGame();
        // The newest unlock is dealt as the deck's first card.
        Assert.Equal(CardType.StimTrialDepot, Singleton<CardManager>.Instance.playerDeck[0]);
        Assert.Equal(CardType.None, GetShowcaseCard(false));
        // a ranked win played at the rank asked unlocks a race
        Rank.lastResultPlayerWon = true;
        Rank.currentRank = 3;
        Rank.rankedUp = true;
        // A rank-up in this game, or a false argument, gives no race; only a win with no rank-up
        // and true unlocks Formids.
        Assert.Equal(UnlockType.None, CheckForRaceUnlock(true));
        Rank.rankedUp = false;
        Assert.Equal(UnlockType.None, CheckForRaceUnlock(false));
        Assert.Equal(UnlockType.Formids, CheckForRaceUnlock(true));
    }

    [Fact]
    public void UnlocksScreenShowsRacesRanksTrophies()
    {
        Host.LoadScene("mainmenu");
        Host.Frame();
        for (int i = 0; i < 3; i++)
        {
            // Each pass counts 0, 9 and then 18 race unlock games and checks unlocks, then sets
            // the races at Human, Human+1 and Human+2 to ranks 20, 30 and 40.
            SaveManager.SetInt("raceUnlocksGamesTotal", 9 * i);
            CheckForRaceUnlock(false);
            Game.currentRace = RaceType.Human + i;
            Rank.SetRank(20 + 10 * i);
        }
        Rank.ProcessResult(true);
        Singleton<MainMenu>.Instance.ShowUnlocks();
        ScreenUnlocks screen = Singleton<MainMenu>.Instance.screenUnlocks;
        var races = screen.raceProgressContainer.GetComponentsInChildren<RaceUnlockProgressObject>();
        Assert.Equal("Rak'Thun\n\nWins: 1\nRank: 40\n\n\nUnlock Games: 0/5", races[2].progressText.text);
        Assert.StartsWith("Yon\n\nPlay 5 games with Rak'Thun\n\n-or-\n\nWin 1 game at Rank 5+", races[3].progressText.text);
        Assert.Equal(new[] { "C3C3C3", "F7DE08", "4EB785" }.Select(Helpers.HexToColor), races.Take(3).Select(r => r.trophyRenderer.color));
        Assert.Equal("Total Wins: 1", screen.totalWinsTextMesh.text);
        Assert.Equal("Total Unlock Progress: 2/19", screen.globalUnlockProgressTextMesh.text);
        // Each rank counts toward every trophy tier it reaches, so ranks 20, 30 and 40 give tier
        // counts of 3, 2 and 1.
        Assert.Equal("Races Unlocked : 3/7\nRace Trophies (Rank 20): 3/7\nGold Race Trophies (Rank 30): 2/7\nAlien Race Trophies (Rank 40): 1/7", screen.generalProgressTextMesh.text);
        screen.cardCollectionGameObject.SetActive(false);
        // ToggleCardCollection shows the collection, and Escape hides it again.
        screen.gameObject.SendMessage("ToggleCardCollection");
        Assert.True(screen.cardCollectionGameObject.activeSelf);
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.False(screen.cardCollectionGameObject.activeSelf);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void QuestButtonShowsTheCurrentQuest()
    {
        Game game = StartGame();
        DismissAllPopups();
        game.gameObject.SendMessage("ShowQuestPopup");
        PopupQuests popup = Assert.IsType<PopupQuests>(Singleton<PopupManager>.Instance.mCurrentPopup);
        Assert.Equal("Quest 1/6\nQuest: Win a ranked game as Human\nReward: 100 XP", popup.mainText.text);
    }

    [Fact]
    public void SetRankSubmitsExpertApartAndResets()
    {
        LeaderboardService.submitted.Clear();
        Game.currentRace = RaceType.Formids;
        Rank.SetRank(7);
        // SetRank submits the new rank to the current race's leaderboard.
        Assert.Equal(7, LeaderboardService.submitted[RaceManager.GetLeaderboardName(RaceType.Formids)]);
        SaveManager.SetBool("hardcoreModeEnabled", true);
        // Expert ranks are kept apart: setting 3 with Expert on leaves the normal rank at 7.
        Rank.SetRank(3);
        Assert.Equal(3, RankManager.GetRank(GameMode.Ranked, RaceType.Formids));
        SaveManager.SetBool("hardcoreModeEnabled", false);
        Assert.Equal(7, RankManager.GetRank(GameMode.Ranked, RaceType.Formids));
        UnlockAll();
        SaveManager.SetInt("UnlockLevel", 5);
        SaveManager.SetInt("currentQuest", 3);
        PrintStatus();
        // ResetUnlocks(false) keeps the level and quest but relocks cards; ResetUnlocks(true) also
        // resets the level and quest to 1.
        ResetUnlocks(false);
        Assert.Equal((5, 3, false), (CurrentLevel(), SaveManager.GetInt("currentQuest"), IsUnlocked(CardType.Sirius)));
        ResetUnlocks(true);
        Assert.Equal((1, 1, false), (CurrentLevel(), SaveManager.GetInt("currentQuest"), IsUnlocked(UnlockType.Formids)));
    }
}
