/*
 * Checks the menu's interface: message boxes and the input blocker behind them, moving between
 * panels and back, rewards flying to the counters, the XP level curve, the localized font and the
 * sounds. Tap, Escape and AssertShown wrap a click or key with the frames it needs and check which
 * of two panels is visible. The navigation test runs against a local BackendServer whose clock
 * reads a variable, so moving that variable on by a day counts as the next day on the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class MenuTests
    {
        [Fact]
        public void YesNoBoxBlocksInputUntilYesGivesItsResultOnce()
        {
            if (Isolated.Run(this)) return;
            TestPlayer.StartMenu();
            List<EzMessageBox.Buttons> results = new List<EzMessageBox.Buttons>();
            EzMessageBox box = EzMessageBox.Show("QUESTION", "TITLE", EzMessageBox.ButtonsModes.YesNo);
            // Every result is collected, so a result given twice would show as a second entry.
            box.OnResult = results.Add;
            StandInPlayer.RunFrames(2);

            Assert.True(box.gameObject.activeInHierarchy);
            // While the box is open, the top collider is active and shown, blocking input to the
            // menu behind it.
            Assert.True(UITopCollider.Instance.Activated);
            Assert.True(UITopCollider.Instance.gameObject.activeSelf);
            // The box is in YesNo mode and its CenterButton gives YesButton. Exactly one result
            // must arrive, and the box and the blocker must then close.
            box.CenterButton.SendMessage("OnClick");
            StandInPlayer.RunFrames(2);
            Assert.Equal(new[] { EzMessageBox.Buttons.YesButton }, results);
            Assert.False(box.gameObject.activeSelf);
            Assert.False(UITopCollider.Instance.Activated);
        }

        [Fact]
        public void TutorialBoxWithoutButtonLeavesInputOpenInItsCorner()
        {
            if (Isolated.Run(this)) return;
            TestPlayer.StartMenu();
            // A buttonless tutorial box at the top right must leave input open, hide the center
            // button and reparent its root under TopRightPosition.
            EzTutorialMessageBox box = EzTutorialMessageBox.Show("TUTORIAL_BRAKE", true, MessageBoxPlace.TopRight, false);
            StandInPlayer.RunFrames(2);

            Assert.False(UITopCollider.Instance.Activated);
            Assert.False(box.CenterButton.gameObject.activeSelf);
            Assert.Same(box.TopRightPosition, box.MessageBoxRoot.parent);
        }

        [Fact]
        public void GarageOpensFromHomeAndBackReturnsHome()
        {
            if (Isolated.Run(this)) return;
            TestPlayer.StartMenu();
            GameObject root = Object.FindObjectOfType<UIRoot>().gameObject;
            HomePanel home = root.GetComponentInChildren<HomePanel>(true);
            GaragePanel garage = root.GetComponentInChildren<GaragePanel>(true);
            Assert.True(home.gameObject.activeSelf);
            // Thirty frames let the panel switch finish. BackButton is then found by name across
            // the scene.
            home.transform.Find("GarageButton").gameObject.SendMessage("OnClick");
            StandInPlayer.RunFrames(30);
            Assert.True(garage.gameObject.activeSelf);
            Assert.False(home.gameObject.activeSelf);
            GameObject.Find("BackButton").SendMessage("OnClick");
            StandInPlayer.RunFrames(2);
            Assert.True(home.gameObject.activeSelf);
            Assert.False(garage.gameObject.activeSelf);
        }

        static void Tap(Component parent, string button)
        {
            parent.transform.Find(button).SendMessage("OnClick");
            // Twenty frames after each click let the opened panel finish showing.
            StandInPlayer.RunFrames(20);
        }

        /// <summary>
        /// The Escape key, held for a frame; the back button takes one press in half a second.
        /// </summary>
        static void Escape()
        {
            StandInPlayer.SetKey(KeyCode.Escape, true);
            StandInPlayer.RunFrames(1);
            // The key is released before waiting, so the back handling sees a single press.
            StandInPlayer.SetKey(KeyCode.Escape, false);
            StandInPlayer.RunFrames(20);
        }

        static void AssertShown(Component shown, Component hidden)
        {
            // The object's name is passed as the failure message, so a failing check names the
            // panel.
            Assert.True(shown.gameObject.activeInHierarchy, shown.name);
            Assert.False(hidden.gameObject.activeInHierarchy, hidden.name);
        }

        /// <summary>
        /// A new player reaches every panel of the menu by its button and goes back from each with
        /// the Escape key; the next day's reload, from the free coins' back button, brings the daily
        /// award and (the lessons learned) the discount offer, which close on their buttons.
        /// </summary>
        [Fact]
        public void EveryPanelOpensOnItsButtonAndEscapeGoesBackToWhereItCameFrom()
        {
            if (Isolated.Run(this)) return;
            // The using block disposes of the server at the end. The clock returns whatever now
            // holds when it is called, so changing now later moves the server's time.
            using (BackendServer server = new BackendServer().Start())
            {
                DateTimeOffset now = new DateTimeOffset(2026, 3, 1, 9, 0, 0, TimeSpan.Zero);
                server.Clock = () => now;
                List<string> loaded = TestPlayer.StartMenu(serverUrl: server.BaseUrl);
                UIRoot root = Object.FindObjectOfType<UIRoot>();
                HomePanel home = root.GetComponentInChildren<HomePanel>(true);
                GaragePanel garage = root.GetComponentInChildren<GaragePanel>(true);
                TestPlayer.OpenGarage();

                CarsPanel cars = root.GetComponentInChildren<CarsPanel>(true);
                Tap(garage, "CarsButton");
                AssertShown(cars, garage);
                // Buying the Sepache makes it the current car in the save.
                cars.GetComponentsInChildren<CenterOnClickCars>().First(car => car.CarId == "Sepache").SendMessage("OnClick");
                CarDataView.Instance.BuyButton.SendMessage("OnClick");
                StandInPlayer.RunFrames(2);
                TestPlayer.BuyBox().BuyButton.SendMessage("OnClick");
                StandInPlayer.RunFrames(2);
                Assert.Equal("Sepache", new CarDataController().Data.CurrentCarName);
                Escape();
                AssertShown(garage, cars);

                UpgradePanel upgrades = root.GetComponentInChildren<UpgradePanel>(true);
                Tap(garage, "UpgradeButton");
                AssertShown(upgrades, garage);
                upgrades.GetComponentsInChildren<CenterOnClickUpgrades>().First(item => item.upgradeType == UpgradeType.Power).SendMessage("OnClick");
                StandInPlayer.RunFrames(2);
                CarDataView.Instance.UpgradeWindow.BuyButton.SendMessage("OnClick");
                // The power upgrade bought here raises the current car to level 2.
                Assert.Equal(2, new CarDataController().Data.GetCurrentCar().CurrentPowerLevel);
                upgrades.GetComponentsInChildren<CenterOnClickUpgrades>().First(item => item.upgradeType == UpgradeType.Paint).SendMessage("OnClick");
                StandInPlayer.RunFrames(2);
                Assert.NotEmpty(CarDataView.Instance.UpgradeWindow.ColorGrid.GetComponentsInChildren<ColorButton>());
                Escape();
                AssertShown(garage, upgrades);

                Transform achievements = garage.transform.Find("Achievements");
                Tap(garage, "AchievementButton");
                Assert.True(achievements.gameObject.activeSelf);
                Escape();
                AssertShown(garage, achievements);

                CharacterPanel drivers = root.GetComponentInChildren<CharacterPanel>(true);
                CharacterCustomizePanel customize = root.GetComponentInChildren<CharacterCustomizePanel>(true);
                Tap(garage, "DriversButton");
                Tap(drivers, "CustomizeButton");
                Assert.True(customize.gameObject.activeInHierarchy);
                Escape();
                AssertShown(drivers, customize);
                Escape();
                AssertShown(garage, drivers);

                LevelSelectorPanel levels = root.GetComponentInChildren<LevelSelectorPanel>(true);
                // Both mode buttons open the same level selector, and each one writes its mode
                // into the saved level data.
                foreach ((string button, GameMode mode) in new[] { ("EndlessModeButton", GameMode.Endless), ("StoryModeButton", GameMode.Career) })
                {
                    Tap(garage, button);
                    AssertShown(levels, garage);
                    Assert.Equal(mode, new LevelDataController().Data.CurrentGameMode);
                    Escape();
                    AssertShown(garage, levels);
                }

                Escape();
                AssertShown(home, garage);
                FreeCoinMenu freeCoins = root.GetComponentInChildren<FreeCoinMenu>(true);
                Tap(home, "FreeCoinsButton");
                AssertShown(freeCoins, home);
                Escape();
                AssertShown(home, freeCoins);

                // One day later, the free-coins close button reloads the main menu, which is then
                // seen as its second load. The daily award appears, then the discount offer, and
                // closing the offer destroys it.
                now = now.AddDays(1);
                Tap(home, "FreeCoinsButton");
                Tap(freeCoins, "CloseButton");
                Assert.True(StandInPlayer.RunUntil(() => loaded.Count(scene => scene == "MainMenu") == 2, 60));
                DailyAwards daily = Object.FindObjectOfType<DailyAwards>();
                Assert.True(StandInPlayer.RunUntil(() => daily.DailyAwardUIObj.activeSelf, 300));
                Tap(daily.DailyAwardUIObj.transform, "CloseButton");
                Assert.False(daily.DailyAwardUIObj.activeSelf);
                DiscountManager discount = Object.FindObjectOfType<DiscountManager>();
                Tap(discount, "CloseButton");
                Assert.Null(Object.FindObjectOfType<DiscountManager>());

                // The reload replaced the scene, so the root and garage are found again before
                // starting a story game.
                root = Object.FindObjectOfType<UIRoot>();
                garage = root.GetComponentInChildren<GaragePanel>(true);
                TestPlayer.OpenGarage();
                Tap(garage, "StoryModeButton");
                Tap(root.GetComponentInChildren<LevelSelectorPanel>(), "StartButton");
                Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainLevel"), 60));
                Assert.Equal(GameMode.Career, GameManager.Instance.GameMode);
            }
        }

        [Fact]
        public void GivenCoinsAndXpFlyToTheCountersAndALevelUpShowsTheBox()
        {
            if (Isolated.Run(this)) return;
            TestPlayer.StartMenu();
            // Index 0 of ResourceManagers is the coin counter and index 2 is the XP counter. A new
            // player shows 25,000 coins and level 1.
            UIResourceManager coins = ShopMenu.Instance.ResourceManagers[0];
            UIXpManager xp = (UIXpManager)ShopMenu.Instance.ResourceManagers[2];
            Assert.Equal("25,000", coins.CountLabel.text);
            Assert.Equal("1", xp.CountLabel.text);

            // GiveCoin changes the balance and UpdateResourceWithEffect animates the label, which
            // must read 25,100 within 120 frames.
            ItemMaster.GiveCoin(100);
            ShopMenu.Instance.UpdateResourceWithEffect(ResourceType.Coin, Vector3.zero);
            Assert.True(StandInPlayer.RunUntil(() => coins.CountLabel.text == "25,100", 120));

            // Two rewards in flight: the second finds its coins counted already and still goes on,
            // as an achievement's goes on to its XP.
            bool finished = false;
            ItemMaster.GiveCoin(100);
            ShopMenu.Instance.UpdateResourceWithEffect(ResourceType.Coin, Vector3.zero);
            ItemMaster.GiveCoin(100);
            // The second reward's callback starts an XP effect, and that effect's own callback
            // sets finished. Both must complete even though the first effect has already counted
            // the coins.
            ShopMenu.Instance.UpdateResourceWithEffect(ResourceType.Coin, Vector3.zero, () => ShopMenu.Instance.UpdateResourceWithEffect(ResourceType.Xp, Vector3.zero, () => finished = true));
            Assert.True(StandInPlayer.RunUntil(() => finished, 120));

            // With no XP given before, 600 XP passes the 500 needed for level 2. That leaves 600 -
            // 500 = 100 of the 1000 level 2 takes, shown as 100/1000.
            ItemMaster.GiveXp(600, out int oldLevel, out int newLevel);
            ShopMenu.Instance.UpdateResourceWithEffect(ResourceType.Xp, Vector3.zero, () => ItemMaster.CheckForLevelIncreased(oldLevel, newLevel));
            Assert.True(StandInPlayer.RunUntil(() => Object.FindObjectOfType<EzLevelupMessageBox>() != null, 120));
            EzLevelupMessageBox box = Object.FindObjectOfType<EzLevelupMessageBox>();
            Assert.Equal(("1", "2"), (box.OldLevelLabel.text, box.NewLevelLabel.text));
            Assert.Equal("2", xp.CountLabel.text);
            Assert.Equal("100/1000", xp.NextLevelXpLabel.text);
        }

        /// <summary>
        /// The menu's sounds: the level-up box cheers over lowered music and its OK plays the OK
        /// sound; the car buy box's Yes plays the purchase sound.
        /// </summary>
        [Fact]
        public void MenuTurnsFarsiWithItsFontAndTheLevelUpCheersOverLoweredMusicAndTheBoxesButtonsPlayTheirSounds()
        {
            if (Isolated.Run(this)) return;
            TestPlayer.StartMenu();
            UILabel label = ShopMenu.Instance.ResourceManagers[0].CountLabel;
            // The menu starts in Farsi with the Farsi font. Setting the language to English must
            // switch the label to the English font.
            Assert.Equal("Farsi", Localization.language);
            Assert.Same(FontHolder.Instance.FarsiFont, label.bitmapFont);
            Localization.language = "English";
            Assert.Same(FontHolder.Instance.EnglishFont, label.bitmapFont);

            EzLevelupMessageBox box = EzLevelupMessageBox.Show(1, 2);
            // The level-up box must play the cheer and the beat together and lower the music below
            // full volume. The OK sound plays only after the button is clicked.
            Assert.True(StandInPlayer.RunUntil(() => SfxHelper.Instance.CheersSfx.IsPlaying && box.BeatSound.IsPlaying, 60));
            Assert.True(MasterAudioMixer.Instance.MusicSource.volume < 1);
            Assert.False(SfxHelper.Instance.OkButton.IsPlaying);
            box.CenterButton.SendMessage("OnClick");
            Assert.True(StandInPlayer.RunUntil(() => SfxHelper.Instance.OkButton.IsPlaying, 30));

            Tap(TestPlayer.OpenGarage(), "CarsButton");
            Object.FindObjectsOfType<CenterOnClickCars>().First(button => button.CarId == "Sepache").SendMessage("OnClick");
            StandInPlayer.RunFrames(2);
            CarDataView.Instance.BuyButton.SendMessage("OnClick");
            StandInPlayer.RunFrames(2);
            // The purchase sound must not play on opening the buy box, only after its Buy button
            // is clicked.
            Assert.False(SfxHelper.Instance.BuyItems.IsPlaying);
            TestPlayer.BuyBox().BuyButton.SendMessage("OnClick");
            Assert.True(StandInPlayer.RunUntil(() => SfxHelper.Instance.BuyItems.IsPlaying, 30));
        }

        [Fact]
        public void LevelsTakeGrowingXp()
        {
            // Level 2 begins at 500 XP and level 3 at 1500, so 499 XP is still level 1. Level 2
            // spans 1000 XP, and a total of 1500 is 0 XP into level 3.
            Assert.Equal(1, (int)ExperienceCalculator.GetCurrentLevel(499));
            Assert.Equal(2, (int)ExperienceCalculator.GetCurrentLevel(500));
            Assert.Equal(3, (int)ExperienceCalculator.GetCurrentLevel(1500));
            Assert.Equal(1000f, ExperienceCalculator.GetMaxXpOfLevel(2));
            Assert.Equal(0f, ExperienceCalculator.GetCurrentXp(1500));
        }
    }
}
