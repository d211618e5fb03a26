/// <summary>
/// Scroll axis choices: ALL is 0 and the default, then X is 1 and Y is 2.
/// </summary>
public enum ScrollType{
ALL,
X,
Y
};
