/// <summary>
/// The kinds of buildings; All asks for no particular kind.
/// </summary>
public enum BuildingType
{
    All,
    House,
    Shop,
    Market
}
