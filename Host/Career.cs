/*
 * Builds the career scene's pieces in code. RegisterCareer binds the track addresses to
 * StoryTrack, and StorySteps fills each step's track orders with those same addresses. BuildCareer
 * then wires the objects the MainLevel scene already holds (the Player-tagged car, the
 * TrafficManager's object, the FruitBoxPlacer and the HUDDisplay) before it builds the two UI
 * panels. Fruit boxes and the fuel item are made as prefabs placed 100 units below the origin.
 * Fruit boxes sit on the Ignore Raycast layer, which the opponent truck's AI mask includes.
 */
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The career part of the MainLevel scene: the story level's generator and track prefabs (a
    /// track is 120 long, with fruit box spots on the middle lane, obstacle spots on the left and,
    /// on a park track, the park place on the right edge), the fruit boxes, the truck's load and
    /// scenario, the reject line, the HUD's duty pages, the continue offer and the result screen.
    /// </summary>
    public static partial class Scenes
    {
        static partial void RegisterCareer()
        {
            // The two addresses used by StorySteps must match these keys exactly. Start and End
            // get neither item spots nor a park place.
            StandInPlayer.RegisterPrefab("Tracks/Road", () => StoryTrack("Road", true, false));
            StandInPlayer.RegisterPrefab("Tracks/Park", () => StoryTrack("Park", true, true));
            StandInPlayer.RegisterPrefab("Tracks/Start", () => StoryTrack("Start", false, false));
            StandInPlayer.RegisterPrefab("Tracks/End", () => StoryTrack("End", false, false));
        }

        /// <summary>
        /// Two steps per level, each ending on the park place of its last track. The first
        /// delivers apples: a wrong orange lies on its first track and the apples on the last.
        /// The second delivers any fruit, with two boxes on each track and three on the last, one
        /// more than the truck's room. A step asks for no more than a truck can carry. On a boss
        /// level the opponent's truck comes with each step.
        /// </summary>
        static StoryStep[] StorySteps(int level)
        {
            // Integer division adds one track every three levels: levels 0 to 2 give 2 tracks, 3
            // to 5 give 3, and 6 gives 4, always capped at TruckMaxCapacity. The same count is
            // also each step's duty amount.
            int count = Mathf.Min(2 + level / 3, TruckMaxCapacity);
            StoryStep[] steps = new StoryStep[2];
            for (int s = 0; s < steps.Length; s++)
            {
                FruitType fruit = s == 0 ? FruitType.Apple : FruitType.Any;
                LevelDatabase.TrackPlacementOrder[] tracks = new LevelDatabase.TrackPlacementOrder[count];
                for (int t = 0; t < count; t++)
                {
                    bool last = t == count - 1;
                    // In step 0 the first track holds one orange, middle tracks hold zero apples
                    // and the last holds count apples, so count 3 gives 1 orange, then 0, then 3
                    // apples. In step 1 the tracks hold 2, 2 and 3 boxes of any fruit, seven in
                    // all.
                    StoryArrange boxes = s == 1 ? new StoryArrange(fruit, last ? 3 : 2) : t == 0 ? new StoryArrange(FruitType.Orange, 1) : new StoryArrange(fruit, last ? count : 0);
                    // The obstacle level cycles through the PlacementLevel values 0, 1 and 2 as
                    // the level rises, so level 4 gives 1. Side obstacles are always Low, and fuel
                    // is placed only on the first track of each step.
                    tracks[t] = new LevelDatabase.TrackPlacementOrder
                    {
                        Track = new DynamicGameObject { name = last ? "Park" : "Road", Address = last ? "Tracks/Park" : "Tracks/Road" },
                        FruitBoxArranges = new[] { boxes },
                        SideObstacleLevel = ObjectPlacer.PlacementLevel.Low,
                        ObstacleLevel = (ObjectPlacer.PlacementLevel)(level % 3),
                        PlaceFuel = t == 0,
                    };
                }
                // The time limit grows by 10 seconds a level, so level 2 allows 80.
                steps[s] = new StoryStep { TimeLimit = 60 + 10 * level, FruitLoadDuties = new[] { new FruitLoadDuty { Type = fruit, Amount = count } }, TrackOrders = tracks };
                // Only the last story level index gets a boss. Each step makes its own boss
                // prefab, with speed 50 and an offset of 60 from the player.
                if (level == StoryLevelCount - 1)
                    steps[s].BossSetting = new BossLevelSetting { BossPrefab = StandInPlayer.MakePrefab(BossTruck), BossSpeed = 50, OffsetFromPlayer = 60 };
            }
            return steps;
        }

        static GameObject StoryTrack(string name, bool items, bool parkPlace)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<Rigidbody>().useGravity = false;
            Track track = go.AddComponent<Track>();
            if (items)
            {
                // Fruit box spots run along the middle lane from z 10 to 50. Obstacle spots sit at
                // x -5, side spots at both edges (x -9 and 9), and fuel at z 10.
                track.FruitBoxPlacesRoot = Spots(go, "Loads_Places", new Vector3(0, 0, 10), new Vector3(0, 0, 20), new Vector3(0, 0, 30), new Vector3(0, 0, 40), new Vector3(0, 0, 50));
                track.ObstaclePlacesRoot = Spots(go, "Obs_Places", new Vector3(-5, 0, 30), new Vector3(-5, 0, 90));
                track.ObstaclePlacesSideRoot = Spots(go, "Obs_Places_Side", new Vector3(-9, 0, 20), new Vector3(9, 0, 60));
                track.FuelPlacesRoot = Spots(go, "Fuel_Places", new Vector3(0, 0, 10));
            }
            if (parkPlace)
            {
                GameObject place = Prefabs.Child(go, "ParkPlace");
                // The tag must exist in the project's tag list, or Unity throws when it is
                // assigned.
                place.tag = "ParkPlace";
                place.transform.localPosition = new Vector3(6, 0, 90);
                BoxCollider area = place.AddComponent<BoxCollider>();
                area.isTrigger = true;
                // The trigger spans x 4 to 8 and z 75 to 105 in track space. As a trigger, the car
                // drives into it without colliding.
                area.size = new Vector3(4, 2, 30);
                place.AddComponent<ParkPlace>();
            }
            return go;
        }

        static FruitBox FruitBoxPrefab(FruitType type)
        {
            return StandInPlayer.MakePrefab(() =>
            {
                GameObject go = Item<FruitBox>("FruitBox" + type, "Goods");
                go.layer = LayerMask.NameToLayer("Ignore Raycast");
                // This relies on Item having given the object a BoxCollider. Otherwise
                // GetComponent returns null and setting size throws.
                go.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
                go.transform.position = Vector3.down * 100;
                go.GetComponent<FruitBox>().Type = type;
                return go;
            }).GetComponent<FruitBox>();
        }

        /// <summary>
        /// The opponent's truck: it drives on the road's three lanes and takes the boxes it finds.
        /// </summary>
        static GameObject BossTruck()
        {
            GameObject truck = new GameObject("BossTruck") { layer = LayerMask.NameToLayer("Opponent") };
            truck.AddComponent<Rigidbody>().useGravity = false;
            truck.AddComponent<BoxCollider>().size = new Vector3(2, 2, 5);
            PlayerCar car = truck.AddComponent<PlayerCar>();
            car.SetAbilities(4, 4, 4, 3, 0);
            car.Body = Prefabs.Child(truck, "Body").transform;
            truck.AddComponent<CarMove>();
            // LoadRoot needs car.Body, which is set two lines above, so these lines keep this
            // order.
            truck.AddComponent<CarLoadManager>().LoadRoot = car.Body;
            truck.AddComponent<FruitBoxFinder>();
            truck.AddComponent<CarSoundManager>().EngineSource = truck.AddComponent<AudioSource>();
            truck.AddComponent<CarAnimationManager>().Animator = truck.AddComponent<Animator>();
            OpponentMovementAI ai = truck.AddComponent<OpponentMovementAI>();
            // The mask includes Player and Ignore Raycast, the layer the fruit boxes are put on,
            // so whatever the AI tests against it can meet both the player and the boxes.
            ai.mask = LayerMask.GetMask("Traffic", "Obstacle", "Player", "Ignore Raycast");
            // The three lane centres are 3 units apart.
            ai.LinesX = new[] { -3f, 0f, 3f };
            return truck;
        }

        static partial void BuildCareer(GameObject uiRoot)
        {
            // FindWithTag returns null if no active object has the Player tag. Body.Find("Load")
            // returns null when the car body has no child named Load, so the scene must provide
            // both.
            GameObject player = GameObject.FindWithTag("Player");
            player.AddComponent<FruitBoxFinder>();
            player.AddComponent<CarScenarioManager>();
            player.GetComponent<CarLoadManager>().LoadRoot = player.GetComponent<PlayerCar>().Body.Find("Load");

            // FindObjectOfType returns null when there is no TrafficManager, and reading
            // gameObject then throws. The same holds for FruitBoxPlacer and HUDDisplay below.
            GameObject creator = Object.FindObjectOfType<TrafficManager>().gameObject;
            creator.AddComponent<BoxCollider>().isTrigger = true;
            creator.AddComponent<LevelGenerator>().FuelPrefab = StandInPlayer.MakePrefab(() =>
            {
                GameObject fuel = Item<BoxCollider>("Fuel", "Fuel");
                fuel.transform.position = Vector3.down * 100;
                return fuel;
            }).GetComponent<TrackObject>();
            Object.FindObjectOfType<FruitBoxPlacer>().FruitBoxPrefabs = new[] { FruitBoxPrefab(FruitType.Apple), FruitBoxPrefab(FruitType.Orange), FruitBoxPrefab(FruitType.Banana) };

            GameObject reject = new GameObject("RejectParkPlace");
            // The reject line lies 1000 units behind the origin as a trigger 30 wide, 4 high and 1
            // deep.
            reject.transform.position = Vector3.back * 1000;
            BoxCollider line = reject.AddComponent<BoxCollider>();
            line.isTrigger = true;
            line.size = new Vector3(30, 4, 1);
            reject.AddComponent<PlayerRejectParkPlace>().Offset = 16;

            HUDDisplay display = Object.FindObjectOfType<HUDDisplay>();
            // The UIWidget goes on before the page list. The page prefab is built by
            // Prefabs.DutyPage, and GetComponentInChildren finds its UIDutyPage on the page or
            // below it.
            GameObject pages = Prefabs.Child(display.gameObject, "DutyPageList");
            pages.AddComponent<UIWidget>();
            display.DutyPageList = pages.AddComponent<UIDutyPageList>();
            display.DutyPageList.PagePrefab = StandInPlayer.MakePrefab(() =>
            {
                GameObject page = new GameObject("Page");
                Prefabs.DutyPage(page);
                return page;
            }).GetComponentInChildren<UIDutyPage>();

            // Both panels are children of uiRoot. BuildShareLevel later finds the result panel by
            // its StoryResultPanel component.
            BuildRestoreMessage(uiRoot);
            BuildStoryResult(uiRoot);
        }

        /// <summary>
        /// The continue offer: its texts, the gem and video buttons in their three places, the
        /// close button and the countdown.
        /// </summary>
        static void BuildRestoreMessage(GameObject uiRoot)
        {
            GameObject go = Prefabs.Child(uiRoot, "RestoreGameMessage");
            RestoreGameMessage restore = go.AddComponent<RestoreGameMessage>();
            restore.MessageLabel = Prefabs.Label(go, "Message");
            restore.LostReasonLabel = Prefabs.Label(go, "LostReason");
            restore.ReasonSprite = Sprite(go, "Reason");
            restore.OnContinueMsgLabel = Prefabs.Label(go, "OnContinue");
            restore.CenterPosition = Prefabs.Child(go, "Center").AddComponent<UIWidget>();
            restore.LeftPosition = Prefabs.Child(go, "Left").AddComponent<UIWidget>();
            restore.RightPosition = Prefabs.Child(go, "Right").AddComponent<UIWidget>();
            // The buttons name methods on RestoreGameMessage by string (OnGemClick, OnAdsClick,
            // Close), so renaming those methods breaks the clicks. The close button is wired but
            // not stored.
            restore.RestoreWithGemButton = Prefabs.Clickable(Sprite(go, "GemButton").gameObject, restore, "OnGemClick");
            restore.RestoreWithGemLabel = Prefabs.Label(restore.RestoreWithGemButton.gameObject, "Price");
            restore.RestoreWithVideoButton = Prefabs.Clickable(Sprite(go, "VideoButton").gameObject, restore, "OnAdsClick");
            Prefabs.Clickable(Sprite(go, "CloseButton").gameObject, restore, "Close");
            restore.TimeSlider = Prefabs.Child(go, "TimeSlider").AddComponent<UISlider>();
        }

        /// <summary>
        /// The result screen, hidden until the game ends: the passed part with its three stars,
        /// the failed part, the rewards, the missions and the buttons.
        /// </summary>
        static void BuildStoryResult(GameObject uiRoot)
        {
            GameObject go = Prefabs.Child(uiRoot, "StoryResultPanel");
            StoryResultPanel panel = go.AddComponent<StoryResultPanel>();
            ResultPassedRoot passed = panel.PassedRoot = Prefabs.Child(go, "PassedRoot").AddComponent<ResultPassedRoot>();
            passed.InfoLabel = Prefabs.Label(passed.gameObject, "Info");
            passed.InfoLabelTweeners = new UITweener[] { Prefabs.Tween<TweenScale>(passed.InfoLabel.gameObject, 0.3f) };
            passed.InfoFrameTweener = Prefabs.Tween<TweenScale>(Prefabs.Child(passed.gameObject, "InfoFrame"), 0.3f);
            // Three stars, named Star1 to Star3, each get a 0.3 second scale tween and a particle
            // system. They start inactive, along with the passed root.
            passed.RatedStars = new UIRatedStar[3];
            for (int i = 0; i < 3; i++)
            {
                UIRatedStar star = passed.RatedStars[i] = Sprite(passed.gameObject, "Star" + (i + 1)).gameObject.AddComponent<UIRatedStar>();
                star.Tweener = Prefabs.Tween<TweenScale>(star.gameObject, 0.3f);
                star.Particle = star.gameObject.AddComponent<ParticleSystem>();
                star.gameObject.SetActive(false);
            }
            passed.gameObject.SetActive(false);
            panel.FailedRoot = Prefabs.Child(go, "FailedRoot");
            panel.FailedReasonLabel = Prefabs.Label(panel.FailedRoot, "Reason");
            panel.FailedReasonSprite = Sprite(panel.FailedRoot, "ReasonIcon");
            panel.CoinLabel = Prefabs.Label(go, "Coins");
            panel.GemLabel = Prefabs.Label(go, "Gems");
            panel.MissionResult = Prefabs.Child(go, "MissionResult").AddComponent<MissionResult>();
            panel.MissionResult.DutyPage = Prefabs.DutyPage(panel.MissionResult.gameObject);
            // Only the next-level button is kept on the panel. MenuButton and RetryButton must
            // keep these names, because BuildShareLevel finds them with transform.Find to hide
            // them in the shot.
            panel.NextLevelButton = Prefabs.Clickable(Sprite(go, "NextLevelButton").gameObject, panel, "OnNextLevelClick").gameObject;
            Prefabs.Clickable(Sprite(go, "MenuButton").gameObject, panel, "OnMenuClick");
            Prefabs.Clickable(Sprite(go, "RetryButton").gameObject, panel, "OnRetryClick");
            // The whole panel is hidden last, after every child is built.
            go.SetActive(false);
        }
    }
}
