/// <summary>
/// Why a game ended.
/// </summary>
public enum EndGameReason
{
    None,
    TimeExpired,
    Wrecked,
    RunOutOfFuel,
    DutyDone,
    DutyNotDone,
    WrongLoadCapacityOver,
    TutorialCompleted
}
