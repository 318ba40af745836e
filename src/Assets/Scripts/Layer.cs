/// <summary>
/// Unity layer numbers by name; TransparentFX is built-in layer 1.
/// </summary>
public enum Layer
{
    TransparentFX = 1
}
