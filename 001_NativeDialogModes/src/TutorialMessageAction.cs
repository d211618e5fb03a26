/// <summary>
/// Declares the tutorial message actions: NONE, DASH, ROLL and HOVER.
/// </summary>
public enum TutorialMessageAction
{
    NONE,
    DASH,
    ROLL,
    HOVER,
}
