/*
 * Registers every scene and Resources prefab with StandInPlayer and supplies the builders behind
 * them. Register passes delegates, so the scenes, cars and characters are built whenever
 * StandInPlayer invokes them, not at registration. Each scene builder makes the UI root, the
 * scene's managers and fresh databases. The partial methods declared at the bottom let each part's
 * file add its registrations and objects. A partial method that is only declared does nothing when
 * called. The data builders set the prices, upgrade costs, missions, achievements and hints that
 * the rest of the game reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds the game's scenes and the Resources prefabs in code, with the game's own
    /// components and the inspector fields that the code reads. Art is a blank placeholder.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// This is the name of the starting scene. Register builds it as a single object with
        /// CheckPermissions.
        /// </summary>
        public const string First = "CheckPermissions";

        /// <summary>
        /// The backend's address (the stand-in server's), set into the scene's inspector fields in
        /// place of the code's defaults.
        /// </summary>
        public static string ServerUrl = "http://127.0.0.1:5080/";

        /// <summary>
        /// The price list the shop holds until the server's arrives.
        /// </summary>
        public const string DefaultPriceList = "{\"gems\":{\"packs\":{\"gem_pack_1\":{\"discount\":0,\"price\":\"2,450\",\"priceafterdiscount\":\"2,450\",\"itemStoreId\":\"gem_pack_1\"}}}}";

        /// <summary>
        /// This must run before any scene or prefab is requested. Scenes are registered first, then
        /// the shared prefabs, then each part's own registrations.
        /// </summary>
        public static void Register()
        {
            StandInPlayer.RegisterScene(First, () => new GameObject("CheckPermissions").AddComponent<CheckPermissions>());
            StandInPlayer.RegisterScene("Splash", BuildSplash);
            StandInPlayer.RegisterScene("MainMenu", BuildMainMenu);
            Prefabs.Register();
            RegisterPayments();
            RegisterMenu();
            RegisterGarage();
            RegisterDrivers();
            RegisterLevels();
            RegisterRewards();
            RegisterMainLevel();
            RegisterCareer();
            RegisterTutorials();
            RegisterShare();
            // Each address "Cars/" + name must match the CarPrefab address that Car builds, so the
            // names here and in BuildCarDatabase have to agree. Since C# 5, foreach gives every
            // lambda its own copy of car.
            foreach (string car in new[] { "Nissan", "Sepache", "PrideVanet", "Blazer", "Fj40" })
                StandInPlayer.RegisterPrefab("Cars/" + car, () => CarModel(car));
            // Each driver's address, "Characters/" + name, matches the CharacterPrefab address
            // that Character builds.
            foreach (string driver in DriverNames)
                StandInPlayer.RegisterPrefab("Characters/" + driver, () => Driver(driver));
        }

        static void BuildSplash()
        {
            BuildUIRoot();
            new GameObject("SplashController").AddComponent<SplashController>();
            // BaseUrl is set by field name through Prefabs.SetField instead of by direct
            // assignment.
            Prefabs.SetField(new GameObject("HttpWebRequestSender").AddComponent<HttpWebRequestSender>(), "BaseUrl", ServerUrl);
            new GameObject("CheckInternetConnection").AddComponent<CheckInternetConnection>().ProbeUrl = ServerUrl;
            new GameObject("FindCountry").AddComponent<FindCountry>();
            // The shop starts with DefaultPriceList as its JSON until the server's list replaces
            // it.
            new GameObject("ShopPrices").AddComponent<ShopPrices>().DefualtJson = DefaultPriceList;
            // One object carries both the Google Play start-up and the save handler.
            GameObject google = new GameObject("GooglePlay");
            google.AddComponent<GooglePlayStartUp>();
            google.AddComponent<GooglePlaySaveHandler>();
            new GameObject("NotificationManager").AddComponent<NotificationManager>();
            new GameObject("StartAlarmService").AddComponent<StartAlarmService>();
            BuildThemes();
            BuildPayments();
            BuildDatabases();
        }

        /// <summary>
        /// The databases, made anew in each scene (those of the scene before go with it).
        /// </summary>
        static void BuildDatabases()
        {
            // Each database is a prefab built by its own builder below and stored in one
            // DatabaseManager field.
            DatabaseManager databases = new GameObject("DatabaseManager").AddComponent<DatabaseManager>();
            databases.LevelDatabase = StandInPlayer.MakePrefab(BuildLevelDatabase);
            databases.CarDatabase = StandInPlayer.MakePrefab(BuildCarDatabase);
            databases.CharacterDatabase = StandInPlayer.MakePrefab(BuildCharacterDatabase);
            databases.MissionDatabase = StandInPlayer.MakePrefab(BuildMissionDatabase);
            databases.AchievementDatabase = StandInPlayer.MakePrefab(BuildAchievements);
            databases.HintDatabase = StandInPlayer.MakePrefab(BuildHintDatabase);
        }

        /// <summary>
        /// The main menu: the UI root with the shared pop-up panel, the panels' background and one
        /// object per panel (the home panel shown, the others hidden); each part of the game adds
        /// its objects to them.
        /// </summary>
        static void BuildMainMenu()
        {
            BuildDatabases();
            GameObject root = BuildUIRoot();
            // The panels exist before any part's builder runs, because those builders find them
            // with GetComponentInChildren.
            Panel<BlackBGPanel>(root, "BlackBGPanel", false);
            Panel<HomePanel>(root, "HomePanel", true);
            Panel<GaragePanel>(root, "GaragePanel", false);
            Panel<CarsPanel>(root, "CarsPanel", false);
            Panel<UpgradePanel>(root, "UpgradePanel", false);
            Panel<LevelSelectorPanel>(root, "LevelSelectorPanel", false);
            // Later builders look up objects that earlier ones add. BuildRewards uses the garage's
            // Achievements child and BuildTutorialsMenu uses the root's CarDataView, so reordering
            // these calls can leave those lookups null.
            BuildMenu(root);
            BuildGarage(root);
            BuildDrivers(root);
            BuildLevels(root);
            BuildRewards(root);
            BuildTutorialsMenu(root);
            BuildShareMenu(root);
            BuildPaymentsMenu(root);
        }

        /// <summary>
        /// Makes a named child panel in the given state and returns its new T. The parent is set
        /// with worldPositionStays false, so the local transform stays at the defaults.
        /// </summary>
        public static T Panel<T>(GameObject parent, string name, bool active) where T : Component
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            // The object is deactivated before AddComponent, so Unity defers a hidden panel's
            // Awake until the panel is first shown.
            go.SetActive(active);
            return go.AddComponent<T>();
        }

        // Each part of the game registers its scenes and prefabs and adds its objects to the
        // scenes in its own file (Host/<Part>.cs).
        static partial void RegisterPayments();
        static partial void BuildPayments();
        static partial void BuildPaymentsMenu(GameObject uiRoot);
        static partial void RegisterMenu();
        static partial void BuildMenu(GameObject uiRoot);
        static partial void RegisterGarage();
        static partial void BuildGarage(GameObject uiRoot);
        static partial void RegisterDrivers();
        static partial void BuildDrivers(GameObject uiRoot);
        static partial void RegisterLevels();
        static partial void BuildLevels(GameObject uiRoot);
        static partial void RegisterRewards();
        static partial void BuildRewards(GameObject uiRoot);
        static partial void RegisterMainLevel();
        static partial void RegisterCareer();
        static partial void BuildCareer(GameObject uiRoot);
        static partial void RegisterTutorials();
        static partial void BuildTutorialsMenu(GameObject uiRoot);
        static partial void BuildTutorialsLevel(GameObject uiRoot);
        static partial void RegisterShare();
        static partial void BuildShareMenu(GameObject uiRoot);
        static partial void BuildShareLevel(GameObject uiRoot);

        static GameObject BuildUIRoot()
        {
            GameObject root = new GameObject("UI Root");
            root.AddComponent<UIRoot>();
            GameObject common = new GameObject("CommonPanel");
            common.transform.SetParent(root.transform);
            common.AddComponent<UIPanel>();
            common.AddComponent<CommonPanel>().LoadingSprite = Prefabs.Child(common, "LoadingSprite");
            // The loading sprite starts hidden, and CommonPanel keeps the reference to it.
            common.GetComponent<CommonPanel>().LoadingSprite.SetActive(false);
            return root;
        }

        static GameObject BuildCarDatabase()
        {
            CarDatabase database = new GameObject("CarDatabase").AddComponent<CarDatabase>();
            // Prices are 0, 20000, 40000, 60000 and 60000 coins, and only the Nissan is free.
            database.CarsData = new[] { Car("Nissan", true, 0), Car("Sepache", false, 20000), Car("PrideVanet", false, 40000), Car("Blazer", false, 60000), Car("Fj40", false, 60000) };
            // The upgrade walkthrough's prize, the PrideVanet; the promotion's cars: special cars,
            // the Fj40 in eight colours.
            foreach (CarData special in database.CarsData.Skip(3))
                special.IsSpecialCar = true;
            // i runs from 2 to 7, adding six colours to the Fj40 (index 4) on top of the white and
            // red from Car, eight in total. For example, i = 2 gives (0.25, 0.5, 0.75) and i = 7
            // gives (0.875, 0.5, 0.125). Each costs 500 coins.
            for (int i = 2; i < 8; i++)
                database.CarsData[4].SupportedColors.Add(new ColorUpgrade { Color = new Color(i / 8f, 0.5f, 1 - i / 8f), Cost = 500, priceUnit = ResourceType.Coin, Texture = new DynamicTexture { Address = "" } });
            return database.gameObject;
        }

        /// <summary>
        /// Every car's capacity goes from 2 to this maximum. Each stat spans 2 from first to max,
        /// matching the two steps that Upgrades(2) gives.
        /// </summary>
        const int TruckMaxCapacity = 4;

        /// <summary>
        /// The localization key is the upper-cased name, for example "Fj40" becomes "FJ40". The
        /// price becomes the car's one game-money purchase mode, paid in coins.
        /// </summary>
        static CarData Car(string name, bool free, int price)
        {
            return new CarData
            {
                LocalizationKey = name.ToUpperInvariant(),
                IconTexture = new DynamicTexture { Address = "Cars/" + name + "Icon" },
                CarPrefab = new DynamicGameObject { name = name, Address = "Cars/" + name },
                MaxHealth = 3,
                Free = free,
                PurchaseModes = new[] { new PurchaseMode { Price = price, PurchaseType = PurchaseType.GameMoney, ResourceType = ResourceType.Coin } },
                SupportedColors = new List<ColorUpgrade> { new ColorUpgrade { Color = Color.white, Cost = 0, priceUnit = ResourceType.Coin, Texture = new DynamicTexture { Address = "" } }, new ColorUpgrade { Color = Color.red, Cost = 500, priceUnit = ResourceType.Coin, Texture = new DynamicTexture { Address = "" } } },
                FirstPower = 4, MaxPower = 6, FirstHandling = 4, MaxHandling = 6, FirstBraking = 4, MaxBraking = 6, FirstCapacity = 2, MaxCapacity = TruckMaxCapacity,
                PowerUpgrades = Upgrades(2), HandlingUpgrades = Upgrades(2), BrakingUpgrades = Upgrades(2), CapacityUpgrades = Upgrades(2),
            };
        }

        /// <summary>
        /// A car's prefab: the player's car with its body to paint.
        /// </summary>
        static GameObject CarModel(string name)
        {
            GameObject car = new GameObject(name);
            MeshRenderer body = car.AddComponent<MeshRenderer>();
            body.material = new Material(Shader.Find("Standard"));
            // PlayerCar paints through BodyRenderer, which is the car's MeshRenderer carrying a
            // new Standard-shader material.
            car.AddComponent<PlayerCar>().BodyRenderer = body;
            return car;
        }

        static CarUpgrade[] Upgrades(int count)
        {
            CarUpgrade[] upgrades = new CarUpgrade[count];
            // The cost of step i is 1000 × (i + 1), so Upgrades(2) gives 1000 and then 2000 coins.
            for (int i = 0; i < count; i++)
                upgrades[i] = new CarUpgrade { Cost = 1000 * (i + 1), priceUnit = ResourceType.Coin };
            return upgrades;
        }

        static GameObject BuildCharacterDatabase()
        {
            CharacterDatabase database = new GameObject("CharacterDatabase").AddComponent<CharacterDatabase>();
            // Jafar is free, and Akbar costs 5000 coins.
            database.Characters = new[] { Character("Jafar", true, 0), Character("Akbar", false, 5000) };
            return database.gameObject;
        }

        static CharacterData Character(string name, bool free, int price)
        {
            // Each slot's first part is free, and the second costs 300 coins; for example, Hair1
            // and Hair2. Each call builds a new list, so no two slots share one.
            List<CharacterPartData> Parts(string kind) => new List<CharacterPartData> { new CharacterPartData { Name = kind + "1" }, new CharacterPartData { Name = kind + "2", Cost = 300, priceUnit = ResourceType.Coin } };
            // White is free and black costs 200 coins. Every colour slot receives its own list
            // from a separate call.
            List<ColorUpgrade> Colors() => new List<ColorUpgrade> { new ColorUpgrade { Color = Color.white, Texture = new DynamicTexture { Address = "Characters/ColorDetail" } }, new ColorUpgrade { Color = Color.black, Texture = new DynamicTexture { Address = "Characters/ColorDetail" }, Cost = 200, priceUnit = ResourceType.Coin } };
            return new CharacterData
            {
                LocalizationKey = name.ToUpperInvariant(),
                CharacterPrefab = new DynamicGameObject { name = name, Address = "Characters/" + name },
                Free = free,
                PurchaseType = PurchaseType.GameMoney,
                Price = price,
                ResourceType = ResourceType.Coin,
                SkinColors = Colors(), HairColors = Colors(), ShirtColors = Colors(), PantsColors = Colors(), ShoesColors = Colors(), ScarfColors = Colors(),
                Hairs = Parts("Hair"), Beards = Parts("Beard"), Mustaches = Parts("Mustache"), Shoes = Parts("Shoes"), Scarfs = Parts("Scarf"),
                UpwearType = ShirtType.Shirt,
                Age = 40,
            };
        }

        static GameObject BuildMissionDatabase()
        {
            MissionDatabase database = new GameObject("MissionDatabase").AddComponent<MissionDatabase>();
            database.Missions = new[]
            {
                // Kilometres and fruit of one game: an endless game, or a story level's two full loads.
                new Mission { MissionType = MissionType.Distance, FirstTarget = 1 },
                new Mission { MissionType = MissionType.Fruit, FirstTarget = 8, FruitType = FruitType.Any },
                new Mission { MissionType = MissionType.Discharge, FirstTarget = 1 },
                new Mission { MissionType = MissionType.Fruit, FirstTarget = 2, FruitType = FruitType.Apple },
            };
            return database.gameObject;
        }

        static GameObject BuildAchievements()
        {
            // Go_5_KM gives 500 coins and 10 XP, and Watch_25_Video gives 5 gems and 20 XP. The
            // types match the cards in BuildAchievementCards.
            Achievements achievements = new GameObject("Achievements").AddComponent<Achievements>();
            achievements.AchievementList = new[]
            {
                new AchievementKey { type = Achievements.NotificationType.Go_5_KM, rewardObject = new ItemMaster.ItemComplex { itemType = ResourceType.Coin, Count = 500, XpAmount = 10 } },
                new AchievementKey { type = Achievements.NotificationType.Watch_25_Video, rewardObject = new ItemMaster.ItemComplex { itemType = ResourceType.Gem, Count = 5, XpAmount = 20 } },
            };
            return achievements.gameObject;
        }

        static GameObject BuildHintDatabase()
        {
            HintDatabase database = new GameObject("HintDatabase").AddComponent<HintDatabase>();
            // These are localization keys, split by game mode.
            database.EndlessModeHints = new[] { "HINT_ENDLESS_1", "HINT_ENDLESS_2" };
            database.StoryModeHints = new[] { "HINT_STORY_1", "HINT_STORY_2" };
            return database.gameObject;
        }
    }
}
