/*
 * Shows the buy panel for one car upgrade. UpdateInformations looks up the car's data and takes
 * one of two paths. For paint it opens a grid of colour buttons; for any other type it fills in
 * the icon, name, level and cost and wires BuyButton to a method on the scene's CarDataView.
 * Picking a colour recolours the PlayerCar in the scene: an available colour is applied through
 * CarDataView, and an unavailable one shows its price and wires BuySmallButton to BuyColor with
 * its index.
 */
using System.Collections.Generic;
using UnityEngine;


public class UpgradeBuyWindow : MonoBehaviour {

    public UISprite UpgradeTypeSprite;
    public UILabel UpgradeTypeLabel;

    public GameObject LevelFrame;
    public UILabel UpgradeLevelLabel;

    public UIButton BuyButton;
    public UIButton BuySmallButton;
    public UILabel CostLabel;

    public UIGrid ColorGrid;
    public GameObject ColorFramePrefab;

    public UISprite PriceUnitSprite;

    /// <summary>
    /// Found once in Awake and used as the target of every delegate below, so a CarDataView must
    /// exist in the scene when Awake runs.
    /// </summary>
    CarDataView _carDataView;

    /// <summary>
    /// Hold the delegate currently attached to each button, so the old one can be removed before a
    /// new one is added and each button carries at most one delegate from this class.
    /// </summary>
    EventDelegate _cached;
    EventDelegate _smallButtonCached;

    readonly List<ColorButton> _colorButtons = new List<ColorButton>();


    /// <summary>
    /// Lists from the most recent ShowColorWindow call; they are compared by reference to decide
    /// whether the colour buttons can be reused.
    /// </summary>
    private List<ColorUpgrade> _lastColorDatas = new List<ColorUpgrade>();
    private List<ColorItem> _lastColorItems = new List<ColorItem>();

    void Awake() {
        _carDataView = GameObject.FindObjectOfType<CarDataView>();
    }

    public void UpdateInformations(UpgradeType upgradeType, CarStatus car) {
        CarData carData = CarDatabase.Instance.GetByCarName(car.CarName);

        if (upgradeType == UpgradeType.Paint) {
            ShowColorWindow(carData.SupportedColors, car.Colors);
        }
        else {
            ShowUpgradeWindow( UpgradeHelper.GetIconName(upgradeType),
                               CarDataEntity.GetUpgradeName(upgradeType),
                               UpgradeHelper.GetCurrLevel(car, upgradeType),
                               UpgradeHelper.GetMaxLevel(carData, upgradeType),
                               UpgradeHelper.GetCost(car, carData, upgradeType),
                               UpgradeHelper.GetPriceUnit(car, carData, upgradeType),
                               UpgradeHelper.GetUpgradeMethod(upgradeType));
        }
    }

    private void ShowUpgradeWindow(string iconName, string upgradeName, int currentLevel, int maxLevel, int cost, ResourceType priceUnit, string upgradeMethod) {
        NGUITools.DestroyChildren(ColorGrid.transform);
        LevelFrame.SetActive(true);

        UpgradeTypeSprite.spriteName = iconName;
        UpgradeTypeSprite.MakePixelPerfect();
        UpgradeTypeLabel.text = upgradeName;

        BuyButton.gameObject.SetActive(true);
        BuySmallButton.isEnabled = false;

        UpgradeLevelLabel.text = string.Format(Localization.Get("LEVEL") + " {0}", currentLevel);

        SetPriceUnitSign(priceUnit);

        // The buy path is used while currentLevel is at most maxLevel. For example, with maxLevel
        // 5, a car at level 5 can still buy, while level 6 shows LAST_LEVEL.
        if (currentLevel > maxLevel) {
            ReachMaxLevel();
        }
        else {
            BuyButton.gameObject.SetActive(true);
            CostLabel.text = cost.ToString();
            BuyButton.isEnabled = true;

            // upgradeMethod names the CarDataView method that the button will call; if the same
            // target and method are already attached, the method returns early so the click is not
            // registered twice.
            var newDelegate = new EventDelegate(_carDataView, upgradeMethod);
            if (_cached != null && newDelegate.target == _cached.target && newDelegate.methodName == _cached.methodName) {
                return;
            }
            if (_cached != null) {
                BuyButton.onClick.Remove(_cached);
            }

            _cached = newDelegate;
            BuyButton.onClick.Add(_cached);
        }
    }

    public void ShowColorWindow(List<ColorUpgrade> Colors, List<ColorItem> ColorItems) {
        UpgradeTypeSprite.spriteName = string.Empty;
        UpgradeTypeLabel.text = Localization.Get("PAINT");

        LevelFrame.SetActive(false);
        BuyButton.isEnabled = false;
        BuySmallButton.isEnabled = true;

        // The buttons are built when the grid is empty or holds another car's colours; after that
        // they are reused and only their state is refreshed.
        if ( ColorGrid.transform.childCount < 1 || Colors != _lastColorDatas ) {
            NGUITools.DestroyChildren(ColorGrid.transform);
            _colorButtons.Clear();
            for ( int i = 0; i < Colors.Count; i++ ) {
                // ci is read without a null check, so every index in Colors needs a matching
                // ColorItem in ColorItems.
                ColorItem ci = ColorItems.Find(itm => itm.ColorIndex == i);

                //instantiate color button
                GameObject colorFrame = Instantiate(ColorFramePrefab, ColorGrid.transform.position, ColorGrid.transform.rotation);
                colorFrame.GetComponent<ColorFrame>().Set(Colors[i].Color, Colors[i].GetTexture);
                colorFrame.transform.parent = ColorGrid.transform;
                colorFrame.transform.localScale = Vector3.one;
                colorFrame.GetComponent<ColorButton>().SetColor(i, !ci.Available, ci.Selected);
                _colorButtons.Add(colorFrame.GetComponent<ColorButton>());

            }
        }
        else {

            for ( int i = 0; i < Colors.Count; i++ ) {
                ColorItem ci = ColorItems.Find(itm => itm.ColorIndex == i);
                // The cached buttons line up one to one with Colors, the list they were built for.
                _colorButtons[i].SetColor(i, !ci.Available, ci.Selected);
            }
        }

        ColorGrid.enabled = true;

        // Only the first selected item is used. With UIOnly set to true, the car is recoloured and
        // the price is shown, but CarDataView.ChangeColor is not called again for the colour
        // already chosen.
        ColorItem selected = ColorItems.Find(item => item.Selected == true);
        if ( selected != null ) {
            ChangeSelectedColor(selected.ColorIndex, Colors, ColorItems, true); //select the correct color
        }

        // These are stored after the selection call, which receives the lists directly, so the
        // public one-argument overload works from the lists of the latest call.
        _lastColorDatas = Colors;
        _lastColorItems = ColorItems;
    }

    public void ChangeSelectedColor(int ColorIndex) {
        ChangeSelectedColor(ColorIndex, _lastColorDatas, _lastColorItems);
    }

    private void ChangeSelectedColor(int ColorIndex, List<ColorUpgrade> cDatas, List<ColorItem> cItems, bool UIOnly = false) {
        ColorItem ci = cItems.Find(item => item.ColorIndex == ColorIndex);
        ColorUpgrade colorData = cDatas[ci.ColorIndex];
        PlayerCar playerCar = GameObject.FindObjectOfType<PlayerCar>();
        playerCar.ChangeColor(colorData.Color, colorData.GetTexture);

        if ( ci.Available ) {
            BuyButton.gameObject.SetActive(false);
            if ( !UIOnly )
                _carDataView.ChangeColor(ColorIndex);
        }
        else {
            BuyButton.gameObject.SetActive(true);
            CostLabel.text = colorData.Cost.ToString();
            SetPriceUnitSign(colorData.priceUnit);

            var newDelegate = new EventDelegate(_carDataView, "BuyColor");
            newDelegate.parameters[0] = new EventDelegate.Parameter(ColorIndex);
            if ( _smallButtonCached != null &&
                 newDelegate.target == _smallButtonCached.target &&
                 newDelegate.methodName == _smallButtonCached.methodName &&
                 newDelegate.parameters[0].value == _smallButtonCached.parameters[0].value ) {
                return;
            }
            // The existing handler is removed before the new one is added, so BuySmallButton
            // carries at most one BuyColor delegate from this class.
            if ( _smallButtonCached != null ) {
                BuySmallButton.onClick.Remove(_smallButtonCached);
            }

            _smallButtonCached = newDelegate;
            BuySmallButton.onClick.Add(_smallButtonCached);
        }
    }

    /// <summary>
    /// Any other unit leaves the previous sprite name unchanged.
    /// </summary>
    private void SetPriceUnitSign(ResourceType unit) {
        if ( unit == ResourceType.Coin ) {
            PriceUnitSprite.spriteName = "DollorSign_Icon";
        }
        else if ( unit == ResourceType.Gem ) {
            PriceUnitSprite.spriteName = "Gem_Icon";
        }
    }

    /// <summary>
    /// Hides the buy button and blanks the price so the panel shows only the LAST_LEVEL text; any
    /// delegate attached to BuyButton stays in place.
    /// </summary>
    private void ReachMaxLevel() {

        CostLabel.text = string.Empty;
        BuyButton.isEnabled = false;
        BuyButton.gameObject.SetActive(false);
        PriceUnitSprite.spriteName = string.Empty;

        UpgradeLevelLabel.text = Localization.Get("LAST_LEVEL");
    }
}
