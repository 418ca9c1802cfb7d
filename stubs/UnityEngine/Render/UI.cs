// Stand-in for UnityEngine.Events (UnityEvent, UnityAction) and UnityEngine.UI.Button, as the game's files use them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.RemoveAll(l => l == call);
        public void Invoke() { foreach (var l in listeners.ToArray()) l?.Invoke(); }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's Button, this one has no onClick and raises no clicks.
    /// </summary>
    public class Button : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEngine.Events.UnityEvent { }
    }
}
