using UnityEngine;

namespace ZenvoTor.AdProject.Helper
{
    /// <summary>
    /// The ads code's log, marked so its lines can be told apart in the game's log.
    /// </summary>
    public static class Adlogger
    {
        public static void Log(string message)
        {
            Debug.Log("[Ads] " + message);
        }

        public static void LogError(string message)
        {
            Debug.LogError("[Ads] " + message);
        }
    }
}
