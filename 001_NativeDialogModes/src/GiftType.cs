/// <summary>
/// Declares the gift kinds: cash, life and four power-up items.
/// </summary>
public enum GiftType
{
    CASH,
    LIFE,
    SKATE,
    BULLET_TIME,
    MAGNET,
    HEADSTART,
}
