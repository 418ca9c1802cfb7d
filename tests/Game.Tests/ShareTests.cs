/*
 * Checks three menu features that leave the game: sharing a screenshot from the result screen, the
 * rate-us button, and the cross-promotion links. Each test starts the menu through TestPlayer and
 * sends OnClick messages to UI objects. Frames are stepped with StandInPlayer, and the effects are
 * read from AndroidDevice.Calls, StandInPlayer.OpenedUrls and the user profile.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class ShareTests
    {
        [Fact]
        public void AShotFromTheResultScreenIsSharedAsAPngWithTheLevel()
        {
            if (Isolated.Run(this)) return;
            var loaded = TestPlayer.StartMenu();
            Transform garage = TestPlayer.OpenGarage();
            // Story mode opens the level selector; the first level button is chosen and then the
            // level is started.
            garage.Find("StoryModeButton").SendMessage("OnClick");
            StandInPlayer.RunFrames(2);
            Transform panel = LevelDataView.Instance.transform.Find("LevelSelectorPanel");
            panel.GetComponentsInChildren<LevelButton>(true)[0].Button.SendMessage("OnClick");
            panel.Find("StartButton").SendMessage("OnClick");
            Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainLevel"), 30));
            StandInPlayer.RunFrames(2);
            // Ending the game as passed brings up the result screen with its ShareButton, waited
            // for up to 300 frames.
            GameManager.Instance.EndGame(StoryLevelStatus.Passed, EndGameReason.DutyDone);
            GameObject shareButton = null;
            Assert.True(StandInPlayer.RunUntil(() => (shareButton = GameObject.Find("ShareButton")) != null, 300));

            shareButton.SendMessage("OnClick");
            // Sharing shows a PHOTO_TAKEN box. Closing it must leave no WhiteFlash object and must
            // show the sibling MenuButton again.
            Assert.True(StandInPlayer.RunUntil(() => Object.FindObjectsOfType<EzMessageBox>().Any(x => x.MessageLabel.text == "PHOTO_TAKEN"), 120));
            Object.FindObjectsOfType<EzMessageBox>().First(x => x.MessageLabel.text == "PHOTO_TAKEN").CenterButton.SendMessage("OnClick");
            StandInPlayer.RunFrames(2);
            Assert.Null(GameObject.Find("WhiteFlash"));
            Assert.True(shareButton.transform.parent.Find("MenuButton").gameObject.activeSelf);

            // Single fails if the share call was made more than once or not at all. Args[1] holds
            // the image path and Args[2] the text.
            AndroidCall share = AndroidDevice.Calls.Single(x => x.Method == "ShareImage");
            byte[] png = File.ReadAllBytes((string)share.Args[1]);
            // Only the file's first four bytes are compared, against the fixed header of the image
            // format.
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
            // The text is the message key, then the level title, three spaces, and a store link
            // ending in Application.identifier.
            Assert.Equal("SHARE_RECORD_STORY" + GameManager.Instance.GetLevelTitle() + "   http://cafebazaar.ir/app/?id=" + Application.identifier, share.Args[2]);
        }

        [Fact]
        public void RateUsOpensTheStoreOnceAndTheRatedFlagKeepsTheButtonAway()
        {
            if (Isolated.Run(this)) return;
            // The button draws its even chance of staying when it starts: copies of the scene's
            // button, taken before it starts, draw until one stays.
            GameObject template = null;
            // Copies the scene's rate-us button once, on the first MainMenu load. The copy sits
            // under an inactive parent so it does not start and makes no draw of its own.
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                if (scene.name != "MainMenu" || template != null)
                    return;
                GameObject spare = new GameObject("Spare");
                spare.SetActive(false);
                template = Object.Instantiate(Object.FindObjectOfType<UIRoot>().GetComponentInChildren<RateUsButton>(true).gameObject, spare.transform);
            };
            TestPlayer.StartMenu();
            GameObject root = Object.FindObjectOfType<UIRoot>().gameObject;
            GameObject button = null;
            // Each copy placed under the UI root starts on the next frame and may destroy itself.
            // Unity's bool test on a destroyed object is false, so the loop stops at the first
            // copy that stays, after at most 40 tries.
            for (int i = 0; i < 40 && !button; i++)
            {
                button = Object.Instantiate(template, root.transform);
                StandInPlayer.RunFrames(1);
            }
            // The click must destroy the button, open the store details link through Android parse
            // and startActivity, and set RatedGame.
            button.SendMessage("OnClick");
            StandInPlayer.RunFrames(1);

            Assert.True(!button);
            Assert.Contains(AndroidDevice.Calls, x => x.Method == "parse" && (string)x.Args[0] == "bazaar://details?id=" + Application.identifier);
            Assert.Contains(AndroidDevice.Calls, x => x.Method == "startActivity");
            // UpdateData is called before RatedGame is read from the profile.
            UserManager.Instance.UpdateData();
            Assert.True(UserManager.Instance.userProfile.RatedGame);
            // With the flag set, a fresh copy must be gone after its first frame, whatever it
            // draws.
            button = Object.Instantiate(template, root.transform);
            StandInPlayer.RunFrames(1);
            Assert.True(!button);
        }

        [Fact]
        public void CrossPromotionButtonsOpenTheirGamesLinks()
        {
            if (Isolated.Run(this)) return;
            TestPlayer.StartMenu();
            GameObject root = Object.FindObjectOfType<UIRoot>().gameObject;
            Transform offer = root.GetComponentInChildren<GameOffer>(true).transform;
            // The clicks go in this order because OpenedUrls is compared in order against the
            // three expected links.
            foreach (string item in new[] { "Item1", "Item2", "Item3" })
                offer.Find(item).SendMessage("OnClick");
            Assert.Equal(new[] { "https://cafebazaar.ir/app/com.ZenvoTor.ProRacer", "https://cafebazaar.ir/app/com.ZenvoTor.ShadowRacer", "https://games-portal.example/" }, StandInPlayer.OpenedUrls);
        }
    }
}
