/// <summary>
/// The player's settings, as the settings controller holds them.
/// </summary>
public static class GameSettings
{
    static SettingsController controller;

    public static SettingsEntity Data
    {
        get
        {
            if (controller == null)
                controller = new SettingsController();
            return controller.Data;
        }
    }
}
