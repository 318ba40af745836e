// Stands in for the platform's leaderboard service: it keeps the last value sent to each board.
using System.Collections.Generic;

public static class LeaderboardService
{
    public static Dictionary<string, int> submitted = new Dictionary<string, int>();

    public static void Submit(string board, int value)
    {
        submitted[board] = value;
    }
}
