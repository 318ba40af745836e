/// <summary>
/// One of four directions: up, down, left or right.
/// </summary>
public enum ArrowDirection
{
    Up,
    Down,
    Left,
    Right
}
