/*
 * Builds the garage's MainMenu objects in code; Scenes.BuildGarage only hands the UI root to
 * GarageScene.Build. Build puts a CarDataView on the UI root and fills it step by step: the car
 * place and the garage camera that follows it, the showroom camera, the ability window, the cars
 * panel's name label, buy button and car list, and the upgrade panel's buy window and upgrade
 * list. The cars and upgrade panels are found under the UI root by component, so they must be
 * built first. Each helper returns what it built, so Build can store it in the view.
 */
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static partial void BuildGarage(GameObject uiRoot)
        {
            GarageScene.Build(uiRoot);
        }
    }

    /// <summary>
    /// The garage's objects in the MainMenu scene: the garage view on the UI root, the car's place
    /// with the garage camera around it, the showroom camera, the abilities, and in the cars and
    /// upgrade panels the car list with its buy button and the upgrade list with its window.
    /// </summary>
    static class GarageScene
    {
        public static void Build(GameObject uiRoot)
        {
            // The view sits on the UI root itself, and the later steps store into it the objects
            // they create.
            CarDataView view = uiRoot.AddComponent<CarDataView>();
            view.CarPlace = new GameObject("CarPlace").transform;
            // The garage camera gets a Camera on its own object and follows CarPlace through
            // Target.
            GarageCamera garageCamera = new GameObject("GarageCamera").AddComponent<GarageCamera>();
            garageCamera.gameObject.AddComponent<Camera>();
            garageCamera.Target = view.CarPlace;
            view.CarPlace.gameObject.AddComponent<TargetReposition>();
            ShowroomCamera();
            view.AbilityWindow = AbilityWindow(uiRoot);

            // With includeInactive set to true, a hidden panel is found. If there is no CarsPanel,
            // the call returns null and .gameObject throws.
            GameObject cars = uiRoot.GetComponentInChildren<CarsPanel>(true).gameObject;
            view.CarNameLabel = Prefabs.Child(cars, "CarName").AddComponent<UILabel>();
            view.BuyButton = BuyButton(cars, view);
            // List returns the grid, not the scroll view, so the centring and sizing components go
            // on the grid.
            GameObject carList = List(cars, "Cars");
            carList.AddComponent<UICenterOnChild>();
            carList.AddComponent<DynamicScrlItmSizeCars>();
            // Each car id gets a child with the same name whose CenterOnClickCars holds that id;
            // for example, the child Blazer carries CarId Blazer.
            foreach (string car in new[] { "Nissan", "Sepache", "PrideVanet", "Blazer", "Fj40" })
                Prefabs.Child(carList, car).AddComponent<CenterOnClickCars>().CarId = car;

            // The upgrade panel is found the same way and has the same null rule as the cars
            // panel.
            GameObject upgrades = uiRoot.GetComponentInChildren<UpgradePanel>(true).gameObject;
            view.UpgradeWindow = UpgradeWindow(upgrades);
            // The size component comes first, so it listens before the list centres at the start.
            GameObject upgradeList = List(upgrades, "Upgrades");
            upgradeList.AddComponent<UIWrapContent>();
            DynamicScrollItemSize size = upgradeList.AddComponent<DynamicScrollItemSize>();
            // The sample sprite is a child of the upgrade panel, outside the list, and is 200
            // wide.
            size.Sample = Prefabs.Child(upgrades, "Sample").AddComponent<UISprite>();
            size.Sample.width = 200;
            upgradeList.AddComponent<UICenterOnChild>();
            // Child names come from the enum's ToString, so UpgradeType.Paint gives a child named
            // Paint. Paint has no row in the ability window.
            foreach (UpgradeType type in new[] { UpgradeType.Power, UpgradeType.Handling, UpgradeType.Braking, UpgradeType.Capacity, UpgradeType.Paint })
                Prefabs.Child(upgradeList, type.ToString()).AddComponent<CenterOnClickUpgrades>().upgradeType = type;
        }

        /// <summary>
        /// A scroll view with a grid in it.
        /// </summary>
        static GameObject List(GameObject parent, string name)
        {
            // The named object gets a UIPanel and a UIScrollView, and its child Grid gets a
            // UIGrid.
            GameObject view = Prefabs.Child(parent, name);
            view.AddComponent<UIPanel>();
            view.AddComponent<UIScrollView>();
            GameObject grid = Prefabs.Child(view, "Grid");
            grid.AddComponent<UIGrid>();
            return grid;
        }

        static void ShowroomCamera()
        {
            GameObject showroom = new GameObject("UI3dCamera");
            Prefabs.Child(showroom, "Camera").AddComponent<Camera>();
            UI3dCamera camera = showroom.AddComponent<UI3dCamera>();
            // Every setting shares the offset (0,2,-6) and the values 60 and -1; only the rect
            // changes. Center and SpecialLevel span the whole unit rect. TopRight spans its
            // upper-right quarter, starting at (0.5,0.5). Both message settings span the top 70
            // percent, starting at y 0.3.
            CameraSetting Setting(Rect rect) => new CameraSetting(new Vector3(0, 2, -6), rect, 60, -1);
            camera.CenterSetting = Setting(new Rect(0f, 0f, 1f, 1f));
            camera.TopRightSetting = Setting(new Rect(0.5f, 0.5f, 0.5f, 0.5f));
            camera.MessageSetting = Setting(new Rect(0f, 0.3f, 1f, 0.7f));
            camera.MessageDriverSetting = Setting(new Rect(0f, 0.3f, 1f, 0.7f));
            camera.SpecialLevelSetting = Setting(new Rect(0f, 0f, 1f, 1f));
        }

        /// <summary>
        /// Four bars per ability: the amount, the pending upgrade (hidden, as in the normal mode)
        /// and what the car can reach, with their labels and the upgrade's particle.
        /// </summary>
        static CarAbilityWindow AbilityWindow(GameObject uiRoot)
        {
            // The window is a child of the UI root.
            GameObject go = Prefabs.Child(uiRoot, "CarAbilityWindow");
            CarAbilityWindow window = go.AddComponent<CarAbilityWindow>();
            foreach (string ability in new[] { "Power", "Handling", "Braking", "Capacity" })
            {
                GameObject row = Prefabs.Child(go, ability);
                // Fields are set by a name built from the ability and the part, so Power with
                // GreenSlider fills PowerGreenSlider. A row or part added here needs a field of
                // that name on CarAbilityWindow.
                foreach (string part in new[] { "Slider", "GreenSlider", "TotalSlider" })
                {
                    UISlider slider = Prefabs.Child(row, part).AddComponent<UISlider>();
                    slider.value = 0;
                    // Every slider starts at 0, and only GreenSlider starts inactive.
                    slider.gameObject.SetActive(part != "GreenSlider");
                    Prefabs.SetField(window, ability + part, slider);
                }
                Prefabs.SetField(window, ability + "AmountLabel", Prefabs.Child(row, "Amount").AddComponent<UILabel>());
                // The increment label and the particle both start inactive.
                UILabel increment = Prefabs.Child(row, "Increment").AddComponent<UILabel>();
                increment.gameObject.SetActive(false);
                Prefabs.SetField(window, ability + "IncrementLabel", increment);
                GameObject particle = Prefabs.Child(row, "Particle");
                particle.AddComponent<ParticleSystem>();
                particle.SetActive(false);
                Prefabs.SetField(window, ability + "Particle", particle);
            }
            return window;
        }

        static BuyButton BuyButton(GameObject parent, CarDataView view)
        {
            // Clicking the button calls BuyCar on the car view, and the same UIButton goes into
            // BuyButton.Button.
            UIButton button = Prefabs.Clickable(Prefabs.Child(parent, "BuyButton"), view, "BuyCar");
            BuyButton buy = button.gameObject.AddComponent<BuyButton>();
            buy.Button = button;
            buy.CountLabel = Prefabs.Child(button.gameObject, "Count").AddComponent<UILabel>();
            // LargeCountLabels is an empty array rather than null, and there is a single resource
            // sprite.
            buy.LargeCountLabels = new UILabel[0];
            buy.ResourceTypeSprites = new[] { Prefabs.Child(button.gameObject, "Resource").AddComponent<UISprite>() };
            return buy;
        }

        static UpgradeBuyWindow UpgradeWindow(GameObject parent)
        {
            GameObject go = Prefabs.Child(parent, "UpgradeBuyWindow");
            UpgradeBuyWindow window = go.AddComponent<UpgradeBuyWindow>();
            // The level label sits inside LevelFrame. The small buy button, cost label and price
            // unit sprite sit under the buy button.
            window.UpgradeTypeSprite = Prefabs.Child(go, "UpgradeType").AddComponent<UISprite>();
            window.UpgradeTypeLabel = Prefabs.Child(go, "UpgradeName").AddComponent<UILabel>();
            window.LevelFrame = Prefabs.Child(go, "LevelFrame");
            window.UpgradeLevelLabel = Prefabs.Child(window.LevelFrame, "Level").AddComponent<UILabel>();
            window.BuyButton = Prefabs.Child(go, "BuyButton").AddComponent<UIButton>();
            window.BuySmallButton = Prefabs.Child(window.BuyButton.gameObject, "BuySmallButton").AddComponent<UIButton>();
            window.CostLabel = Prefabs.Child(window.BuyButton.gameObject, "Cost").AddComponent<UILabel>();
            window.PriceUnitSprite = Prefabs.Child(window.BuyButton.gameObject, "PriceUnit").AddComponent<UISprite>();
            window.ColorGrid = Prefabs.Child(go, "ColorGrid").AddComponent<UIGrid>();
            // The colour frame prefab puts a ColorFrame with a Bg texture and a ColorButton with
            // lock and select sprites on one root. Its click calls SelectColor by name on that
            // button.
            window.ColorFramePrefab = StandInPlayer.MakePrefab(() =>
            {
                GameObject frame = new GameObject("ColorFrame");
                frame.AddComponent<ColorFrame>().Bg = Prefabs.Child(frame, "Bg").AddComponent<UITexture>();
                ColorButton color = frame.AddComponent<ColorButton>();
                color.LockSprite = Prefabs.Child(frame, "Lock").AddComponent<UISprite>();
                color.SelectSprite = Prefabs.Child(frame, "Select").AddComponent<UISprite>();
                frame.AddComponent<UIButton>().onClick.Add(new EventDelegate(color, "SelectColor"));
                return frame;
            });
            return window;
        }
    }
}
