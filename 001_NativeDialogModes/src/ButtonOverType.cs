/// <summary>
/// Declares two button-over modes, EXPAND and NONE, in that order.
/// </summary>
public enum ButtonOverType
{
    EXPAND,
    NONE,
}
