/// <summary>
/// The graphics quality levels the game runs at.
/// </summary>
public static class QualityDefineHelper
{
    public enum Quality
    {
        Low,
        Medium,
        High
    }
}
