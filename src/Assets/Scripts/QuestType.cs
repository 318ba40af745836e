/// <summary>
/// Quests: win with each listed race, or with a random one.
/// </summary>
public enum QuestType
{
    WinHuman,
    WinFormids,
    WinRakThun,
    WinYon,
    WinKuldas,
    RandomRace
}
