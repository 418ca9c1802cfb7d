/*
 * Builds the main menu's runtime objects under uiRoot and wires them to panels that already exist
 * beneath it. BuildMenu first creates the fonts, language, audio, camera, input blocker and back
 * button, then calls BuildNavigation and BuildWallet. BuildNavigation finds HomePanel, GaragePanel
 * and the sub-panels with GetComponentInChildren, so those components must already be somewhere
 * under uiRoot. It then links their back panels and click handlers. BuildWallet adds the coin, gem
 * and XP counters and the tabbed shop window. Every object comes from the Prefabs helpers, so each
 * child gets its name and parent from Prefabs.Child.
 */
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The main menu's own objects: the fonts and language, the sounds, the UI camera, the input
    /// blocker, the back button, the navigation between the panels, the wallet bar and the shop.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// The font objects are created as children of FontHolder. GameLanguage, MasterAudioMixer
        /// and SfxHelper are new root GameObjects, not children of uiRoot.
        /// </summary>
        static partial void BuildMenu(GameObject uiRoot)
        {
            FontHolder fonts = Prefabs.Child(uiRoot, "FontHolder").AddComponent<FontHolder>();
            fonts.FarsiFont = Prefabs.Child(fonts.gameObject, "FarsiFont").AddComponent<UIFont>();
            fonts.EnglishFont = Prefabs.Child(fonts.gameObject, "EnglishFont").AddComponent<UIFont>();
            new GameObject("GameLanguage").AddComponent<GameLanguage>();

            MasterAudioMixer mixer = new GameObject("MasterAudioMixer").AddComponent<MasterAudioMixer>();
            mixer.MusicSource = mixer.gameObject.AddComponent<AudioSource>();
            // 44100 * 60 samples at 44100 Hz in one channel give a 60-second clip, and the loop
            // flag on the next line makes it repeat.
            mixer.MusicSource.clip = AudioClip.Create("Music", 44100 * 60, 1, 44100, false);
            mixer.MusicSource.loop = true;
            // The volume controller sits on the same object as the music AudioSource and is tagged
            // as music.
            mixer.gameObject.AddComponent<AudioVolumeControllerManualSource>().type = AudioSourceType.Music;
            SfxHelper sfx = new GameObject("SfxHelper").AddComponent<SfxHelper>();
            sfx.MissionCompleted = Prefabs.Sound(sfx.gameObject, "MissionCompleted");
            sfx.GameOver = Prefabs.Sound(sfx.gameObject, "GameOver");
            sfx.BuyItems = Prefabs.Sound(sfx.gameObject, "BuyItems");
            sfx.OkButton = Prefabs.Sound(sfx.gameObject, "OkButton");
            sfx.CheersSfx = Prefabs.Sound(sfx.gameObject, "Cheers");
            // Only the cheer sound turns on LowMusicOnPlaying; the other SFX keep the component's
            // default.
            sfx.CheersSfx.LowMusicOnPlaying = true;

            GameObject camera = Prefabs.Child(uiRoot, "Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<UICamera>();
            // The Camera, UICamera and EzShakeCamera components all sit on one object, so each can
            // reach the others with GetComponent.
            camera.AddComponent<EzShakeCamera>();

            // The blocker gets its own UIPanel and a BoxCollider next to UITopCollider.
            GameObject blocker = Prefabs.Child(uiRoot, "UITopCollider");
            blocker.AddComponent<UIPanel>();
            blocker.AddComponent<BoxCollider>();
            blocker.AddComponent<UITopCollider>();

            GameObject back = Prefabs.Child(uiRoot, "BackButton");
            back.AddComponent<UIPlayTween>();
            back.AddComponent<BackButton>();

            BuildNavigation(uiRoot);
            BuildWallet(uiRoot);
        }

        /// <summary>
        /// Home opens the garage with its button; the garage's buttons open the cars, the upgrades,
        /// the level selector in the story or endless mode and the achievements. The garage leads
        /// back home, and its sub-panels back to the garage. OpenMainPanel opens the panel that the
        /// game asks for on loading.
        /// </summary>
        static void BuildNavigation(GameObject uiRoot)
        {
            // includeInactive is true, so panels whose objects start hidden are still found. A
            // missing panel makes this return null, and the next assignment then throws.
            HomePanel home = uiRoot.GetComponentInChildren<HomePanel>(true);
            GaragePanel garage = uiRoot.GetComponentInChildren<GaragePanel>(true);
            garage.BackPanel = home;
            // Every sub-panel goes back to the garage, and the garage goes back to home.
            uiRoot.GetComponentInChildren<CarsPanel>(true).BackPanel = garage;
            uiRoot.GetComponentInChildren<UpgradePanel>(true).BackPanel = garage;
            uiRoot.GetComponentInChildren<LevelSelectorPanel>(true).BackPanel = garage;

            home.gameObject.AddComponent<UIPanel>();
            // The fade starts at alpha 0 and is the only tween home plays on showing. Tween leaves
            // it disabled until it is played.
            TweenAlpha fade = Prefabs.Tween<TweenAlpha>(home.gameObject, 0.3f);
            fade.from = 0;
            home.ShowingTweeners = new UITweener[] { fade };
            GameObject button = Prefabs.Child(home.gameObject, "GarageButton");
            button.AddComponent<UISprite>();
            // parameters[0] is the target method's first argument, so a click calls
            // home.ShowPanelAfterAnimation(garage).
            EventDelegate open = new EventDelegate(home, "ShowPanelAfterAnimation");
            open.parameters[0].obj = garage;
            button.AddComponent<UIButton>().onClick.Add(open);
            // The click sound is added to the button object itself, not to a child, and it plays
            // on the click.
            Prefabs.SoundOn(button, "ClickButton").Trigger = PlaySFX.TriggerEnum.OnClick;

            // The garage's buttons close it and show their panel through the panels' background,
            // as the walkthroughs do; the mode buttons set the level selector's mode on their click.
            BlackBGPanel background = uiRoot.GetComponentInChildren<BlackBGPanel>(true);
            // Each garage button calls garage.Close and then background.ShowPanel with its
            // MainMenuPanel value.
            PanelButton(garage, "CarsButton", background, MainMenuPanel.Cars);
            PanelButton(garage, "UpgradeButton", background, MainMenuPanel.Upgrade);
            // The story button maps to GameMode.Career and the endless button to GameMode.Endless;
            // both open the level selector.
            foreach ((string name, GameMode mode) in new[] { ("StoryModeButton", GameMode.Career), ("EndlessModeButton", GameMode.Endless) })
            {
                // GameModeButton sits on the same object as the UIButton that PanelButton created.
                GameModeButton modeButton = PanelButton(garage, name, background, MainMenuPanel.LevelSelector).AddComponent<GameModeButton>();
                modeButton.TargetGameMode = mode;
                // The chained assignment gives all four focus fields one shared empty array, so
                // gaining or losing focus plays no tween.
                modeButton.LostFocusForward = modeButton.LostFocusReverse = modeButton.GetFocusForward = modeButton.GetFocusReverse = new UITweener[0];
            }
            // The achievements are a part of the garage that its button shows.
            MenuControlBase achievements = Prefabs.Child(garage.gameObject, "Achievements").AddComponent<MenuControlBase>();
            // The achievements object starts inactive and appears only when AchievementButton
            // calls its Show.
            achievements.gameObject.SetActive(false);
            achievements.BackPanel = garage;
            Prefabs.Clickable(Prefabs.Child(garage.gameObject, "AchievementButton"), achievements, "Show");

            OpenMainPanel opener = Prefabs.Child(uiRoot, "OpenMainPanel").AddComponent<OpenMainPanel>();
            opener.panel = home;
            // The bottom dashboard starts fully visible (alpha 1) and the upgrade dashboard starts
            // hidden (alpha 0); each has a 0.3-second fade from 0.
            opener.BottomDashboard = Dashboard(uiRoot, "BottomDashboard", 1);
            opener.UpgradeBottomDashboard = Dashboard(uiRoot, "UpgradeBottomDashboard", 0);
            // Guiding looks these buttons up by name, so it must run after PanelButton and
            // Clickable have created them.
            opener.StroyModeGuiding = Guiding(garage.gameObject, "StoryModeButton", "TUTORIAL_PLAY_STORY");
            opener.AchievementGuiding = Guiding(garage.gameObject, "AchievementButton", "TUTORIAL_ACHIVEMENT_DESC");
        }

        static GameObject PanelButton(GaragePanel garage, string name, BlackBGPanel background, MainMenuPanel panel)
        {
            // Clickable adds the BoxCollider, the UIButton and the Close handler first, so onClick
            // holds Close before the ShowPanel handler added below.
            GameObject go = Prefabs.Clickable(Prefabs.Child(garage.gameObject, name), garage, "Close").gameObject;
            go.AddComponent<UISprite>();
            EventDelegate show = new EventDelegate(background, "ShowPanel");
            // The enum value is passed as the first argument of BlackBGPanel.ShowPanel.
            show.parameters[0].value = panel;
            go.GetComponent<UIButton>().onClick.Add(show);
            // The object is returned so the mode loop can add GameModeButton to it.
            return go;
        }

        static GameObject Dashboard(GameObject uiRoot, string name, float alpha)
        {
            GameObject go = Prefabs.Child(uiRoot, name);
            go.AddComponent<UIWidget>().alpha = alpha;
            Prefabs.Tween<TweenAlpha>(go, 0.3f).from = 0;
            return go;
        }

        /// <summary>
        /// A hidden guide that marks a button of the panel until it is clicked.
        /// </summary>
        static MenuGuiding Guiding(GameObject panel, string buttonName, string message)
        {
            // transform.Find looks only at the panel's direct children by name. If it finds none
            // it returns null and .gameObject throws.
            GameObject buttonObject = panel.transform.Find(buttonName).gameObject;
            GameObject go = Prefabs.Child(panel, buttonName + "Guiding");
            // The guide starts inactive under the panel, next to the button it marks.
            go.SetActive(false);
            go.AddComponent<UIPanel>();
            MenuGuiding guiding = go.AddComponent<MenuGuiding>();
            guiding.Steps = new[]
            {
                new MenuGuiding.Step
                {
                    // The guide's single step points at the sprite on the button's own object.
                    ButtonWidget = buttonObject.GetComponent<UISprite>(),
                    Marker = Prefabs.Child(go, "Marker").AddComponent<UISprite>(),
                    MessageLabel = Prefabs.Label(go, "Message"),
                    Message = message,
                },
            };
            return guiding;
        }

        /// <summary>
        /// The wallet bar (ShopMenu) with the coin, gem and XP counters, and the shop's window
        /// with its coin and gem tabs.
        /// </summary>
        static void BuildWallet(GameObject uiRoot)
        {
            ShopMenu shopMenu = Prefabs.Child(uiRoot, "ShopMenu").AddComponent<ShopMenu>();
            // The XP counter is built first because its fill tween targets the CountLabel that
            // Counter creates.
            UIXpManager xp = Counter<UIXpManager>(shopMenu.gameObject, ResourceType.Xp);
            xp.Slider = Prefabs.Child(xp.gameObject, "Slider").AddComponent<UISlider>();
            xp.Slider.foregroundWidget = Prefabs.Child(xp.Slider.gameObject, "Foreground").AddComponent<UISprite>();
            xp.NextLevelXpLabel = Prefabs.Label(xp.gameObject, "NextLevelXp");
            xp.TweenForFilling = Prefabs.Tween<TweenScale>(xp.CountLabel.gameObject, 0.2f);
            xp.FillingAudio = Prefabs.Sound(xp.gameObject, "FillingSound");
            // The counters are listed in the order coin, gem, XP.
            shopMenu.ResourceManagers = new UIResourceManager[] { Fund(shopMenu.gameObject, ResourceType.Coin), Fund(shopMenu.gameObject, ResourceType.Gem), xp };

            ShopPanel shop = Prefabs.Child(uiRoot, "ShopPanel").AddComponent<ShopPanel>();
            shop.TabController = shop.gameObject.AddComponent<UITabController>();
            // Each tab's position in this array equals the index given to its UIChangeTab, so
            // index 1 is the gem tab and matches GemTabIndex.
            shop.TabController.Tabs = new[] { Tab(shop.TabController, 0, "CoinTab"), Tab(shop.TabController, 1, "GemTab") };
            shop.GemTabIndex = 1;
        }

        static UITabController.UITab Tab(UITabController controller, int index, string name)
        {
            GameObject tab = Prefabs.Child(controller.gameObject, name);
            // Only the tab at index 0, the coin tab, starts active.
            tab.SetActive(index == 0);
            // The tab's button is a sibling of its content under the controller's object, named
            // after the tab with a "Button" suffix, such as "GemTabButton".
            GameObject button = Prefabs.Child(controller.gameObject, name + "Button");
            button.AddComponent<UISprite>();
            UIChangeTab change = button.AddComponent<UIChangeTab>();
            change.tabController = controller;
            change.index = index;
            // The UITab pairs the button's 0.2-second alpha tween with the content object that it
            // shows.
            return new UITabController.UITab(Prefabs.Tween<TweenAlpha>(button, 0.2f), tab);
        }

        static UIFundManager Fund(GameObject parent, ResourceType type)
        {
            UIFundManager fund = Counter<UIFundManager>(parent, type);
            // Besides Counter's parts, a fund counter has a label for decreases with its own fade,
            // plus a scale tween and a sound for counting.
            fund.DecreaseLabel = Prefabs.Label(fund.gameObject, "Decrease");
            Prefabs.Tween<TweenAlpha>(fund.DecreaseLabel.gameObject, 0.3f);
            fund.TweenForCounting = Prefabs.Tween<TweenScale>(fund.CountLabel.gameObject, 0.2f);
            fund.CountingAudio = Prefabs.Sound(fund.gameObject, "CountingSound");
            return fund;
        }

        static T Counter<T>(GameObject parent, ResourceType type) where T : UIResourceManager
        {
            // The child is named after the enum value, so ResourceType.Coin gives a child named
            // "Coin".
            T counter = Prefabs.Child(parent, type.ToString()).AddComponent<T>();
            counter.ResourceType = type;
            counter.CountLabel = Prefabs.Label(counter.gameObject, "Count");
            counter.CountLabel.gameObject.AddComponent<LocalizeChangeFont>();
            // The icon sprite is where the particles are drawn to.
            counter.ParticleTarget = Prefabs.Child(counter.gameObject, "Icon").AddComponent<UISprite>();
            // The lambda captures type, so Coin gives a prefab object named "CoinParticle" that
            // carries a UISprite and a UIAttractor.
            counter.ParticlePrefab = StandInPlayer.MakePrefab(() =>
            {
                GameObject particle = new GameObject(type + "Particle");
                particle.AddComponent<UISprite>();
                particle.AddComponent<UIAttractor>();
                return particle;
            });
            return counter;
        }
    }
}
