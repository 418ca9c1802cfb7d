/// <summary>
/// Loads and saves the settings through the save file.
/// </summary>
public class SettingsModel : IEzSaver
{
    const string FileName = "Settings.data";

    public Promise<SettingsEntity> LoadData()
    {
        Promise<SettingsEntity> promise = new Promise<SettingsEntity>();
        promise.Resolve(this.ReadFromFile<SettingsEntity>(FileName));
        return promise;
    }

    public void SaveData(SettingsEntity data)
    {
        this.WriteToFile(data, FileName);
    }
}
