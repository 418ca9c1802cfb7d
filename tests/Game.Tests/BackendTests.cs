using System;
using System.Collections.Generic;
using System.Net;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BackendTests
    {
        [Fact]
        public void SplashWaitsForThePriceListFromTheServerAndTimeComesFromTheServer()
        {
            if (Isolated.Run(this))
                return;
            using (BackendServer server = new BackendServer().Start())
            {
                DateTimeOffset serverTime = new DateTimeOffset(2026, 3, 1, 8, 30, 0, TimeSpan.Zero);
                server.Clock = () => serverTime;
                List<string> loaded = TestPlayer.StartMenu(serverUrl: server.BaseUrl);
                Assert.True(ShopPrices.PriceList["gems"]["packs"].ContainsKey("gem_pack_6"));
                Assert.Contains(server.Requests, r => r.Route.Equals("users/shop", StringComparison.OrdinalIgnoreCase) && r.Body == "storename=" + VersionCheck.marketName);

                TimeRequest.TimeData time = null;
                HttpStatusCode status = 0;
                new TimeRequest((code, resp) => { status = code; time = resp; }).Fire();
                Assert.True(StandInPlayer.RunUntil(() => time != null, 300));
                Assert.Equal(HttpStatusCode.OK, status);
                Assert.Equal(serverTime.UtcDateTime, time.time.ToUniversalTime());
            }
        }

        [Fact]
        public void WithNoServerTheSplashEndsOnTheDefaultPriceListWithTheDatabasesAndARequestShowsNoConnection()
        {
            if (Isolated.Run(this))
                return;
            List<string> loaded = TestPlayer.StartMenu();
            Assert.Equal(new[] { "CheckPermissions", "Splash", "MainMenu" }, loaded);
            Assert.Equal("MainMenu", LevelChange.LoadedLevelName);
            Assert.Equal(5, CarDatabase.Instance.CarsData.Length);
            Assert.Equal(2, CharacterDatabase.Instance.Characters.Length);
            Assert.Equal(4, MissionDatabase.Instance.Missions.Length);
            Assert.Equal(" 2,450", ShopPrices.PriceList["gems"]["packs"]["gem_pack_1"].Price);
            Assert.False(ShopPrices.PriceList["gems"]["packs"].ContainsKey("gem_pack_6"));

            HttpStatusCode status = 0;
            new TimeRequest((code, resp) => status = code).Fire();
            Assert.True(StandInPlayer.RunUntil(() => status != 0, 600));
            Assert.Equal(HttpStatusCode.InternalServerError, status);
            Assert.NotNull(GameObject.Find("NoInternetConnectionUI(Clone)"));
        }
    }
}
