/// <summary>
/// Contract exposing one settable integer vertical offset for a platform.
/// </summary>
public interface IPlatform
{
    int verticalOffset { get; set; }
}
