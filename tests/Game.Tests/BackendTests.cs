/*
 * Starts the menu against a local BackendServer, a bare HttpListener or no server at all, then
 * fires game requests and drives frames with StandInPlayer.RunUntil until their callbacks report.
 * Each test first calls Isolated.Run and returns when it gives true, so the body runs only where
 * it gives false. Callbacks write into locals that the RunUntil conditions poll, so each local is
 * reset to its zero value before the request meant to change it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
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
                // The clock is fixed so that the time the game receives can be compared with one
                // exact value below.
                server.Clock = () => serverTime;
                TestPlayer.StartMenu(serverUrl: server.BaseUrl);
                // gem_pack_6 is not in the default list (the no-server test checks this), so
                // finding it shows that the splash applied the server's price list.
                Assert.True(ShopPrices.PriceList["gems"]["packs"].ContainsKey("gem_pack_6"));
                Assert.Contains(server.Requests, r => r.Route.Equals("users/shop", StringComparison.OrdinalIgnoreCase) && r.Body == "storename=" + VersionCheck.marketName);

                TimeRequest.TimeData time = null;
                HttpStatusCode status = 0;
                new TimeRequest((code, resp) => { status = code; time = resp; }).Fire();
                // The result of RunUntil is asserted, so a request that never calls back fails
                // here rather than later on a null time.
                Assert.True(StandInPlayer.RunUntil(() => time != null, 300));
                Assert.Equal(HttpStatusCode.OK, status);
                // Both sides are compared in UTC, so the check does not depend on the machine's
                // time zone.
                Assert.Equal(serverTime.UtcDateTime, time.time.ToUniversalTime());

                bool answered = false;
                new ManageAdsRequest((code, resp) => answered = true).SetData("cafe+bazaar").Fire();
                Assert.True(StandInPlayer.RunUntil(() => answered, 300));
                // The store name holds a plus sign, so this checks that the value survives being
                // written into the form body and read back by ParseForm.
                Assert.Contains(server.Requests, r => r.Route == "users/adsagency" && BackendServer.ParseForm(r.Body)["storename"] == "cafe+bazaar");
            }
        }

        [Fact]
        public void ARequestThatTheServerAnswersWithItsErrorOrLeavesUnansweredEndsWithThatStatus()
        {
            if (Isolated.Run(this))
                return;
            // Binding to port 0 lets the OS pick a free port, and the listener is stopped at once
            // so HttpListener can take that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            bool answer = true;
            using (HttpListener server = new HttpListener())
            {
                server.Prefixes.Add(url);
                server.Start();
                // While answer is true, every request gets HttpListener's default 200 status and a
                // body holding only an error field. Once answer is false, requests are accepted
                // but left unanswered. The loop ends only when GetContextAsync fails after the
                // using block closes the listener.
                Task.Run(async () =>
                {
                    while (true)
                    {
                        HttpListenerContext context = await server.GetContextAsync();
                        if (answer)
                            context.Response.Close(Encoding.UTF8.GetBytes("{\"error\":1}"), false);
                    }
                });
                TestPlayer.StartMenu(serverUrl: url);

                HttpStatusCode status = 0;
                new TimeRequest((code, resp) => status = code).Fire();
                Assert.True(StandInPlayer.RunUntil(() => status != 0, 300));
                // The status sent was 200, yet the error field in the body is expected to reach
                // the callback as InternalServerError.
                Assert.Equal(HttpStatusCode.InternalServerError, status);

                answer = false;
                status = 0;
                // The unanswered request must end through its own timeout of 100, within the 300
                // allowed to RunUntil.
                new TimeRequest((code, resp) => status = code).Fire(timeout: 100);
                Assert.True(StandInPlayer.RunUntil(() => status != 0, 300));
                Assert.Equal(HttpStatusCode.RequestTimeout, status);
            }
        }

        [Fact]
        public void WithNoServerTheSplashEndsOnTheDefaultPriceListWithTheDatabasesAndARequestShowsNoConnection()
        {
            if (Isolated.Run(this))
                return;
            // With no serverUrl, the returned list gives the scenes loaded, in order.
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
            // The limit here is 600, twice that of the other waits, for a request that has nowhere
            // to connect.
            Assert.True(StandInPlayer.RunUntil(() => status != 0, 600));
            Assert.Equal(HttpStatusCode.InternalServerError, status);
            // A failed connection also opens the no-connection dialog, found by the name of its
            // instantiated clone.
            Assert.NotNull(GameObject.Find("NoInternetConnectionUI(Clone)"));
        }
    }
}
