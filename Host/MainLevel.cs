/*
 * Builds the MainLevel scene in code and registers it together with the track generator prefab.
 * BuildMainLevel runs its steps in order: databases, UI root, HUD, player truck, a waypoint
 * system, camera rig, road, then the career, tutorial and share parts. BuildRoad reads
 * LevelDatabase.Instance to size its power-up arrays, so the databases come first. The road's
 * parts link through the TrackObjectManager, which receives the traffic manager, the placers with
 * their pools, the special event manager and the difficulty steps. The SeamlessTrackCreator then
 * gets the manager and the generator's address, and prefab builders are passed as functions to
 * StandInPlayer.MakePrefab or RegisterPrefab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The MainLevel scene: the HUD, the player's truck tagged "Player", the camera rig that follows
    /// it, and the endless road: the track creator with its generator prefab, traffic, police, the
    /// placers of the track objects, the incoming truck and police with their lane alarms, and the
    /// buildings. Art is blank; the track prefab holds the spots that the placers fill.
    /// </summary>
    public static partial class Scenes
    {
        static partial void RegisterMainLevel()
        {
            // This prefab address is the Address of the generator that BuildRoad gives the track
            // creator.
            StandInPlayer.RegisterScene("MainLevel", BuildMainLevel);
            StandInPlayer.RegisterPrefab("Tracks/SerialTrackGenerator", BuildTrackGenerator);
        }

        static void BuildMainLevel()
        {
            // The order matters: BuildRoad reads LevelDatabase.Instance, and the HUD and the later
            // parts need the UI root returned here.
            BuildDatabases();
            GameObject uiRoot = BuildUIRoot();
            BuildHud(uiRoot);
            BuildPlayerTruck();
            // The driver in the truck is the menu's model, whose CharacterManager joins the paths.
            new GameObject("WaypointSystem").AddComponent<WaypointSystem>();
            BuildCameraRig();
            BuildRoad();
            BuildCareer(uiRoot);
            BuildTutorialsLevel(uiRoot);
            BuildShareLevel(uiRoot);
        }

        static void BuildHud(GameObject uiRoot)
        {
            // The UI camera hangs under the UI root with both a Camera and a UICamera.
            GameObject camera = Prefabs.Child(uiRoot, "Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<UICamera>();
            HUDPanel hud = Prefabs.Child(uiRoot, "HUDPanel").AddComponent<HUDPanel>();
            hud.AlarmSprite = Prefabs.Child(hud.gameObject, "Alarm").AddComponent<UISprite>();

            // Each drive control is a sprite whose press and release call HUDInput methods by
            // name; for example, GasButton calls GasPress and GasRelease.
            HUDInput input = hud.HudInput = Prefabs.Child(hud.gameObject, "HudInput").AddComponent<HUDInput>();
            input.GasButton = Control(input, "GasButton", "GasPress", "GasRelease");
            input.BrakeButton = Control(input, "BrakeButton", "BrakePress", "BrakeRelease");
            input.LeftSteerButton = Control(input, "LeftSteerButton", "LeftPress", "LeftRelease");
            input.RightSteerButton = Control(input, "RightSteerButton", "RightPress", "RightRelease");
            // Pause sits on the input object and calls OnPauseClick. Resume sits inside PausePanel
            // and calls OnResumeClick.
            input.PauseButton = Prefabs.Clickable(Sprite(input.gameObject, "PauseButton").gameObject, input, "OnPauseClick").gameObject;
            input.PausePanel = Prefabs.Child(input.gameObject, "PausePanel");
            Prefabs.Clickable(Sprite(input.PausePanel, "ResumeButton").gameObject, input, "OnResumeClick");
            input.SelectSprite = Sprite(input.gameObject, "SelectSprite");
            // The gas and brake sprites are the UISprite that Sprite put on each button, and their
            // pointers are child sprites.
            input.CurrentGasSprite = input.GasButton.GetComponent<UISprite>();
            input.CurrentGasPointer = Sprite(input.GasButton, "Pointer");
            input.CurrentBrakeSprite = input.BrakeButton.GetComponent<UISprite>();
            input.CurrentBrakePointer = Sprite(input.BrakeButton, "Pointer");
            // Each steer marker is a child sprite of its steer button.
            input.LBM_SteerMarkerLeft = Sprite(input.LeftSteerButton, "Marker");
            input.LBM_SteerMarkerRight = Sprite(input.RightSteerButton, "Marker");

            HUDDisplay display = hud.HudDisplay = Prefabs.Child(hud.gameObject, "HudDisplay").AddComponent<HUDDisplay>();
            display.SpeedLabel = Prefabs.Label(display.gameObject, "Speed");
            display.FuelMeterSprite = Sprite(display.gameObject, "FuelMeter");
            display.FuelHandPointer = Sprite(display.FuelMeterSprite.gameObject, "Pointer");
            // Three hearts and a pointer sit under the Hearts object.
            GameObject hearts = Prefabs.Child(display.gameObject, "Hearts");
            display.LivePointer = Sprite(hearts, "Pointer");
            display.Hearts = new[] { Sprite(hearts, "Heart1"), Sprite(hearts, "Heart2"), Sprite(hearts, "Heart3") };
            display.CoinLabel = Prefabs.Label(display.gameObject, "Coins");
            display.CoinIncreaseLabel = Prefabs.Label(display.gameObject, "CoinIncrease");
            // The timer has its own time label and increase label as children.
            UITimer timer = display.Timer = Prefabs.Child(display.gameObject, "Timer").AddComponent<UITimer>();
            timer.TimeLabel = Prefabs.Label(timer.gameObject, "Time");
            timer.IncreaseTimeLabel = Prefabs.Label(timer.gameObject, "IncreaseTime");
            display.InfoLabel = Prefabs.Label(display.gameObject, "Info");
            display.HelperArrow = Sprite(display.gameObject, "HelperArrow").gameObject;
            display.WantedStarRoot = Prefabs.Child(display.gameObject, "WantedStars").transform;
            // The wanted stars are named Star0 to Star2 and exist only under the root; the display
            // gets the root, not the sprites.
            for (int i = 0; i < 3; i++)
                Sprite(display.WantedStarRoot.gameObject, "Star" + i);
        }

        static GameObject Control(HUDInput input, string name, string press, string release)
        {
            GameObject go = Sprite(input.gameObject, name).gameObject;
            go.AddComponent<BoxCollider>();
            // The press and release lists get one delegate each, naming a method on the given
            // HUDInput.
            GameControlsEvents events = go.AddComponent<GameControlsEvents>();
            events.OnPressEvents.Add(new EventDelegate(input, press));
            events.OnReleaseEvents.Add(new EventDelegate(input, release));
            return go;
        }

        static UISprite Sprite(GameObject parent, string name)
        {
            // spriteName is set to the object's name, so the child Heart2 gets the sprite name
            // Heart2.
            UISprite sprite = Prefabs.Child(parent, name).AddComponent<UISprite>();
            sprite.spriteName = name;
            return sprite;
        }

        static void BuildPlayerTruck()
        {
            // NameToLayer returns -1 for a name that is not a defined layer, so the Player,
            // Obstacle and Traffic layers must exist in the project.
            GameObject truck = new GameObject("PlayerTruck") { tag = "Player", layer = Layer("Player") };
            // Gravity is off, and the collider is 2×2×5.
            truck.AddComponent<Rigidbody>().useGravity = false;
            truck.AddComponent<BoxCollider>().size = new Vector3(2, 2, 5);
            PlayerCar car = truck.AddComponent<PlayerCar>();
            // The same mask, Obstacle plus Traffic, drives both the car's damage and the crash
            // effect.
            car.DamageLayers = LayerMask.GetMask("Obstacle", "Traffic");
            car.Body = Prefabs.Child(truck, "Body").transform;
            // Load sits under Body and has a noise animation.
            Prefabs.Child(car.Body.gameObject, "Load").AddComponent<NoiseAnimation>();
            // The camera target child has a position tween and a reposition component, and the car
            // keeps it as CameraTarget.
            GameObject target = Prefabs.Child(truck, "CameraTarget");
            target.AddComponent<TweenPosition>();
            target.AddComponent<CameraTargetReposition>();
            car.CameraTarget = target.transform;
            truck.AddComponent<CarMove>();
            truck.AddComponent<CarFuelManager>();
            truck.AddComponent<CarLoadManager>();
            truck.AddComponent<CarSoundManager>().EngineSource = Prefabs.Child(truck, "EngineSound").AddComponent<AudioSource>();
            truck.AddComponent<CarAnimationManager>().Animator = truck.AddComponent<Animator>();
            truck.AddComponent<SpecialPlayerEvents>();
            truck.AddComponent<CarOvertakeChecker>();
            OnCollidePlayEffect crash = truck.AddComponent<OnCollidePlayEffect>();
            crash.Mask = car.DamageLayers;
            crash.ParticleEffect = Prefabs.Child(truck, "CrashEffect").AddComponent<ParticleSystem>();
            // The in-game sound manager lists one object, the EngineSound child that holds the
            // engine source.
            InGameSoundManager sounds = new GameObject("InGameSoundManager").AddComponent<InGameSoundManager>();
            sounds.SoundObjects = new[] { truck.GetComponent<CarSoundManager>().EngineSource.gameObject };
        }

        static void BuildCameraRig()
        {
            // The MainCamera tag lets Camera.main find this camera.
            GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            CameraFixed rig = camera.AddComponent<CameraFixed>();
            // There are two zoom-out targets, with offsets (0,1,-2) and (0,2,-1), each lasting one
            // second, with curves that have no keys.
            rig.FixedZoomoutTarget = new CameraZoomoutTarget { Offset = new Vector3(0, 1, -2), Duration = 1, Curve = new AnimationCurve() };
            rig.TopZoomoutTarget = new CameraZoomoutTarget { Offset = new Vector3(0, 2, -1), Duration = 1, Curve = new AnimationCurve() };
        }

        static int Layer(string name)
        {
            return LayerMask.NameToLayer(name);
        }

        /// <summary>
        /// The road. The difficulty curve goes up and down three steps: a clear start with an
        /// incoming truck, then more traffic and obstacles with the incoming police (which chases
        /// the player's lane) and a no-horn sign, then the most with trucks again and a speed
        /// limit sign. Police are placed as the wanted level rises; a building database for the
        /// streets.
        /// </summary>
        static void BuildRoad()
        {
            // The manager, creator, event manager, alarm manager and building database are all
            // children of Road.
            GameObject road = new GameObject("Road");
            GameObject managerObject = Prefabs.Child(road, "TrackObjectManager");
            GameObject creatorObject = Prefabs.Child(road, "SeamlessTrackCreator");
            // The traffic manager shares the creator's object. Its pool holds 24 traffic cars with
            // speeds from 30 to 90.
            TrafficManager traffic = creatorObject.AddComponent<TrafficManager>();
            traffic.CarPool = PoolOf(() => Car("TrafficCar", 30, 90), 24);
            TrackObjectManager manager = managerObject.AddComponent<TrackObjectManager>();
            manager.TrafficManager = traffic;
            // Each placer is a child of the manager object with one pooled prefab. The counts are
            // 10 obstacles, 30 side obstacles, 10 fruit boxes, 6 fuel, 6 police and 2 of each
            // sign.
            manager.ObstaclePlacer = Placer<ObstaclePlacer>(managerObject, () => Obstacle("Obstacle", DamageObjectOnHit.DamageType.Destroy), 10);
            manager.SideObstaclePlacer = Placer<SideObstaclePlacer>(managerObject, () => Obstacle("SideObstacle", DamageObjectOnHit.DamageType.BendToWall), 30);
            manager.FruitBoxPlacer = Placer<FruitBoxPlacer>(managerObject, () => Item<FruitBox>("FruitBox"), 10);
            manager.FuelPlacer = Placer<FuelPlacer>(managerObject, () => Item<BoxCollider>("Fuel", "Fuel"), 6);
            manager.PolicePlacer = Placer<PolicePlacer>(managerObject, Police, 6);
            // Place ranges are 1 to 2 for police and 2 to 4 for no-horn signs.
            manager.PolicePlacer.PlaceRange = new IntRange(1, 2);
            manager.NoHornPlacer = Placer<NoHornPlacer>(managerObject, () => Item<BoxCollider>("NoHornSign"), 2);
            manager.NoHornPlacer.PlaceRange = new IntRange(2, 4);
            manager.SpeedLimitPlacer = Placer<SpeedLimitPlacer>(managerObject, () => Item<BoxCollider>("SpeedLimitSign"), 2);
            manager.BonusPlacer = Placer<BonusPlacer>(managerObject, () => Bonus<Coin>("CoinLine", 1), 6);
            // This rebuilds the pool's prefab list. It keeps the first entry, the coin line with
            // 6, and adds 2 gems of value 1.
            manager.BonusPlacer.ObjectPool.Prefabs = new[] { manager.BonusPlacer.ObjectPool.Prefabs[0], new Pool.PoolPrefab { Prefab = StandInPlayer.MakePrefab(() => Bonus<Gem>("Gem", 1)), Count = 2 } };
            manager.BigCoinPlacer = Placer<BigCoinPlacer>(managerObject, () => Bonus<Coin>("BigCoin", 10), 4);
            manager.BigCoinPlacer.HealthPrefab = new Pool.PoolPrefab { Prefab = StandInPlayer.MakePrefab(() => Bonus<HealthItem>("Health", 0)), Count = 1 };
            // There is one power-up item and one lock per season prefab; with one season, each
            // array holds one entry. Items are coins of value 20 and locks are coins of value 5.
            int seasons = LevelDatabase.Instance.SeasonPrefabs.Length;
            manager.BigCoinPlacer.PowerupItems = new Pool.PoolPrefab[seasons];
            manager.BigCoinPlacer.PowerupLocks = new Pool.PoolPrefab[seasons];
            for (int i = 0; i < seasons; i++)
            {
                manager.BigCoinPlacer.PowerupItems[i] = new Pool.PoolPrefab { Prefab = StandInPlayer.MakePrefab(() => Bonus<Coin>("Powerup", 20)), Count = 1 };
                manager.BigCoinPlacer.PowerupLocks[i] = new Pool.PoolPrefab { Prefab = StandInPlayer.MakePrefab(() => Bonus<Coin>("PowerupLock", 5)), Count = 1 };
            }

            SpecialEventManager events = Prefabs.Child(road, "SpecialEventManager").AddComponent<SpecialEventManager>();
            // The truck is 3 wide and takes a random lane. The police is 1 wide, comes to the
            // player's lane and chases with a lock time of 2.
            events.TruckIncoming = Incoming(events.gameObject, "TruckIncoming", 3, CarIncoming.CommingType.Random);
            events.PoliceIncoming = Incoming(events.gameObject, "PoliceIncoming", 1, CarIncoming.CommingType.ComeToPlayer);
            events.PoliceIncoming.Chase = true;
            events.PoliceIncoming.ChaseLockTime = 2;
            manager.SpecialEventManager = events;
            // There are four alarm lines, Line0 to Line3, each with a MeshRenderer and an additive
            // particle material.
            TruckAlarmManager alarms = Prefabs.Child(road, "TruckAlarmManager").AddComponent<TruckAlarmManager>();
            alarms.Lines = new GameObject[4];
            for (int i = 0; i < alarms.Lines.Length; i++)
            {
                alarms.Lines[i] = Prefabs.Child(alarms.gameObject, "Line" + i);
                alarms.Lines[i].AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Particles/Additive"));
            }
            // Each step's arguments are the traffic range, the level for everything but obstacles,
            // the obstacle level, the incoming car, the sign and the track count. For example, the
            // third step uses High for coins, fuel and side obstacles but Medium for obstacles. It
            // lasts 2 tracks, against 6 for the first step.
            manager.UnlimitSinus = new[]
            {
                Difficulty(new IntRange(0, 0), ObjectPlacer.PlacementLevel.Low, ObjectPlacer.PlacementLevel.Low, CarIncoming.CarIncomingType.Truck, TrackObjectManager.TrackObjectSinusItem.TrafficSignMode.None, 6),
                Difficulty(new IntRange(1, 2), ObjectPlacer.PlacementLevel.Medium, ObjectPlacer.PlacementLevel.Medium, CarIncoming.CarIncomingType.Police, TrackObjectManager.TrackObjectSinusItem.TrafficSignMode.NoHorn, 2),
                Difficulty(new IntRange(3, 4), ObjectPlacer.PlacementLevel.High, ObjectPlacer.PlacementLevel.Medium, CarIncoming.CarIncomingType.Truck, TrackObjectManager.TrackObjectSinusItem.TrafficSignMode.SpeedLimit, 2),
            };

            SeamlessTrackCreator creator = creatorObject.AddComponent<SeamlessTrackCreator>();
            // Five tracks are in use. The low, medium and high generators share one address, so
            // every difficulty uses the same series.
            creator.NumberOfTracksInuse = 5;
            DynamicGameObject generator = new DynamicGameObject { name = "SerialTrackGenerator", Address = "Tracks/SerialTrackGenerator" };
            creator.SerialTrackGeneratorLow = creator.SerialTrackGeneratorMedium = creator.SerialTrackGeneratorHigh = generator;
            creator.TrackObjectManager = manager;

            BuildingDatabase buildings = Prefabs.Child(road, "BuildingDatabase").AddComponent<BuildingDatabase>();
            // BuildingLength is the list count before the add, plus one. Starting from an empty
            // list, this gives House 1, Shop 2, House 3 and Market 4.
            foreach (BuildingType type in new[] { BuildingType.House, BuildingType.Shop, BuildingType.House, BuildingType.Market })
                buildings.BuildingList.Add(new BuildingObject { Type = type, BuildingLength = buildings.BuildingList.Count + 1 });
        }

        static TrackObjectManager.TrackObjectSinusItem Difficulty(IntRange traffic, ObjectPlacer.PlacementLevel level, ObjectPlacer.PlacementLevel obstacles, CarIncoming.CarIncomingType incoming, TrackObjectManager.TrackObjectSinusItem.TrafficSignMode sign, int tracks)
        {
            // One level sets side obstacles, fuel, fruit boxes, coins and big coins; only
            // obstacles get their own level. Every step's incoming setting is built with true.
            return new TrackObjectManager.TrackObjectSinusItem
            {
                TrafficLevel = traffic,
                TrafficSign = sign,
                ObstacleLevel = obstacles,
                SideObstacleLevel = level,
                FuelLevel = level,
                FruitBoxleLevel = level,
                CoinLevel = level,
                BigCoinLevel = level,
                IncomingCarType = incoming,
                IncomingCarSetting = new CarIncoming.CarIncomingSetting(true),
                TrackCount = tracks,
            };
        }

        static T Placer<T>(GameObject parent, System.Func<GameObject> prefab, int count) where T : ObjectPlacer
        {
            // The placer's child is named after the type, e.g. ObstaclePlacer, and the default
            // setting is a new TrackObjectSetting.
            T placer = Prefabs.Child(parent, typeof(T).Name).AddComponent<T>();
            placer.ObjectPool = PoolOf(prefab, count);
            placer.Setting = new ObjectPlacer.TrackObjectSetting();
            return placer;
        }

        static Pool PoolOf(System.Func<GameObject> prefab, int count)
        {
            // The pool has one prefab, made through MakePrefab from the builder, with the given
            // count.
            return new Pool { Prefabs = new[] { new Pool.PoolPrefab { Prefab = StandInPlayer.MakePrefab(prefab), Count = count } } };
        }

        static GameObject Item<T>(string name, string tag = "Untagged") where T : Component
        {
            // The tag defaults to Untagged; only the fuel item passes a tag, Fuel.
            GameObject go = new GameObject(name) { tag = tag };
            go.AddComponent<BoxCollider>().isTrigger = true;
            go.AddComponent<TrackObject>();
            // T is added only when it is missing. Item<BoxCollider> reuses the trigger collider
            // rather than adding a second one, while Item<FruitBox> adds a FruitBox.
            if (go.GetComponent<T>() == null)
                go.AddComponent<T>();
            return go;
        }

        static GameObject Obstacle(string name, DamageObjectOnHit.DamageType type)
        {
            // The Obstacle layer puts it in the player's DamageLayers, and its own damage checks
            // only the Player layer.
            GameObject go = new GameObject(name) { layer = Layer("Obstacle") };
            go.AddComponent<BoxCollider>();
            go.AddComponent<TrackObject>();
            DamageObjectOnHit damage = go.AddComponent<DamageObjectOnHit>();
            damage.Type = type;
            damage.LayersToCheck = LayerMask.GetMask("Player");
            damage.DamageParticles = new[] { Prefabs.Child(go, "Particles").AddComponent<ParticleSystem>() };
            // Only BendToWall side obstacles get SetColliderOnVisibleChange.
            if (type == DamageObjectOnHit.DamageType.BendToWall)
                go.AddComponent<SetColliderOnVisibleChange>();
            // ChangeLineTrigger is centred 10 behind the obstacle and is 20 deep, so it spans
            // local z from -20 to 0, ending at the obstacle. It is 3 wide.
            GameObject warning = Prefabs.Child(go, "ChangeLineTrigger");
            warning.transform.localPosition = new Vector3(0, 0, -10);
            BoxCollider trigger = warning.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.size = new Vector3(3, 2, 20);
            warning.AddComponent<OnCollideChangeLine>();
            return go;
        }

        static GameObject Bonus<T>(string name, int value) where T : Bonus
        {
            GameObject go = new GameObject(name);
            go.AddComponent<TrackObject>();
            T bonus = go.AddComponent<T>();
            go.AddComponent<BoxCollider>().isTrigger = true;
            // Only a Coin or a Gem takes the value; for any other T it is not used.
            if (bonus is Coin coin)
                coin.Value = value;
            if (bonus is Gem gem)
                gem.Value = value;
            bonus.NormalParticles = new ParticleSystem[0];
            // There are no normal particles, and the single obtained particle is on the bonus's
            // own object.
            bonus.ObtainedParticles = new[] { bonus.gameObject.AddComponent<ParticleSystem>() };
            bonus.gameObject.AddComponent<Animator>();
            bonus.gameObject.AddComponent<AnimatorChangeStateOnVisible>();
            return go;
        }

        /// <summary>
        /// A car of the road: it drives ahead in its lane, scans for a slower car ahead, changes
        /// lane (blinking) when the lane beside it is free (its triggers watch the lanes beside),
        /// brakes otherwise, and crashes on a hit.
        /// </summary>
        static GameObject Car(string name, float minSpeed, float maxSpeed)
        {
            // The car has the Traffic tag and layer, and both its scan and its side triggers look
            // at the Traffic and Player layers.
            GameObject car = new GameObject(name) { tag = "Traffic", layer = Layer("Traffic") };
            car.AddComponent<Rigidbody>().useGravity = false;
            car.AddComponent<BoxCollider>().size = new Vector3(2, 2, 4);
            car.AddComponent<ComponentControllerOnVisible>();
            TrafficAI ai = car.AddComponent<TrafficAI>();
            ai.minSpeed = minSpeed;
            ai.maxSpeed = maxSpeed;
            ai.ScanMask = LayerMask.GetMask("Traffic", "Player");
            foreach (string side in new[] { "RightTrigger", "LeftTrigger" })
            {
                GameObject trigger = Prefabs.Child(car, side);
                // The right trigger sits at x = 6 and the left at x = -6, each 2×2×10.
                trigger.transform.localPosition = new Vector3(side == "RightTrigger" ? 6 : -6, 0, 0);
                BoxCollider box = trigger.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.size = new Vector3(2, 2, 10);
                trigger.AddComponent<TriggerListener>().AvailableLayerMask = LayerMask.GetMask("Traffic", "Player");
            }
            car.AddComponent<TrafficChangeLineAI>();
            TrafficFlasherLight flasher = car.AddComponent<TrafficFlasherLight>();
            flasher.LeftLight = Prefabs.Child(car, "LeftLight");
            flasher.RightLight = Prefabs.Child(car, "RightLight");
            // Both flasher lights start inactive.
            flasher.LeftLight.SetActive(false);
            flasher.RightLight.SetActive(false);
            DamageOnHit damage = car.AddComponent<DamageOnHit>();
            damage.Mask = LayerMask.GetMask("Player");
            damage.ComponentsToDisableOnHit = new Component[0];
            // 22050 samples at 44100 Hz give a half-second mono crash clip.
            car.AddComponent<TrafficSoundController>().CrashSound = new EzSound { Clips = new[] { AudioClip.Create("Crash", 22050, 1, 44100, false) } };
            return car;
        }

        static GameObject Police()
        {
            // A traffic car with speeds from 90 to 110, above the 30 to 90 of normal traffic, plus
            // the police components.
            GameObject police = Car("Police", 90, 110);
            police.AddComponent<PoliceTrackObject>();
            police.AddComponent<PoliceManager>();
            return police;
        }

        /// <summary>
        /// A car that comes up from behind on a lane after its alarm: it keeps its lane, ignores
        /// what it hits and speeds up towards its top speed.
        /// </summary>
        static GameObject IncomingCar(string name, Vector3 size)
        {
            // The same tag, layer and body as traffic, but driven by IncomingCarAI instead of
            // TrafficAI and without side triggers.
            GameObject car = new GameObject(name) { tag = "Traffic", layer = Layer("Traffic") };
            car.AddComponent<Rigidbody>().useGravity = false;
            car.AddComponent<BoxCollider>().size = size;
            car.AddComponent<ComponentControllerOnVisible>();
            IncomingCarAI ai = car.AddComponent<IncomingCarAI>();
            ai.isInresponsive = true;
            ai.IgnoreVisibleChange = true;
            return car;
        }

        static CarIncoming Incoming(GameObject parent, string name, float width, CarIncoming.CommingType type)
        {
            CarIncoming incoming = Prefabs.Child(parent, name).AddComponent<CarIncoming>();
            // The car is named after the event, e.g. TruckIncomingCar, and is width×3×8 in size.
            // The alarm sprite follows the same rule, e.g. TruckIncomingAlarm.
            incoming.CarPrefab = StandInPlayer.MakePrefab(() => IncomingCar(name + "Car", new Vector3(width, 3, 8)));
            // The interval is 10 to 15, the lanes are TrafficChangeLineAI.LinesX, and both events
            // start as new, empty lists.
            incoming.IntervalRange = new FloatRange(10, 15);
            incoming.Lines = TrafficChangeLineAI.LinesX;
            incoming.commingType = type;
            incoming.AlarmSpriteName = name + "Alarm";
            incoming.OnReady = new Button.ButtonClickedEvent();
            incoming.OnComingCompleted = new Button.ButtonClickedEvent();
            return incoming;
        }

        /// <summary>
        /// The generator of the endless road: one series of one track kind, pooled. A track is 120
        /// long, with the trigger that moves the road on in its middle, obstacle spots on the
        /// outer lanes, side spots beside the road, a fuel spot, a big coin spot, a police spot
        /// and a coin line.
        /// </summary>
        static GameObject BuildTrackGenerator()
        {
            SerialTrackGenerator generator = new GameObject("SerialTrackGenerator").AddComponent<SerialTrackGenerator>();
            // The track prefab is made once. It serves as FirstTrack and as the only pooled
            // prefab, with 6 copies, of the only series.
            GameObject trackPrefab = StandInPlayer.MakePrefab(BuildTrack);
            generator.FirstTrack = trackPrefab.GetComponent<Track>();
            generator.PlacedTracks = new List<Track>();
            generator.TrackSeries = new[]
            {
                new SerialTrackGenerator.TrackSerie { TrackPool = new TrackPool { Prefabs = new[] { new Pool.PoolPrefab { Prefab = trackPrefab, Count = 6 } } } }
            };
            return generator.gameObject;
        }

        static GameObject BuildTrack()
        {
            GameObject trackObject = new GameObject("Track");
            trackObject.AddComponent<Rigidbody>().useGravity = false;
            Track track = trackObject.AddComponent<Track>();
            GameObject mover = Prefabs.Child(trackObject, "SeamlessMover");
            // The mover trigger sits at z 60 and is 20×10×1.
            mover.transform.localPosition = new Vector3(0, 0, 60);
            mover.AddComponent<BoxCollider>().isTrigger = true;
            mover.GetComponent<BoxCollider>().size = new Vector3(20, 10, 1);
            track.SeamlessMover = mover.AddComponent<SeamlessMover>();
            // Obstacle spots are on lanes x = ±4, and side spots are beside the road at x = ±9.
            track.ObstaclePlacesRoot = Spots(trackObject, "Obs_Places", new Vector3(-4, 0, 30), new Vector3(4, 0, 70), new Vector3(-4, 0, 100));
            track.ObstaclePlacesSideRoot = Spots(trackObject, "Obs_Places_Side", new Vector3(-9, 0, 20), new Vector3(9, 0, 50), new Vector3(-9, 0, 90));
            track.FuelPlacesRoot = Spots(trackObject, "Fuel_Places", new Vector3(4, 0, 40));
            // Big coin spots sit under a Bonus child rather than directly on the track.
            track.BigCoinPlacesRoot = Spots(Prefabs.Child(trackObject, "Bonus"), "BigCoin_Places", new Vector3(-4, 0, 80));
            // PolicePlace is the root of a single spot at (4,0,10).
            track.PolicePlace = Spots(trackObject, "Police_Place", new Vector3(4, 0, 10));
            // The coin line root gets a BonusLine.
            Spots(trackObject, "CoinLine", new Vector3(0, 0, 50)).gameObject.AddComponent<BonusLine>();
            return trackObject;
        }

        static Transform Spots(GameObject parent, string name, params Vector3[] positions)
        {
            // Every spot is a child named Spot at its given local position; the method returns the
            // root's transform.
            GameObject root = Prefabs.Child(parent, name);
            foreach (Vector3 position in positions)
                Prefabs.Child(root, "Spot").transform.localPosition = position;
            return root.transform;
        }
    }
}
