/// <summary>
/// Loads and saves the drivers' data through the save file.
/// </summary>
public class CharacterModel : SaveFileModel<CharacterEntity>
{
    public CharacterModel() : base("CharacterData.data")
    {
    }
}
