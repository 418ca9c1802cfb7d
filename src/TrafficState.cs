/// <summary>
/// What a traffic car is doing.
/// </summary>
public enum TrafficState
{
    waiting,
    Moving,
    Crashed
}
