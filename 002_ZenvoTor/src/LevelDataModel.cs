/// <summary>
/// Loads and saves the story progress through the save file.
/// </summary>
public class LevelDataModel : IEzSaver
{
    const string FileName = "LevelData.data";

    public Promise<LevelDataEntity> LoadData()
    {
        Promise<LevelDataEntity> promise = new Promise<LevelDataEntity>();
        promise.Resolve(this.ReadFromFile<LevelDataEntity>(FileName));
        return promise;
    }

    public void SaveData(LevelDataEntity data)
    {
        this.WriteToFile(data, FileName);
    }
}
