/*
 * Builds the tutorial objects for both scenes and registers the tutorial road prefab. In the menu,
 * MenuTutorial makes each walkthrough under its panel while it is inactive. The walkthrough then
 * receives its MenuTutorialItems and extra references, and is activated last, so it wakes with
 * every field set. In the level, BuildTutorialsLevel fills the HUD's pop-up and box slider and
 * puts all lessons on one object. It then points the scene's SeamlessTrackCreator at the prefab
 * address that RegisterTutorials registers.
 */
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The tutorials: in the main menu the garage, car-buy, upgrade and level-select walkthroughs,
    /// one under each panel, each with its highlight sprite and the item it points at; in MainLevel
    /// the HUD's tutorial pop-up, the lessons and the tutorial level's road.
    /// </summary>
    public static partial class Scenes
    {
        static partial void RegisterTutorials()
        {
            StandInPlayer.RegisterPrefab("Tracks/TutorialTrackGenerator", BuildTutorialTrackGenerator);
        }

        static partial void BuildTutorialsMenu(GameObject uiRoot)
        {
            BlackBGPanel background = uiRoot.GetComponentInChildren<BlackBGPanel>(true);
            GameObject garage = uiRoot.GetComponentInChildren<GaragePanel>(true).gameObject;
            // Highlights the garage's CarsButton, with the button disabled while this step is
            // shown.
            GarageTutorial garageTutorial = MenuTutorial<GarageTutorial>(garage, Item(Widget(garage.transform.Find("CarsButton").gameObject), "TUTORIAL_GARAGE_CARS", true));
            garageTutorial.BlackBgPanel = background;
            // Clicking the highlight sprite advances the walkthrough through NextStep.
            garageTutorial.SelectSprite.gameObject.AddComponent<UIEventTrigger>().onClick.Add(new EventDelegate(garageTutorial, "NextStep"));
            garageTutorial.gameObject.SetActive(true);

            // CarDataView is looked up on the root object itself, not its children.
            CarDataView view = uiRoot.GetComponent<CarDataView>();
            GameObject cars = uiRoot.GetComponentInChildren<CarsPanel>(true).gameObject;
            UIWidget buyButton = Widget(view.BuyButton.gameObject);
            CarBuyTutorial carBuy = MenuTutorial<CarBuyTutorial>(cars, Item(buyButton, "TUTORIAL_BUY_CAR", true));
            carBuy.BuyCarParent = cars.transform;
            carBuy.BlackBgPanel = background;
            // Without the true flag, GetComponentInChildren only searches active objects, so
            // OpenMainPanel must be on an active object.
            carBuy.StoryModeGuiding = uiRoot.GetComponentInChildren<OpenMainPanel>().StroyModeGuiding;
            carBuy.gameObject.SetActive(true);

            GameObject upgrades = uiRoot.GetComponentInChildren<UpgradePanel>(true).gameObject;
            UIWidget upgradeButton = Widget(view.UpgradeWindow.BuyButton.gameObject);
            // Item 0 highlights the "Upgrades" sprite with its button left enabled, and item 1
            // highlights the upgrade buy button. The Items[1] below depends on this order.
            UpgradeTutorial upgrade = MenuTutorial<UpgradeTutorial>(upgrades, Item(Sprite(upgrades, "Upgrades"), "TUTORIAL_UPGRADES", false), Item(upgradeButton, "TUTORIAL_UPGRADE_BUTTON", true));
            upgrade.UpgradeButton = view.UpgradeWindow.BuyButton;
            upgrade.BlackBgPanel = background;
            upgrade.UpgradeButtonPointer = upgrade.Items[1].Pointer.gameObject;
            upgrade.EndlessGuiding = Guiding(garage, "EndlessModeButton", "TUTORIAL_PLAY_ENDLESS");
            upgrade.gameObject.SetActive(true);

            GameObject levels = uiRoot.GetComponentInChildren<LevelSelectorPanel>(true).gameObject;
            UIWidget start = Widget(levels.transform.Find("StartButton").gameObject);
            MenuTutorial<SelectLevelTutorial>(levels, Item(start, "TUTORIAL_SELECT_LEVEL", true)).gameObject.SetActive(true);
        }

        /// <summary>
        /// A walkthrough under its panel, made inactive so its fields are set before it wakes.
        /// </summary>
        static T MenuTutorial<T>(GameObject panel, params MenuTutorialItem[] items) where T : MainMenuTutorial
        {
            // The child is named after the type, and the same name gives the save file, for
            // example "GarageTutorial.data", so each walkthrough type keeps its own save.
            GameObject go = Prefabs.Child(panel, typeof(T).Name);
            go.SetActive(false);
            T tutorial = go.AddComponent<T>();
            tutorial.StorageSaveName = typeof(T).Name + ".data";
            tutorial.SelectSprite = Sprite(go, "SelectSprite");
            tutorial.SelectSprite.gameObject.SetActive(false);
            tutorial.Items = items;
            return tutorial;
        }

        static UIWidget Widget(GameObject button)
        {
            // Uses the button's existing UIWidget, or adds a UISprite when it has none.
            return button.GetComponent<UIWidget>() ?? button.AddComponent<UISprite>();
        }

        static MenuTutorialItem Item(UIWidget target, string message, bool disableButton)
        {
            // Each target gets a hidden "Pointer" sprite child that the walkthrough shows. Every
            // message is placed at the top right.
            UISprite pointer = Sprite(target.gameObject, "Pointer");
            pointer.gameObject.SetActive(false);
            return new MenuTutorialItem { TargetSprite = target, Pointer = pointer, Message = message, DisableButton = disableButton, Place = MessageBoxPlace.TopRight };
        }

        static partial void BuildTutorialsLevel(GameObject uiRoot)
        {
            HUDPanel hud = uiRoot.GetComponentInChildren<HUDPanel>();
            GameObject go = Prefabs.Child(hud.gameObject, "TutorialPopUp");
            go.SetActive(false);
            // The same component is stored on the HUD and used locally below.
            TutorialPopUp popUp = hud.TutorialPopup = go.AddComponent<TutorialPopUp>();
            popUp.LeftMsgBox = Prefabs.Child(go, "Left");
            popUp.RightMsgBox = Prefabs.Child(go, "Right");
            popUp.MessageLabelLeft = Prefabs.Label(popUp.LeftMsgBox, "Message");
            popUp.MessageLabelRight = Prefabs.Label(popUp.RightMsgBox, "Message");
            // Both message boxes' Ok sprites call the same OnButton.
            popUp.OkObjectLeft = Prefabs.Clickable(Sprite(popUp.LeftMsgBox, "Ok").gameObject, popUp, "OnButton").gameObject;
            popUp.OkObjectRight = Prefabs.Clickable(Sprite(popUp.RightMsgBox, "Ok").gameObject, popUp, "OnButton").gameObject;

            HUDDisplay display = hud.HudDisplay;
            // The box-count slider is a HUD child with its own sprite and a pointer sprite under
            // it.
            display.BoxCountSlider = Prefabs.Child(display.gameObject, "BoxCount").AddComponent<UISlider>();
            display.BoxCountSlider.gameObject.AddComponent<UISprite>();
            display.BoxCountPointer = Sprite(display.BoxCountSlider.gameObject, "Pointer");

            // The lessons of the tutorial level, and the lessons of the story levels beside them.
            GameObject lessons = new GameObject("Tutorials");
            lessons.AddComponent<InGameTutorialController>();
            lessons.AddComponent<GameEventsTutorial>();
            lessons.AddComponent<HealthTutorial>();
            lessons.AddComponent<ParkPlaceTutorial>();
            lessons.AddComponent<LowSpeedTutorial>();
            lessons.AddComponent<ParkPlaceRejectTutorial>();
            // Finds an active SeamlessTrackCreator in the scene. The address has to match the one
            // registered in RegisterTutorials.
            Object.FindObjectOfType<SeamlessTrackCreator>().TutorialTrackGeneratorPrefab = new DynamicGameObject { name = "TutorialTrackGenerator", Address = "Tracks/TutorialTrackGenerator" };
        }

        /// <summary>
        /// The tutorial level's road: one series per lesson that needs its own track, fruit boxes on
        /// the lane ahead, then a fuel pickup, then a park place on the right.
        /// </summary>
        static GameObject BuildTutorialTrackGenerator()
        {
            TutorialTrackGenerator generator = new GameObject("TutorialTrackGenerator").AddComponent<TutorialTrackGenerator>();
            generator.PlacedTracks = new System.Collections.Generic.List<Track>();
            // There is one series per lesson track, in the order fruit, fuel, park.
            generator.TrackSeries = new[] { TutorialSerie(FruitTrack), TutorialSerie(FuelTrack), TutorialSerie(ParkTrack) };
            return generator.gameObject;
        }

        static SerialTrackGenerator.TrackSerie TutorialSerie(System.Func<GameObject> track)
        {
            // Each series pools six copies of its track prefab.
            return new SerialTrackGenerator.TrackSerie { TrackPool = new TrackPool { Prefabs = new[] { new Pool.PoolPrefab { Prefab = StandInPlayer.MakePrefab(track), Count = 6 } } } };
        }

        static GameObject FruitTrack()
        {
            GameObject track = BuildTrack();
            // Two fruit boxes sit on the centre lane (x 0) at z 30 and z 90, each with a 4 × 2 × 1
            // collider.
            foreach (float z in new[] { 30f, 90f })
            {
                GameObject box = Visible(Item<FruitBox>("FruitBox", "Goods"));
                box.GetComponent<BoxCollider>().size = new Vector3(4, 2, 1);
                box.transform.SetParent(track.transform, false);
                box.transform.localPosition = new Vector3(0, 0, z);
            }
            return track;
        }

        static GameObject FuelTrack()
        {
            GameObject track = BuildTrack();
            GameObject fuel = Item<BoxCollider>("Fuel", "Fuel");
            fuel.transform.SetParent(track.transform, false);
            fuel.transform.localPosition = new Vector3(0, 0, 40);
            // The Gas child is visible and tagged "Gas". Unity throws when a tag is not defined in
            // the project's tag list.
            Visible(Prefabs.Child(fuel, "Gas")).tag = "Gas";
            return track;
        }

        static GameObject ParkTrack()
        {
            GameObject track = BuildTrack();
            GameObject place = Visible(Prefabs.Child(track, "ParkPlace"));
            place.tag = "ParkPlace";
            // With the 30-long trigger centred here, the park place sits at x 6, to the right of
            // the lane, and covers z 45 to 75.
            place.transform.localPosition = new Vector3(6, 0, 60);
            place.AddComponent<BoxCollider>().isTrigger = true;
            place.GetComponent<BoxCollider>().size = new Vector3(4, 2, 30);
            place.AddComponent<ParkPlace>();
            return track;
        }

        static GameObject Visible(GameObject go)
        {
            // Adds a MeshRenderer and returns the same object, so the call can wrap creation
            // inline.
            go.AddComponent<MeshRenderer>();
            return go;
        }
    }
}
