/*
 * Drives the game through a test player to check its outside services: restoring another player's
 * cloud save, scheduling inactivity notifications and an alarm at start, and reporting analytics
 * to two services. Each test goes on only when Isolated.Run(this) returns false. It then starts
 * the game through TestPlayer and advances frames with StandInPlayer.RunUntil or RunFrames.
 * RunUntil's result tells whether the condition held within its frame budget. Assertions read what
 * was recorded in AndroidNotificationCenter.Scheduled, AndroidDevice.Calls, Analytics.Events and
 * Answers.Events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Fabric.Answers;
using GameServer;
using Newtonsoft.Json;
using Unity.Notifications.Android;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

namespace Game.Tests
{
    public class ServicesTests
    {
        [Fact]
        public void ACloudSaveOfAnotherPlayerIsOfferedAndYesRestoresIt()
        {
            // The body below runs only where Isolated.Run returns false; a true result ends this
            // call at once.
            if (Isolated.Run(this))
                return;
            string data = TestPlayer.NewDataFolder();
            string folder = Path.Combine(data, "SavedGames", "HighwayRacer2");
            Directory.CreateDirectory(folder);
            // Entry names map to JSON text. The profile carries another player's UniqueId and the
            // resource entry holds 777 coins, which the last assertions look for after the
            // restore.
            Dictionary<string, string> save = new Dictionary<string, string>
            {
                { "Profile.data", "{\"id\":5,\"UniqueId\":\"other-player\",\"XP\":40,\"BasicLearnsCompleted\":true}" },
                { "UserResource_Data", "{\"Coin\":777,\"Gem\":3,\"purchasedGem\":false}" },
            };
            // The whole map is serialized to JSON and written as UTF-16 bytes (Encoding.Unicode)
            // to a file named data, next to metadata.json, in the folder the game starts on.
            File.WriteAllBytes(Path.Combine(folder, "data"), Encoding.Unicode.GetBytes(JsonConvert.SerializeObject(save)));
            File.WriteAllText(Path.Combine(folder, "metadata.json"), "{\"Description\":\"Saved game\"}");

            // The using block disposes the server when the test ends, whether the assertions pass
            // or fail.
            using (BackendServer server = new BackendServer().Start())
            {
                List<string> loaded = TestPlayer.Start(data, server.BaseUrl);
                // Sign-in takes its splash lock only once the connection check has answered, so the
                // test holds the splash until the question is up, then lets go.
                SplashController.LockLevel++;
                EzMessageBox box = null;
                // Waits up to 300 frames for any message box and keeps it in box for the title
                // check and the later click.
                Assert.True(StandInPlayer.RunUntil(() => (box = UnityEngine.Object.FindObjectOfType<EzMessageBox>()) != null, 300));
                Assert.Equal("GOOGLE_RESTORE", box.TitleLabel.text);
                SplashController.LockLevel--;
                // After the lock is released, 30 more frames with the question still open must not
                // load the main menu, so the question alone holds the start.
                StandInPlayer.RunFrames(30);
                Assert.DoesNotContain("MainMenu", loaded);

                // The center button answers yes. The restore then loads the main menu, puts the
                // saved 777 coins in UserResource and keeps the other player's id as OldUniqueId.
                box.CenterButton.SendMessage("OnClick");
                Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainMenu"), 300));
                Assert.Equal(777, (int)UserResource.Instance.CoinCount);
                Assert.Equal("other-player", UserManager.Instance.userProfile.OldUniqueId);
            }
        }

        [Fact]
        public void TheStartSchedulesTheInactivityNotificationsAndTheAlarm()
        {
            if (Isolated.Run(this))
                return;
            TestPlayer.StartMenu();

            // Ids 200 to 203 are compared after sorting, so the order they were scheduled in does
            // not matter; each must also be on the default channel.
            Assert.Equal(new[] { 200, 201, 202, 203 }, AndroidNotificationCenter.Scheduled.Select(n => n.Id).OrderBy(id => id));
            Assert.All(AndroidNotificationCenter.Scheduled, n => Assert.Equal(ChannelIdManager.DEFAULT_CHANNEL_ID, n.ChannelId));
            // Fire time minus now, in days. The 0.1-day margin on each side of 30 absorbs the time
            // passed between scheduling and this line.
            double days = (AndroidNotificationCenter.Scheduled.Single(n => n.Id == 203).Notification.FireTime - DateTime.Now).TotalDays;
            Assert.InRange(days, 29.9, 30.1);
            Assert.Contains(AndroidDevice.Calls, c => c.Method == "StartAlarm");
        }

        [Fact]
        public void AnalyticsReportTheUserAndEventsToBothServices()
        {
            if (Isolated.Run(this))
                return;
            List<string> loaded = TestPlayer.Start(tutorials: true);
            // With manual acceleration the first lesson waits for the gas button, so pressing it
            // completes the Accelerating step.
            GameSettings.Data.AccerationType = AccelerationType.Manual;
            Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainLevel"), 600));
            string user = GameManager.Instance.UserName;
            TutorialPopUp popUp = HUDPanel.Instance.TutorialPopup;
            Assert.True(StandInPlayer.RunUntil(() => popUp.gameObject.activeSelf && popUp.MessageLabelLeft.text == "TUTORIAL_PUSH_ACCELERATE_BUTTON", 1500));

            HUDPanel.Instance.HudInput.GasButton.SendMessage("OnPress", true);
            Assert.True(StandInPlayer.RunUntil(() => !popUp.gameObject.activeSelf, 30));

            // Each service must have an event carrying the user name and a New_StepCompleted event
            // naming Accelerating.
            Assert.Contains(Analytics.Events, e => e.Data.Values.Contains(user));
            Assert.Contains(Answers.Events, e => e.Data.Values.Contains(user));
            Assert.Contains(Analytics.Events, e => e.Name == "New_StepCompleted" && e.Data.Values.Contains("Accelerating"));
            Assert.Contains(Answers.Events, e => e.Name == "New_StepCompleted" && e.Data.Values.Contains("Accelerating"));
        }
    }
}
