/// <summary>
/// Loads and saves the drivers' data through the save file.
/// </summary>
public class CharacterModel : IEzSaver
{
    const string FileName = "CharacterData.data";

    public Promise<CharacterEntity> LoadData()
    {
        Promise<CharacterEntity> promise = new Promise<CharacterEntity>();
        promise.Resolve(this.ReadFromFile<CharacterEntity>(FileName));
        return promise;
    }

    public void SaveData(CharacterEntity data)
    {
        this.WriteToFile(data, FileName);
    }
}
