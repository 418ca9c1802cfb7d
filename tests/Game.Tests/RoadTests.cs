/*
 * Tests the endless road while it runs: traffic behaviour, pickups, track and pool reuse, crashes
 * and police, incoming trucks, health items and a long drive. Each test starts an endless game,
 * keeps the player's truck, and moves time with StandInPlayer.RunFrames or RunUntil. RunUntil's
 * second argument is a frame limit, and its result is asserted true. Car takes a traffic car from
 * the manager's pool and sets its lane X, road Z and speed; x = -3 and x = 3 serve as the two side
 * lanes. Gas presses the HUD gas button and never releases it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RoadTests
    {
        static void Gas()
        {
            // Sends only the press; the button stays held for the rest of the test.
            HUDPanel.Instance.HudInput.GasButton.SendMessage("OnPress", true);
        }

        static TrafficAI Car(float x, float z, float speed)
        {
            // Sets position and speed, then calls ResetObject, and returns the car's TrafficAI.
            TrafficAI car = Object.FindObjectOfType<TrafficManager>().CarPool.Take().GetComponent<TrafficAI>();
            car.transform.position = new Vector3(x, 0, z);
            car.SetSpeed(speed);
            car.ResetObject();
            return car;
        }

        [Fact]
        public void TrafficKeepsItsLaneChangesLaneOrBrakesBehindASlowerCar()
        {
            // When Isolated.Run returns true the method returns here, so the steps below run only
            // on a false result.
            if (Isolated.Run(this))
                return;
            GameObject truck = TestPlayer.StartEndlessGame(TestPlayer.Start());
            float z = truck.transform.position.z;
            // In the right lane, a speed-9 car starts 20 units behind a speed-6 car and has room
            // to overtake. In the left lane, a speed-9 car starts 15 units behind a speed-6
            // blocker, with the right lane beside it taken by another car.
            TrafficAI slow = Car(3, z + 80, 6), overtaking = Car(3, z + 60, 9);
            TrafficAI blocker = Car(-3, z + 185, 6), braking = Car(-3, z + 170, 9), beside = Car(3, z + 170, 9);
            StandInPlayer.RunFrames(30);
            // After 30 frames the overtaking car has moved forward but is still in lane 3, and the
            // car beside the boxed-in one still drives at 9.
            Assert.True(overtaking.transform.position.z > z + 65 && overtaking.transform.position.x == 3);
            Assert.Equal(9, beside.GetComponent<Rigidbody>().velocity.z, 0.01);

            // The overtaking car ends in lane -3 ahead of the slow car. The boxed-in car instead
            // brakes below 6, staying in its lane behind the blocker.
            Assert.True(StandInPlayer.RunUntil(() => overtaking.transform.position.x == -3, 400));
            Assert.True(overtaking.transform.position.z > slow.transform.position.z);
            Assert.True(braking.Speed < 6);
            Assert.Equal(-3, braking.transform.position.x);
            Assert.True(braking.transform.position.z < blocker.transform.position.z);
        }

        [Fact]
        public void CoinsAndGemsPickedUpReachTheCounterAndTheWalletAtTheEnd()
        {
            if (Isolated.Run(this))
                return;
            GameObject truck = TestPlayer.StartEndlessGame(TestPlayer.Start());
            int coins = ItemMaster.GetItemCount(ResourceType.Coin), gems = ItemMaster.GetItemCount(ResourceType.Gem);
            // A coin with Value 10 and a coin and gem parked below z -100 are found. The big coin
            // and the gem are moved 20 and 40 units ahead of the truck, and the other coin stays
            // parked.
            Coin bigCoin = Object.FindObjectsOfType<Coin>().First(c => c.Value == 10);
            Coin parked = Object.FindObjectsOfType<Coin>().First(c => c.transform.position.z < -100);
            Gem gem = Object.FindObjectsOfType<Gem>().First(g => g.transform.position.z < -100);
            bigCoin.transform.position = truck.transform.position + Vector3.forward * 20;
            gem.transform.position = truck.transform.position + Vector3.forward * 40;
            StandInPlayer.RunFrames(20);
            // Within 20 frames the coin ahead animates and the parked one does not.
            Assert.True(bigCoin.GetComponent<Animator>().enabled);
            Assert.False(parked.GetComponent<Animator>().enabled);

            Gas();
            // The gem count rises during the drive. Picked coins go only to InGameCoin and the HUD
            // label, and the wallet's coin count stays unchanged until the game ends.
            Assert.True(StandInPlayer.RunUntil(() => ItemMaster.GetItemCount(ResourceType.Gem) == gems + 1, 200));
            int picked = GameManager.Instance.InGameCoin;
            Assert.True(picked >= 10);
            Assert.Equal(picked.ToString(), HUDPanel.Instance.HudDisplay.CoinLabel.text);
            Assert.Equal(coins, ItemMaster.GetItemCount(ResourceType.Coin));

            // Fuel 1 ends the game, after which the wallet has gained exactly InGameCoin.
            truck.GetComponent<CarFuelManager>().CurrentFuel = 1;
            Assert.True(StandInPlayer.RunUntil(() => GameManager.Instance.GameEnded, 300));
            Assert.Equal(coins + GameManager.Instance.InGameCoin, ItemMaster.GetItemCount(ResourceType.Coin));
        }

        [Fact]
        public void TrafficDensityRisesAndFallsInWavesAndObjectsLeftBehindGoBackToTheirPools()
        {
            if (Isolated.Run(this))
                return;
            GameObject truck = TestPlayer.StartEndlessGame(TestPlayer.Start());
            TrafficManager traffic = Object.FindObjectOfType<TrafficManager>();
            // Records NumberOfCarsPerTracks.Max at the start, then again whenever a placed track
            // finds it changed; repeated values are not added.
            List<int> density = new List<int> { traffic.NumberOfCarsPerTracks.Max };
            SeamlessTrackCreator.Instance.OnTrackPlaced += track =>
            {
                if (traffic.NumberOfCarsPerTracks.Max != density.Last())
                    density.Add(traffic.NumberOfCarsPerTracks.Max);
            };
            // Health 100 leaves room for crashes over the long drive.
            GameManager.Instance.CurrentHealth = 100;
            Gas();
            Assert.True(StandInPlayer.RunUntil(() => density.Count == 5, 1500));
            // Across five recorded values the maximum rises 0, 2, 4 and falls back 2, 0.
            Assert.Equal(new[] { 0, 2, 4, 2, 0 }, density);
            // At least four cars are ahead of the truck. The obstacle pool holds fewer objects
            // than CurrentTrackIndex plus NumberOfTracksInuse, and every obstacle in use is less
            // than 300 units behind the truck.
            Assert.True(Object.FindObjectsOfType<TrafficAI>().Count(car => car.transform.position.z > truck.transform.position.z) >= 4);
            Pool obstacles = ObstaclePlacer.Instance.ObjectPool;
            Assert.True(SeamlessTrackCreator.Instance.CurrentTrackIndex + SeamlessTrackCreator.Instance.NumberOfTracksInuse > obstacles.ObjectCount);
            Assert.All(obstacles.UsedIndexes.Keys, obstacle => Assert.True(obstacle.transform.position.z > truck.transform.position.z - 300));
        }

        [Fact]
        public void ACrashWithTrafficCostsHealthAndGivesAWantedStarAndPoliceArePlacedAtItsLevel()
        {
            if (Isolated.Run(this))
                return;
            GameObject truck = TestPlayer.StartEndlessGame(TestPlayer.Start());
            // The star slots are children of WantedStarRoot; the first one being inactive means no
            // stars yet.
            Transform stars = HUDPanel.Instance.HudDisplay.WantedStarRoot;
            Assert.False(stars.GetChild(0).gameObject.activeSelf);
            // A speed-1 car in lane 0, 30 units ahead, is hit once the truck drives.
            Car(0, truck.transform.position.z + 30, 1);
            Gas();
            Assert.True(StandInPlayer.RunUntil(() => GameManager.Instance.TotalWantedStars == 1, 150));
            // The crash leaves health at 2 and one accident, lights only the first star, and sets
            // the police placer to Low.
            Assert.Equal(2, GameManager.Instance.CurrentHealth);
            Assert.Equal(1, GameManager.Instance.TotalAccidentTimes);
            Assert.True(stars.GetChild(0).gameObject.activeSelf && !stars.GetChild(1).gameObject.activeSelf);
            Assert.Equal(ObjectPlacer.PlacementLevel.Low, Object.FindObjectOfType<PolicePlacer>().Setting.PlacementLevel);

            // Health is raised again while waiting for a police car ahead of the truck. That car
            // must pass speed 20, and the star must go out within 600 frames.
            GameManager.Instance.CurrentHealth = 100;
            PoliceManager police = null;
            Assert.True(StandInPlayer.RunUntil(() => (police = Object.FindObjectsOfType<PoliceManager>().FirstOrDefault(p => p.transform.position.z > truck.transform.position.z)) != null, 450));
            Assert.True(StandInPlayer.RunUntil(() => police.GetComponent<Rigidbody>().velocity.z > 20, 300));
            Assert.True(StandInPlayer.RunUntil(() => !stars.GetChild(0).gameObject.activeSelf, 600));
        }

        [Fact]
        public void ACrashedCarStaysStillWhenTheCarBehindScansIt()
        {
            if (Isolated.Run(this))
                return;
            GameObject truck = TestPlayer.StartEndlessGame(TestPlayer.Start());
            float z = truck.transform.position.z;
            // Two slow cars start in opposite lanes. After 20 frames the rear one is moved 3 units
            // straight behind the front one, so it must crash within 5 frames.
            TrafficAI front = Car(-3, z + 60, 1), rear = Car(3, z + 57, 1);
            StandInPlayer.RunFrames(20);
            rear.transform.position = front.transform.position - Vector3.forward * 3;
            Assert.True(StandInPlayer.RunUntil(() => rear.IsCrashed, 5));
            float crashedAt = rear.transform.position.z;
            // A speed-9 car 12 units behind in the same lane must brake or change lane. Thirty
            // frames later the crashed car is still crashed and has not moved.
            TrafficAI behind = Car(-3, crashedAt - 12, 9);
            Assert.True(StandInPlayer.RunUntil(() => behind.isBraking || behind.IsChangingLine, 150));
            StandInPlayer.RunFrames(30);
            Assert.True(rear.IsCrashed && rear.transform.position.z == crashedAt);
        }

        [Fact]
        public void AnIncomingTruckShowsItsLaneAlarmAndThenDrivesIn()
        {
            if (Isolated.Run(this))
                return;
            GameObject truck = TestPlayer.StartEndlessGame(TestPlayer.Start());
            CarIncoming incoming = SpecialEventManager.Instance.TruckIncoming;
            GameObject[] lines = TruckAlarmManager.Instance.Lines;
            // Once the truck event starts, the HUD alarm shows and Lines[CurrentLineIndex + 1] is
            // lit.
            Assert.True(StandInPlayer.RunUntil(() => incoming.IsComming, 600));
            Assert.True(HUDPanel.Instance.AlarmSprite.gameObject.activeSelf);
            Assert.True(lines[incoming.CurrentLineIndex + 1].activeSelf);
            IncomingCarAI car = incoming.GetComponentInChildren<IncomingCarAI>();
            // The incoming car starts below z -100. It then drives more than 20 units past the
            // truck, at the lane's X from TrafficChangeLineAI.LinesX.
            Assert.True(car.transform.position.z < -100);

            Assert.True(StandInPlayer.RunUntil(() => car.transform.position.z > truck.transform.position.z + 20, 400));
            Assert.Equal(TrafficChangeLineAI.LinesX[incoming.CurrentLineIndex], car.transform.position.x);
            // After the alarm hides, no line stays lit. The dodge count is 1 only if the truck was
            // not in the player's lane, and the per-game maximum in the achievement data matches
            // it.
            Assert.True(StandInPlayer.RunUntil(() => !HUDPanel.Instance.AlarmSprite.gameObject.activeSelf, 60));
            Assert.DoesNotContain(lines, line => line.activeSelf);
            Assert.Equal(incoming.IsOnPlayerLine() ? 0 : 1, GameManager.Instance.TotalDodgeTrucks);
            Assert.Equal(GameManager.Instance.TotalDodgeTrucks, Achievements.Instance.data.MaxDodgeTruckInOneGame);
        }

        [Fact]
        public void TheBigCoinPlacerPutsAHeartOnTheRoadAndPickingItUpGivesAHealth()
        {
            if (Isolated.Run(this))
                return;
            GameObject truck = TestPlayer.StartEndlessGame(TestPlayer.Start());
            GameManager.Instance.CurrentHealth = 100;
            Gas();
            HealthItem heart = null;
            // Looks up to 4500 frames for a HealthItem among the big-coin pool's used objects that
            // is more than 30 units ahead. Its grandparent must be named BigCoin_Places.
            Assert.True(StandInPlayer.RunUntil(() => (heart = BigCoinPlacer.Instance.ObjectPool.UsedIndexes.Keys.Select(o => o.GetComponent<HealthItem>()).FirstOrDefault(h => h != null && h.transform.position.z > truck.transform.position.z + 30)) != null, 4500));
            Assert.Equal("BigCoin_Places", heart.transform.parent.parent.name);
            Assert.True(StandInPlayer.RunUntil(() => heart.transform.position.z < truck.transform.position.z + 8, 600));
            int health = GameManager.Instance.CurrentHealth;
            // Once the heart is within 8 units, the truck is put 4 units behind it at its X, and
            // health must rise by exactly one within 60 frames.
            truck.transform.position = new Vector3(heart.transform.position.x, 0, heart.transform.position.z - 4);
            Assert.True(StandInPlayer.RunUntil(() => GameManager.Instance.CurrentHealth == health + 1, 60));
        }

        /// <summary>
        /// The police comes in its wave, and five kilometres, many times the tracks that the road
        /// holds at once, go by with the road's pools giving out no more than they hold.
        /// </summary>
        [Fact]
        public void ThePoliceComesInItsWaveAndFiveKilometresGoByWithNoExceptionLogged()
        {
            if (Isolated.Run(this))
                return;
            // Collects exceptions logged from here on; the list must still be empty at the end.
            List<string> errors = TestPlayer.LoggedExceptions();
            GameObject truck = TestPlayer.StartEndlessGame(TestPlayer.Start());
            GameManager.Instance.CurrentHealth = 100;
            Gas();
            // Waits up to 3000 frames for the police event, which shows the PoliceIncomingAlarm
            // sprite.
            Assert.True(StandInPlayer.RunUntil(() => SpecialEventManager.Instance.PoliceIncoming.IsComming, 3000));
            Assert.Equal("PoliceIncomingAlarm", HUDPanel.Instance.AlarmSprite.spriteName);
            for (int km = 1; km <= 5; km++)
            {
                // Fuel is reset to 100 before each kilometre, and each pass allows 1200 frames;
                // for example, the third pass waits for z above 3000.
                truck.GetComponent<CarFuelManager>().CurrentFuel = 100;
                Assert.True(StandInPlayer.RunUntil(() => truck.transform.position.z > km * 1000, 1200));
            }
            Assert.False(GameManager.Instance.GameEnded);
            Assert.Empty(errors);
        }

        [Fact]
        public void APoolHandsOutFreeObjectsAndTakesBackThoseLeftBehind()
        {
            if (Isolated.Run(this))
                return;
            // A pool of three copies of one prefab: MultiTake(3) returns three distinct objects,
            // and a fourth Take throws.
            Pool pool = new Pool { Prefabs = new[] { new Pool.PoolPrefab { Prefab = new GameObject("Item"), Count = 3 } } };
            pool.Init();
            GameObject[] taken = pool.MultiTake(3);
            Assert.Equal(3, taken.Distinct().Count());
            Assert.Throws<System.Exception>(() => pool.Take());
            for (int i = 0; i < 3; i++)
                taken[i].transform.position = new Vector3(0, 0, new[] { 10, 200, 50 }[i]);

            // Called with 100, the objects at z 10 and 50 go back to the pool and only the one at
            // 200 stays used. Those two can be taken again, and the comparison sorts by instance
            // ID so order does not matter.
            PoolRebounder.ReboundOutOfPositionObjects(100, pool);
            Assert.Equal(new[] { taken[1] }, pool.UsedIndexes.Keys);
            Assert.Equal(new[] { taken[0], taken[2] }.OrderBy(o => o.GetInstanceID()), pool.MultiTake(2).OrderBy(o => o.GetInstanceID()));
        }
    }
}
