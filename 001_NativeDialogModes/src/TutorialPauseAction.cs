/// <summary>
/// Declares the tutorial pause actions JUMP, DASH and HOVER, in order.
/// </summary>
public enum TutorialPauseAction
{
    JUMP,
    DASH,
    HOVER,
}
