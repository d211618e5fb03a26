/// <summary>
/// Contract exposing a name and an fbid string through two methods.
/// </summary>
public interface IFacebookData
{
    string name();
    string fbid();
}
