/// <summary>
/// Panels of the main menu; Home is 0, the value a new field starts at.
/// </summary>
public enum MainMenuPanel
{
    Home,
    Garage,
    Cars,
    Upgrade,
    LevelSelector,
    Achievement
}
