/// <summary>
/// A car's upgrade levels, ability amounts and upgrade prices, and how the garage shows and buys an
/// upgrade. Each upgrade level adds one point to the ability, and a car has as many levels as its
/// upgrade list holds, plus the first.
/// </summary>
public static class UpgradeHelper
{
    public static int GetCurrLevel(CarStatus car, UpgradeType upgradeType)
    {
        switch (upgradeType)
        {
            case UpgradeType.Power:
                return car.CurrentPowerLevel;
            case UpgradeType.Handling:
                return car.CurrentHandlingLevel;
            case UpgradeType.Braking:
                return car.CurrentBrakingLevel;
            case UpgradeType.Capacity:
                return car.CurrentCapacityLevel;
        }
        return 0;
    }

    public static int GetMaxLevel(CarData data, UpgradeType upgradeType)
    {
        CarUpgrade[] upgrades = data.GetUpgradeArrayFromUpgradeType(upgradeType);
        return upgrades == null ? 0 : upgrades.Length;
    }

    /// <summary>
    /// Capacity counts the car's forbidden slots, as its maximum does.
    /// </summary>
    public static int GetAmount(CarStatus car, UpgradeType upgradeType)
    {
        CarData data = CarDatabase.Instance.GetByCarName(car.CarName);
        return GetFirstAmount(data, upgradeType) + GetCurrLevel(car, upgradeType) - 1 + (upgradeType == UpgradeType.Capacity ? data.ForbiddenCapacityCount : 0);
    }

    /// <summary>
    /// What the next upgrade adds: nothing once the car is at its last level.
    /// </summary>
    public static int GetIncrement(CarStatus car, UpgradeType upgradeType)
    {
        return car.CheckIfReachMaxLevel(upgradeType) ? 0 : 1;
    }

    /// <summary>
    /// What the next level costs, and in what: nothing once the car is at its last level.
    /// </summary>
    public static int GetCost(CarStatus car, CarData data, UpgradeType upgradeType)
    {
        CarUpgrade upgrade = GetNextUpgrade(car, data, upgradeType);
        return upgrade == null ? 0 : (int)upgrade.Cost;
    }

    public static ResourceType GetPriceUnit(CarStatus car, CarData data, UpgradeType upgradeType)
    {
        CarUpgrade upgrade = GetNextUpgrade(car, data, upgradeType);
        return upgrade == null ? ResourceType.Coin : upgrade.priceUnit;
    }

    static CarUpgrade GetNextUpgrade(CarStatus car, CarData data, UpgradeType upgradeType)
    {
        CarUpgrade[] upgrades = data.GetUpgradeArrayFromUpgradeType(upgradeType);
        int level = GetCurrLevel(car, upgradeType);
        return level <= upgrades.Length ? upgrades[level - 1] : null;
    }

    /// <summary>
    /// The upgrade's sprite, e.g. "Power_Icon".
    /// </summary>
    public static string GetIconName(UpgradeType upgradeType)
    {
        return upgradeType + "_Icon";
    }

    /// <summary>
    /// The garage view's method that buys the upgrade, e.g. "UpgradePower".
    /// </summary>
    public static string GetUpgradeMethod(UpgradeType upgradeType)
    {
        return "Upgrade" + upgradeType;
    }

    static int GetFirstAmount(CarData data, UpgradeType upgradeType)
    {
        switch (upgradeType)
        {
            case UpgradeType.Power:
                return data.FirstPower;
            case UpgradeType.Handling:
                return data.FirstHandling;
            case UpgradeType.Braking:
                return data.FirstBraking;
            case UpgradeType.Capacity:
                return data.FirstCapacity;
        }
        return 0;
    }
}
