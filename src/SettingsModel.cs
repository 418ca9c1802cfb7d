/// <summary>
/// Loads and saves the settings through the save file.
/// </summary>
public class SettingsModel : SaveFileModel<SettingsEntity>
{
    public SettingsModel() : base("Settings.data")
    {
    }
}
