/// <summary>
/// Achievements the game can award; `AchievementManager` saves each one under "achievement" plus
/// its name.
/// </summary>
public enum Achievement
{
    FinishTutorials
}
