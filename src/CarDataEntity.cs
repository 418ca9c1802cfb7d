/*
 * Saved per-player car state: one CarStatus for each car the player has reached, plus the name of
 * the selected car, with CarDatabase.Instance as the source of car definitions. GetCar is the
 * central lookup. It creates a status record on the first request, and for an existing record it
 * tops up the color list when the definition now supports more colors than were saved. The
 * navigation methods move CurrentCarName through the order of CarDatabase.CarsData.
 * CarDatabase.Instance must therefore be set before any of them run. CarStatus holds one car's
 * ownership, colors, distance and four upgrade levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class CarDataEntity
{
    public CarStatus[] CarsStatus = new CarStatus[0];
    public string CurrentCarName = string.Empty;

    /// <summary>
    /// An empty name is replaced by the first database car before the lookup. An unknown name
    /// resolves through CreateCar to the first car's record.
    /// </summary>
    public CarStatus GetCurrentCar()
    {
        if (CurrentCarName == String.Empty)
        {
            FirstCar();
        }


        return GetCar(CurrentCarName);
    }

    /// <summary>
    /// Picks the last owned car, in CarsStatus order, that is not a special car. If none qualifies
    /// it takes the first stored status, so CarsStatus must hold at least one entry.
    /// </summary>
    public void SelectLastAvailableCar()
    {
        var lastAvailableCar = this.CarsStatus.LastOrDefault(x => x.Available && !CarDatabase.Instance.GetByCarName(x.CarName).IsSpecialCar);
        if (lastAvailableCar == null)
            lastAvailableCar = this.CarsStatus[0];
        this.CurrentCarName = lastAvailableCar.CarName;
    }

    public CarStatus GetCar(string carID)
    {
        // Matching is by exact CarName. A missing entry is created and appended, and an existing
        // one is brought up to date with the current color count.
        var carStatus = this.CarsStatus.FirstOrDefault(car => car.CarName == carID);
        if (carStatus == null)
        {
            return CreateCar(carID);
        }

        return UpdateCar(carStatus);
    }

    private CarStatus CreateCar(string carId)
	{
		// GetByCarName falls back to the first car for an unknown id, so that car's own status is
		// used rather than a copy stored under its name.
		var carData = CarDatabase.Instance.GetByCarName(carId);
		// This is null only when the database has no cars at all.
		if (carData == null)
			return null;
		if (carData.Prefab.name != carId)
			return GetCar(carData.Prefab.name);

        // Resize CarStatus
        Array.Resize(ref CarsStatus, CarsStatus.Length + 1);

        // Assign CarStatus Info
        var newCarUnit = CarsStatus[CarsStatus.Length - 1] = new CarStatus();

        // The record is stored under the prefab name, the same key that CarDatabase.GetByCarName
        // matches on.
        newCarUnit.CarName = carData.Prefab.name;
        // Free cars start owned. All others start unavailable until something sets Available.
        newCarUnit.Available = carData.Free;

		newCarUnit.Colors = new List<ColorItem>();
		// Creates one ColorItem per supported color, in order, and unlocks and selects only the
		// first. A car with three colors gets items 0, 1 and 2, with item 0 active. A car with no
		// colors gets an empty list.
		for (var i = 0; i < carData.SupportedColors.Count; i++)
		{
			var color = new ColorItem();
			if (i == 0)
			{
				color.Available = true;
				color.Selected = true;
			}
			color.ColorIndex = i;
			newCarUnit.Colors.Add(color);
		}

		return newCarUnit;
    }

    private CarStatus UpdateCar(CarStatus targetCar)
    {
        var carData = CarDatabase.Instance.GetByCarName(targetCar.CarName);
	    if (carData == null)
		    return null;

	    // The loop starts at the saved count, so only colors added to the definition since the
	    // save are appended. A saved list of 2 against 4 supported colors gains items 2 and 3,
	    // both locked. Index 0 is activated only when the saved list was empty.
	    for (var i = targetCar.Colors.Count; i < carData.SupportedColors.Count; i++)
	    {
		    var color = new ColorItem();
		    if (i == 0)
		    {
			    color.Available = true;
			    color.Selected = true;
		    }
		    color.ColorIndex = i;
		    targetCar.Colors.Add(color);
	    }

	    return targetCar;
    }

    public bool NextCar()
    {
	    // An unknown current name resolves to index 0, so from an unknown car this moves to the
	    // second entry.
	    if (CarDatabase.Instance.NextCarExists(this.CurrentCarName))
	    {
		    var currentCarIndex = CarDatabase.Instance.GetIndexByCarName(this.CurrentCarName);
		    var nextCarData = CarDatabase.Instance.CarsData[currentCarIndex + 1];
			this.CurrentCarName = nextCarData.Prefab.name;

            return true;
	    }

	    return false;
    }

    public bool PreviousCar()
	{
		// The answer is false at index 0, which includes unknown names that resolve to the first
		// car.
		if (CarDatabase.Instance.PreviousCarExists(this.CurrentCarName))
		{
			var currentCarIndex = CarDatabase.Instance.GetIndexByCarName(this.CurrentCarName);
			var previousCarData = CarDatabase.Instance.CarsData[currentCarIndex - 1];
		    this.CurrentCarName = previousCarData.Prefab.name;

			return true;
		}

		return false;
	}

	public void SelectCar(string carId)
    {
        // The name is stored without any check. GetCurrentCar later resolves an unknown id to the
        // first car's record.
        this.CurrentCarName = carId;
    }

    /// <summary>
    /// The switch happens only if the id names a database car that is already Available.
    /// GetCurrentCar runs under the new name and can create its status record as a side effect.
    /// Because of the &amp;&amp; short-circuit, an unknown id never reaches GetCurrentCar. On
    /// failure the previous name is restored.
    /// </summary>
    public bool GotoCar(string carId)
    {
        var carData = CarDatabase.Instance.CarsData.FirstOrDefault(car => car.Prefab.name == carId);
        var currentCarName = this.CurrentCarName;
        this.CurrentCarName = carId;
        
        if (carData != null && this.GetCurrentCar().Available)
        {
            return true;
        }

        this.CurrentCarName = currentCarName;
        return false;
    }

    public void FirstCar()
    {
        // Requires at least one entry in CarsData.
        var firstCar = CarDatabase.Instance.CarsData[0];
	    this.CurrentCarName = firstCar.Prefab.name;
    }

    /// <summary>
    /// Returns the localized label for each listed type, or an empty string for any other value.
    /// </summary>
    public static string GetUpgradeName(UpgradeType upgradeType)
    {
        switch (upgradeType)
        {
            case UpgradeType.Paint:     return Localization.Get("PAINT");
            case UpgradeType.Braking:   return Localization.Get("BRAKE");
            case UpgradeType.Capacity:  return Localization.Get("CAPACITY");
            case UpgradeType.Handling:  return Localization.Get("HANDLING");
            case UpgradeType.Power:     return Localization.Get("ENGINEPOWER");
        }

        return string.Empty;
    }
}

[Serializable]
public class CarStatus
{
    public string CarName;
    public bool Available;

	public List<ColorItem> Colors;

    public float TotalDistanceTraveled;

    /// <summary>
    /// Upgrade levels start at 1 in a new record.
    /// </summary>
    public int CurrentPowerLevel = 1;
    public int CurrentCapacityLevel = 1;
    public int CurrentHandlingLevel = 1;
    public int CurrentBrakingLevel = 1;

    public safeInt VideoAdWatchedCount = 0;

    /// <summary>
    /// Compares UpgradeHelper.GetCurrLevel with UpgradeHelper.GetMaxLevel for this car's
    /// definition. The result is true only when the current level is strictly above the maximum.
    /// </summary>
    public bool CheckIfReachMaxLevel(UpgradeType upgradeType)
    {
        var currLevel = UpgradeHelper.GetCurrLevel(this, upgradeType);
        var maxLevel = UpgradeHelper.GetMaxLevel(CarDatabase.Instance.GetByCarName(this.CarName), upgradeType);
        return currLevel > maxLevel;
    }
}
