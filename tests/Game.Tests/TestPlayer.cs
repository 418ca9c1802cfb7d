using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the game in this process through the host's scene builders, or runs the host as a
    /// separate process (a restart of the game).
    /// </summary>
    public static class TestPlayer
    {
        /// <summary>
        /// The data folder that a test's runs in separate load contexts share: a second run on it
        /// is the game's next start.
        /// </summary>
        public static string SharedDataFolder
        {
            get { return Environment.GetEnvironmentVariable("GAME_TESTS_SHARED_DATA"); }
            set { Environment.SetEnvironmentVariable("GAME_TESTS_SHARED_DATA", value); }
        }

        public static string NewDataFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Starts the game through the host's scene builders. Call it inside Isolated.Run, so that
        /// the game's static state is new as in a new process. Unless tutorials is asked for, the
        /// profile is saved with its lessons learned before the first scene loads, so the game goes
        /// to the main menu as for a player who has had them. The random draws (traffic, obstacles,
        /// box places) are the same in every run.
        /// </summary>
        public static List<string> Start(string dataFolder = null, string serverUrl = "http://127.0.0.1:9/", bool tutorials = false)
        {
            UnityEngine.Random.InitState(7);
            Host.Scenes.ServerUrl = serverUrl;
            StandInPlayer.SetDataPath(dataFolder ?? NewDataFolder());
            if (!tutorials)
                SaveLessonsLearned();
            Host.Scenes.Register();
            List<string> loaded = new List<string>();
            SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
            StandInPlayer.LoadFirstScene();
            return loaded;
        }

        static void SaveLessonsLearned()
        {
            UserProfile profile = UserManager.Instance.userProfile;
            profile.PrimaryLearned = profile.TutorialLevelLearned = profile.BasicLearnsCompleted = true;
            profile.GarageLearned = profile.BuyCarLearned = profile.UpgradeLearned = profile.Level1Learned = true;
            profile.GameEventsTrained = profile.HealthTrained = profile.ParkPlaceTrained = profile.LowSpeedTrained = true;
            UserManager.Instance.SaveToFile();
        }

        /// <summary>
        /// Starts the game as Start does and waits for the main menu.
        /// </summary>
        public static List<string> StartMenu(string dataFolder = null, string serverUrl = "http://127.0.0.1:9/")
        {
            List<string> loaded = Start(dataFolder, serverUrl);
            Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainMenu"), 600));
            return loaded;
        }

        /// <summary>
        /// From the home panel that the main menu opens on, taps the garage's button; returns the
        /// garage.
        /// </summary>
        public static Transform OpenGarage()
        {
            Transform root = LevelDataView.Instance.transform;
            Assert.True(StandInPlayer.RunUntil(() => root.Find("HomePanel").gameObject.activeSelf, 60));
            root.Find("HomePanel/GarageButton").SendMessage("OnClick");
            Transform garage = root.Find("GaragePanel");
            Assert.True(StandInPlayer.RunUntil(() => garage.gameObject.activeSelf, 60));
            return garage;
        }

        /// <summary>
        /// From the start of the game, goes to MainLevel through the garage's endless button and
        /// the level selector's start button, with manual gas, closes the missions' box and returns
        /// the player's truck.
        /// </summary>
        public static GameObject StartEndlessGame(List<string> loaded)
        {
            Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainMenu"), 600));
            GameSettings.Data.AccerationType = AccelerationType.Manual;
            OpenGarage().Find("EndlessModeButton").SendMessage("OnClick");
            StandInPlayer.RunFrames(2);
            LevelDataView.Instance.transform.Find("LevelSelectorPanel/StartButton").SendMessage("OnClick");
            Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainLevel"), 30));
            EzDutyMessageBox missions = null;
            Assert.True(StandInPlayer.RunUntil(() => (missions = UnityEngine.Object.FindObjectOfType<EzDutyMessageBox>()) != null && missions.OkButton.Button.isEnabled, 90));
            missions.CenterButton.SendMessage("OnClick");
            StandInPlayer.RunFrames(5);
            return GameObject.FindWithTag("Player");
        }

        /// <summary>
        /// Taps the story level's duty box once its OK is free, then the missions' box.
        /// </summary>
        public static void CloseLevelMessages()
        {
            EzDutyMessageBox box = null;
            Assert.True(StandInPlayer.RunUntil(() => (box = UnityEngine.Object.FindObjectOfType<EzDutyMessageBox>()) != null && box.OkButton.Button.isEnabled, 300));
            box.CenterButton.SendMessage("OnClick");
            StandInPlayer.RunFrames(2);
            UnityEngine.Object.FindObjectOfType<EzMissionMessageBox>().CenterButton.transform.Find("OkButton").SendMessage("OnClick");
            StandInPlayer.RunFrames(2);
        }

        /// <summary>
        /// The car buy box on screen: the message box with a buy button.
        /// </summary>
        public static EzMessageBox BuyBox()
        {
            return UnityEngine.Object.FindObjectsOfType<EzMessageBox>().First(box => box.BuyButton != null);
        }

        /// <summary>
        /// The exceptions that the game logs from now on.
        /// </summary>
        public static List<string> LoggedExceptions()
        {
            List<string> errors = new List<string>();
            Application.logMessageReceived += (message, stack, type) =>
            {
                if (type == LogType.Exception)
                    errors.Add(message);
            };
            return errors;
        }

        public static string RunHost(params string[] args)
        {
            string dll = typeof(Host.Program).Assembly.Location;
            ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            info.ArgumentList.Add(dll);
            foreach (string arg in args)
                info.ArgumentList.Add(arg);
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, output + process.StandardError.ReadToEnd());
                return output;
            }
        }
    }
}
