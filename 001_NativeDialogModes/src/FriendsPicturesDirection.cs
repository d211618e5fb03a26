/// <summary>
/// Declares four modular corner directions and two LINE directions for pictures.
/// </summary>
public enum FriendsPicturesDirection
{
    MODULAR_UP_LEFT,
    MODULAR_UP_RIGHT,
    MODULAR_DOWN_LEFT,
    MODULAR_DOWN_RIGHT,
    LINE_LEFT,
    LINE_RIGHT,
}
