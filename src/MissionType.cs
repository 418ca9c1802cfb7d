/// <summary>
/// Kinds of mission goal, numbered 0 to 8 in the order listed.
/// </summary>
public enum MissionType
{
    Fruit,
    CollideTraffic,
    Distance,
    Discharge,
    DodgeTruck,
    Fueling,
    HornCount,
    WantedStar,
    NearMiss
}
