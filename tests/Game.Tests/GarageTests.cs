/*
 * Checks the garage's cars and upgrades panels: buying cars, power and paint against the coin
 * balance, which car stays selected, the capacity label and the showroom camera. StartInPanel
 * starts the menu on an optional data folder, opens the garage, taps through to the wanted panel
 * and returns its object. Saved reads the save file afresh through a new CarDataController, so
 * asserts see what was written rather than what the view shows. Click sends "OnClick" and runs two
 * frames so the UI settles before the checks. A new player starts with 25000 coins, which the cost
 * checks count down from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GarageTests
    {
        /// <summary>
        /// Starts the game in the garage, where a new player's menu opens, and taps the garage's
        /// button of the panel.
        /// </summary>
        static GameObject StartInPanel<T>(string data = null) where T : MenuControlBase
        {
            TestPlayer.StartMenu(data);
            UIRoot root = UnityEngine.Object.FindObjectOfType<UIRoot>();
            Transform garage = TestPlayer.OpenGarage();
            // The garage panel needs no extra tap. CarsPanel taps CarsButton, and any other panel
            // type taps UpgradeButton.
            if (typeof(T) != typeof(GaragePanel))
                garage.Find(typeof(T) == typeof(CarsPanel) ? "CarsButton" : "UpgradeButton").SendMessage("OnClick");
            StandInPlayer.RunFrames(2);
            // Passing true makes GetComponentInChildren search inactive objects too, so the panel
            // is found whether it is shown or not.
            return root.GetComponentInChildren<T>(true).gameObject;
        }

        /// <summary>
        /// The player's cars as the game's save file holds them.
        /// </summary>
        static CarDataEntity Saved()
        {
            return new CarDataController().Data;
        }

        static void Click(Component item)
        {
            item.SendMessage("OnClick");
            StandInPlayer.RunFrames(2);
        }

        static void ShowSepache(GameObject cars)
        {
            // Sepache is not owned at the start, so choosing it must select it and show the buy
            // button.
            Click(cars.GetComponentsInChildren<CenterOnClickCars>().First(button => button.CarId == "Sepache"));
            Assert.Equal("Sepache", CarDataView.Instance.SelectedCarId);
            Assert.True(CarDataView.Instance.BuyButton.gameObject.activeSelf);
        }

        /// <summary>
        /// Two runs, each in its own context, on one data folder: the second is the next start.
        /// </summary>
        [Fact]
        public void BuyingACarTakesItsPriceAndTheNextStartStillOwnsAndSelectsIt()
        {
            // Both runs read the same folder, so the second run loads the save the first run
            // wrote.
            TestPlayer.SharedDataFolder = TestPlayer.NewDataFolder();
            Isolated.Run(this, nameof(BuyTheSepache));
            Isolated.Run(this, nameof(TheSepacheIsStillOwnedAndSelected));
        }

        public void BuyTheSepache()
        {
            GameObject cars = StartInPanel<CarsPanel>(TestPlayer.SharedDataFolder);
            ShowSepache(cars);

            // The buy box shows the car through the showroom camera, which either answer turns off.
            Click(CarDataView.Instance.BuyButton);
            Assert.True(UI3dCamera.Instance.gameObject.activeSelf);
            Click(TestPlayer.BuyBox().CloseButton);
            Assert.False(UI3dCamera.Instance.gameObject.activeSelf);
            // Closing the buy box without buying leaves the car unowned in the save.
            Assert.False(Saved().GetCar("Sepache").Available);
            Click(CarDataView.Instance.BuyButton);
            Click(TestPlayer.BuyBox().BuyButton);
            Assert.False(UI3dCamera.Instance.gameObject.activeSelf);

            // The Sepache costs 20000, so the starting 25000 leaves 5000. The second run checks
            // that same 5000.
            Assert.Equal(25000 - 20000, (int)UserResource.Instance.CoinCount);
            Assert.True(Saved().GetCar("Sepache").Available);
            Assert.False(CarDataView.Instance.BuyButton.gameObject.activeSelf);
            // Quit ends this run, so the next context starts the game again from the saved data.
            StandInPlayer.Quit();
        }

        public void TheSepacheIsStillOwnedAndSelected()
        {
            StartInPanel<GaragePanel>(TestPlayer.SharedDataFolder);

            Assert.Equal("Sepache", CarDataView.Instance.SelectedCarId);
            Assert.Equal("Sepache", Saved().CurrentCarName);
            Assert.True(Saved().GetCar("Sepache").Available);
            Assert.Equal(5000, (int)UserResource.Instance.CoinCount);
        }

        /// <summary>
        /// A save whose current car the catalogue no longer holds: the game uses the first car.
        /// </summary>
        [Fact]
        public void ACurrentCarNoLongerSoldAddsNoCopiesOfTheFirstCar()
        {
            if (Isolated.Run(this))
                return;
            // The save is written before the game starts and names a car that no longer exists. On
            // start, the game must keep exactly one car status rather than adding copies of the
            // first car.
            string data = TestPlayer.NewDataFolder();
            StandInPlayer.SetDataPath(data);
            new CarDataModel().SaveData(new CarDataEntity { CurrentCarName = "Removed" });
            StartInPanel<GaragePanel>(data);

            Assert.Single(Saved().CarsStatus);
        }

        [Fact]
        public void WithTooFewCoinsBuyingACarShowsTheNotEnoughMessageAndTakesNothing()
        {
            if (Isolated.Run(this))
                return;
            GameObject cars = StartInPanel<CarsPanel>();
            // The balance is cut to 100 after the panel opens, so the 20000 price cannot be paid.
            UserResource.Instance.CoinCount = 100;
            ShowSepache(cars);

            Click(CarDataView.Instance.BuyButton);

            // The message box is found by its title key. The balance and the car's ownership must
            // both be unchanged.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<EzMessageBox>(), box => box.TitleLabel.text == "NOTENOUGHCOIN");
            Assert.Equal(100, (int)UserResource.Instance.CoinCount);
            Assert.False(Saved().GetCar("Sepache").Available);
        }

        [Fact]
        public void UpgradingPowerTakesEachLevelsCostUntilTheLastLevel()
        {
            if (Isolated.Run(this))
                return;
            GameObject upgrades = StartInPanel<UpgradePanel>();
            // Power level 1 costs 1000. Buying it gives level 2, leaves 24000 coins and shows the
            // next cost of 2000.
            Click(upgrades.GetComponentsInChildren<CenterOnClickUpgrades>().First(button => button.upgradeType == UpgradeType.Power));
            UpgradeBuyWindow window = upgrades.GetComponentInChildren<UpgradeBuyWindow>();
            Assert.Equal("1000", window.CostLabel.text);

            Click(window.BuyButton);
            Assert.Equal(2, Saved().GetCurrentCar().CurrentPowerLevel);
            Assert.Equal(24000, (int)UserResource.Instance.CoinCount);
            Assert.Equal("2000", window.CostLabel.text);

            // The first click pays 2000 for level 3 and leaves 22000. The second click finds the
            // last level, charges nothing and hides the buy button.
            Click(window.BuyButton);
            Click(window.BuyButton);
            Assert.Equal(3, Saved().GetCurrentCar().CurrentPowerLevel);
            Assert.Equal(22000, (int)UserResource.Instance.CoinCount);
            Assert.Equal("LAST_LEVEL", window.UpgradeLevelLabel.text);
            Assert.False(window.BuyButton.gameObject.activeSelf);
        }

        [Fact]
        public void BuyingAColourTakesItsPriceAndPaintsTheCar()
        {
            if (Isolated.Run(this))
                return;
            GameObject upgrades = StartInPanel<UpgradePanel>();
            Click(upgrades.GetComponentsInChildren<CenterOnClickUpgrades>().First(button => button.upgradeType == UpgradeType.Paint));
            UpgradeBuyWindow window = upgrades.GetComponentInChildren<UpgradeBuyWindow>();
            // Colour index 1 is red. Clicking it previews the paint at once, before any payment,
            // and the colour stays unowned.
            ColorButton red = window.ColorGrid.GetComponentsInChildren<ColorButton>().First(button => button.ColorIndex == 1);
            Material body = UnityEngine.Object.FindObjectOfType<PlayerCar>().BodyRenderer.material;

            Click(red);
            Assert.Equal(Color.red, body.color);
            Assert.Equal("500", window.CostLabel.text);
            Assert.False(Saved().GetCurrentCar().Colors[1].Available);

            // Paying 500 leaves 24500 and selects the colour. A fresh lookup of PlayerCar must
            // still show red.
            Click(window.BuySmallButton);
            Assert.Equal(24500, (int)UserResource.Instance.CoinCount);
            Assert.True(Saved().GetCurrentCar().Colors[1].Selected);
            Assert.Equal(Color.red, UnityEngine.Object.FindObjectOfType<PlayerCar>().BodyRenderer.material.color);
        }

        [Fact]
        public void LeavingTheCarsPanelOnACarNotOwnedGoesBackToTheOwnedCarForTheGame()
        {
            if (Isolated.Run(this))
                return;
            GameObject cars = StartInPanel<CarsPanel>();
            ShowSepache(cars);

            // Escape is held until the cars panel closes. Leaving on the unowned Sepache must
            // return both GameManager and the view to the owned car.
            StandInPlayer.SetKey(KeyCode.Escape, true);
            Assert.True(StandInPlayer.RunUntil(() => !cars.activeSelf, 60));

            Assert.Equal("Nissan", GameManager.Instance.CurrentCarStatus.CarName);
            Assert.Equal("Nissan", CarDataView.Instance.SelectedCarId);
        }

        [Fact]
        public void TheCapacityShownCountsTheForbiddenSlotsWhicheverUpgradeIsChosen()
        {
            if (Isolated.Run(this))
                return;
            GameObject upgrades = StartInPanel<UpgradePanel>();
            CarAbilityWindow abilities = CarDataView.Instance.AbilityWindow;
            // The capacity reads 4/6 before and after the capacity upgrade is chosen; choosing it
            // only adds the "+ 1" increment label.
            Assert.Equal("4/6", abilities.CapacityAmountLabel.text);

            Click(upgrades.GetComponentsInChildren<CenterOnClickUpgrades>().First(button => button.upgradeType == UpgradeType.Capacity));

            Assert.Equal("4/6", abilities.CapacityAmountLabel.text);
            Assert.Equal("+ 1", abilities.CapacityIncrementLabel.text);
        }

        [Fact]
        public void WithAnOwnedColourChosenNoBuyButtonIsLeftAndNothingIsCharged()
        {
            if (Isolated.Run(this))
                return;
            GameObject upgrades = StartInPanel<UpgradePanel>();
            Click(upgrades.GetComponentsInChildren<CenterOnClickUpgrades>().First(button => button.upgradeType == UpgradeType.Paint));
            UpgradeBuyWindow window = upgrades.GetComponentInChildren<UpgradeBuyWindow>();
            ColorButton[] colors = window.ColorGrid.GetComponentsInChildren<ColorButton>();

            // Previewing red and then going back to colour 0, which is owned and white, leaves no
            // buy button, charges nothing and repaints the car white.
            Click(colors.First(button => button.ColorIndex == 1));
            Click(colors.First(button => button.ColorIndex == 0));

            Assert.False(window.BuySmallButton.gameObject.activeInHierarchy);
            Assert.Equal(25000, (int)UserResource.Instance.CoinCount);
            Assert.Equal(Color.white, UnityEngine.Object.FindObjectOfType<PlayerCar>().BodyRenderer.material.color);
        }

        [Fact]
        public void TheGarageCameraCirclesTheCarWithATouchDrag()
        {
            if (Isolated.Run(this))
                return;
            StartInPanel<GaragePanel>();
            Transform camera = UnityEngine.Object.FindObjectOfType<GarageCamera>().transform;
            Vector3 before = camera.position;
            float distance = Vector3.Distance(before, camera.GetComponent<GarageCamera>().Target.position);

            // A touch moving 40 pixels right each frame is held for 30 frames, then released for
            // 30 more. The camera must move by more than 1, while its distance to the target stays
            // equal to one decimal place.
            StandInPlayer.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(40, 0), deltaTime = StandInPlayer.FrameTime });
            StandInPlayer.RunFrames(30);
            StandInPlayer.SetTouches();
            StandInPlayer.RunFrames(30);

            Assert.True(Vector3.Distance(before, camera.position) > 1f);
            Assert.Equal(distance, Vector3.Distance(camera.position, camera.GetComponent<GarageCamera>().Target.position), 1);
        }
    }
}
