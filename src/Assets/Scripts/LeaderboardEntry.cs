using System;

// One row of a leaderboard.
[Serializable]
public class LeaderboardEntry
{
    public string name;
    public int rank;
    public int score;
}
