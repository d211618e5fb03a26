/// <summary>
/// Declares two language values, ptbr and enus, in that order.
/// </summary>
public enum GameLanguages
{
    ptbr,
    enus,
}
