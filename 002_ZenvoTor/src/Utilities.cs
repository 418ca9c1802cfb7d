/// <summary>
/// Shared helpers of the game's scripts.
/// </summary>
public static class Utilities
{
    public static void GetAllCarAbilitiesAmounts(CarStatus car, out int power, out int handling, out int braking, out int capacity)
    {
        power = UpgradeHelper.GetAmount(car, UpgradeType.Power);
        handling = UpgradeHelper.GetAmount(car, UpgradeType.Handling);
        braking = UpgradeHelper.GetAmount(car, UpgradeType.Braking);
        capacity = UpgradeHelper.GetAmount(car, UpgradeType.Capacity);
    }
}
