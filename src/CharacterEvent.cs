/// <summary>
/// What a driver has a voice line for.
/// </summary>
public enum CharacterEvent
{
    /// <summary>
    /// Members take the values 0 to 31 in the order listed, so inserting or reordering members
    /// changes the number of every later one.
    /// </summary>
    SelectCharacter,
    GameStart,
    WrongLoad,
    PickupFuel,
    FuelAlarm,
    PoliceChase,
    TurnOnCar,
    RejectParkPlace,
    PickupLoad,
    PickupOrange,
    PickupTomato,
    PickupCucumber,
    PickupGrap,
    PickupBanana,
    PickupApple,
    PickupPeach,
    EmptyingLoad,
    DodgeTruck,
    CrushedByTruck,
    Accident,
    DoneDuty,
    NotDoneDuty,
    TimeExpired,
    CollidePassers,
    RunOutOfFuel,
    Hoot,
    MusicChanged,
    TooMuchOvertakes,
    CollideObstacles,
    NoMoreSpace,
    Penalized,
    Busted
}
