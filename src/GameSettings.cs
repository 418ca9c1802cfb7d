/// <summary>
/// The player's settings, as the settings controller holds them.
/// </summary>
public static class GameSettings
{
    static SettingsController controller;

    /// <summary>
    /// The controller the settings screen changes the settings through, so Data shows each change.
    /// </summary>
    public static SettingsController Controller
    {
        get
        {
            if (controller == null)
                controller = new SettingsController();
            return controller;
        }
    }

    public static SettingsEntity Data
    {
        get { return Controller.Data; }
    }
}
