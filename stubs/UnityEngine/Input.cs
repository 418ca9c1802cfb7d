// Stand-in for UnityEngine.Input (engine not rebuilt): keys, axes, mouse and touches as set by the host or a test
// through StandInPlayer.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly Dictionary<KeyCode, int> downFrames = new Dictionary<KeyCode, int>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static bool[] mouse = new bool[3];
        internal static readonly List<Touch> touchList = new List<Touch>();
        internal static Vector3 mousePos;
        internal static Vector3 tilt;

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && downFrames.TryGetValue(key, out int frame) && frame == Time.frameCount;
        /// <summary>
        /// An axis name with no entry gives 0 in this stub, where Unity throws an ArgumentException
        /// for an axis that is not set up in the input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static bool GetMouseButton(int button) => mouse[button];
        public static Vector3 mousePosition => mousePos;
        public static int touchCount => touchList.Count;
        public static Touch[] touches => touchList.ToArray();
        public static Touch GetTouch(int index) => touchList[index];
        public static Vector3 acceleration => tilt;
    }

    public enum KeyCode
    {
        None = 0, Escape = 27, Minus = 45, Equals = 61, RightControl = 305, LeftControl = 306
    }
}
