/// <summary>
/// Declares level objectives: none, collect coins, finish line, and time.
/// </summary>
public enum ObjectiveEnum
{
    NONE,
    COLLECT_COINS,
    FINISH_LINE,
    TIME,
}
