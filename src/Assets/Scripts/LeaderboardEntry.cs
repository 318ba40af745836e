// ScreenIzu's list type: nothing reads a row.
public class LeaderboardEntry
{
}
