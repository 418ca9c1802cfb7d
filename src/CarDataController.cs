using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Owns car ownership, paint and upgrades; every change goes through UpdateView, which notifies
/// views and saves.
/// </summary>
public class CarDataController : BaseController<CarDataEntity>
{
    private readonly CarDataModel _model;

    public CarDataController()
    {
        _model = new CarDataModel();
        promise = _model.LoadData();
        // Data is set only once the load promise resolves; InformAll runs before that.
        promise.Done(data => { Data = data; });
        InformAll();
    }

    public CarDatabase CarDatabase
    {
        get { return CarDatabase.Instance; }
    }

    public CarData CurrentCarData
    {
        get { return CarDatabase.GetByCarName(Data.CurrentCarName); }
    }

    public float DistanceTraveled
    {
        get
        {
            var currentCar = Data.GetCurrentCar();
            return currentCar.TotalDistanceTraveled;
        }
        set
        {
            var currentCar = Data.GetCurrentCar();
            currentCar.TotalDistanceTraveled = value;
            UpdateView();
        }
    }

    /// <summary>
    /// Sets false to 'Selected' property of all existing car colors
    /// and then set true and 'Available' property of the specified car color on currentCar
    /// </summary>
    /// <param name="colorIndex"></param>
    public void ChangeColor(int colorIndex, CarStatus targetCar = null)
    {
        if (targetCar == null) targetCar = Data.GetCurrentCar();

        if (targetCar == null) return;

        foreach (var col in targetCar.Colors)
            col.Selected = false;

        // If no color has this index, color is null and the next line throws.
        var color = targetCar.Colors.FirstOrDefault(col => col.ColorIndex == colorIndex);

        color.Available = true;
        color.Selected = true;
        UpdateView();
    }

    public void UnlockAllColors(string carId = "")
    {
        CarStatus targetCar;
        // An empty carId means the current car.
        if (carId == string.Empty)
            targetCar = Data.GetCurrentCar();
        else targetCar = GetCarStatus(carId);

        foreach (var color in targetCar.Colors)
            color.Available = true;

        UpdateView();
        
    }

    /// <summary>
    /// Unlock color of particular color for specific car.
    /// </summary>
    /// <param name="ColorIndex">The index of new painting.</param>
    /// <param name="carId">Specify the car to change its color. If is is not specified, current car has been selected.</param>
    public void BuyColor(int ColorIndex, string carId = "")
    {
        if (carId == string.Empty)
            ChangeColor(ColorIndex, Data.GetCurrentCar());
        else ChangeColor(ColorIndex, Data.GetCar(carId));
    }

    public void UpgradeAbility(UpgradeType ability)
    {
        switch (ability)
        {
            case UpgradeType.Power:
                Data.GetCurrentCar().CurrentPowerLevel++;
                break;
            case UpgradeType.Braking:
                Data.GetCurrentCar().CurrentBrakingLevel++;
                break;
            case UpgradeType.Handling:
                Data.GetCurrentCar().CurrentHandlingLevel++;
                break;
            case UpgradeType.Capacity:
                Data.GetCurrentCar().CurrentCapacityLevel++;
                break;
        }
        UpdateView();
    }
    /// <summary>
    /// Get the CarStatus specified by carId.
    /// </summary>
    /// <param name="carId">The CarStatus.CarName of the desire car.</param>
    public CarStatus GetCarStatus(string carId)
    {
        return Data.GetCar(carId);
    }

    public void VideoAdPurchase()
    {
        var currentCarStatus = Data.GetCurrentCar();
        // safeInt is cast to int to increment and back again.
        currentCarStatus.VideoAdWatchedCount = (safeInt)((int)currentCarStatus.VideoAdWatchedCount + 1);
        UpdateView();
    }

    public void BuyCar(string carId)
    {
        CarStatus targetCar;
        if (carId == string.Empty)
            targetCar = Data.GetCurrentCar();
        else targetCar = Data.GetCar(carId);

        // The earlier value makes the analytics event fire only on the first purchase.
        var prevValue = targetCar.Available;

        targetCar.Available = true;

        UpdateView();

        // The all-cars check runs only once every database car has a status entry.
        if (Data.CarsStatus.Length >= CarDatabase.Instance.CarsData.Length)
        {
            var notBuyedCar = Data.CarsStatus.FirstOrDefault(x => x.Available == false);
            if (notBuyedCar == null)
                Achievements.Instance.AllCarsBuy();
        }

        if (!prevValue)
        {
            AnalyticsIntegration.Instance.LogCustomEvent("Cars", new Dictionary<string, object>
            {
                { "CarName", targetCar.CarName },
                { "UserName", GameManager.Instance.UserName }
            });
        }
    }

    public void UpdateView()
    {
        InformAll();
        _model.SaveData(Data);
    }


    #region View Controls

    public void NextCar()
    {
        if (Data.NextCar())
            UpdateView();
    }

    public void SelectCar(string carId)
    {
        Data.SelectCar(carId);
        UpdateView();
    }

    public void PreviousCar()
    {
        if (Data.PreviousCar())
            UpdateView();
    }

    public void GotoCar(string carId)
    {
        if (Data.GotoCar(carId))
            UpdateView();
    }

    public void CarSetEnabled(string carId, bool state)
    {
        // Changes availability without saving or notifying views.
        CarStatus car = Data.CarsStatus.FirstOrDefault(x => x.CarName == carId);
        if (car != null)
            car.Available = state;
    }

    #endregion

    #region Get Upgrade Data

    /// <summary>
    /// Get the data of specified upgrade of current car.
    /// </summary>
    /// <param name="upgradeType">Specify the upgrade that you want.</param>
    /// <param name="currentUpgrade">Current upgrade used for initialing ui parts.</param>
    /// <param name="currentLevel">Current level of the specified upgrade.</param>
    public void GetCarUpgradeData(UpgradeType upgradeType, out CarUpgrade currentUpgrade, out int currentLevel)
    {
        switch (upgradeType)
        {
            case UpgradeType.Power:
                currentLevel = Data.GetCurrentCar().CurrentPowerLevel;
                // Levels start at 1, so level n reads index n - 1; level 0 would be out of range.
                currentUpgrade = CurrentCarData.PowerUpgrades[currentLevel - 1];
                break;
            case UpgradeType.Braking:
                currentLevel = Data.GetCurrentCar().CurrentBrakingLevel;
                currentUpgrade = CurrentCarData.BrakingUpgrades[currentLevel - 1];
                break;
            case UpgradeType.Handling:
                currentLevel = Data.GetCurrentCar().CurrentHandlingLevel;
                currentUpgrade = CurrentCarData.HandlingUpgrades[currentLevel - 1];
                break;
            case UpgradeType.Capacity:
                currentLevel = Data.GetCurrentCar().CurrentCapacityLevel;
                currentUpgrade = CurrentCarData.CapacityUpgrades[currentLevel - 1];
                break;
            default:
                currentLevel = -1;
                currentUpgrade = null;
                break;

        }
    }

    /// <summary>
    /// Get the color upgrade data for BoughtCarPanel.
    /// </summary>
    /// <param name="colorIndex">The index of color you want.</param>
    /// <param name="currentUpgrade">The current upgrade.</param>
    public void GetColorUpgradeData(int colorIndex, out ColorUpgrade currentUpgrade)
    {
        // Reads the current car's color list by index with no range check.
        currentUpgrade = CurrentCarData.SupportedColors[colorIndex];
    }
    #endregion

}
