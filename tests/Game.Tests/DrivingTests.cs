/*
 * Drives endless-mode games frame by frame and checks the truck's speed, steering, pause, fuel,
 * health and end-of-game flow. Each test starts the menu through TestPlayer and gets the truck
 * from StartEndlessGame. It presses HUD buttons with SendMessage, moves time on with
 * StandInPlayer.RunFrames or RunUntil, and asserts on state after each step. Obstacles and fuel
 * pickups are taken from their placers' pools and moved a known distance ahead of the truck, so
 * each hit or pickup comes within a bounded number of frames. Once the gas is pressed it is never
 * released, so later steps run at speed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DrivingTests
    {
        /// <summary>
        /// Sends "OnPress" with true, runs the given frames, then sends "OnPress" with false, so
        /// the button counts as held for exactly those frames.
        /// </summary>
        static void Hold(GameObject button, int frames)
        {
            button.SendMessage("OnPress", true);
            StandInPlayer.RunFrames(frames);
            button.SendMessage("OnPress", false);
        }

        [Fact]
        public void EndlessGameDrivesOnTheRoadUntilTheTankIsEmpty()
        {
            // Where Isolated.Run returns true, the test returns at once. The steps below run only
            // where it returns false; every test in these files opens this way.
            if (Isolated.Run(this))
                return;
            List<string> loaded = TestPlayer.Start();
            GameObject truck = TestPlayer.StartEndlessGame(loaded);
            CarMove move = truck.GetComponent<CarMove>();
            CarFuelManager fuel = truck.GetComponent<CarFuelManager>();
            HUDInput input = HUDPanel.Instance.HudInput;
            // The truck starts at rest, so the speed checks below measure only what the held
            // buttons add.
            Assert.Equal(0, move.RealVelocity);

            // 150 frames of gas must pass a speed of 10. Then 20 frames of brake must take more
            // than 3 off the speed read here.
            Hold(input.GasButton, 150);
            float speed = move.RealVelocity;
            Assert.True(speed > 10, "speed " + speed);
            Hold(input.BrakeButton, 20);
            Assert.True(move.RealVelocity < speed - 3);

            // The gas is pressed here and never released. With it held, 15 frames right must move
            // x by more than 1, and 15 frames left must bring x back within 0.5 of the start.
            input.GasButton.SendMessage("OnPress", true);
            float x = truck.transform.position.x;
            Hold(input.RightSteerButton, 15);
            Assert.True(truck.transform.position.x > x + 1);
            Hold(input.LeftSteerButton, 15);
            Assert.True(Mathf.Abs(truck.transform.position.x - x) < 0.5f);

            // After 300 more frames the track creator must have moved on by at least two segments,
            // and some track must reach 600 or more on z. The tank must have dropped from full but
            // stay between 90 and 99.
            StandInPlayer.RunFrames(300);
            Assert.True(SeamlessTrackCreator.Instance.CurrentTrackIndex >= 2);
            Assert.True(Object.FindObjectsOfType<Track>().Max(t => t.transform.position.z) >= 600);
            Assert.InRange(fuel.CurrentFuel, 90, 99);

            // The pause click sets Time.timeScale to 0, so 20 frames later z is unchanged. After
            // Resume, 5 frames must move the truck forward again.
            input.PauseButton.SendMessage("OnClick");
            float z = truck.transform.position.z;
            StandInPlayer.RunFrames(20);
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(z, truck.transform.position.z);
            input.PausePanel.transform.Find("ResumeButton").SendMessage("OnClick");
            StandInPlayer.RunFrames(5);
            Assert.True(truck.transform.position.z > z);

            // With 1 fuel the tank empties soon. The game does not end when the restore message
            // shows; it ends only when that message's close button is clicked. The HUD then shows
            // the run-out-of-fuel title, and the main menu must be the last scene loaded within
            // 200 frames.
            fuel.CurrentFuel = 1;
            Assert.True(StandInPlayer.RunUntil(() => RestoreGameMessage.ShowingMessage, 300));
            Assert.False(GameManager.Instance.GameEnded);
            RestoreGameMessage.Instance.transform.Find("CloseButton").SendMessage("OnClick");
            Assert.True(GameManager.Instance.GameEnded);
            Assert.Equal(GameManager.GetTitleFromEndGameReason(EndGameReason.RunOutOfFuel), HUDPanel.Instance.HudDisplay.InfoLabel.text);
            Assert.True(StandInPlayer.RunUntil(() => loaded.Last() == "MainMenu", 200));
        }

        /// <summary>
        /// From the menu, taps the settings' steering toggle, starts an endless game with the gas
        /// held, and leans the truck to the right for half a second, then as long to the left:
        /// it moves right, then comes back.
        /// </summary>
        static void SteerAfterSteeringTaps(int taps, System.Action<int> lean)
        {
            // Each tap of the steering toggle moves the setting on by one. The tilt test taps once
            // and the touch test taps twice; in both cases the on-screen steer buttons must be
            // hidden.
            List<string> loaded = TestPlayer.StartMenu();
            for (int i = 0; i < taps; i++)
                LevelDataView.Instance.GetComponentInChildren<SettingsPanel>().SteeringToggle.SendMessage("OnClick");
            GameObject truck = TestPlayer.StartEndlessGame(loaded);
            HUDInput input = HUDPanel.Instance.HudInput;
            Assert.False(input.LeftSteerButton.activeSelf || input.RightSteerButton.activeSelf);
            input.GasButton.SendMessage("OnPress", true);
            // Sixty frames of gas get the truck moving before the starting x is read.
            StandInPlayer.RunFrames(60);
            float x = truck.transform.position.x;
            // Side 1 leans right for 15 frames and straightens with lean(0), and x must have grown
            // by more than 1. Side -1 then leans left for as long, and the final check wants x
            // back within 0.5.
            foreach (int side in new[] { 1, -1 })
            {
                lean(side);
                StandInPlayer.RunFrames(15);
                lean(0);
                if (side > 0)
                    Assert.True(truck.transform.position.x > x + 1);
            }
            Assert.True(Mathf.Abs(truck.transform.position.x - x) < 0.5f);
        }

        [Fact]
        public void WithTiltSteeringTheTruckFollowsThePhonesTilt()
        {
            if (Isolated.Run(this))
                return;
            // A sideways acceleration of 0.5 times the side stands in for the tilt; 0 holds the
            // phone level again.
            SteerAfterSteeringTaps(1, side => StandInPlayer.SetAcceleration(new Vector3(side * 0.5f, 0, 0)));
        }

        [Fact]
        public void WithTouchSteeringTheTruckFollowsATouchOnEitherHalfOfTheScreen()
        {
            if (Isolated.Run(this))
                return;
            // Side 0 clears all touches. Any other side puts one touch at mid-height, 100 pixels
            // in from the right edge for 1 and from the left edge for -1.
            SteerAfterSteeringTaps(2, side =>
            {
                if (side == 0)
                    StandInPlayer.SetTouches();
                else
                    StandInPlayer.SetTouches(new Touch { position = new Vector2(side > 0 ? Screen.width - 100 : 100, Screen.height / 2) });
            });
        }

        [Fact]
        public void HittingObstaclesUntilNoHealthIsLeftWrecksTheTruckAndKeepsTheDistanceRecord()
        {
            if (Isolated.Run(this))
                return;
            // The hazards are set 20 and 40 ahead from ObstaclePlacer and 70 ahead from
            // SideObstaclePlacer. The side obstacle's tilt is checked after the wreck.
            List<string> loaded = TestPlayer.Start();
            GameObject truck = TestPlayer.StartEndlessGame(loaded);
            // Health starts at 3 and each hit takes one, so the three hazards are enough to wreck
            // the truck.
            Assert.Equal(3, GameManager.Instance.CurrentHealth);
            GameObject obstacle = ObstaclePlacer.Instance.ObjectPool.Take();
            obstacle.transform.position = truck.transform.position + Vector3.forward * 20;
            ObstaclePlacer.Instance.ObjectPool.Take().transform.position = truck.transform.position + Vector3.forward * 40;
            GameObject sideObstacle = SideObstaclePlacer.Instance.ObjectPool.Take();
            sideObstacle.transform.position = truck.transform.position + Vector3.forward * 70;

            HUDPanel.Instance.HudInput.GasButton.SendMessage("OnPress", true);
            Assert.True(StandInPlayer.RunUntil(() => GameManager.Instance.CurrentHealth < 3, 300));
            // A hit obstacle is moved out to x of 1000 or more.
            Assert.True(obstacle.transform.position.x >= 1000);
            Assert.False(GameManager.Instance.GameEnded);
            // Losing the last health shows the restore message first. Only the close click ends
            // the game.
            Assert.True(StandInPlayer.RunUntil(() => RestoreGameMessage.ShowingMessage, 300));
            RestoreGameMessage.Instance.transform.Find("CloseButton").SendMessage("OnClick");
            Assert.True(GameManager.Instance.GameEnded);
            StandInPlayer.RunFrames(30);
            // Mathf.DeltaAngle(0, a) maps an euler angle into the -180 to 180 range; for example,
            // 325 becomes -35, which lies inside the range checked here.
            Assert.InRange(Mathf.DeltaAngle(0, sideObstacle.transform.eulerAngles.z), -40, -30);
            Assert.Equal(0, GameManager.Instance.CurrentHealth);
            Assert.Equal(GameManager.GetTitleFromEndGameReason(EndGameReason.Wrecked), HUDPanel.Instance.HudDisplay.InfoLabel.text);
            // The wrecked game must have saved a distance record above 0.05.
            Assert.True(UserManager.Instance.userProfile.UserRecordData.DistanceRecord > 0.05f);
            Assert.True(StandInPlayer.RunUntil(() => loaded.Last() == "MainMenu", 200));
            // One more frame after the menu loads lets the achievements copy the record. The two
            // values must then match to 4 decimal places.
            StandInPlayer.RunFrames(1);
            Assert.Equal(UserManager.Instance.userProfile.UserRecordData.DistanceRecord, Achievements.Instance.data.MaxDistanceTraveledInOneGame, 4);
        }

        /// <summary>
        /// An obstacle placed again while its hit's particles still play has them back and takes
        /// the next hit.
        /// </summary>
        [Fact]
        public void AnObstaclePlacedAgainSoonAfterItsHitTakesTheNextHit()
        {
            // The obstacle's first hit drops health to 2 while its particles still play. Place
            // then puts it 30 ahead through a throwaway transform. The particles must again be its
            // child at local zero, and the next hit must drop health to 1 within 120 frames.
            if (Isolated.Run(this))
                return;
            GameObject truck = TestPlayer.StartEndlessGame(TestPlayer.Start());
            GameObject obstacle = ObstaclePlacer.Instance.ObjectPool.Take();
            ParticleSystem particles = obstacle.GetComponentInChildren<ParticleSystem>();
            obstacle.transform.position = truck.transform.position + Vector3.forward * 20;
            HUDPanel.Instance.HudInput.GasButton.SendMessage("OnPress", true);
            Assert.True(StandInPlayer.RunUntil(() => GameManager.Instance.CurrentHealth == 2, 300));
            Transform place = new GameObject("Place").transform;
            place.position = truck.transform.position + Vector3.forward * 30;
            obstacle.GetComponent<TrackObject>().Place(place);
            Assert.Same(obstacle.transform, particles.transform.parent);
            Assert.Equal(Vector3.zero, particles.transform.localPosition);
            Assert.True(StandInPlayer.RunUntil(() => GameManager.Instance.CurrentHealth == 1, 120));
        }

        [Fact]
        public void AWreckOffersToContinueOnceAndAfterPayingGemsTheGameGoesOnUntilTheTankIsEmpty()
        {
            // With health set to 1, a single obstacle 20 ahead wrecks the truck. The restore box
            // then opens with the Wrecked title while time is stopped.
            if (Isolated.Run(this))
                return;
            GameObject truck = TestPlayer.StartEndlessGame(TestPlayer.Start());
            RestoreGameMessage restore = RestoreGameMessage.Instance;
            GameManager.Instance.CurrentHealth = 1;
            ObstaclePlacer.Instance.ObjectPool.Take().transform.position = truck.transform.position + Vector3.forward * 20;
            HUDPanel.Instance.HudInput.GasButton.SendMessage("OnPress", true);
            Assert.True(StandInPlayer.RunUntil(() => restore.gameObject.activeSelf, 300));
            Assert.Equal(GameManager.GetTitleFromEndGameReason(EndGameReason.Wrecked), restore.LostReasonLabel.text);
            Assert.Equal(0, Time.timeScale);

            // Paying with gems hides the box and restores 1 health, and the game goes on.
            restore.RestoreWithGemButton.SendMessage("OnClick");
            Assert.False(restore.gameObject.activeSelf);
            Assert.Equal(1, GameManager.Instance.CurrentHealth);
            Assert.False(GameManager.Instance.GameEnded);
            truck.GetComponent<CarFuelManager>().CurrentFuel = 1;
            // The wait ends on either a game end or a second restore box. Since GameEnded must be
            // true with the fuel title, the offer is not made twice.
            Assert.True(StandInPlayer.RunUntil(() => GameManager.Instance.GameEnded || restore.gameObject.activeSelf, 300));
            Assert.True(GameManager.Instance.GameEnded);
            Assert.Equal(GameManager.GetTitleFromEndGameReason(EndGameReason.RunOutOfFuel), HUDPanel.Instance.HudDisplay.InfoLabel.text);
        }

        [Fact]
        public void AFuelPickupFillsTheTankAndTheGameGoesOn()
        {
            // The OnFueling counter shows when the pickup, placed 10 ahead, has been collected.
            // The tank starts at 1, so refuelling is the only way to get the level of 80 to 100
            // seen 60 frames later with the game still running.
            if (Isolated.Run(this))
                return;
            List<string> loaded = TestPlayer.Start();
            GameObject truck = TestPlayer.StartEndlessGame(loaded);
            CarFuelManager fuel = truck.GetComponent<CarFuelManager>();
            int fuelings = 0;
            fuel.OnFueling += () => fuelings++;
            fuel.CurrentFuel = 1;
            GameObject pickup = Object.FindObjectsOfType<FuelPlacer>()[0].ObjectPool.Take();
            pickup.transform.position = truck.transform.position + Vector3.forward * 10;

            HUDPanel.Instance.HudInput.GasButton.SendMessage("OnPress", true);
            Assert.True(StandInPlayer.RunUntil(() => fuelings == 1, 150));
            Assert.Equal(1, GameManager.Instance.TotalFuelingTimes);
            StandInPlayer.RunFrames(60);
            Assert.InRange(fuel.CurrentFuel, 80, 100);
            Assert.False(GameManager.Instance.GameEnded);
        }
    }
}
