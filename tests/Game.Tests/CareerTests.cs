using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CareerTests
    {
        List<string> loaded;
        GameObject truck;
        CarLoadManager load;
        CarScenarioManager scenario;
        readonly Dictionary<GameObject, bool> pressed = new Dictionary<GameObject, bool>();

        /// <summary>
        /// Starts the game and a story level through the garage's story button, the level selector's
        /// map and its start button,
        /// with manual gas; the level's duty message is closed and the traffic taken off the road.
        /// </summary>
        void StartStoryLevel(int number, string serverUrl = "http://127.0.0.1:9/", string data = null)
        {
            loaded = TestPlayer.StartMenu(data, serverUrl);
            GameSettings.Data.AccerationType = AccelerationType.Manual;
            if (number > 1)
            {
                new LevelDataController().UnlockLevelsTo(number - 1);
                LevelChange.LoadLevel("MainMenu");
                StandInPlayer.RunFrames(2);
            }
            Transform garage = TestPlayer.OpenGarage();
            garage.Find("StoryModeButton").SendMessage("OnClick");
            StandInPlayer.RunFrames(2);
            Transform panel = LevelDataView.Instance.transform.Find("LevelSelectorPanel");
            panel.GetComponentsInChildren<LevelButton>(true)[number - 1].Button.SendMessage("OnClick");
            panel.Find("StartButton").SendMessage("OnClick");
            Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainLevel"), 30));
            EnterLevel();
        }

        void EnterLevel()
        {
            StandInPlayer.RunFrames(3);
            truck = GameObject.FindWithTag("Player");
            load = truck.GetComponent<CarLoadManager>();
            scenario = truck.GetComponent<CarScenarioManager>();
            CloseDutyMessage();
            CloseMissionMessage();
            foreach (TrafficAI car in UnityEngine.Object.FindObjectsOfType<TrafficAI>())
                car.gameObject.SetActive(false);
        }

        /// <summary>
        /// Taps the duty box's OK at once, which its first two seconds lock, then once it is free.
        /// </summary>
        static void CloseDutyMessage()
        {
            EzDutyMessageBox box = null;
            Assert.True(StandInPlayer.RunUntil(() => (box = UnityEngine.Object.FindObjectOfType<EzDutyMessageBox>()) != null, 300));
            box.CenterButton.SendMessage("OnClick");
            StandInPlayer.RunFrames(2);
            Assert.Equal(0, Time.timeScale);
            Assert.True(StandInPlayer.RunUntil(() => box.OkButton.Button.isEnabled, 60));
            box.CenterButton.SendMessage("OnClick");
            StandInPlayer.RunFrames(2);
        }

        /// <summary>
        /// The current missions' box, shown after the level's first duty box, holds the game.
        /// </summary>
        static void CloseMissionMessage()
        {
            EzMissionMessageBox box = UnityEngine.Object.FindObjectOfType<EzMissionMessageBox>();
            Assert.Equal(3, box.MissionGrid.transform.childCount);
            Assert.Equal(0, Time.timeScale);
            box.CenterButton.transform.Find("OkButton").SendMessage("OnClick");
            StandInPlayer.RunFrames(2);
        }

        void Press(GameObject button, bool down)
        {
            bool was;
            pressed.TryGetValue(button, out was);
            if (was != down)
                button.SendMessage("OnPress", down);
            pressed[button] = down;
        }

        /// <summary>
        /// Drives at up to the given speed towards the lane at x, and brakes once past brakeZ,
        /// frame by frame until done.
        /// </summary>
        bool Drive(float x, float speed, float brakeZ, Func<bool> done, int frames = 900)
        {
            HUDInput input = HUDPanel.Instance.HudInput;
            for (int i = 0; i < frames && !done(); i++)
            {
                float dx = x - truck.transform.position.x;
                bool brake = truck.transform.position.z > brakeZ;
                Press(input.RightSteerButton, dx > 0.3f);
                Press(input.LeftSteerButton, dx < -0.3f);
                Press(input.BrakeButton, brake);
                Press(input.GasButton, !brake && truck.GetComponent<CarMove>().RealVelocity < speed);
                StandInPlayer.RunFrame();
            }
            foreach (GameObject button in pressed.Keys.ToArray())
                Press(button, false);
            return done();
        }

        /// <summary>
        /// Steers to the park lane and brakes to stand on the park place of the track.
        /// </summary>
        void Park(int track)
        {
            Assert.True(Drive(6, 12, track * 120 + 68, () => load.Parked));
        }

        StoryResultPanel WaitForResult()
        {
            StoryResultPanel result = UnityEngine.Object.FindObjectOfType<UIRoot>().GetComponentInChildren<StoryResultPanel>(true);
            Assert.True(StandInPlayer.RunUntil(() => result.gameObject.activeSelf, 200));
            return result;
        }

        /// <summary>
        /// Plays story level 1: the first step's orange and apples are loaded and sold on its park
        /// place; of the second step's five boxes four are loaded, the last one is kept off. The
        /// player comes to it with the XP given.
        /// </summary>
        StoryResultPanel PlayLevelOne(string data = null, Action<UserProfile> profile = null, params int[] missions)
        {
            StartStoryLevel(1, data: data);
            profile?.Invoke(UserManager.Instance.userProfile);
            if (missions.Length > 0)
            {
                MissionController controller = new MissionController();
                controller.Data.CurrentIndexes = missions;
                controller.SaveData(controller.Data);
            }
            Assert.Equal(2, ParkPlace.ParkPlaces.Count);
            Assert.Equal(8, GameObject.FindGameObjectsWithTag("Goods").Length);
            DeliverApples();
            Assert.True(Drive(0, 12, float.MaxValue, () => load.AmountLoaded == 4));
            Park(3);
            return WaitForResult();
        }

        /// <summary>
        /// The first step: its orange and two apples are loaded and sold on its park place, and the
        /// next step's message starts the step's time again.
        /// </summary>
        void DeliverApples()
        {
            Assert.True(Drive(0, 12, float.MaxValue, () => load.AmountLoaded == 3));
            Park(1);
            Assert.True(StandInPlayer.RunUntil(() => UnityEngine.Object.FindObjectOfType<EzDutyMessageBox>() != null, 100));
            Assert.Equal(2, load.FruitSolds.GetFruitCount(FruitType.Apple));
            Assert.Equal(0, load.AmountLoaded);
            CloseDutyMessage();
            Assert.Equal(1, scenario.CurrentStepIndex);
            Assert.InRange(Time.time - scenario.StartStepTime, 0, 0.1f);
        }

        [Fact]
        public void StoryLevelOneIsPlayedStepByStepAndPassedWithItsStarsSavedAndACompletedMissionGivesItsXpAndIsReplaced()
        {
            if (Isolated.Run(this))
                return;
            StoryResultPanel result = PlayLevelOne();
            Assert.Equal(3, result.PassedRoot.RatedStars.Count(x => x.Given));
            Assert.True(result.NextLevelButton.activeSelf);
            UIDutyItem[] items = result.MissionResult.DutyPage.DutyItemList;
            Assert.Equal(new[] { MissionType.Distance, MissionType.Fruit, MissionType.Discharge }, items.Select(x => x.RelatedMissionType));
            Assert.Equal(new[] { false, false, true }, items.Select(x => x.IsDone));
            // The three stars' XP and the discharge mission's.
            Assert.Equal(3 + 1, UserManager.Instance.userProfile.XP);
            MissionEntity missions = new MissionController().Data;
            MissionStatus replaced = missions.MissionStatuses[missions.CurrentIndexes[2]];
            Assert.Equal(FruitType.Apple, replaced.FruitType);
            Assert.Equal(2, replaced.CurrentTarget);
            result.transform.Find("MenuButton").SendMessage("OnClick");
            Assert.True(StandInPlayer.RunUntil(() => loaded.Last() == "MainMenu", 30));
            StandInPlayer.RunFrames(30);
            LevelButton[] buttons = LevelDataView.Instance.GetComponentsInChildren<LevelButton>(true);
            Assert.Equal(3, buttons[0].StarsSprites.Count(x => x.gameObject.activeSelf));
            Assert.False(buttons[1].Locked);
        }

        /// <summary>
        /// With "any fruit" and "apple" both current, the apples sold complete the apple mission,
        /// and the result strikes its row.
        /// </summary>
        [Fact]
        public void TheResultStrikesTheRowOfTheMissionCompleted()
        {
            if (Isolated.Run(this))
                return;
            UIDutyItem[] items = PlayLevelOne(missions: new[] { 0, 1, 3 }).MissionResult.DutyPage.DutyItemList;
            Assert.Equal(new[] { FruitType.None, FruitType.Any, FruitType.Apple }, items.Select(x => x.RelatedFruitType));
            Assert.Equal(new[] { false, false, true }, items.Select(x => x.IsDone));
        }

        /// <summary>
        /// An endless game starts paused on its missions, counts them on the HUD's page as it
        /// goes, and evaluates them at its end: the kilometre driven gives its XP and the next
        /// target.
        /// </summary>
        [Fact]
        public void AnEndlessGameShowsItsMissionsCountsThemAndEvaluatesThemAtItsEnd()
        {
            if (Isolated.Run(this))
                return;
            loaded = TestPlayer.StartMenu();
            GameSettings.Data.AccerationType = AccelerationType.Manual;
            Transform garage = TestPlayer.OpenGarage();
            garage.Find("EndlessModeButton").SendMessage("OnClick");
            StandInPlayer.RunFrames(2);
            LevelDataView.Instance.transform.Find("LevelSelectorPanel/StartButton").SendMessage("OnClick");
            EzDutyMessageBox box = null;
            Assert.True(StandInPlayer.RunUntil(() => (box = UnityEngine.Object.FindObjectOfType<EzDutyMessageBox>()) != null, 60));
            MissionType[] missions = { MissionType.Distance, MissionType.Fruit, MissionType.Discharge };
            Assert.Equal(missions, box.DutyPage.DutyItemList.Select(x => x.RelatedMissionType));
            CloseDutyMessage();
            Assert.Equal(1, Time.timeScale);
            UIDutyItem[] items = HUDPanel.Instance.HudDisplay.DutyPageList.CurrentPage.DutyItemList;
            Assert.Equal(missions, items.Select(x => x.RelatedMissionType));
            Assert.Equal("0/1", items[0].AmountLabel.text);

            truck = GameObject.FindWithTag("Player");
            HUDPanel.Instance.HudInput.GasButton.SendMessage("OnPress", true);
            Assert.True(StandInPlayer.RunUntil(() => items[0].IsDone || GameManager.Instance.GameEnded, 3000));
            Assert.Equal("1/1", items[0].AmountLabel.text);
            truck.GetComponent<CarFuelManager>().CurrentFuel = 1;
            Assert.True(StandInPlayer.RunUntil(() => RestoreGameMessage.ShowingMessage, 300));
            RestoreGameMessage.Instance.transform.Find("CloseButton").SendMessage("OnClick");
            Assert.True(StandInPlayer.RunUntil(() => loaded.Last() == "MainMenu", 300));
            Assert.Equal(1, UserManager.Instance.userProfile.XP);
            Assert.Equal(2, new MissionController().Data.MissionStatuses[0].CurrentTarget);
        }

        /// <summary>
        /// Two runs on one data folder, the second the next start: a player who has had the
        /// garage and car-buy walkthroughs passes the first story level, which ends the level
        /// selector's lesson, and the next start goes on to the upgrade lesson.
        /// </summary>
        [Fact]
        public void PassingTheFirstLevelEndsTheLevelLessonAndTheNextStartGoesOnToTheUpgradeLesson()
        {
            TestPlayer.SharedDataFolder = TestPlayer.NewDataFolder();
            Isolated.Run(this, nameof(PassTheFirstLevel));
            Isolated.Run(this, nameof(StartOnTheUpgradeLesson));
        }

        public void PassTheFirstLevel()
        {
            PlayLevelOne(TestPlayer.SharedDataFolder, player => player.Level1Learned = player.UpgradeLearned = player.BasicLearnsCompleted = false);
            Assert.True(UserManager.Instance.userProfile.Level1Learned);
            StandInPlayer.Quit();
        }

        public void StartOnTheUpgradeLesson()
        {
            loaded = TestPlayer.Start(TestPlayer.SharedDataFolder, tutorials: true);
            Assert.True(StandInPlayer.RunUntil(() => UnityEngine.Object.FindObjectsOfType<EzMessageBox>().Any(b => b.GetComponentsInChildren<UILabel>().Any(label => label.text == "TUTORIAL_UPGRADES")), 600));
            Assert.True(UnityEngine.Object.FindObjectOfType<UpgradePanel>() != null);
        }

        /// <summary>
        /// Two runs on one data folder, the second the next start: the last level is passed, its
        /// boss overtaken in the outer lane in each step, with no next level offered and its
        /// missions evaluated; the next start's map shows each level's saved stars.
        /// </summary>
        [Fact]
        public void PassingTheLastLevelOffersNoNextLevelAndTheNextStartsMapShowsTheSavedStars()
        {
            TestPlayer.SharedDataFolder = TestPlayer.NewDataFolder();
            Isolated.Run(this, nameof(PassTheLastLevel));
            Isolated.Run(this, nameof(TheMapShowsTheSavedStars));
        }

        public void PassTheLastLevel()
        {
            List<string> errors = TestPlayer.LoggedExceptions();
            StartStoryLevel(10, data: TestPlayer.SharedDataFolder);
            for (int step = 0; step < 2; step++)
            {
                if (step > 0)
                    CloseDutyMessage();
                Transform boss = UnityEngine.Object.FindObjectOfType<OpponentMovementAI>().transform;
                Assert.True(Drive(3, 100, float.MaxValue, () => truck.transform.position.z > boss.position.z + 20));
                Assert.True(Drive(0, 20, float.MaxValue, () => load.AmountLoaded == 4));
                float park = ParkPlace.ParkPlaces.Values.Select(place => place.transform.position.z).Where(z => z > truck.transform.position.z).Min();
                Assert.True(Drive(6, 12, park - 22, () => load.Parked));
            }
            StoryResultPanel result = WaitForResult();
            Assert.True(result.PassedRoot.gameObject.activeSelf);
            Assert.False(result.NextLevelButton.activeSelf);
            Assert.True(result.MissionResult.DutyPage.DutyItemList.Single(x => x.RelatedMissionType == MissionType.Discharge).IsDone);
            Assert.Empty(errors);
            StandInPlayer.Quit();
        }

        public void TheMapShowsTheSavedStars()
        {
            loaded = TestPlayer.StartMenu(TestPlayer.SharedDataFolder);
            StandInPlayer.RunFrames(30);
            int[] saved = new LevelDataController().Data.LevelsStatus.Select(level => level.RatedStars).ToArray();
            Assert.Equal(10, saved.Count(stars => stars > 0));
            Assert.Equal(saved, LevelDataView.Instance.GetComponentsInChildren<LevelButton>(true).Select(button => button.StarsSprites.Count(x => x.gameObject.activeSelf)));
        }

        [Fact]
        public void StarsXpThatCrossesALevelShowsTheLevelUpBoxOnTheResultScreen()
        {
            if (Isolated.Run(this))
                return;
            PlayLevelOne(profile: player => player.XP = 499);
            EzLevelupMessageBox box = UnityEngine.Object.FindObjectOfType<EzLevelupMessageBox>();
            Assert.Equal("1", box.OldLevelLabel.text);
            Assert.Equal("2", box.NewLevelLabel.text);
        }

        [Fact]
        public void WhenTheTimeRunsOutTheGameIsContinuedForAVideoOrGemsAndDeclinedItFails()
        {
            if (Isolated.Run(this))
                return;
            using BackendServer server = new BackendServer().Start();
            StartStoryLevel(1, server.BaseUrl);
            RestoreGameMessage restore = RestoreGameMessage.Instance;
            Assert.True(StandInPlayer.RunUntil(() => restore.gameObject.activeSelf, 2100));
            Assert.False(GameManager.Instance.GameEnded);
            Assert.Equal(0, Time.timeScale);
            restore.RestoreWithVideoButton.SendMessage("OnClick");
            Assert.True(StandInPlayer.RunUntil(() => !restore.gameObject.activeSelf, 30));
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(5, scenario.CurrentProgressStep.TimeLimit - (Time.time - scenario.StartStepTime), 0);

            int gems = (int)UserResource.Instance.GemCount;
            Assert.True(StandInPlayer.RunUntil(() => restore.gameObject.activeSelf, 300));
            Assert.True(restore.RestoreWithGemButton.gameObject.activeSelf);
            restore.RestoreWithGemButton.SendMessage("OnClick");
            Assert.Equal(gems - 2, (int)UserResource.Instance.GemCount);
            Assert.False(GameManager.Instance.GameEnded);

            Assert.True(StandInPlayer.RunUntil(() => restore.gameObject.activeSelf, 300));
            restore.transform.Find("CloseButton").SendMessage("OnClick");
            Assert.True(GameManager.Instance.GameEnded);
            StoryResultPanel result = WaitForResult();
            Assert.True(result.FailedRoot.activeSelf);
            Assert.Equal(GameManager.GetTitleFromEndGameReason(EndGameReason.TimeExpired), result.FailedReasonLabel.text);
        }

        [Fact]
        public void TheBossStepsOpponentTruckDrivesAheadAndTakesTheStepsApples()
        {
            if (Isolated.Run(this))
                return;
            StartStoryLevel(10);
            OpponentMovementAI boss = UnityEngine.Object.FindObjectOfType<OpponentMovementAI>();
            CarLoadManager bossLoad = boss.GetComponent<CarLoadManager>();
            Assert.True(StandInPlayer.RunUntil(() => bossLoad.AmountLoaded > 0, 1500));
            Assert.True(boss.transform.position.z > 360);
            Assert.Equal(bossLoad.AmountLoaded, bossLoad.FruitsLoaded.GetFruitCount(FruitType.Apple));
            Assert.Equal(0, load.AmountLoaded);
        }

        /// <summary>
        /// An orange is a wrong load for the apples' step, and sold alone it fails the step; played
        /// again, a box more than the truck's room ends the game.
        /// </summary>
        [Fact]
        public void AWrongFruitFailsTheStepAndABoxOverTheCapacityEndsTheGame()
        {
            if (Isolated.Run(this))
                return;
            StartStoryLevel(1);
            Assert.True(Drive(0, 12, float.MaxValue, () => load.AmountLoaded == 1));
            Assert.Equal(Localization.Get("WRONG_LOAD"), HUDPanel.Instance.HudDisplay.InfoLabel.text);
            Park(1);
            StoryResultPanel result = WaitForResult();
            Assert.Equal(1, load.FruitSolds.GetFruitCount(FruitType.Orange));
            Assert.Equal(GameManager.GetTitleFromEndGameReason(EndGameReason.DutyNotDone), result.FailedReasonLabel.text);

            result.transform.Find("RetryButton").SendMessage("OnClick");
            Assert.True(StandInPlayer.RunUntil(() => loaded.Count(x => x == "MainLevel") == 2, 30));
            EnterLevel();
            DeliverApples();
            Assert.True(Drive(0, 12, float.MaxValue, () => GameManager.Instance.GameEnded));
            Assert.Equal(5, load.AmountLoaded);
            Assert.Equal(GameManager.GetTitleFromEndGameReason(EndGameReason.WrongLoadCapacityOver), WaitForResult().FailedReasonLabel.text);
        }

        /// <summary>
        /// The step's apples are sold and the truck moves on along the park place with the orange
        /// still on board, past the step's time: the met duties keep the step from failing.
        /// </summary>
        [Fact]
        public void AStepWhoseDutiesAreMetIsNotFailedWhenItsTimeRunsOut()
        {
            if (Isolated.Run(this))
                return;
            StartStoryLevel(1);
            StandInPlayer.RunUntil(() => Time.time - scenario.StartStepTime > 40, 1300);
            Assert.True(Drive(0, 12, float.MaxValue, () => load.AmountLoaded == 3));
            Park(1);
            Assert.True(StandInPlayer.RunUntil(() => load.FruitSolds.GetFruitCount(FruitType.Apple) == 2, 30));
            Assert.True(Drive(6, 1, float.MaxValue, () => RestoreGameMessage.ShowingMessage || Time.time - scenario.StartStepTime > 64));
            Assert.False(RestoreGameMessage.ShowingMessage);
            Assert.Equal(1, load.AmountLoaded);
            Assert.True(Drive(6, 1, 0, () => load.Parked));
            CloseDutyMessage();
            Assert.Equal(1, scenario.CurrentStepIndex);
        }
    }
}
