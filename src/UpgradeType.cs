/// <summary>
/// Car stats that can be upgraded, plus Paint; None is 0 and the default.
/// </summary>
public enum UpgradeType
{
    None,
    Power,
    Handling,
    Braking,
    Capacity,
    Paint
}
