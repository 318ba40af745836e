// What a Goal watches; each is visible in the game state (board, player resources, cards played).
public enum ConditionType
{
    None,
    SettleColonists,
    HaveColonists,
    GainHydrogen,
    GainOxygen,
    GainMetal,
    PlayCards,
    ExploreSectors
}
