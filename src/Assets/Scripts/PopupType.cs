/// <summary>
/// Kinds of popup a caller can name; None is the default.
/// </summary>
public enum PopupType
{
    None,
    UseOrSettle
}
