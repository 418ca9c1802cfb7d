using System.Linq;

/// <summary>
/// Loads and saves the missions through the save file; the first load makes a status for each
/// mission of the database.
/// </summary>
public class MissionModel : IEzSaver
{
    const string FileName = "MissionData.data";

    public Promise<MissionEntity> LoadData()
    {
        MissionEntity data = this.ReadFromFile<MissionEntity>(FileName);
        if (data.MissionStatuses.Length == 0)
            data.MissionStatuses = MissionDatabase.Instance.Missions.Select(m => new MissionStatus(m.MissionType, m.FruitType)).ToArray();
        Promise<MissionEntity> promise = new Promise<MissionEntity>();
        promise.Resolve(data);
        return promise;
    }

    public void SaveData(MissionEntity data)
    {
        this.WriteToFile(data, FileName);
    }
}
