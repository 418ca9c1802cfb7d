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
        public void FirstSceneLoadsSplashThenMainMenuWithTheDatabases()
        {
            if (Isolated.Run(this))
                return;
            List<string> loaded = TestPlayer.Start();

            Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainMenu"), 300));
            Assert.Equal(new[] { "CheckPermissions", "Splash", "MainMenu" }, loaded);
            Assert.Equal("MainMenu", LevelChange.LoadedLevelName);
            Assert.Equal(5, CarDatabase.Instance.CarsData.Length);
            Assert.Equal(2, CharacterDatabase.Instance.Characters.Length);
            Assert.Equal(4, MissionDatabase.Instance.Missions.Length);
        }

        [Fact]
        public void SplashWaitsWhileAStartUpJobHoldsTheLock()
        {
            if (Isolated.Run(this))
                return;
            List<string> loaded = TestPlayer.Start();
            SplashController.LockLevel++;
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
        public void RestartReadsTheSavedCoinsAndAnotherUserGetsDefaults()
        {
            string data = TestPlayer.NewDataFolder();
            Assert.Contains("Coins: 25100", TestPlayer.RunHost("--data", data, "--until", "MainMenu", "--give-coins", "100"));
            Assert.Contains("Coins: 25100", TestPlayer.RunHost("--data", data, "--until", "MainMenu"));

            string prefsPath = Path.Combine(data, "PlayerPrefs.json");
            JObject prefs = JObject.Parse(File.ReadAllText(prefsPath));
            prefs["strings"]["UserName"] = "another-user";
            File.WriteAllText(prefsPath, prefs.ToString());
            Assert.Contains("Coins: 25000", TestPlayer.RunHost("--data", data, "--until", "MainMenu"));
        }

        [Fact]
        public void DecryptingWithAnotherKeyThrows()
        {
            byte[] encrypted = SecurityHelper.Encrypt(new byte[] { 1, 2, 3 }, "a" + FileHelper.PublicPassword);

            Assert.Equal(new byte[] { 1, 2, 3 }, SecurityHelper.Decrypt(encrypted, "a" + FileHelper.PublicPassword));
            Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(() => SecurityHelper.Decrypt(encrypted, "b" + FileHelper.PublicPassword));
        }
    }
}
