/// <summary>
/// Declares scenes in order; Loading's underlying value 1 is the index SceneChanger loads.
/// </summary>
public enum Scenes
{
    Splash,
    Loading,
    Menu,
    Map,
    Game,
    PlayMovie,
}
