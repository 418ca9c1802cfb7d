using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        [Fact]
        public void YesNoBoxBlocksInputUntilYesGivesItsResultOnce()
        {
            if (Isolated.Run(this)) return;
            TestPlayer.StartMenu();
            List<EzMessageBox.Buttons> results = new List<EzMessageBox.Buttons>();
            EzMessageBox box = EzMessageBox.Show("QUESTION", "TITLE", EzMessageBox.ButtonsModes.YesNo);
            box.OnResult = results.Add;
            StandInPlayer.RunFrames(2);

            Assert.True(box.gameObject.activeInHierarchy);
            Assert.True(UITopCollider.Instance.Activated);
            Assert.True(UITopCollider.Instance.gameObject.activeSelf);
            box.CenterButton.SendMessage("OnClick");
            StandInPlayer.RunFrames(2);
            Assert.Equal(new[] { EzMessageBox.Buttons.YesButton }, results);
            Assert.False(box.gameObject.activeSelf);
            Assert.False(UITopCollider.Instance.Activated);
        }

        [Fact]
        public void TutorialBoxWithoutButtonLeavesInputOpenInItsCorner()
        {
            if (Isolated.Run(this)) return;
            TestPlayer.StartMenu();
            EzTutorialMessageBox box = EzTutorialMessageBox.Show("TUTORIAL_BRAKE", true, MessageBoxPlace.TopRight, false);
            StandInPlayer.RunFrames(2);

            Assert.False(UITopCollider.Instance.Activated);
            Assert.False(box.CenterButton.gameObject.activeSelf);
            Assert.Same(box.TopRightPosition, box.MessageBoxRoot.parent);
        }

        [Fact]
        public void GarageOpensFromHomeAndBackReturnsHome()
        {
            if (Isolated.Run(this)) return;
            TestPlayer.StartMenu();
            GameObject root = Object.FindObjectOfType<UIRoot>().gameObject;
            HomePanel home = root.GetComponentInChildren<HomePanel>(true);
            GaragePanel garage = root.GetComponentInChildren<GaragePanel>(true);
            Assert.True(home.gameObject.activeSelf);
            home.transform.Find("GarageButton").gameObject.SendMessage("OnClick");
            StandInPlayer.RunFrames(30);
            Assert.True(garage.gameObject.activeSelf);
            Assert.False(home.gameObject.activeSelf);
            GameObject.Find("BackButton").SendMessage("OnClick");
            StandInPlayer.RunFrames(2);
            Assert.True(home.gameObject.activeSelf);
            Assert.False(garage.gameObject.activeSelf);
        }

        [Fact]
        public void GivenCoinsAndXpFlyToTheCountersAndALevelUpShowsTheBox()
        {
            if (Isolated.Run(this)) return;
            TestPlayer.StartMenu();
            UIResourceManager coins = ShopMenu.Instance.ResourceManagers[0];
            UIXpManager xp = (UIXpManager)ShopMenu.Instance.ResourceManagers[2];
            Assert.Equal("25,000", coins.CountLabel.text);
            Assert.Equal("1", xp.CountLabel.text);

            ItemMaster.GiveCoin(100);
            ShopMenu.Instance.UpdateResourceWithEffect(ResourceType.Coin, Vector3.zero);
            Assert.True(StandInPlayer.RunUntil(() => coins.CountLabel.text == "25,100", 120));

            ItemMaster.GiveXp(600, out int oldLevel, out int newLevel);
            ShopMenu.Instance.UpdateResourceWithEffect(ResourceType.Xp, Vector3.zero, () => ItemMaster.CheckForLevelIncreased(oldLevel, newLevel));
            Assert.True(StandInPlayer.RunUntil(() => Object.FindObjectOfType<EzLevelupMessageBox>() != null, 120));
            EzLevelupMessageBox box = Object.FindObjectOfType<EzLevelupMessageBox>();
            Assert.Equal(("1", "2"), (box.OldLevelLabel.text, box.NewLevelLabel.text));
            Assert.Equal("2", xp.CountLabel.text);
            Assert.Equal("100/1000", xp.NextLevelXpLabel.text);
        }

        [Fact]
        public void MenuTurnsFarsiWithItsFontAndTheLevelUpCheersOverLoweredMusic()
        {
            if (Isolated.Run(this)) return;
            TestPlayer.StartMenu();
            UILabel label = ShopMenu.Instance.ResourceManagers[0].CountLabel;
            Assert.Equal("Farsi", Localization.language);
            Assert.Same(FontHolder.Instance.FarsiFont, label.bitmapFont);
            Localization.language = "English";
            Assert.Same(FontHolder.Instance.EnglishFont, label.bitmapFont);

            EzLevelupMessageBox box = EzLevelupMessageBox.Show(1, 2);
            Assert.True(StandInPlayer.RunUntil(() => SfxHelper.Instance.CheersSfx.IsPlaying && box.BeatSound.IsPlaying, 60));
            Assert.True(MasterAudioMixer.Instance.MusicSource.volume < 1);
        }

        [Fact]
        public void LevelsTakeGrowingXp()
        {
            Assert.Equal(1, (int)ExperienceCalculator.GetCurrentLevel(499));
            Assert.Equal(2, (int)ExperienceCalculator.GetCurrentLevel(500));
            Assert.Equal(3, (int)ExperienceCalculator.GetCurrentLevel(1500));
            Assert.Equal(1000f, ExperienceCalculator.GetMaxXpOfLevel(2));
            Assert.Equal(0f, ExperienceCalculator.GetCurrentXp(1500));
        }
    }
}
