/*
 * Checks start-up: the splash keeps the main menu back while SplashController.LockLevel is raised,
 * and a restart on a shared data folder reads the saved coins while a changed user name starts a
 * new profile.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashWaitsWhileAStartUpJobHoldsTheLock()
        {
            if (Isolated.Run(this))
                return;
            List<string> loaded = TestPlayer.Start();
            SplashController.LockLevel++;
            // The finally releases the lock even when the assertion fails, so the raised level
            // never outlives the test.
            try
            {
                StandInPlayer.RunFrames(30);
                Assert.DoesNotContain("MainMenu", loaded);
            }
            finally
            {
                SplashController.LockLevel--;
            }
            Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainMenu"), 30));
        }
    }

    public class SaveTests
    {
        [Fact]
        public void RestartReadsTheSavedCoinsAndAnotherUserStartsANewProfile()
        {
            // The shared folder is set first, so the BuyAkbar run and both host runs below use the
            // same data.
            string data = TestPlayer.SharedDataFolder = TestPlayer.NewDataFolder();
            Isolated.Run(new DriversTests(), nameof(DriversTests.BuyAkbar));
            // RunHost returns the host's output. Running until the main menu, it must report the
            // 20000 coins left by the purchase run.
            Assert.Contains("Coins: 20000", TestPlayer.RunHost("--data", data, "--until", "MainMenu"));

            string prefsPath = Path.Combine(data, "PlayerPrefs.json");
            JObject prefs = JObject.Parse(File.ReadAllText(prefsPath));
            // Changing the saved UserName in PlayerPrefs.json makes the next start see another
            // user: it reaches MainLevel and prints no coin count.
            prefs["strings"]["UserName"] = "another-user";
            File.WriteAllText(prefsPath, prefs.ToString());
            string output = TestPlayer.RunHost("--data", data, "--until", "MainLevel");
            Assert.Contains("Scene loaded: MainLevel", output);
            Assert.DoesNotContain("Coins:", output);
        }
    }
}
