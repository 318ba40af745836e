/// <summary>
/// Races known to the game; None is the zero default.
/// </summary>
public enum RaceType
{
    None,
    Human,
    Formids,
    RakThun,
    Yon,
    Kuldas,
    Therlunai,
    Void
}
