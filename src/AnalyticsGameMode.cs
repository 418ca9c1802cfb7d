/// <summary>
/// Game mode reported to analytics; MainMenu is 0 and the default.
/// </summary>
public enum AnalyticsGameMode
{
    MainMenu,
    Classic,
    Career
}
