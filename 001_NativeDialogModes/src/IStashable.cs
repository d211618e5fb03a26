/// <summary>
/// Contract for state holders: initialize from ints, then save and restore.
/// </summary>
public interface IStashable
{
    void Initialize(int[] initInformation);
    void Restore();
    void Save();
}
