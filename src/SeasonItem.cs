/// <summary>
/// One season page of the level map: the level container that holds the season's level buttons
/// and centres the map on itself.
/// </summary>
public class SeasonItem : LevelContainer
{
}
