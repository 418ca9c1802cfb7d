/*
 * Builds, in code, the Resources prefabs that the game loads by path, and holds the small builders
 * that Scenes also uses. Register maps each "Prefabs/..." path to a factory delegate through
 * StandInPlayer.RegisterPrefab. Each message-box factory starts from MessageBox<T>, which gives
 * every box a Root with a title, a message, centre and close buttons, and a background button. It
 * then adds the children and fields its own type needs. Child, Label, Button, Tween and Sound are
 * the shared building blocks, and every object they create is a new GameObject parented with a
 * local transform.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;

namespace Host
{
    /// <summary>
    /// The Resources prefabs that the code loads by path: the connection screens and the message
    /// boxes, each with the children and inspector fields that its code reads.
    /// </summary>
    public static class Prefabs
    {
        public static void Register()
        {
            // The connection screens are bare named GameObjects with no components.
            StandInPlayer.RegisterPrefab("Prefabs/ConnectingUI", () => new GameObject("ConnectingUI"));
            StandInPlayer.RegisterPrefab("Prefabs/NoInternetConnectionUI", () => new GameObject("NoInternetConnectionUI"));
            foreach (string name in new[] { "MessageBoxPanel", "CarMessageBoxPanel", "XpGuideMessageBoxPanel" })
                StandInPlayer.RegisterPrefab("Prefabs/" + name, () => MessageBox<EzMessageBox>(name).gameObject);
            // These method groups convert to the same factory delegate type that the lambdas use.
            StandInPlayer.RegisterPrefab("Prefabs/BuyMessageBoxPanel", BuyMessageBox);
            StandInPlayer.RegisterPrefab("Prefabs/TutorialMessageBoxPanel", TutorialMessageBox);
            StandInPlayer.RegisterPrefab("Prefabs/GuideMessageBoxPanel", GuideMessageBox);
            StandInPlayer.RegisterPrefab("Prefabs/LevelupMessageBoxPanel", LevelupMessageBox);
            StandInPlayer.RegisterPrefab("Prefabs/CarAbilityMessageBoxPanel", CarAbilityMessageBox);
            StandInPlayer.RegisterPrefab("Prefabs/DutyMessageBoxPanel", DutyMessageBox);
            StandInPlayer.RegisterPrefab("Prefabs/MissionMessageBoxPanel", MissionMessageBox);
        }

        /// <summary>
        /// Sets a private inspector field, as the engine does when it loads a scene.
        /// </summary>
        public static void SetField(object target, string name, object value)
        {
            // The flags match public and non-public instance fields of target's runtime type.
            // Private fields declared only on a base class are not found, and a field that is not
            // found makes GetField return null, so SetValue throws.
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        static T MessageBox<T>(string name) where T : EzMessageBox
        {
            GameObject go = new GameObject(name);
            T box = go.AddComponent<T>();
            // An empty tween array means showing the box runs no tween.
            box.ShowingTweeners = new UITweener[0];
            box.MessageBoxRoot = Child(go, "Root").transform;
            box.MessageLabel = Label(box.MessageBoxRoot.gameObject, "Message");
            box.TitleLabel = Label(box.MessageBoxRoot.gameObject, "Title");
            box.CenterButton = Button(box.MessageBoxRoot.gameObject, "CenterButton");
            box.CloseButton = Button(box.MessageBoxRoot.gameObject, "CloseButton");
            // The background button hangs directly on the box object, while the other parts hang
            // under Root.
            box.BgButton = Button(go, "Background");
            return box;
        }

        static GameObject BuyMessageBox()
        {
            EzMessageBox box = MessageBox<EzMessageBox>("BuyMessageBoxPanel");
            GameObject go = Child(box.MessageBoxRoot.gameObject, "BuyButton");
            box.BuyButton = go.AddComponent<BuyButton>();
            // One UIButton is shared: BuyButton.Button and the MessageButton added below both
            // point to the same component on the BuyButton object.
            box.BuyButton.Button = go.AddComponent<UIButton>();
            box.BuyButton.CountLabel = Label(go, "Count");
            // The box has no large count labels and a single unit sprite named "Unit".
            box.BuyButton.LargeCountLabels = new UILabel[0];
            box.BuyButton.ResourceTypeSprites = new[] { Child(go, "Unit").AddComponent<UISprite>() };
            go.AddComponent<MessageButton>().Button = box.BuyButton.Button;
            return box.gameObject;
        }

        static GameObject TutorialMessageBox()
        {
            EzTutorialMessageBox box = MessageBox<EzTutorialMessageBox>("TutorialMessageBoxPanel");
            // The four corner anchors are children of the box object itself, not of Root.
            box.TopLeftPosition = Child(box.gameObject, "TopLeft").transform;
            box.TopRightPosition = Child(box.gameObject, "TopRight").transform;
            box.BottomLeftPosition = Child(box.gameObject, "BottomLeft").transform;
            box.BottomRightPosition = Child(box.gameObject, "BottomRight").transform;
            return box.gameObject;
        }

        static GameObject GuideMessageBox()
        {
            EzGuideMessageBox box = MessageBox<EzGuideMessageBox>("GuideMessageBoxPanel");
            box.HeaderLabel = Label(box.MessageBoxRoot.gameObject, "Header");
            box.Content1Label = Label(box.MessageBoxRoot.gameObject, "Content1");
            box.Content2Label = Label(box.MessageBoxRoot.gameObject, "Content2");
            // OkButton and CenterButton are the same MessageButton.
            box.OkButton = box.CenterButton;
            return box.gameObject;
        }

        /// <summary>
        /// The level-up box: the old and the new level grow in turn, and the new level's tween
        /// ends in the beat, the stars and the shake.
        /// </summary>
        static GameObject LevelupMessageBox()
        {
            EzLevelupMessageBox box = MessageBox<EzLevelupMessageBox>("LevelupMessageBoxPanel");
            box.OldLevelLabel = Label(box.MessageBoxRoot.gameObject, "OldLevel");
            box.NewLevelLabel = Label(box.MessageBoxRoot.gameObject, "NewLevel");
            // Index 0 scales the old level and index 1 the new level, each over 0.3 seconds.
            box.TweenQueue = new UITweener[] { Tween<TweenScale>(box.OldLevelLabel.gameObject, 0.3f), Tween<TweenScale>(box.NewLevelLabel.gameObject, 0.3f) };
            // Only the new level's tween, at index 1, triggers PlayNewLevelEffects when it
            // finishes.
            box.TweenQueue[1].onFinished.Add(new EventDelegate(box, "PlayNewLevelEffects"));
            box.StarParticle = Child(box.MessageBoxRoot.gameObject, "Stars").AddComponent<ParticleSystem>();
            box.BeatSound = Sound(box.gameObject, "BeatSound");
            return box.gameObject;
        }

        static GameObject CarAbilityMessageBox()
        {
            EzCarAbilityMessageBoxPanel box = MessageBox<EzCarAbilityMessageBoxPanel>("CarAbilityMessageBoxPanel");
            box.HeaderLabel = Label(box.MessageBoxRoot.gameObject, "Header");
            box.AbilityGrid = Child(box.MessageBoxRoot.gameObject, "AbilityGrid").AddComponent<UIGrid>();
            // MakePrefab's result is a GameObject, so the item component is fetched from it to
            // fill ItemPrefab.
            box.ItemPrefab = StandInPlayer.MakePrefab(() =>
            {
                CarAbilityMessageItem item = new GameObject("CarAbilityMessageItem").AddComponent<CarAbilityMessageItem>();
                item.NameLabel = Label(item.gameObject, "Name");
                item.AmountLabel = Label(item.gameObject, "Amount");
                return item.gameObject;
            }).GetComponent<CarAbilityMessageItem>();
            return box.gameObject;
        }

        /// <summary>
        /// The level's goals before play: a page of goal rows, the texts and the time.
        /// </summary>
        static GameObject DutyMessageBox()
        {
            EzDutyMessageBox box = MessageBox<EzDutyMessageBox>("DutyMessageBoxPanel");
            GameObject root = box.MessageBoxRoot.gameObject;
            // DutyPage is public so that code outside this class can build the same goal page.
            box.DutyPage = DutyPage(root);
            box.GameModeDescLabel = Label(root, "GameModeDesc");
            box.DutyDescLabel = Label(root, "DutyDesc");
            box.GameModeTitleLabel = Label(root, "GameModeTitle");
            box.LevelTitleLabel = Label(root, "LevelTitle");
            box.TimeSprite = Child(root, "TimeIcon").AddComponent<UISprite>();
            box.TimeLabel = Label(root, "Time");
            box.OkButton = box.CenterButton;
            return box.gameObject;
        }

        /// <summary>
        /// A page of three goal rows, each with its amount, title, icon and strike line.
        /// </summary>
        public static UIDutyPage DutyPage(GameObject parent)
        {
            UIDutyPage page = Child(parent, "DutyPage").AddComponent<UIDutyPage>();
            page.AllDoneTweener = Tween<TweenScale>(page.gameObject, 0.3f);
            // The array size and the loop bound are both 3, which gives rows named Duty0, Duty1
            // and Duty2.
            page.DutyItemList = new UIDutyItem[3];
            for (int i = 0; i < 3; i++)
            {
                UIDutyItem item = Child(page.gameObject, "Duty" + i).AddComponent<UIDutyItem>();
                item.AmountLabel = Label(item.gameObject, "Amount");
                item.TitleLabels = new[] { Label(item.gameObject, "Title") };
                item.TitleSprites = new[] { Child(item.gameObject, "Icon").AddComponent<UISprite>() };
                GameObject line = Child(item.gameObject, "Line");
                line.AddComponent<UISprite>();
                // The strike line is a sprite with a 0.3-second scale tween, stored as the row's
                // only line.
                item.Lines = new UITweener[] { Tween<TweenScale>(line, 0.3f) };
                page.DutyItemList[i] = item;
            }
            return page;
        }

        /// <summary>
        /// The missions' list; its OK button resumes the game that Show paused.
        /// </summary>
        static GameObject MissionMessageBox()
        {
            EzMissionMessageBox box = MessageBox<EzMissionMessageBox>("MissionMessageBoxPanel");
            box.MissionGrid = Child(box.MessageBoxRoot.gameObject, "MissionGrid").AddComponent<UIGrid>();
            // Unlike the car-ability item, this prefab field takes the GameObject itself.
            box.MissionMessageItemPrefab = StandInPlayer.MakePrefab(() =>
            {
                DutyMessageItem item = new GameObject("MissionMessageItem").AddComponent<DutyMessageItem>();
                item.MessageLabel = Label(item.gameObject, "Message");
                return item.gameObject;
            });
            // The OK button is a child of CenterButton with its own UIButton, and only that button
            // calls OkButtonClick.
            GameObject ok = Child(box.CenterButton.gameObject, "OkButton");
            ok.AddComponent<UIButton>().onClick.Add(new EventDelegate(box, "OkButtonClick"));
            return box.gameObject;
        }

        /// <summary>
        /// A disabled tween that waits to be played.
        /// </summary>
        public static T Tween<T>(GameObject go, float duration) where T : UITweener
        {
            T tween = go.AddComponent<T>();
            // The duration is in seconds.
            tween.duration = duration;
            // The tween is disabled so that it does not start by itself.
            tween.enabled = false;
            return tween;
        }

        /// <summary>
        /// A sound player with a blank one-second clip.
        /// </summary>
        public static PlaySFX Sound(GameObject parent, string name)
        {
            return SoundOn(Child(parent, name), name);
        }

        public static PlaySFX SoundOn(GameObject go, string clip)
        {
            PlaySFX sound = go.AddComponent<PlaySFX>();
            // The clip takes the name it is given: 44100 samples at 44100 Hz in one channel, not
            // streamed.
            sound.AudioClips = new[] { AudioClip.Create(clip, 44100, 1, 44100, false) };
            sound.AudioGroup = new AudioMixerGroup();
            return sound;
        }

        /// <summary>
        /// MessageButton, its UIButton and a child "Label" share one named child of parent.
        /// </summary>
        public static MessageButton Button(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            MessageButton button = go.AddComponent<MessageButton>();
            button.Button = go.AddComponent<UIButton>();
            button.Label = Label(go, "Label");
            return button;
        }

        /// <summary>
        /// Makes go a button: a click calls target's method.
        /// </summary>
        public static UIButton Clickable(GameObject go, MonoBehaviour target, string method)
        {
            // The BoxCollider gives the UI camera's clicks something to hit.
            go.AddComponent<BoxCollider>();
            UIButton button = go.AddComponent<UIButton>();
            // The method is bound by name with no parameters set.
            button.onClick.Add(new EventDelegate(target, method));
            return button;
        }

        public static UILabel Label(GameObject parent, string name)
        {
            return Child(parent, name).AddComponent<UILabel>();
        }

        public static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            // Passing false for worldPositionStays keeps the new object's default local position,
            // rotation and scale under the parent.
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
