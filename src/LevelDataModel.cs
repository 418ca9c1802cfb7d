/// <summary>
/// Loads and saves the story progress through the save file.
/// </summary>
public class LevelDataModel : SaveFileModel<LevelDataEntity>
{
    public LevelDataModel() : base("LevelData.data")
    {
    }
}
