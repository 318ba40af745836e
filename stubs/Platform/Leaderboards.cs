// Stands in for the platform's leaderboard service: it keeps the last value sent to each board.
using System.Collections.Generic;
using UnityEngine;

public static class LeaderboardService
{
    public static Dictionary<string, int> submitted = new Dictionary<string, int>();

    public static void Submit(string board, int value)
    {
        submitted[board] = value;
        Debug.Log(string.Format("Leaderboard {0}: {1}", board, value));
    }
}
