/// <summary>
/// Loads and saves the player's cars through the save file.
/// </summary>
public class CarDataModel : SaveFileModel<CarDataEntity>
{
    public CarDataModel() : base("CarData.data")
    {
    }
}
