/// <summary>
/// Contract for screens with an action button plus Open, Close, Dispose.
/// </summary>
public interface IDisposableScreen
{
    GUIButton actionButton { get; set; }

    void Dispose();
    void Open();
    void Close();
}
