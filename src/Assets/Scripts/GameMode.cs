/// <summary>
/// The kinds of game; `Board.Init` reads `Tutorial` to fix the starting layout.
/// </summary>
public enum GameMode
{
    Ranked,
    PlacementMatch,
    IzuMode,
    Tutorial
}
