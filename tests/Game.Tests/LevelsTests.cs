/*
 * Checks the story level selector, the endless and story modes, saved settings across restarts,
 * and season completion. OpenLevelSelector and StartSettings start the menu and store the list of
 * loaded scenes in the static loaded field; tests poll that list to wait for a scene. Level
 * progress is driven directly through LevelDataController, and the results are read back from the
 * buttons, the score and the achievements. The settings test splits into two isolated runs on one
 * data folder, so the second run shows what the first one saved.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LevelsTests
    {
        static List<string> loaded;

        /// <summary>
        /// Starts the game, opens the level selector with the garage's story button and returns it.
        /// </summary>
        static Transform OpenLevelSelector()
        {
            loaded = TestPlayer.StartMenu();
            Transform garage = TestPlayer.OpenGarage();
            garage.Find("StoryModeButton").SendMessage("OnClick");
            StandInPlayer.RunFrames(2);
            return LevelDataView.Instance.transform.Find("LevelSelectorPanel");
        }

        static LevelButton[] Buttons(Transform panel)
        {
            // Passing true includes inactive buttons, so all ten level buttons are counted however
            // many are showing.
            return panel.GetComponentsInChildren<LevelButton>(true);
        }

        static int Stars(LevelButton button)
        {
            // A button's stars are counted by how many of its star sprites are active.
            return button.StarsSprites.Count(x => x.gameObject.activeSelf);
        }

        [Fact]
        public void TheFirstLevelIsOpenAndCompletingItWithTwoStarsOpensTheSecondAfterAReload()
        {
            if (Isolated.Run(this))
                return;
            Transform panel = OpenLevelSelector();
            LevelButton[] buttons = Buttons(panel);
            Assert.Equal(10, buttons.Length);
            Assert.False(buttons[0].Locked);
            Assert.All(buttons.Skip(1), x => Assert.True(x.Locked));

            // Clicking the locked second button changes nothing. Start still loads level index 0,
            // which is level number 1 with LevelId 1.
            buttons[1].Button.SendMessage("OnClick");
            panel.Find("StartButton").SendMessage("OnClick");
            Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainLevel"), 30));
            Assert.Equal(GameMode.Career, GameManager.Instance.GameMode);
            Assert.Equal(0, GameManager.Instance.CareerModeLevelIndex);
            Assert.Equal(1, GameManager.Instance.CurrentLevelNumber);
            Assert.Equal(1, GameManager.Instance.CurrentLevelProgress.LevelId);

            // LevelCompleted(2) records two stars for the current level straight into the save.
            // After the menu reloads, the buttons are found again, because the old ones belonged
            // to the unloaded scene.
            new LevelDataController().LevelCompleted(2);
            LevelChange.LoadLevel("MainMenu");
            StandInPlayer.RunFrames(2);
            buttons = Buttons(LevelDataView.Instance.transform.Find("LevelSelectorPanel"));
            // Two stars open only the next level: the first two buttons are unlocked and the third
            // stays locked.
            Assert.Equal(new[] { false, false, true }, buttons.Take(3).Select(x => x.Locked));
            Assert.Equal(2, Stars(buttons[0]));
            Assert.Equal(2, ScoreManager.Instance.StoryHighScoreStars);
        }

        [Fact]
        public void EndlessModeStartsTheGameInThatMode()
        {
            if (Isolated.Run(this))
                return;
            Transform panel = OpenLevelSelector();
            // The endless button hides the level scroll view. Start then loads the game in Endless
            // mode with no level progress.
            panel.Find("EndlessModeButton").SendMessage("OnClick");
            Assert.False(LevelDataView.Instance.LevelSelectorScrollView.gameObject.activeSelf);

            panel.Find("StartButton").SendMessage("OnClick");
            Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainLevel"), 30));
            Assert.Equal(GameMode.Endless, GameManager.Instance.GameMode);
            Assert.Null(GameManager.Instance.CurrentLevelProgress);
        }

        /// <summary>
        /// Two runs, each in its own context, on one data folder: the second is the next start.
        /// </summary>
        [Fact]
        public void TheSettingsPanelShowsTheSavedSettingsAndTheMusicPlaysAtTheChosenLevel()
        {
            // Both runs read the same folder, so the second run loads the settings the first one
            // saved.
            TestPlayer.SharedDataFolder = TestPlayer.NewDataFolder();
            Isolated.Run(this, nameof(ChangeTheSettings));
            Isolated.Run(this, nameof(TheChangedSettingsAreShown));
        }

        static SettingsPanel StartSettings()
        {
            loaded = TestPlayer.StartMenu(TestPlayer.SharedDataFolder);
            StandInPlayer.RunFrames(2);
            return LevelDataView.Instance.GetComponentInChildren<SettingsPanel>();
        }

        public void ChangeTheSettings()
        {
            SettingsPanel panel = StartSettings();
            AudioSource music = MasterAudioMixer.Instance.MusicSource;
            // With the default settings the music loops at full volume, the slider is at 1 and
            // steering reads BUTTON.
            Assert.True(music.isPlaying && music.loop);
            Assert.Equal((1f, 1f), (panel.MusicSlider.value, music.volume));
            Assert.Equal("BUTTON", panel.SteeringToggle.CurrentValueLable.text);

            // The music volume follows the slider at once. One toggle click moves steering from
            // buttons to Tilt, and Quit closes the run so the next start reloads the save.
            panel.MusicSlider.value = 0.25f;
            panel.SoundSlider.value = 0;
            panel.SteeringToggle.SendMessage("OnClick");
            Assert.Equal(0.25f, music.volume);
            Assert.Equal(SteeringType.Tilt, GameSettings.Data.SteeringType);
            StandInPlayer.Quit();
        }

        public void TheChangedSettingsAreShown()
        {
            SettingsPanel panel = StartSettings();
            // The second start must show the saved sliders and TILT. The acceleration and quality
            // toggles, left alone, still read AUTO and GOOD.
            Assert.Equal((0f, 0.25f), (panel.SoundSlider.value, panel.MusicSlider.value));
            Assert.Equal(0.25f, MasterAudioMixer.Instance.MusicSource.volume);
            Assert.Equal("TILT", panel.SteeringToggle.CurrentValueLable.text);
            Assert.Equal(new[] { "AUTO", "GOOD" }, new[] { panel.AccelerationToggle, panel.QualityToggle }.Select(x => x.CurrentValueLable.text));
        }

        [Fact]
        public void ThreeStarsOnEveryLevelOfASeasonMakeItPerfectAndALockedLevelIsNotSelected()
        {
            if (Isolated.Run(this))
                return;
            Transform panel = OpenLevelSelector();
            LevelDataController controller = new LevelDataController();
            // A CurrentID of 99 has no next level.
            Assert.False(new LevelDataEntity { CurrentID = 99 }.NextLevelExists());

            // A click on a locked level leaves CurrentID on the first story level.
            Buttons(panel)[1].Button.SendMessage("OnClick");
            Assert.Equal(LevelDatabase.Instance.StoryLevels[0].LevelId, controller.Data.CurrentID);

            // Each of the ten levels is selected, given an entity numbered i + 1 and completed
            // with three stars. This earns the season's three-star achievement and sets
            // LastSeasonUnlocked to 1.
            for (int i = 0; i < 10; i++)
            {
                controller.SelectLevel(i);
                controller.CreateEntityForLevel(null, i + 1);
                controller.LevelCompleted(3);
            }
            Assert.True(Achievements.Instance.data[Achievements.NotificationType.Season1_Complete_3Stars].Got);
            Assert.Equal(1, UserManager.Instance.userProfile.LastSeasonUnlocked);
        }
    }
}
