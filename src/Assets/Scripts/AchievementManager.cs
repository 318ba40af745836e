using UnityEngine;

// The game's call into the platform's achievements: an earned one is recorded in the save.
public static class AchievementManager
{
    public static void CheckAchivement(Achievement achievement)
    {
        string key = "achievement" + achievement;
        if (!SaveManager.GetBool(key, false))
        {
            SaveManager.SetBool(key, true);
            Debug.Log("Achievement earned: " + achievement);
        }
    }
}
