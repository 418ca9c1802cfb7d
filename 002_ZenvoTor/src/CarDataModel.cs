/// <summary>
/// Loads and saves the player's cars through the save file.
/// </summary>
public class CarDataModel : IEzSaver
{
    const string FileName = "CarData.data";

    public Promise<CarDataEntity> LoadData()
    {
        Promise<CarDataEntity> promise = new Promise<CarDataEntity>();
        promise.Resolve(this.ReadFromFile<CarDataEntity>(FileName));
        return promise;
    }

    public void SaveData(CarDataEntity data)
    {
        this.WriteToFile(data, FileName);
    }
}
