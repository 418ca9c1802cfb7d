using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The Resources prefabs that the code loads by path.
    /// </summary>
    public static class Prefabs
    {
        public static void Register()
        {
            StandInPlayer.RegisterPrefab("Prefabs/ConnectingUI", () => new GameObject("ConnectingUI"));
            StandInPlayer.RegisterPrefab("Prefabs/NoInternetConnectionUI", () => new GameObject("NoInternetConnectionUI"));
            StandInPlayer.RegisterPrefab("Prefabs/MessageBoxPanel", () => MessageBox("MessageBoxPanel"));
        }

        /// <summary>
        /// Sets a private inspector field, as the engine does when it loads a scene.
        /// </summary>
        public static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        static GameObject MessageBox(string name)
        {
            GameObject go = new GameObject(name);
            EzMessageBox box = go.AddComponent<EzMessageBox>();
            box.ShowingTweeners = new UITweener[0];
            box.MessageBoxRoot = Child(go, "Root").transform;
            box.MessageLabel = Child(box.MessageBoxRoot.gameObject, "Message").AddComponent<UILabel>();
            box.TitleLabel = Child(box.MessageBoxRoot.gameObject, "Title").AddComponent<UILabel>();
            box.CenterButton = Button(box.MessageBoxRoot.gameObject, "CenterButton");
            box.CloseButton = Button(box.MessageBoxRoot.gameObject, "CloseButton");
            box.BgButton = Button(go, "Background");
            return go;
        }

        static MessageButton Button(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            MessageButton button = go.AddComponent<MessageButton>();
            button.Button = go.AddComponent<UIButton>();
            button.Label = Child(go, "Label").AddComponent<UILabel>();
            return button;
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
