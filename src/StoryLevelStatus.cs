/// <summary>
/// Outcome of a story level: Passed is 0 and Failed is 1.
/// </summary>
public enum StoryLevelStatus
{
    Passed,
    Failed
}
