/// <summary>
/// The texts that the pop-ups give a mission: its task with the target, and the target's amount.
/// </summary>
public static class EzPopupMessageBox
{
    /// <summary>
    /// The mission's task, e.g. MISSION_DISTANCE with the distance to go; a fruit mission names
    /// its fruit as well.
    /// </summary>
    public static string GetTextFromMission(MissionStatus mission)
    {
        return string.Format(Localization.Get("MISSION_" + mission.MissionType.ToString().ToUpperInvariant()), mission.CurrentTarget, Localization.Get(mission.FruitType.ToString().ToUpperInvariant()));
    }

    /// <summary>
    /// The target alone, as a line under the mission's picture shows it.
    /// </summary>
    public static string GetCountTextFromMission(MissionStatus mission)
    {
        return string.Format(Localization.Get("MISSION_" + mission.MissionType.ToString().ToUpperInvariant() + "_COUNT"), mission.CurrentTarget);
    }
}
