// The game's call into the platform's leaderboards (stood in for by stubs/Platform/Leaderboards.cs).
public static class LeaderboardManager
{
    public static void SetLeaderboardValue(int value, string board)
    {
        LeaderboardService.Submit(board, value);
    }
}
