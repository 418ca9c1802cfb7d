/*
 * Walks the game's tutorials with tutorials switched on. It covers the first-start driving lesson
 * level and its skip on the next start, the controls lesson under tilt steering, the wanted-star
 * lesson in a story level, and the menu walkthroughs for garage, car purchase, level select and
 * upgrades. Helpers wrap the common moves: clicking and stepping, holding a button, waiting for a
 * lesson popup, and finding a walkthrough highlight or message box. Frame waits go through
 * StandInPlayer.RunUntil and fail the assertion when the budget runs out. Lessons pause the game
 * with Time.timeScale at 0 and resume it at 1, which the tests check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TutorialsTests
    {
        /// <summary>
        /// Passes data through as the data folder; null leaves the choice to TestPlayer.Start.
        /// </summary>
        static List<string> Start(string data = null)
        {
            return TestPlayer.Start(data, tutorials: true);
        }

        /// <summary>
        /// Two frames after the click let its handlers and any window it opens run before the
        /// caller checks the result.
        /// </summary>
        static void Click(Component item)
        {
            item.SendMessage("OnClick");
            StandInPlayer.RunFrames(2);
        }

        /// <summary>
        /// Presses the button, steps the given frames while it is held, then releases it; the
        /// steering lessons hold for 20 frames.
        /// </summary>
        static void Hold(GameObject button, int frames)
        {
            button.SendMessage("OnPress", true);
            StandInPlayer.RunFrames(frames);
            button.SendMessage("OnPress", false);
        }

        /// <summary>
        /// Waits up to 1500 frames for the left message to match, naming it on failure. The
        /// timeScale check proves the lesson paused the game.
        /// </summary>
        static TutorialPopUp WaitPopUp(string message)
        {
            TutorialPopUp popUp = HUDPanel.Instance.TutorialPopup;
            Assert.True(StandInPlayer.RunUntil(() => popUp.gameObject.activeSelf && popUp.MessageLabelLeft.text == message, 1500), message);
            Assert.Equal(0, Time.timeScale);
            return popUp;
        }

        /// <summary>
        /// Two runs, each in its own context, on one data folder: the second is the next start.
        /// </summary>
        [Fact]
        public void TheFirstStartRunsTheTutorialLevelAndTheNextGoesStraightToTheMenu()
        {
            // Both runs share this folder, so the second sees the profile flags the first one
            // stored.
            TestPlayer.SharedDataFolder = TestPlayer.NewDataFolder();
            Isolated.Run(this, nameof(PlayTheTutorialLevel));
            Isolated.Run(this, nameof(StartAfterTheTutorialLevel));
        }

        /// <summary>
        /// Runs only through the test above, and ends with StandInPlayer.Quit before the second run
        /// starts on the same folder.
        /// </summary>
        public void PlayTheTutorialLevel()
        {
            // Exceptions are collected from before the start, so errors raised while the level
            // loads are caught too.
            List<string> errors = TestPlayer.LoggedExceptions();
            List<string> loaded = Start(TestPlayer.SharedDataFolder);
            GameSettings.Data.AccerationType = AccelerationType.Manual;
            Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainLevel"), 600));
            // On a first start the tutorial level loads directly, with no stop at the main menu.
            Assert.DoesNotContain("MainMenu", loaded);
            HUDInput input = HUDPanel.Instance.HudInput;
            GameObject truck = GameObject.FindWithTag("Player");
            CarLoadManager load = truck.GetComponent<CarLoadManager>();
            UserProfile profile = UserManager.Instance.userProfile;

            TutorialPopUp popUp = WaitPopUp("TUTORIAL_PUSH_ACCELERATE_BUTTON");
            // The driver sits in the truck of the first game too.
            Assert.Empty(errors);
            input.GasButton.SendMessage("OnPress", true);
            Assert.True(StandInPlayer.RunUntil(() => !popUp.gameObject.activeSelf, 30));
            // Pressing gas closes the lesson, and the game runs again at full time scale.
            Assert.Equal(1, Time.timeScale);
            WaitPopUp("TUTORIAL_PUSH_LEFT_BUTTON");
            Hold(input.LeftSteerButton, 20);
            WaitPopUp("TUTORIAL_PUSH_RIGHT_BUTTON");
            Hold(input.RightSteerButton, 20);
            // After both steering lessons the profile marks the controls as trained.
            Assert.True(profile.GameControlsTrained);

            Click(WaitPopUp("TUTORIAL_TAKE_FRUIT_BOXES").OkObjectLeft.transform);
            Assert.Equal(1, Time.timeScale);
            Assert.True(StandInPlayer.RunUntil(() => HUDPanel.Instance.HudDisplay.HelperArrow.activeSelf, 300));
            // More than 4 boxes must be loaded within 1500 frames before the fuel lessons.
            Assert.True(StandInPlayer.RunUntil(() => load.AmountLoaded > 4, 1500));
            // Fuel is lowered to 30 before the fuel lessons, and the truck must then refuel
            // exactly once.
            truck.GetComponent<CarFuelManager>().CurrentFuel = 30;
            Click(WaitPopUp("TUTORIAL_CHECK_FUEL").OkObjectLeft.transform);
            Click(WaitPopUp("TUTORIAL_TAKE_FUEL").OkObjectLeft.transform);
            Assert.True(StandInPlayer.RunUntil(() => GameManager.Instance.TotalFuelingTimes == 1, 1500));

            // The park place lesson holds the game until the player steers right, then brakes.
            Click(WaitPopUp("TUTORIAL_DISCHARE").OkObjectLeft.transform);
            // Once its box is dismissed, the lesson pauses the game again within 150 frames.
            Assert.True(StandInPlayer.RunUntil(() => Time.timeScale == 0, 150));
            input.RightSteerButton.SendMessage("OnPress", true);
            // Right steering is held until the truck passes x 5, then released. The next pause,
            // within 900 frames, is the brake step.
            Assert.True(StandInPlayer.RunUntil(() => truck.transform.position.x > 5, 300));
            input.RightSteerButton.SendMessage("OnPress", false);
            Assert.True(StandInPlayer.RunUntil(() => Time.timeScale == 0, 900));
            input.BrakeButton.SendMessage("OnPress", true);
            // Braking finishes the lesson: PrimaryLearned is set, the load drops to 0, gameplay is
            // marked trained, and the main menu loads.
            Assert.True(StandInPlayer.RunUntil(() => profile.PrimaryLearned, 300));
            Assert.Equal(0, load.AmountLoaded);
            Assert.True(profile.ClassicGamePlayTrained);
            Assert.True(StandInPlayer.RunUntil(() => loaded.Last() == "MainMenu", 300));
            // The menu walkthrough starts at once, and its first highlight must sit on the
            // garage's cars button.
            ClickHighlight<GarageTutorial>(UnityEngine.Object.FindObjectOfType<UIRoot>().GetComponentInChildren<GaragePanel>(true).transform.Find("CarsButton").GetComponent<UIWidget>());
            StandInPlayer.Quit();
        }

        public void StartAfterTheTutorialLevel()
        {
            List<string> loaded = Start(TestPlayer.SharedDataFolder);
            Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainMenu"), 600));
            // On the next start the flags stored by the first run send the game straight to the
            // menu, with no tutorial level.
            Assert.DoesNotContain("MainLevel", loaded);
            Assert.True(UserManager.Instance.userProfile.GameControlsTrained && UserManager.Instance.userProfile.ClassicGamePlayTrained);
        }

        [Fact]
        public void WithAutomaticGasAndTiltSteeringTheControlsLessonHasNothingToTeachAndEnds()
        {
            if (Isolated.Run(this))
                return;
            List<string> loaded = Start();
            // With tilt steering and the acceleration type left as it is, the controls lesson asks
            // for nothing. It goes straight to the fruit box lesson with controls already marked
            // trained.
            GameSettings.Data.SteeringType = SteeringType.Tilt;
            Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainLevel"), 600));
            WaitPopUp("TUTORIAL_TAKE_FRUIT_BOXES");
            Assert.True(UserManager.Instance.userProfile.GameControlsTrained);
        }

        [Fact]
        public void InAStoryLevelTheFirstWantedStarPausesWithItsLessonUntilTheOkButton()
        {
            if (Isolated.Run(this))
                return;
            List<string> loaded = Start();
            // With PrimaryLearned set the start skips the tutorial level, so the main menu is what
            // loads.
            UserManager.Instance.userProfile.PrimaryLearned = true;
            GameSettings.Data.AccerationType = AccelerationType.Manual;
            Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainMenu"), 600));
            UIRoot root = UnityEngine.Object.FindObjectOfType<UIRoot>();
            Assert.True(StandInPlayer.RunUntil(() => root.GetComponentInChildren<GaragePanel>() != null, 60));
            Click(root.GetComponentsInChildren<GameModeButton>().First(button => button.name == "StoryModeButton"));
            Click(root.GetComponentInChildren<LevelSelectorPanel>().transform.Find("StartButton"));
            TestPlayer.CloseLevelMessages();
            StandInPlayer.RunFrames(40);
            Vector3 position = GameObject.FindWithTag("Player").transform.position;
            // A pooled traffic car is placed 30 units ahead of the truck at speed 1 and reset, so
            // holding gas drives the truck up to it.
            TrafficAI car = UnityEngine.Object.FindObjectOfType<TrafficManager>().CarPool.Take().GetComponent<TrafficAI>();
            car.transform.position = position + Vector3.forward * 30;
            car.SetSpeed(1);
            car.ResetObject();
            HUDPanel.Instance.HudInput.GasButton.SendMessage("OnPress", true);

            TutorialPopUp popUp = HUDPanel.Instance.TutorialPopup;
            // The wanted lesson uses the right-side label, checked within 300 frames.
            Assert.True(StandInPlayer.RunUntil(() => popUp.gameObject.activeSelf && popUp.MessageLabelRight.text == "TUTORIAL_WANTED_DESC", 300));
            Assert.Equal(0, Time.timeScale);
            // While the lesson is up the pause button is hidden. OK resumes time, shows the button
            // again and sets GameEventsTrained.
            Assert.False(HUDPanel.Instance.HudInput.PauseButton.activeSelf);
            Click(popUp.OkObjectRight.transform);
            Assert.False(popUp.gameObject.activeSelf);
            Assert.Equal(1, Time.timeScale);
            Assert.True(HUDPanel.Instance.HudInput.PauseButton.activeSelf);
            Assert.True(UserManager.Instance.userProfile.GameEventsTrained);
        }

        /// <summary>
        /// Waits for the walkthrough's highlight over its target, with its step's message the only
        /// one shown, then clicks it.
        /// </summary>
        static void ClickHighlight<T>(UIWidget target) where T : MainMenuTutorial
        {
            UISprite highlight = null;
            // The highlight is the SelectSprite of the first T found. It must exist and be active
            // in the hierarchy within 60 frames.
            Assert.True(StandInPlayer.RunUntil(() => (highlight = UnityEngine.Object.FindObjectsOfType<T>().Select(t => t.SelectSprite).FirstOrDefault()) != null && highlight.gameObject.activeInHierarchy, 60));
            // Matching world positions show the highlight is over the target widget.
            Assert.Equal(target.transform.position, highlight.transform.position);
            StandInPlayer.RunFrames(2);
            // Two frames later exactly one tutorial message box may be open, the one for this
            // step.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<EzTutorialMessageBox>());
            Click(highlight);
        }

        static void ClickBox(string message)
        {
            EzMessageBox box = null;
            // A box matches when any of its labels has the text, not only its message label. It
            // must also have its center button enabled, all within 90 frames.
            Assert.True(StandInPlayer.RunUntil(() => (box = UnityEngine.Object.FindObjectsOfType<EzMessageBox>().FirstOrDefault(b => b.GetComponentsInChildren<UILabel>().Any(label => label.text == message))) != null && box.CenterButton.Button.isEnabled, 90), message);
            Click(box.CenterButton);
        }

        [Fact]
        public void MenuWalkthroughsPointAtTheirButtonsAndAdvanceOnTheirClicks()
        {
            if (Isolated.Run(this))
                return;
            List<string> errors = TestPlayer.LoggedExceptions();
            List<string> loaded = Start();
            UserProfile profile = UserManager.Instance.userProfile;
            // With PrimaryLearned set the start skips the tutorial level, and the walkthroughs run
            // from the garage.
            profile.PrimaryLearned = true;
            Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainMenu"), 600));
            UIRoot root = UnityEngine.Object.FindObjectOfType<UIRoot>();

            ClickHighlight<GarageTutorial>(root.GetComponentInChildren<GaragePanel>(true).transform.Find("CarsButton").GetComponent<UIWidget>());
            Assert.True(profile.GarageLearned);
            ClickBox("TUTORIAL_FIRST_CAR_PURCHASE");
            // After the first purchase box, Nissan is still unavailable.
            Assert.False(new CarDataController().Data.GetCar("Nissan").Available);

            // The cars' list opens on the Sepache that the walkthrough selected, and buys it.
            int coins = (int)UserResource.Instance.CoinCount;
            ClickHighlight<CarBuyTutorial>(CarDataView.Instance.BuyButton.GetComponent<UIWidget>());
            Assert.True(profile.BuyCarLearned);
            Assert.True(new CarDataController().Data.GetCar("Sepache").Available);
            Assert.Equal(coins - 20000, (int)UserResource.Instance.CoinCount);
            StandInPlayer.RunFrames(2);
            Assert.False(CarDataView.Instance.DidntAskForBuyingCar);
            ClickBox("RATE_US_DESC");
            ClickBox("TUTORIAL_STAGE_1_DESC");
            Assert.True(root.GetComponentInChildren<GaragePanel>() != null);
            // After the rate and stage boxes the garage panel is shown and UITopCollider is not
            // activated.
            Assert.False(UITopCollider.Instance.Activated);

            Click(root.GetComponentsInChildren<GameModeButton>().First(button => button.name == "StoryModeButton"));
            ClickHighlight<SelectLevelTutorial>(root.GetComponentInChildren<LevelSelectorPanel>().transform.Find("StartButton").GetComponent<UIWidget>());
            Assert.False(UITopCollider.Instance.Activated);
            Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainLevel"), 60));
            // The level started from the walkthrough runs as a career game.
            Assert.Equal(GameMode.Career, GameManager.Instance.GameMode);
            TestPlayer.CloseLevelMessages();

            LevelChange.LoadLevelAsync("MainMenu");
            // Loading the menu again adds a second MainMenu entry. The UI root is then looked up
            // anew for the upgrade walkthrough.
            Assert.True(StandInPlayer.RunUntil(() => loaded.Count(scene => scene == "MainMenu") == 2, 60));
            root = UnityEngine.Object.FindObjectOfType<UIRoot>();
            Assert.True(StandInPlayer.RunUntil(() => root.GetComponentInChildren<GaragePanel>() != null, 60));
            Click(root.GetComponentInChildren<GaragePanel>().transform.Find("UpgradeButton"));
            ClickBox("TUTORIAL_UPGRADES");
            coins = (int)UserResource.Instance.CoinCount;
            ClickHighlight<UpgradeTutorial>(CarDataView.Instance.UpgradeWindow.BuyButton.GetComponent<UIWidget>());
            // Buying an upgrade spends coins. A further click on the highlight finishes the step,
            // setting UpgradeLearned and BasicLearnsCompleted.
            Assert.True(UserResource.Instance.CoinCount < coins);
            Click(UnityEngine.Object.FindObjectOfType<UpgradeTutorial>().SelectSprite);
            Assert.True(profile.UpgradeLearned && profile.BasicLearnsCompleted);
            ClickBox("TUTORIAL_COMPLETED");
            ClickBox("TUTORIAL_PRIZE_DESC");
            // After the prize box, PrideVanet is available.
            Assert.True(new CarDataController().Data.GetCar("PrideVanet").Available);
            Assert.True(root.GetComponentInChildren<GaragePanel>() != null);
            Assert.False(UITopCollider.Instance.Activated);
            // No exception may be logged through the whole walkthrough.
            Assert.Empty(errors);
        }
    }
}
