/*
 * Drives the garage's driver screen by sending OnClick messages to its buttons and running frames,
 * then checks coins, the avatar, the saved character data and a story level. The helpers open the
 * screen from the UIRoot, click a path under the CharacterView and advance one frame, so each
 * click takes effect before the next assertion. Saved state is read through a fresh
 * CharacterController. Most tests start a fresh menu in an isolated run, while the purchase test
 * shares one data folder between two runs so the second sees what the first saved. Several tests
 * buy Akbar from the starting driver, Jafar, with NextButton then BuyButton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class DriversTests
    {
        static CharacterView OpenDrivers()
        {
            // The UIRoot is looked up before OpenGarage, and the driver view is later searched for
            // under it.
            Transform root = UnityEngine.Object.FindObjectOfType<UIRoot>().transform;
            TestPlayer.OpenGarage();
            // One frame is run after the click so the view can be built before
            // GetComponentInChildren looks for it.
            root.Find("GaragePanel/DriversButton").SendMessage("OnClick");
            StandInPlayer.RunFrames(1);
            return root.GetComponentInChildren<CharacterView>();
        }

        static void Click(CharacterView view, string path)
        {
            // Every click is followed by one frame, so the state it changes is in place before the
            // caller asserts.
            view.transform.Find(path).SendMessage("OnClick");
            StandInPlayer.RunFrames(1);
        }

        static CharacterManager Avatar(CharacterView view)
        {
            return view.AvatarRoot.GetComponentInChildren<CharacterManager>();
        }

        static CharacterEntity Saved()
        {
            // Each call builds a new CharacterController and returns its CurrentData, so nothing
            // is kept between checks.
            return new CharacterController().CurrentData;
        }

        /// <summary>
        /// Starts story level 1 from the garage's story button and the level selector, and closes
        /// its duty and missions messages; returns the truck.
        /// </summary>
        static GameObject StartStoryLevelOne()
        {
            LevelDataView.Instance.transform.Find("GaragePanel/StoryModeButton").SendMessage("OnClick");
            // Two frames pass before the level selector panel is looked up.
            StandInPlayer.RunFrames(2);
            Transform levels = LevelDataView.Instance.transform.Find("LevelSelectorPanel");
            // Passing true includes inactive buttons, so index 0 is the first level's button even
            // if its object is inactive. The message goes to that button's Button object.
            levels.GetComponentsInChildren<LevelButton>(true)[0].Button.SendMessage("OnClick");
            levels.Find("StartButton").SendMessage("OnClick");
            TestPlayer.CloseLevelMessages();
            return GameObject.FindWithTag("Player");
        }

        [Fact]
        public void BuyingADriverTakesItsPriceOwnsAndSelectsItAndTheNextStartStillHasIt()
        {
            // Both runs use one data folder, made fresh here, so the second start reads what the
            // first run left.
            TestPlayer.SharedDataFolder = TestPlayer.NewDataFolder();
            Isolated.Run(this, nameof(BuyAkbar));
            // This run expects 20000 coins, which with the 5000 price checked in BuyAkbar means
            // the folder started at 25000.
            Isolated.Run(this, nameof(AkbarIsStillOwnedAndSelected));
        }

        public void BuyAkbar()
        {
            TestPlayer.StartMenu(TestPlayer.SharedDataFolder);
            CharacterView view = OpenDrivers();
            int coins = UserResource.Instance.CoinCount;

            // NextButton moves from the starting driver to Akbar, who is not owned yet, so the buy
            // button shows.
            Click(view, "NextButton");
            Assert.Equal("Akbar", Avatar(view).CharacterId);
            Assert.True(view.BuyButton.activeSelf);
            Click(view, "BuyButton");

            Assert.Equal(coins - 5000, (int)UserResource.Instance.CoinCount);
            Assert.False(view.BuyButton.activeSelf);
            Click(view, "CloseButton");
            Assert.Equal("Akbar", Saved().CurrentCharacterName);
            // Quit ends this run before the second run starts on the same folder.
            StandInPlayer.Quit();
        }

        public void AkbarIsStillOwnedAndSelected()
        {
            TestPlayer.StartMenu(TestPlayer.SharedDataFolder);
            CharacterEntity saved = Saved();
            Assert.Equal("Akbar", saved.CurrentCharacterName);
            Assert.True(saved.GetCharacter("Akbar").Available);
            Assert.Equal(20000, (int)UserResource.Instance.CoinCount);
        }

        [Fact]
        public void WithTooFewCoinsADriverIsNotBoughtAndLeavingGoesBackToTheSelectedOne()
        {
            if (Isolated.Run(this))
                return;
            TestPlayer.StartMenu();
            // GiveCoin gets the difference to 4999, one coin below Akbar's 5000 price. Starting
            // from 25000, it would be given -20001.
            ItemMaster.GiveCoin(4999 - UserResource.Instance.CoinCount);
            CharacterView view = OpenDrivers();

            Click(view, "NextButton");
            Click(view, "BuyButton");

            // The message label shows the NOTENOUGHCOIN text as it stands, and neither the coins
            // nor the ownership change.
            Assert.Equal("NOTENOUGHCOIN", UnityEngine.Object.FindObjectOfType<EzMessageBox>().MessageLabel.text);
            Assert.Equal(4999, (int)UserResource.Instance.CoinCount);
            Assert.False(Saved().GetCharacter("Akbar").Available);
            Click(view, "CloseButton");
            // Closing while the unbought Akbar is shown returns the selection to Jafar.
            Assert.Equal("Jafar", Saved().CurrentCharacterName);
        }

        [Fact]
        public void LeavingOnAnotherOwnedDriverGoesBackToTheSelectedOne()
        {
            if (Isolated.Run(this))
                return;
            TestPlayer.StartMenu();
            CharacterView view = OpenDrivers();
            // Buying Akbar selects him; PreviousButton then shows Jafar, who is owned but not
            // selected.
            Click(view, "NextButton");
            Click(view, "BuyButton");

            Click(view, "PreviousButton");
            Click(view, "CloseButton");

            // Closing keeps Akbar, the selected driver, not Jafar, who was on screen.
            Assert.Equal("Akbar", Saved().CurrentCharacterName);
        }

        /// <summary>
        /// A save whose current driver is no longer sold shows the first driver, and paging on saves
        /// that driver's one status, not a copy of it per look-up.
        /// </summary>
        [Fact]
        public void ASavedDriverNoLongerSoldShowsTheFirstOneAndSavesNoCopiesOfIt()
        {
            if (Isolated.Run(this))
                return;
            TestPlayer.StartMenu();
            CharacterController save = new CharacterController();
            // The name matches no driver on sale, and UpdateView is called before the driver
            // screen opens.
            save.CurrentData.CurrentCharacterName = "Removed";
            save.UpdateView();
            CharacterView view = OpenDrivers();

            Assert.Equal("Jafar", Avatar(view).CharacterId);
            Click(view, "NextButton");
            Assert.Equal("Akbar", Saved().CurrentCharacterName);
            Assert.Single(Saved().CharactersStatus, status => status.CharacterName == "Jafar");
        }

        /// <summary>
        /// Story level 1 starts on the first box, straight ahead.
        /// </summary>
        [Fact]
        public void TheCurrentDriverSitsInTheTruckAndSpeaksWhenABoxIsLoaded()
        {
            if (Isolated.Run(this))
                return;
            TestPlayer.StartMenu();
            CharacterView view = OpenDrivers();
            Click(view, "NextButton");
            Click(view, "BuyButton");
            Click(view, "CloseButton");
            GameObject truck = StartStoryLevelOne();
            // The driver is looked up inside the truck, so it must be Akbar, who was bought and
            // kept on closing.
            CharacterManager driver = truck.GetComponentInChildren<CharacterManager>();
            Assert.Equal("Akbar", driver.CharacterId);

            // OnPress with true holds the gas down, and it is never released in this test; up to
            // 900 frames are allowed for the first load.
            HUDPanel.Instance.HudInput.GasButton.SendMessage("OnPress", true);
            Assert.True(StandInPlayer.RunUntil(() => truck.GetComponent<CarLoadManager>().AmountLoaded == 1, 900));

            AudioSource voice = driver.GetComponent<AudioSource>();
            // The voice must start within 30 frames of the load and play the first PickupLoad
            // clip.
            Assert.True(StandInPlayer.RunUntil(() => voice.isPlaying, 30));
            Assert.Equal(driver.CharacterVoices.PickupLoad[0], voice.clip);
        }

        [Fact]
        public void BuyingAHairPartAndAShirtColourChangesTheAvatarAndIsSaved()
        {
            if (Isolated.Run(this))
                return;
            TestPlayer.StartMenu();
            CharacterView view = OpenDrivers();
            int coins = UserResource.Instance.CoinCount;
            Click(view, "CustomizeButton");
            Dictionary<string, CustomizeButton> items = new Dictionary<string, CustomizeButton>();
            // Buttons are keyed by their label text, so the lookups below depend on the HAIR and
            // SHIRT labels.
            foreach (CustomizeButton button in view.CustomizeGrid.GetComponentsInChildren<CustomizeButton>())
                items[button.Label.text] = button;

            // This message gets no frame of its own; the frame run by the next Click covers both.
            items["HAIR"].SendMessage("OnClick");
            Click(view, "CharacterCustomizePanel/NextPartButton");
            // The second hair is already shown after NextPartButton, before it is bought.
            Assert.True(Avatar(view).HairRoot.Find("Hair2").gameObject.activeSelf);
            Click(view, "BuyButton");
            items["SHIRT"].SendMessage("OnClick");
            Click(view, "CharacterCustomizePanel/Color1");
            Click(view, "BuyButton");

            CharacterManager avatar = Avatar(view);
            Assert.False(avatar.HairRoot.Find("Hair1").gameObject.activeSelf);
            Assert.True(avatar.HairRoot.Find("Hair2").gameObject.activeSelf);
            Assert.Equal(Color.black, avatar.ShirtMaterial.color);
            // Both purchases together cost 500 coins.
            Assert.Equal(coins - 500, (int)UserResource.Instance.CoinCount);
            CharacterStatus saved = Saved().GetCurrentCharacter();
            // Index 1 is the second hair and the second shirt colour, matching Hair2 and Color1,
            // and each must be both owned and selected.
            Assert.True(saved.Hairs[1].Available && saved.Hairs[1].Selected);
            Assert.True(saved.ShirtColors[1].Available && saved.ShirtColors[1].Selected);
        }

        [Fact]
        public void SelectingAnOwnedDriverPlaysOneOfItsSelectClipsAndWalksItsPath()
        {
            if (Isolated.Run(this))
                return;
            TestPlayer.StartMenu();
            CharacterView view = OpenDrivers();
            Click(view, "NextButton");
            Click(view, "BuyButton");
            Click(view, "PreviousButton");
            bool completed = false;
            // The handler is added before the click, so the end of the walk cannot be missed.
            WaypointSystem.Instance.OnMovementCompleted += () => completed = true;

            // With Akbar bought and selected and Jafar on screen, the select button is shown.
            Assert.True(view.SelectButton.activeSelf);
            Click(view, "SelectButton");

            CharacterManager avatar = Avatar(view);
            AudioSource voice = avatar.GetComponent<AudioSource>();
            Assert.True(StandInPlayer.RunUntil(() => voice.isPlaying, 30));
            Assert.Contains(voice.clip, avatar.CharacterVoices.SelectCharacter);
            Assert.Equal(CharacterAnimation.Walk, avatar.LastAnimation);
            Assert.True(StandInPlayer.RunUntil(() => completed, 300));
            // The avatar must end exactly on the world position of Jafar's Node2 and then be back
            // in the idle animation.
            Assert.Equal(WaypointSystem.Instance.transform.Find("Jafar/Node2").position, avatar.transform.position);
            Assert.Equal(CharacterAnimation.Idle, avatar.LastAnimation);
        }

        [Fact]
        public void TheMoharamThemeChangesTheDriversTextures()
        {
            if (Isolated.Run(this))
                return;
            TestPlayer.StartMenu();
            CharacterView view = OpenDrivers();
            Assert.Equal("ColorDetail", Avatar(view).ShirtMaterial.GetTexture("_DetailTex").name);
            Click(view, "CloseButton");

            GameThemeManager.Instance.ChangeThemeToMoharam();
            // MainMenu is loaded again and given two frames, and the checks below are made on the
            // newly opened view.
            SceneManager.LoadScene("MainMenu");
            StandInPlayer.RunFrames(2);
            view = OpenDrivers();

            Assert.Equal("MoharamShirt", Avatar(view).ShirtMaterial.GetTexture("_DetailTex").name);
            Assert.Equal("DriversBgMoharam", view.transform.Find("Background").GetComponent<UITexture>().mainTexture.name);
            Assert.True(view.transform.Find("MoharamDecoration").gameObject.activeSelf);
        }
    }
}
