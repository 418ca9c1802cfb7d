using System;

/// <summary>
/// A building of a street: its kind, its length in street slots, and whether the level's goal
/// park place is in front of it.
/// </summary>
[Serializable]
public class BuildingObject
{
    public BuildingType Type;
    public int BuildingLength;
    public bool GoalParkPlaceHere;
}
