/*
 * Builds the drivers' objects in code. RegisterDrivers registers a texture under the key
 * Characters/ColorDetail. BuildThemes creates the theme manager with a Moharam shirt texture for
 * each driver. Driver assembles one avatar with its part roots, materials and voice clips.
 * BuildDrivers builds a walking path for each driver, the drivers panel and its customise panel.
 * DriverNames is the shared list: it sizes the Moharam driver settings and names the paths, so a
 * name added there gets both. BuildDrivers looks up the garage panel and its DriversButton, so the
 * garage UI must already be under the UI root when it runs.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Host
{
    /// <summary>
    /// The drivers: their avatar prefabs, the themes (in the splash) and, in the main menu, the
    /// avatar's walking paths, the drivers' panel with its customise part, and the garage's button
    /// that opens it.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Driver ids. Each entry gets a Moharam shirt setting in BuildThemes and a walking path in
        /// BuildDrivers, in this order.
        /// </summary>
        static readonly string[] DriverNames = { "Jafar", "Akbar" };

        static partial void RegisterDrivers()
        {
            // The factory registered here returns a new 1×1 texture named ColorDetail each time it
            // is called.
            StandInPlayer.RegisterAsset("Characters/ColorDetail", () => new Texture2D(1, 1) { name = "ColorDetail" });
        }

        static void BuildThemes()
        {
            GameThemeManager themes = new GameObject("GameThemeManager").AddComponent<GameThemeManager>();
            // There is one setting per driver, so the array length follows DriverNames, two
            // entries here.
            GameThemeManager.DriverSetting[] moharam = new GameThemeManager.DriverSetting[DriverNames.Length];
            // Each setting's Id is the driver's name and forces one texture on the Shirt item. The
            // lambda runs once per driver, so every driver gets its own MoharamShirt texture
            // object.
            for (int i = 0; i < moharam.Length; i++)
                moharam[i] = new GameThemeManager.DriverSetting { Id = DriverNames[i], ForceTextures = new[] { new GameThemeManager.ForceTexture { Item = CustomizeItem.Shirt, Texture = new Texture2D(1, 1) { name = "MoharamShirt" } } } };
            // Normal gets an empty driver list, so that theme's data forces no driver texture.
            // Moharam gets the per-driver shirts built above.
            themes.Themes = new[]
            {
                new GameThemeManager.ThemeSetting { RelatedTheme = GameThemeManager.Theme.Normal, DriversSetting = new GameThemeManager.DriverSetting[0] },
                new GameThemeManager.ThemeSetting { RelatedTheme = GameThemeManager.Theme.Moharam, DriversSetting = moharam },
            };
        }

        /// <summary>
        /// A driver's avatar: a part root per part with a child per part name, a material per
        /// coloured part, and voice clips for selecting it, starting a game and loading a box.
        /// </summary>
        static GameObject Driver(string name)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<Animator>();
            // Voices go out through a new mixer group named Voices.
            go.AddComponent<PlaySFX>().AudioGroup = new AudioMixerGroup { name = "Voices" };
            CharacterManager manager = go.AddComponent<CharacterManager>();
            manager.CharacterId = name;
            // Each part root gets two numbered variants below it; see PartRoot.
            manager.HairRoot = PartRoot(go, "Hair");
            manager.BeardRoot = PartRoot(go, "Beard");
            manager.MustacheRoot = PartRoot(go, "Mustache");
            manager.ShoesRoot = PartRoot(go, "Shoes");
            manager.ScarfRoot = PartRoot(go, "Scarf");
            manager.ShirtRenderer = Prefabs.Child(go, "Shirt").AddComponent<SkinnedMeshRenderer>();
            manager.PantsRenderer = Prefabs.Child(go, "Pants").AddComponent<SkinnedMeshRenderer>();
            // Skin, hair, shoes and scarf materials are only held by the manager; this method
            // gives them to no renderer.
            manager.SkinMaterial = new Material(Shader.Find("Standard"));
            manager.HairMaterial = new Material(Shader.Find("Standard"));
            // The chained assignment puts one material instance on both the manager field and the
            // renderer. Changes made through ShirtMaterial therefore show on the shirt renderer,
            // and the pants work the same way.
            manager.ShirtMaterial = manager.ShirtRenderer.sharedMaterial = new Material(Shader.Find("Standard"));
            manager.PantsMaterial = manager.PantsRenderer.sharedMaterial = new Material(Shader.Find("Standard"));
            manager.ShoesMaterial = new Material(Shader.Find("Standard"));
            manager.ScarfMaterial = new Material(Shader.Find("Standard"));
            // Clip names are built from the driver's name, so a driver X gets XSelect1, XSelect2,
            // XGameStart and XPickupLoad.
            manager.CharacterVoices = new CharacterVoiceManager
            {
                SelectCharacter = new[] { Voice(name + "Select1"), Voice(name + "Select2") },
                GameStart = new[] { Voice(name + "GameStart") },
                PickupLoad = new[] { Voice(name + "PickupLoad") },
            };
            return go;
        }

        static AudioClip Voice(string name)
        {
            // The clip has 44100 samples at 44100 Hz on one channel and is not streamed, which
            // makes a one-second mono clip named after the voice.
            return AudioClip.Create(name, 44100, 1, 44100, false);
        }

        static Transform PartRoot(GameObject avatar, string kind)
        {
            // The root is named after the kind, and its children are the kind plus 1 and plus 2,
            // e.g. Hair1 and Hair2, each with a SkinnedMeshRenderer. The manager receives the
            // root, not the variants.
            Transform root = Prefabs.Child(avatar, kind).transform;
            for (int i = 1; i <= 2; i++)
                Prefabs.Child(root.gameObject, kind + i).AddComponent<SkinnedMeshRenderer>();
            return root;
        }

        static partial void BuildDrivers(GameObject uiRoot)
        {
            GameObject paths = new GameObject("WaypointSystem");
            paths.AddComponent<WaypointSystem>();
            // One path per driver, named after the driver. Its two nodes are placed by world
            // position at (2,0,0) and (2,0,3).
            foreach (string driver in DriverNames)
            {
                GameObject path = Prefabs.Child(paths, driver);
                Prefabs.Child(path, "Node1").AddComponent<WaypointNode>().transform.position = new Vector3(2, 0, 0);
                Prefabs.Child(path, "Node2").AddComponent<WaypointNode>().transform.position = new Vector3(2, 0, 3);
            }

            CharacterPanel panel = Panel<CharacterPanel>(uiRoot, "CharacterPanel", false);
            // With includeInactive set to true, a hidden GaragePanel is found too. If there is
            // none under the root, BackPanel stays null.
            panel.BackPanel = uiRoot.GetComponentInChildren<GaragePanel>(true);
            CharacterView view = panel.gameObject.AddComponent<CharacterView>();
            // The background object carries both a UITexture and a ThemeChangeTexture, which holds
            // one texture for the Normal theme and one for Moharam.
            ThemeChangeTexture background = Prefabs.Child(panel.gameObject, "Background").AddComponent<UITexture>().gameObject.AddComponent<ThemeChangeTexture>();
            background.NormalTexture = new Texture2D(1, 1) { name = "DriversBg" };
            background.MoharamTexture = new Texture2D(1, 1) { name = "DriversBgMoharam" };
            // The decoration root is tied to the Moharam theme through RelatedTheme.
            Prefabs.Child(panel.gameObject, "MoharamDecoration").AddComponent<ThemeObjectRoot>().RelatedTheme = GameThemeManager.Theme.Moharam;
            view.AvatarRoot = Prefabs.Child(panel.gameObject, "Avatar").transform;
            view.NameLabel = Prefabs.Child(panel.gameObject, "Name").AddComponent<UILabel>();
            // These buttons call CharacterView methods by name: Buy, SelectCharacter,
            // NextCharacter and PreviousCharacter. The close button calls the panel's Back
            // instead. The price label sits under the buy button.
            view.BuyButton = Prefabs.Clickable(Prefabs.Child(panel.gameObject, "BuyButton"), view, "Buy").gameObject;
            view.PriceLabel = Prefabs.Child(view.BuyButton, "Price").AddComponent<UILabel>();
            view.SelectButton = Prefabs.Clickable(Prefabs.Child(panel.gameObject, "SelectButton"), view, "SelectCharacter").gameObject;
            Prefabs.Clickable(Prefabs.Child(panel.gameObject, "NextButton"), view, "NextCharacter");
            Prefabs.Clickable(Prefabs.Child(panel.gameObject, "PreviousButton"), view, "PreviousCharacter");
            Prefabs.Clickable(Prefabs.Child(panel.gameObject, "CloseButton"), panel, "Back");

            // The customise panel is a child of the drivers panel and is hidden at build. Its
            // BackPanel is the drivers panel, its Show is wired to CustomizeButton on the drivers
            // panel, and its part buttons call the view, not the panel.
            CharacterCustomizePanel customize = Panel<CharacterCustomizePanel>(panel.gameObject, "CharacterCustomizePanel", false);
            customize.BackPanel = panel;
            Prefabs.Clickable(Prefabs.Child(panel.gameObject, "CustomizeButton"), customize, "Show");
            Prefabs.Clickable(Prefabs.Child(customize.gameObject, "CloseButton"), customize, "Back");
            Prefabs.Clickable(Prefabs.Child(customize.gameObject, "NextPartButton"), view, "NextPart");
            Prefabs.Clickable(Prefabs.Child(customize.gameObject, "PreviousPartButton"), view, "PreviousPart");
            view.CustomizeGrid = Prefabs.Child(customize.gameObject, "Items").AddComponent<UIGrid>();
            view.CustomizeTabs = view.CustomizeGrid.gameObject.AddComponent<UITabController>();
            // The item button prefab is made from CustomizeItemButton, and the view keeps that
            // prefab's CustomizeButton component.
            view.CustomizeButtonPrefab = StandInPlayer.MakePrefab(CustomizeItemButton).GetComponent<CustomizeButton>();
            // Two colour buttons, Color0 and Color1, each get lock and select sprites. Each click
            // calls that button's own SelectColor through a delegate.
            view.ColorButtons = new ColorButton[2];
            for (int i = 0; i < view.ColorButtons.Length; i++)
            {
                ColorButton color = view.ColorButtons[i] = Prefabs.Child(customize.gameObject, "Color" + i).AddComponent<ColorButton>();
                color.LockSprite = Prefabs.Child(color.gameObject, "Lock").AddComponent<UISprite>();
                color.SelectSprite = Prefabs.Child(color.gameObject, "Select").AddComponent<UISprite>();
                color.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(color.SelectColor));
            }

            // Find only searches direct children. GaragePanel must be a direct child of the UI
            // root, or Find returns null and .gameObject throws. The garage's DriversButton then
            // opens the drivers panel.
            Prefabs.Clickable(Prefabs.Child(uiRoot.transform.Find("GaragePanel").gameObject, "DriversButton"), panel, "Show");
        }

        static GameObject CustomizeItemButton()
        {
            // The customise item prefab has a Label child, a Glow child with an alpha tween, and a
            // tab switcher and a button on the root.
            GameObject go = new GameObject("CustomizeButton");
            CustomizeButton button = go.AddComponent<CustomizeButton>();
            button.Label = Prefabs.Child(go, "Label").AddComponent<UILabel>();
            button.GlowTweener = Prefabs.Child(go, "Glow").AddComponent<TweenAlpha>();
            go.AddComponent<UIChangeTab>();
            go.AddComponent<UIButton>();
            return go;
        }
    }
}
