// The game's call into the platform's achievements: an earned one is recorded in the save.
public static class AchievementManager
{
    public static void CheckAchivement(Achievement achievement)
    {
        SaveManager.SetBool("achievement" + achievement, true);
    }
}
