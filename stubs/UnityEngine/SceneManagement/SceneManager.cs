// Stand-in for UnityEngine.SceneManagement (engine not rebuilt): a scene is a builder registered through
// StandInPlayer.RegisterScene; a load (done at the start of the next frame) destroys the roots not kept with
// DontDestroyOnLoad, runs the builder, then raises sceneLoaded.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        internal static Scene active;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded(Scene s, LoadSceneMode m) => sceneLoaded?.Invoke(s, m);
        public static Scene GetActiveScene() => active;

        static int Index(string name) => StandInPlayer.scenes.FindIndex(s => s.name == name);
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(Index(sceneName), mode);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => StandInPlayer.RequestLoad(sceneBuildIndex, mode, null);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => LoadSceneAsync(Index(sceneName), mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            StandInPlayer.RequestLoad(sceneBuildIndex, mode, op);
            return op;
        }
    }
}
