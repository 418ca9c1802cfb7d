/*
 * Builds the level data and the level selector in code. RegisterLevels registers the season page
 * under the address that BuildLevelDatabase gives its only season, so the database and the page
 * meet through that string. StoryLevelCount sizes the story levels, the highest available level
 * and the buttons on the page, keeping all three at ten. BuildLevels fills a LevelDataView on the
 * UI root with the selector panel's parts and adds the settings panel. It needs LevelSelectorPanel
 * as a direct child of the UI root.
 */
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The levels part: the level database's story levels and season page, the level selector in
    /// the main menu (game modes, season map, level details, start button) and the settings panel.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Changing this changes the number of story levels, MaxLevelAvailable and the buttons on
        /// each season page together.
        /// </summary>
        const int StoryLevelCount = 10;

        static partial void RegisterLevels()
        {
            // This address is the Address of the season entry in BuildLevelDatabase.
            StandInPlayer.RegisterPrefab("Seasons/Season1", BuildSeason);
        }

        static partial void BuildLevels(GameObject uiRoot)
        {
            LevelDataView view = uiRoot.AddComponent<LevelDataView>();
            // Find only searches direct children; without LevelSelectorPanel there, .gameObject
            // throws.
            GameObject panel = uiRoot.transform.Find("LevelSelectorPanel").gameObject;
            // The Career and Endless buttons each carry their mode; see ModeButton.
            ModeButton(panel, "CareerModeButton", GameMode.Career);
            ModeButton(panel, "EndlessModeButton", GameMode.Endless);
            UIButton start = Prefabs.Child(panel, "StartButton").AddComponent<UIButton>();
            // The start button calls StartGame on the view by name.
            start.onClick.Add(new EventDelegate(view, "StartGame"));

            GameObject scroll = Prefabs.Child(panel, "LevelSelectorScrollView");
            scroll.AddComponent<UIPanel>();
            view.LevelSelectorScrollView = scroll.AddComponent<UIScrollView>();
            GameObject seasons = Prefabs.Child(scroll, "Seasons");
            // Season pages sit in a grid with cells 1000 wide. PageScrollView centres through the
            // seasons' UICenterOnChild, and a DragArea child gets DragPage.
            seasons.AddComponent<UIGrid>().cellWidth = 1000f;
            scroll.AddComponent<PageScrollView>().CenterOnChild = seasons.AddComponent<UICenterOnChild>();
            Prefabs.Child(scroll, "DragArea").AddComponent<DragPage>();

            // The markers are laid out by their own grid and follow the season pages through
            // ScrollItemsParent. Each marker comes from a prefab with a sprite, a scale tween and
            // a PageScrollMarker.
            view.ScrollMarker = Prefabs.Child(panel, "ScrollMarkers").AddComponent<ScrollMarkerParent>();
            view.ScrollMarker.gameObject.AddComponent<UIGrid>();
            view.ScrollMarker.ScrollItemsParent = seasons.transform;
            view.ScrollMarker.MarkerPrefab = StandInPlayer.MakePrefab(() =>
            {
                GameObject marker = new GameObject("Marker");
                marker.AddComponent<UISprite>();
                marker.AddComponent<TweenScale>();
                marker.AddComponent<PageScrollMarker>();
                return marker;
            });

            // Each record has a title label and a value label, e.g. DistanceRecord and
            // DistanceRecordValue. The value label goes into the field that ends in Label.
            GameModeSidePanel side = view.SidePanel = Prefabs.Child(panel, "SidePanel").AddComponent<GameModeSidePanel>();
            side.LevelNameLabel = Prefabs.Label(side.gameObject, "LevelName");
            side.SeasonNameLabel = Prefabs.Label(side.gameObject, "SeasonName");
            side.DistanceLabel = Prefabs.Label(side.gameObject, "Distance");
            side.TimeLimitLabel = Prefabs.Label(side.gameObject, "TimeLimit");
            side.DistanceRecord = Prefabs.Label(side.gameObject, "DistanceRecord");
            side.DistanceRecordLabel = Prefabs.Label(side.gameObject, "DistanceRecordValue");
            side.LoadRecord = Prefabs.Label(side.gameObject, "LoadRecord");
            side.LoadRecordLabel = Prefabs.Label(side.gameObject, "LoadRecordValue");
            side.ItemsTweenAnimation = side.gameObject.AddComponent<TweenAlpha>();

            // The settings panel hangs on the UI root, not on the selector panel, and has two
            // sliders and three toggles.
            SettingsPanel settings = Prefabs.Child(uiRoot, "SettingsPanel").AddComponent<SettingsPanel>();
            settings.SoundSlider = Prefabs.Child(settings.gameObject, "SoundSlider").AddComponent<UISlider>();
            settings.MusicSlider = Prefabs.Child(settings.gameObject, "MusicSlider").AddComponent<UISlider>();
            settings.AccelerationToggle = SettingToggle(settings.gameObject, "AccelerationToggle");
            settings.SteeringToggle = SettingToggle(settings.gameObject, "SteeringToggle");
            settings.QualityToggle = SettingToggle(settings.gameObject, "QualityToggle");
        }

        static GameObject BuildLevelDatabase()
        {
            LevelDatabase database = new GameObject("LevelDatabase").AddComponent<LevelDatabase>();
            // There is one season, addressed Seasons/Season1, which RegisterLevels links to
            // BuildSeason.
            database.SeasonPrefabs = new[] { new DynamicGameObject { name = "Season1", Address = "Seasons/Season1" } };
            database.StoryLevels = new StoryLevel[StoryLevelCount];
            database.MaxLevelAvailable = StoryLevelCount;
            // Index i gives level i+1. For example, i = 3 is level 4, with the key LEVEL_4_DESC, a
            // TruckSetting built with true (i > 2 holds from the fourth level on), a reward of 400
            // coins, and no boss flag. Only i = 9, level 10, is the boss, with a reward of 1000.
            for (int i = 0; i < StoryLevelCount; i++)
            {
                database.StoryLevels[i] = new StoryLevel
                {
                    LevelId = i + 1,
                    LevelDescribe = "LEVEL_" + (i + 1) + "_DESC",
                    InitialFruits = new StoryArrange[0],
                    LevelProgress = StorySteps(i),
                    StartTrackPrefab = new DynamicGameObject { name = "Start", Address = "Tracks/Start" },
                    EndTrackPrefab = new DynamicGameObject { name = "End", Address = "Tracks/End" },
                    BossLevel = i == StoryLevelCount - 1,
                    TruckSetting = new CarIncoming.CarIncomingSetting(i > 2),
                    LevelReward = new StoryLevel.Reward { TypeOfReward = StoryLevel.Reward.RewardType.Coin, RewardCount = 100 * (i + 1) },
                };
            }
            return database.gameObject;
        }

        /// <summary>
        /// A season page of the map: ten level buttons.
        /// </summary>
        static GameObject BuildSeason()
        {
            // The page holds buttons Level1 to Level10, one per story level.
            GameObject season = new GameObject("Season1");
            season.AddComponent<SeasonItem>();
            for (int i = 0; i < StoryLevelCount; i++)
            {
                GameObject go = Prefabs.Child(season, "Level" + (i + 1));
                LevelButton button = go.AddComponent<LevelButton>();
                button.Button = go.AddComponent<UIButton>();
                // There is one selection tween, a scale on the button itself.
                button.SelectedTweens = new UITweener[] { go.AddComponent<TweenScale>() };
                button.CurrentLevelSprite = Prefabs.Child(go, "Current").AddComponent<UISprite>();
                button.CurrentLevelTweener = button.CurrentLevelSprite.gameObject.AddComponent<TweenScale>();
                button.InnerGemContainer = Prefabs.Child(go, "InnerGems");
                button.OuterGemContainerTweener = Prefabs.Child(go, "OuterGems").AddComponent<TweenScale>();
                button.OuterGiftContainerTweener = Prefabs.Child(go, "OuterGift").AddComponent<TweenScale>();
                button.RemainedGemLabels = new[] { Prefabs.Label(button.OuterGemContainerTweener.gameObject, "Count") };
                button.Glow = Prefabs.Child(go, "Glow");
                button.Glow.AddComponent<UISprite>();
                button.LockSprite = Prefabs.Child(go, "Lock").AddComponent<UISprite>();
                // The stars, Star1 to Star3, start inactive. So does the boss object on every
                // button, level 10's included.
                button.StarsSprites = new UISprite[3];
                for (int s = 0; s < 3; s++)
                {
                    button.StarsSprites[s] = Prefabs.Child(go, "Star" + (s + 1)).AddComponent<UISprite>();
                    button.StarsSprites[s].gameObject.SetActive(false);
                }
                button.LevelIconSprite = Prefabs.Child(go, "Icon").AddComponent<UISprite>();
                button.BossLevelObject = Prefabs.Child(go, "Boss");
                button.BossLevelObject.SetActive(false);
            }
            return season;
        }

        static void ModeButton(GameObject parent, string name, GameMode mode)
        {
            // The chained assignment gives the two lost-focus fields and GetFocusReverse one
            // shared empty array. Only GetFocusForward has a tween, a scale on the button.
            GameModeButton button = Prefabs.Child(parent, name).AddComponent<GameModeButton>();
            button.TargetGameMode = mode;
            button.LostFocusForward = button.LostFocusReverse = button.GetFocusReverse = new UITweener[0];
            button.GetFocusForward = new UITweener[] { button.gameObject.AddComponent<TweenScale>() };
        }

        static ToggleGroupController SettingToggle(GameObject parent, string name)
        {
            GameObject go = Prefabs.Child(parent, name);
            ToggleGroupController toggle = go.AddComponent<ToggleGroupController>();
            // The toggle's label is its child named Value.
            toggle.CurrentValueLable = Prefabs.Label(go, "Value");
            return toggle;
        }
    }
}
