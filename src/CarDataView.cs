using UnityEngine;

/// <summary>
/// The garage's view of the player's cars: shows the current car with its colour, abilities,
/// upgrades and price, and holds the methods the garage's buttons call by name.
/// </summary>
public class CarDataView : MonoBehaviour
{
    /// <summary>
    /// The kinds of car the cars panel lists.
    /// </summary>
    public enum PlayerCarType
    {
        Car,
        Special
    }

    public static CarDataView Instance;

    public CarAbilityWindow AbilityWindow;
    public UpgradeBuyWindow UpgradeWindow;
    public BuyButton BuyButton;
    public UILabel CarNameLabel;
    public Transform CarPlace;

    /// <summary>
    /// While set, a car is bought without the confirmation box.
    /// </summary>
    public bool DidntAskForBuyingCar;

    /// <summary>
    /// The car whose model is shown; cleared, the next update shows the car again.
    /// </summary>
    public string SelectedCarId { get; set; }

    CarDataController _controller;
    UpgradeType _upgradeType;
    GameObject _carModel;
    string _ownedCarId;

    void Awake()
    {
        Instance = this;
        _controller = new CarDataController();
        _controller.OnDataChanged += UpdateView;
    }

    /// <summary>
    /// The garage opens on an owned car, whatever car was shown when it was left.
    /// </summary>
    void Start()
    {
        if (!_controller.Data.GetCurrentCar().Available)
            _controller.Data.SelectLastAvailableCar();
        _controller.UpdateView();
    }

    void UpdateView(CarDataEntity data)
    {
        CarStatus car = data.GetCurrentCar();
        CarData carData = CarDatabase.Instance.GetByCarName(car.CarName);
        if (car.Available)
            _ownedCarId = car.CarName;
        if (car.CarName != SelectedCarId)
            ShowCar(car, carData);

        CarNameLabel.text = Localization.Get(carData.LocalizationKey);
        BuyButton.gameObject.SetActive(!car.Available);
        PurchaseMode mode = carData.PurchaseModes[0];
        BuyButton.Init(mode.ResourceType, mode.Price, mode.PurchaseType);

        AbilityWindow.UpdateInformations(car, _upgradeType);
        // The upgrade window is filled when its panel is shown, as the upgrade list centres.
        if (UpgradeWindow.isActiveAndEnabled)
            UpgradeWindow.UpdateInformations(_upgradeType, car);
    }

    void ShowCar(CarStatus car, CarData carData)
    {
        if (_carModel != null)
            Destroy(_carModel);
        _carModel = Instantiate(carData.Prefab, CarPlace);
        SelectedCarId = car.CarName;

        ColorUpgrade color = carData.SupportedColors[car.Colors.Find(item => item.Selected).ColorIndex];
        _carModel.GetComponent<PlayerCar>().ChangeColor(color.Color, color.GetTexture);
    }

    /// <summary>
    /// With too few resources for the price, offers the shop instead.
    /// </summary>
    bool CanPay(ResourceType unit, int price)
    {
        if (ItemMaster.GetItemCount(unit) >= price)
            return true;

        EzMessageBox.Show(Localization.Get("DO_YOU_WANT_TO_PURCHASE"), Localization.Get("NOTENOUGH" + unit.ToString().ToUpperInvariant()), EzMessageBox.ButtonsModes.YesNo).OnResult = button =>
        {
            if (button == EzMessageBox.Buttons.YesButton) ShopPanel.Instance.SwitchToGemTab();
        };
        return false;
    }

    #region Cars

    public void NextCar()
    {
        _controller.NextCar();
    }

    public void PreviousCar()
    {
        _controller.PreviousCar();
    }

    /// <summary>
    /// Shows an owned car; the car already shown is left as it is.
    /// </summary>
    public void GotoCar(string carId)
    {
        if (carId == SelectedCarId) return;
        _controller.GotoCar(carId);
    }

    /// <summary>
    /// Shows any car of the database, owned or not; the centred car of the cars list.
    /// </summary>
    public void SelectCarFromDatabase(string carId)
    {
        if (carId == SelectedCarId) return;
        _controller.SelectCar(carId);
    }

    /// <summary>
    /// Leaving the cars panel: the owned car shown last is the current car again.
    /// </summary>
    public void GotoOwnedCar()
    {
        _controller.GotoCar(_ownedCarId);
    }

    public void FilterCarButtons(PlayerCarType carType)
    {
        foreach (CenterOnClickCars button in GetComponentsInChildren<CenterOnClickCars>(true))
            button.gameObject.SetActive(CarDatabase.Instance.GetByCarName(button.CarId).IsSpecialCar == (carType == PlayerCarType.Special));
    }

    public void CarSetEnabled(string carId, bool state)
    {
        _controller.CarSetEnabled(carId, state);
    }

    /// <summary>
    /// The buy button's action: asks, then takes the price and owns the shown car.
    /// </summary>
    public void BuyCar()
    {
        CarData carData = _controller.CurrentCarData;
        PurchaseMode mode = carData.PurchaseModes[0];
        if (!CanPay(mode.ResourceType, mode.Price)) return;

        if (DidntAskForBuyingCar)
        {
            PayForCar(mode);
            return;
        }

        EzMessageBox.ShowBuyMessage(carData.Describe, Localization.Get(carData.LocalizationKey), mode.ResourceType, mode.Price, mode.PurchaseType).OnResult = button =>
        {
            UI3dCamera.Instance.SetState(false);
            if (button == EzMessageBox.Buttons.YesButton) PayForCar(mode);
        };
    }

    void PayForCar(PurchaseMode mode)
    {
        ItemMaster.GiveItem(mode.ResourceType, -mode.Price);
        _controller.BuyCar(SelectedCarId);
    }

    public void GetCarForFree(string carId)
    {
        _controller.BuyCar(carId);
    }

    #endregion

    #region Upgrades and paint

    /// <summary>
    /// The centred upgrade of the upgrade list: the abilities preview it and the window shows it.
    /// </summary>
    public void SetUpgradeType(UpgradeType upgradeType)
    {
        _upgradeType = upgradeType;
        AbilityWindow.SwitchUpgradeMode();
        UpdateView(_controller.Data);
    }

    /// <summary>
    /// Leaves the upgrade preview: the abilities and the colour show the car as it is.
    /// </summary>
    public void NormalMode()
    {
        AbilityWindow.SwitchNormalMode();
        ShowCar(_controller.Data.GetCurrentCar(), _controller.CurrentCarData);
    }

    public void UpgradePower()
    {
        Upgrade(UpgradeType.Power);
    }

    public void UpgradeHandling()
    {
        Upgrade(UpgradeType.Handling);
    }

    public void UpgradeBraking()
    {
        Upgrade(UpgradeType.Braking);
    }

    public void UpgradeCapacity()
    {
        Upgrade(UpgradeType.Capacity);
    }

    /// <summary>
    /// Takes the cost of the current level and raises the level by one.
    /// </summary>
    void Upgrade(UpgradeType upgradeType)
    {
        CarUpgrade upgrade;
        int level;
        _controller.GetCarUpgradeData(upgradeType, out upgrade, out level);
        if (!CanPay(upgrade.priceUnit, upgrade.Cost)) return;

        ItemMaster.GiveItem(upgrade.priceUnit, -upgrade.Cost);
        GetComponentInChildren<UpgradePanel>(true).LastUpgrade = upgradeType;
        _controller.UpgradeAbility(upgradeType);
    }

    /// <summary>
    /// Uses a colour the player owns.
    /// </summary>
    public void ChangeColor(int colorIndex)
    {
        _controller.ChangeColor(colorIndex);
    }

    /// <summary>
    /// Takes the colour's price unless it is owned, then owns and uses it.
    /// </summary>
    public void BuyColor(int colorIndex)
    {
        ColorUpgrade color;
        _controller.GetColorUpgradeData(colorIndex, out color);
        int cost = _controller.Data.GetCurrentCar().Colors.Find(item => item.ColorIndex == colorIndex).Available ? 0 : (int)color.Cost;
        if (!CanPay(color.priceUnit, cost)) return;

        ItemMaster.GiveItem(color.priceUnit, -cost);
        _controller.BuyColor(colorIndex);
    }

    #endregion
}
