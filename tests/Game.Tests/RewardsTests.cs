/*
 * Tests the menu's reward sources: achievements, the daily award, timed free gems, a channel
 * follow, the free-coin video and gem-priced cards. Each test sets up state, taps UI objects with
 * SendMessage("OnClick") and compares ItemMaster counts before and after. Tests that need server
 * time run a BackendServer whose Clock closes over a local variable, so reassigning that local
 * moves the time the server reports. ReloadMenu then makes the menu start again under the new
 * time. OpenFreeCoinVideo reaches the free-coin menu from either the home panel or the free-coin
 * menu itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using Soomla.Store;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class RewardsTests
    {
        /// <summary>
        /// Waits on the loaded list returned by TestPlayer.StartMenu. Clearing it first means an
        /// earlier MainMenu entry cannot satisfy the wait, and the test fails if the load takes
        /// more than 300 frames.
        /// </summary>
        static void ReloadMenu(List<string> loaded)
        {
            loaded.Clear();
            LevelChange.LoadLevelAsync("MainMenu");
            Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainMenu"), 300));
        }

        static int Count(ResourceType type)
        {
            return ItemMaster.GetItemCount(type);
        }

        [Fact]
        public void DrivingFiveKmFillsTheDistanceAchievementAndItsCardsClaimGivesTheRewardAndXpOnce()
        {
            // When Isolated.Run returns true the method returns here, so the steps below run only
            // on a false result.
            if (Isolated.Run(this))
                return;
            TestPlayer.StartMenu();
            int coins = Count(ResourceType.Coin), xp = Count(ResourceType.Xp);
            GameManager.Instance.GameMode = GameMode.Endless;
            // Distance 5.2 is past the 5 km goal, so the Go_5_KM card should show "5.2/5" with its
            // lock hidden.
            Achievements.Instance.Distance = 5.2f;

            TestPlayer.OpenGarage().Find("AchievementButton").SendMessage("OnClick");
            AchievementCard card = null;
            // The cards appear over several frames, so the lookup repeats for up to 120 frames and
            // keeps the match in card.
            Assert.True(StandInPlayer.RunUntil(() => (card = Object.FindObjectsOfType<AchievementCard>().FirstOrDefault(c => c.type == Achievements.NotificationType.Go_5_KM)) != null, 120));
            StandInPlayer.RunFrames(2);
            Assert.Equal("5.2/5", card.ProgressLabel.text);
            Assert.False(card.LockObj.activeSelf);
            // Two claim taps pay only once: coins rise by 500 and XP by 10, and data read back
            // through UpdateData marks the achievement Claimed.
            card.ClaimButton.SendMessage("OnClick");
            card.ClaimButton.SendMessage("OnClick");

            Assert.Equal(coins + 500, Count(ResourceType.Coin));
            Assert.Equal(xp + 10, Count(ResourceType.Xp));
            Achievements.Instance.UpdateData();
            Assert.True(Achievements.Instance.data[Achievements.NotificationType.Go_5_KM].Claimed);
        }

        [Fact]
        public void AnAchievementGotOutsideADriveIsSaved()
        {
            if (Isolated.Run(this))
                return;
            TestPlayer.StartMenu();
            // Called from the menu with no drive running; reading back through UpdateData shows
            // the Got flag set.
            Achievements.Instance.AllDriversBuy();
            Achievements.Instance.UpdateData();
            Assert.True(Achievements.Instance.data[Achievements.NotificationType.Buy_All_Drivers].Got);
        }

        [Fact]
        public void TheDailyAwardShowsOnTheFirstStartOfADayGivesTheItemAndIsRefusedASecondTime()
        {
            if (Isolated.Run(this))
                return;
            using (BackendServer server = new BackendServer().Start())
            {
                DateTimeOffset now = new DateTimeOffset(2026, 3, 1, 9, 0, 0, TimeSpan.Zero);
                // Clock reads now on each call, so the later assignments to now move the server's
                // time.
                server.Clock = () => now;
                List<string> loaded = TestPlayer.StartMenu(serverUrl: server.BaseUrl);
                DailyAwards daily = Object.FindObjectOfType<DailyAwards>();
                // On the first start no award is offered: Multiplier settles at 0 and the award
                // panel stays hidden.
                Assert.True(StandInPlayer.RunUntil(() => daily.Multiplier == 0, 300));
                Assert.False(daily.DailyAwardUIObj.activeSelf);

                // One day later the reloaded menu shows the panel with multiplier "1".
                now = now.AddDays(1);
                ReloadMenu(loaded);
                daily = Object.FindObjectOfType<DailyAwards>();
                Assert.True(StandInPlayer.RunUntil(() => daily.DailyAwardUIObj.activeSelf, 300));
                Assert.Equal("1", daily.MultiplierLabel.text);
                int coins = Count(ResourceType.Coin), gems = Count(ResourceType.Gem);
                DailyAwardItem item = daily.Items[1];
                // Items[1] is tapped before Items[0]; the checks below show that only the first
                // tap pays.
                item.SendMessage("OnClick");
                daily.Items[0].SendMessage("OnClick");
                // The amount is the text after the first 'X' in the label; for example "X250"
                // splits into "" and "250", giving 250.
                int amount = int.Parse(item.GottenCountLabel.text.Split('X')[1]);
                // The chosen item's resource rises by exactly that amount, and coins plus gems
                // together rise by it once, so the second tap gave nothing.
                Assert.Equal(amount, Count(item.logicType) - (item.logicType == ResourceType.Coin ? coins : gems));
                Assert.Equal(coins + gems + amount, Count(ResourceType.Coin) + Count(ResourceType.Gem));

                // A second start on the same day hides the award again.
                ReloadMenu(loaded);
                daily = Object.FindObjectOfType<DailyAwards>();
                Assert.True(StandInPlayer.RunUntil(() => daily.Multiplier == 0, 300));
                Assert.False(daily.DailyAwardUIObj.activeSelf);
            }
        }

        [Fact]
        public void TheFreeGemsTimerGivesGemsOnlyWhenSixHoursHavePassedByServerTime()
        {
            if (Isolated.Run(this))
                return;
            using (BackendServer server = new BackendServer().Start())
            {
                // start stays fixed and now is moved relative to it.
                DateTimeOffset start = new DateTimeOffset(2026, 3, 1, 9, 0, 0, TimeSpan.Zero), now = start;
                server.Clock = () => now;
                List<string> loaded = TestPlayer.StartMenu(serverUrl: server.BaseUrl);
                TimelyAward timely = Object.FindObjectOfType<TimelyAward>();
                Assert.True(StandInPlayer.RunUntil(() => timely.timeLabel.enabled, 300));
                int gems = Count(ResourceType.Gem);

                // At five hours the claim button is disabled, and calling OnClaimButton directly
                // still adds no gems over 30 frames.
                now = start.AddHours(5);
                ReloadMenu(loaded);
                timely = Object.FindObjectOfType<TimelyAward>();
                Assert.True(StandInPlayer.RunUntil(() => timely.timeLabel.enabled, 300));
                Assert.False(timely.button.isEnabled);
                timely.OnClaimButton();
                StandInPlayer.RunFrames(30);
                Assert.Equal(gems, Count(ResourceType.Gem));

                // At 6.1 hours, past the six-hour mark, the button becomes enabled. A tap adds 2
                // gems and then disables the button again.
                now = start.AddHours(6.1);
                ReloadMenu(loaded);
                timely = Object.FindObjectOfType<TimelyAward>();
                Assert.True(StandInPlayer.RunUntil(() => timely.button.isEnabled, 300));
                timely.button.SendMessage("OnClick");
                Assert.True(StandInPlayer.RunUntil(() => Count(ResourceType.Gem) == gems + 2, 300));
                Assert.False(timely.button.isEnabled);
            }
        }

        [Fact]
        public void FollowingAChannelGivesItsCoinsOnce()
        {
            if (Isolated.Run(this))
                return;
            TestPlayer.StartMenu();
            FreeCoinMenu menu = OpenFreeCoinVideo().GetComponentInParent<FreeCoinMenu>();
            int coins = Count(ResourceType.Coin);
            // Takes the menu entry whose type is PrizeType.Instagram.
            FreeCoinItemUnitScr insta = menu.FreeCoinItems.First(item => item.type == FreeCoinItemUnitScr.PrizeType.Instagram);

            // Two taps add 1000 coins only once and switch the entry's label to "FOLLOWING".
            insta.SendMessage("OnClick");
            insta.SendMessage("OnClick");
            Assert.Equal(coins + 1000, Count(ResourceType.Coin));
            Assert.Equal("FOLLOWING", insta.followLable.text);
        }

        /// <summary>
        /// From the home panel that the menu opens on, or home with the back button from the
        /// free-coin menu, taps the home panel's free-coins button.
        /// </summary>
        static ShowVideoAdsAwards OpenFreeCoinVideo()
        {
            // The home panel is looked up including inactive objects, because it may be hidden
            // behind the free-coin menu. Twenty frames pass before its active state is checked.
            UIRoot root = Object.FindObjectOfType<UIRoot>();
            HomePanel home = root.GetComponentInChildren<HomePanel>(true);
            StandInPlayer.RunFrames(20);
            if (!home.gameObject.activeSelf)
                GameObject.Find("BackButton").SendMessage("OnClick");
            home.transform.Find("FreeCoinsButton").SendMessage("OnClick");
            FreeCoinMenu menu = root.GetComponentInChildren<FreeCoinMenu>(true);
            // Waits up to 60 frames for the free-coin menu to become active, then returns its
            // video component.
            Assert.True(StandInPlayer.RunUntil(() => menu.gameObject.activeSelf, 60));
            return menu.GetComponentInChildren<ShowVideoAdsAwards>();
        }

        [Fact]
        public void TheFreeCoinsVideoGivesItsCoinsAndStartsItsThreeHourCooldown()
        {
            if (Isolated.Run(this))
                return;
            using (BackendServer server = new BackendServer().Start())
            {
                TestPlayer.StartMenu(serverUrl: server.BaseUrl);
                ShowVideoAdsAwards video = OpenFreeCoinVideo();
                UIButton button = video.GetComponent<UIButton>();
                // Tapping waits until the status text reads FREE_COIN, for up to 300 frames.
                Assert.True(StandInPlayer.RunUntil(() => video.statusLable.text == "FREE_COIN", 300));
                int coins = Count(ResourceType.Coin);

                // One watch adds 1000 coins, counts one watched ad and disables the button.
                // Reopening the menu keeps the button disabled, with a timer just under three
                // hours such as "2:59:58".
                button.SendMessage("OnClick");
                Assert.True(StandInPlayer.RunUntil(() => Count(ResourceType.Coin) == coins + 1000, 60));
                Assert.Equal(1, UserManager.Instance.userProfile.TotalVidoeAdWatched);
                Assert.False(button.isEnabled);
                OpenFreeCoinVideo();
                StandInPlayer.RunFrames(2);
                Assert.False(button.isEnabled);
                Assert.StartsWith("2:59:", video.TimeLabel.text);
            }
        }

        [Fact]
        public void WithoutTheAdsConfigTheVideoIsRefusedAsNoInternet()
        {
            if (Isolated.Run(this))
                return;
            TestPlayer.StartMenu();
            ShowVideoAdsAwards video = OpenFreeCoinVideo();
            // With no BackendServer started, the status turns to NO_INTERNET_CONNECTION within 600
            // frames and the button stays disabled.
            Assert.True(StandInPlayer.RunUntil(() => video.statusLable.text == "NO_INTERNET_CONNECTION", 600));
            Assert.False(video.GetComponent<UIButton>().isEnabled);

            // result starts as Completed, so the assertion passes only if the callback ran before
            // ShowVideoAdUnskippable returned and reported NoInternet.
            ZenvoTor.Advertisment.VideoAdResult result = ZenvoTor.Advertisment.VideoAdResult.Completed;
            ZenvoTor.Advertisment.VideoAdController.ShowVideoAdUnskippable((r, message) => result = r);
            Assert.Equal(ZenvoTor.Advertisment.VideoAdResult.NoInternet, result);
        }

        [Fact]
        public void AGemCardTakesTheGemsAndGivesTheItemAndWithTooFewGemsOffersTheShopsGemTab()
        {
            if (Isolated.Run(this))
                return;
            TestPlayer.StartMenu();
            GlobalBuyCard card = Object.FindObjectOfType<GlobalBuyCard>();
            // Starting from 15 gems, the first buy leaves 5, so the card costs 10 gems and gives
            // 1000 coins. At the second tap 5 gems is too few.
            UserResource.Instance.GemCount = 15;
            int coins = Count(ResourceType.Coin);

            card.SendMessage("OnClick");
            Assert.Equal(5, Count(ResourceType.Gem));
            Assert.Equal(coins + 1000, Count(ResourceType.Coin));

            card.SendMessage("OnClick");
            StandInPlayer.RunFrames(2);
            // The message box's centre button leaves the gems at 5 and opens the shop with its
            // GemTab active.
            Object.FindObjectOfType<EzMessageBox>().CenterButton.SendMessage("OnClick");
            Assert.Equal(5, Count(ResourceType.Gem));
            Assert.True(GameObject.Find("GemTab").activeSelf);
        }
    }
}
