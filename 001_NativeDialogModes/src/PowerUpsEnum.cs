/// <summary>
/// Declares power-up values, with Empty first and five named power-ups after.
/// </summary>
public enum PowerUpsEnum
{
    Empty,
    Skate,
    Headstart,
    Magnet,
    DoubleJump,
    BulletTime,
}
