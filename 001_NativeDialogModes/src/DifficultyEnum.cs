/// <summary>
/// Declares the difficulty levels EASY, MEDIUM, HARD and TUTORIAL, in order.
/// </summary>
public enum DifficultyEnum
{
    EASY,
    MEDIUM,
    HARD,
    TUTORIAL,
}
