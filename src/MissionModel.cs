using System.Linq;

/// <summary>
/// Loads and saves the missions through the save file; the first load makes a status for each
/// mission of the database.
/// </summary>
public class MissionModel : SaveFileModel<MissionEntity>
{
    public MissionModel() : base("MissionData.data")
    {
    }

    public override Promise<MissionEntity> LoadData()
    {
        return base.LoadData().Done(data =>
        {
            if (data.MissionStatuses.Length == 0)
                data.MissionStatuses = MissionDatabase.Instance.Missions.Select(m => new MissionStatus(m.MissionType, m.FruitType)).ToArray();
        });
    }
}
