/// <summary>
/// Six input states; Playing, valued 0, is any unset field's default.
/// </summary>
public enum InputState
{
    Playing,
    CastingCard,
    UnitSelected,
    Suffocating,
    ChooseCellForCard,
    EnemyTurn
}
