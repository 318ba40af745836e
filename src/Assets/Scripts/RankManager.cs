/*
 * Keeps the rank, the win count and the progress toward the next rank for each game mode and race
 * in SaveManager, under keys built by Key. NewLevel loads the values when a game starts.
 * ProcessResult updates and stores them when a game ends, and in ranked mode also sends the rank
 * to the race's leaderboard. Exit records an unfinished game as a loss. The class also supplies
 * the rank tip popup and a rotating series of loading tips.
 */
using System;
using UnityEngine;

// Rank and wins per game mode and race (expert mode apart, as its leaderboard is).
// WINS_PER_RANK wins at a rank move up a rank; a loss never lowers it.
public class RankManager : Singleton<RankManager>
{
    const int WINS_PER_RANK = 2;

    public int currentRank = 1;
    public int numWins;
    public bool lastResultPlayerWon;
    public bool rankedUp;
    /// <summary>
    /// True when one more win would reach the next rank.
    /// </summary>
    public bool oneMoreWin;
    public GameObject rankBarObject;
    public GameObject rankDiamondObj;

    /// <summary>
    /// Static, so it survives scene loads. Exit reads it and clears it.
    /// </summary>
    public static bool gameInProgress = false;

    /// <summary>
    /// GetNextScrollTip shows these one at a time, in this order, and starts over after the last.
    /// </summary>
    static readonly string[] scrollTips =
    {
        "TIP: Each move costs 1 {H}.",
        "TIP: Each exposed colonist needs 1 {O} at the end of the turn. Settled colonists are safe.",
        "TIP: A sector uses the ability for the number of colonists on it. Three colonists at most fit on a sector.",
        "TIP: Tap and hold a card in your hand to discard it for a bonus resource.",
        "TIP: Pinch to zoom in on the map and drag to move it around.",
        "TIP: Completing a goal gives you a card or resources.",
        "TIP: Playing a random race gives bonus experience.",
        "TIP: Play games with a race to unlock the next one."
    };

    static string Key(string what, GameMode mode, RaceType race)
    {
        // For example, Key("Wins", Ranked, Human) gives "Wins_Ranked_Human", or
        // "Wins_Ranked_Human_hardcore" while the hardcore setting is on.
        string key = string.Format("{0}_{1}_{2}", what, mode, race);
        if (SaveManager.GetBool("hardcoreModeEnabled", false))
        {
            key += "_hardcore";
        }
        return key;
    }

    public static int GetRank(GameMode mode, RaceType race)
    {
        // A race that has never been played starts at rank 1.
        return SaveManager.GetInt(Key("Rank", mode, race), 1);
    }

    public static int GetNumWins(GameMode mode, RaceType race)
    {
        return SaveManager.GetInt(Key("Wins", mode, race), 0);
    }

    /// <summary>
    /// Adds up the wins for every race RaceManager lists, under the current hardcore setting.
    /// </summary>
    public static int GetWinsTotal(GameMode mode)
    {
        int total = 0;
        foreach (RaceType race in RaceManager.GetAllRaceTypes())
        {
            total += GetNumWins(mode, race);
        }
        return total;
    }

    public void NewLevel()
    {
        currentRank = GetRank(Game.gameMode, Game.currentRace);
        numWins = GetNumWins(Game.gameMode, Game.currentRace);
        rankedUp = false;
        oneMoreWin = false;
    }

    public void ProcessResult(bool won)
    {
        GameMode mode = Game.gameMode;
        RaceType race = Game.currentRace;
        lastResultPlayerWon = won;
        rankedUp = false;
        currentRank = GetRank(mode, race);
        numWins = GetNumWins(mode, race);
        // RankWins counts the wins since the last rank-up. It is kept apart from the lifetime Wins
        // total.
        int rankWins = SaveManager.GetInt(Key("RankWins", mode, race), 0);
        if (won)
        {
            numWins++;
            rankWins++;
            // For example, with rankWins at 1, a win raises it to 2. That reaches WINS_PER_RANK,
            // so the rank goes up and the count restarts at 0.
            if (rankWins >= WINS_PER_RANK)
            {
                currentRank++;
                rankWins = 0;
                rankedUp = true;
                SaveManager.SetBool("NewRankReached", true);
            }
        }
        // Set after a win or a loss. After a loss with rankWins at 1, it is still true.
        oneMoreWin = rankWins == WINS_PER_RANK - 1;
        SaveManager.SetInt(Key("Wins", mode, race), numWins);
        SaveManager.SetInt(Key("RankWins", mode, race), rankWins);
        SaveManager.SetInt(Key("Rank", mode, race), currentRank);
        if (mode == GameMode.Ranked)
        {
            LeaderboardManager.SetLeaderboardValue(currentRank, RaceManager.GetLeaderboardName(race));
        }
    }

    // The rank a placement match earned, for ranked games with this race.
    public void SetRank(int rank)
    {
        currentRank = rank;
        SaveManager.SetInt(Key("Rank", GameMode.Ranked, Game.currentRace), currentRank);
        // Clears the progress toward the next rank, so the placed rank starts fresh.
        SaveManager.SetInt(Key("RankWins", GameMode.Ranked, Game.currentRace), 0);
        SaveManager.SetBool("NewRankReached", true);
        LeaderboardManager.SetLeaderboardValue(currentRank, RaceManager.GetLeaderboardName(Game.currentRace));
    }

    // Leaving a ranked game in progress counts as a loss.
    public void Exit()
    {
        // Practice games, Izu mode and placement matches record no loss here; other modes do.
        if (gameInProgress && !Game.practiceMode && Game.gameMode != GameMode.IzuMode && Game.gameMode != GameMode.PlacementMatch)
        {
            ProcessResult(false);
        }
        gameInProgress = false;
    }

    public static void ShowRankTip(Action callback)
    {
        int rank = Singleton<RankManager>.Instance.currentRank;
        // The doubled braces make string.Format output a literal {P}, which is then passed to
        // Card.AddIcons.
        string text = string.Format("Rank {0}: Settle {1} {{P}} in {2} rounds.", rank, GenerationValues.PlayerScoreGoal(rank), GenerationValues.GetNumRounds(rank));
        Singleton<RankManager>.Instance.rankBarObject.SetActive(true);
        Singleton<PopupManager>.Instance.ShowPopupOneButton(Card.AddIcons(text), callback);
    }

    public static string GetNextScrollTip()
    {
        // The stored index only ever grows, and the modulo keeps it in range. With 8 tips, a
        // stored 9 picks scrollTips[1].
        int index = SaveManager.GetInt("scrollTipIndex", 0) % scrollTips.Length;
        SaveManager.SetInt("scrollTipIndex", index + 1);
        return Card.AddIcons(scrollTips[index]);
    }
}
