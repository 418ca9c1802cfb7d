using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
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
        /// the game's static state is new as in a new process. The tutorials are left out unless
        /// asked for, since they start on the fresh profile that most tests play. The random draws
        /// (traffic, obstacles, box places) are the same in every run.
        /// </summary>
        public static List<string> Start(string dataFolder = null, string serverUrl = "http://127.0.0.1:9/", bool tutorials = false)
        {
            UnityEngine.Random.InitState(7);
            Host.Scenes.Tutorials = tutorials;
            Host.Scenes.ServerUrl = serverUrl;
            StandInPlayer.SetDataPath(dataFolder ?? NewDataFolder());
            Host.Scenes.Register();
            List<string> loaded = new List<string>();
            SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
            StandInPlayer.LoadFirstScene();
            return loaded;
        }

        public static string RunHost(params string[] args)
        {
            string dll = typeof(Host.Program).Assembly.Location;
            ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            info.Environment["GAME_TUTORIALS"] = "0";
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
