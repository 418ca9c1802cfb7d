// Stand-in for the Unity player itself (no public Unity API): what the host and tests call to register scene and
// Resources builders, run frames and set input. Each frame advances game time by FrameTime * timeScale and unscaled
// time (also realtimeSinceStartup) by FrameTime; a frame with an unfinished WWW waits up to FrameTime of real time
// for it, so unscaled-time timeouts are never shorter than real time. Scene and prefab builders run with Awake/OnEnable
// held back until they return (as Unity deserializes a scene before Awake); prefabs stay out of the scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class StandInPlayer
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        internal static readonly List<Task> requests = new List<Task>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<string, Func<Object>> assetBuilders = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static int defer, buildingAsset;
        internal static long fixedSteps;
        static float fixedAcc;
        static (int index, LoadSceneMode mode, AsyncOperation op)? pendingLoad;
        internal static string dataPath = Path.Combine(Path.GetTempPath(), "standin-persistent");

        public static float FrameTime = 1f / 30f;
        public static bool IsQuit { get; private set; }
        public static readonly List<string> OpenedUrls = new List<string>();
        public static string Version = "1.0";
        public static string Identifier = "com.example.game";

        public static void SetDataPath(string path)
        {
            dataPath = Path.GetFullPath(path);
            Directory.CreateDirectory(dataPath);
            PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));
        public static void RegisterPrefab(string resourcesPath, Func<GameObject> build) => assetBuilders[resourcesPath] = build;
        public static void RegisterAsset(string resourcesPath, Func<Object> build) => assetBuilders[resourcesPath] = build;

        // Builds a prefab that lives outside the scene (for inspector fields that hold prefabs).
        public static GameObject MakePrefab(Func<GameObject> build) => (GameObject)BuildAsset(build);

        static Object BuildAsset(Func<Object> build)
        {
            Object o;
            buildingAsset++; defer++;
            try { o = build(); }
            finally { buildingAsset--; defer--; }
            if (o is GameObject g)
                { foreach (var x in g.Tree(true)) x.isAsset = true; objects.RemoveAll(x => x.isAsset); }
            return o;
        }

        internal static Object LoadAsset(string path)
        {
            if (assets.TryGetValue(path, out var a) && a) return a;
            if (!assetBuilders.TryGetValue(path, out var b)) return null;
            return assets[path] = BuildAsset(b);
        }

        public static void LoadFirstScene() => LoadScene(0, LoadSceneMode.Single, null);

        internal static void RequestLoad(int index, LoadSceneMode mode, AsyncOperation op)
        {
            if (index < 0 || index >= scenes.Count) { Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings"); return; }
            pendingLoad = (index, mode, op);
        }

        static void LoadScene(int index, LoadSceneMode mode, AsyncOperation op)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var g in objects.ToArray())
                    if (!g.destroyed && g.transform.parentT == null && !g.dontDestroy) g.DestroyNow();
            var scene = new Scene(scenes[index].name, index);
            SceneManager.active = scene;
            defer++;
            try { scenes[index].build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { defer--; }
            if (defer == 0) foreach (var g in objects.ToArray()) if (g.transform.parentT == null) g.SyncTree();
            SceneManager.RaiseLoaded(scene, mode);
            op?.Finish();
        }

        public static void RunFrames(int n) { for (int i = 0; i < n && !IsQuit; i++) RunFrame(); }
        public static bool RunUntil(Func<bool> cond, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !IsQuit; i++) { if (cond()) return true; RunFrame(); }
            return cond();
        }

        public static void RunFrame()
        {
            if (IsQuit) return;
            requests.RemoveAll(t => t.IsCompleted);
            if (requests.Count > 0) Task.WaitAny(requests.ToArray(), TimeSpan.FromSeconds(FrameTime));
            Time.frames++;
            Time.udt = FrameTime;
            Time.ut += FrameTime;
            Time.dt = FrameTime * Time.timeScale;
            Time.t += Time.dt;
            if (pendingLoad is var (idx, mode, op)) { pendingLoad = null; LoadScene(idx, mode, op); }
            RunStarts();
            fixedAcc += Time.dt;
            int steps = 0;
            // At most ten fixed steps run per frame. After ten steps, a further check that finds
            // more time due bumps steps to 11 and the loop ends.
            while (Time.fixedDeltaTime > 0 && fixedAcc >= Time.fixedDeltaTime && steps++ < 10)
            {
                fixedAcc -= Time.fixedDeltaTime;
                Time.fixedT += Time.fixedDeltaTime;
                Time.inFixed = true;
                try
                {
                    RunStarts();
                    Send("FixedUpdate");
                    Physics.Simulate(Time.fixedDeltaTime);
                    fixedSteps++;
                    Resume(1);
                }
                finally { Time.inFixed = false; }
            }
            // The leftover fixed time is dropped and fixed time snaps to game time, whereas Unity
            // limits catch-up through Time.maximumDeltaTime. For example, with a fixedDeltaTime of
            // 0.02 and 0.25 s of game time in one frame, ten steps use 0.2 s and the last 0.05 s
            // is discarded.
            if (steps > 10) { fixedAcc = 0; Time.fixedT = Time.t; }
            RunStarts();
            Send("Update");
            Resume(0);
            // As in Unity, a behaviour enabled during Update gets its Start before its invokes run.
            RunStarts();
            RunInvokes();
            RunStarts();
            Send("LateUpdate");
            Resume(2);
            var due = destroyQueue.Where(d => d.time <= Time.t).ToArray();
            destroyQueue.RemoveAll(d => d.time <= Time.t);
            foreach (var d in due) if (d.obj) d.obj.DestroyNow();
            behaviours.RemoveAll(b => b.destroyed || b.shut);
        }

        static void RunStarts()
        {
            if (pendingStart.Count == 0) return;
            var ready = pendingStart.Where(b => !b.destroyed && !b.shut && b.isActiveAndEnabled && !Doomed(b)).ToArray();
            foreach (var b in ready) b.started = true;
            pendingStart.RemoveAll(b => b.destroyed || b.shut || b.started);
            foreach (var b in ready) if (!b.destroyed && !b.shut) b.Message("Start");
        }

        // As in Unity, a behaviour destroyed before its first frame (e.g. Destroy(this) in Awake) gets no Start.
        static bool Doomed(MonoBehaviour b)
        {
            foreach (var d in destroyQueue)
                if (d.time <= Time.t && (ReferenceEquals(d.obj, b) || (d.obj is GameObject g && b.transform.IsChildOf(g.transform)))) return true;
            return false;
        }

        static void Send(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && !b.destroyed && !b.shut && b.isActiveAndEnabled && b.HasMessage(message)) b.Message(message);
        }

        static void SendAll(string message, object arg)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && !b.shut && b.gameObject.activeInHierarchy && b.HasMessage(message)) b.Message(message, arg, arg != null);
        }

        static void Resume(int phase)
        {
            foreach (var c in routines.ToArray())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (c.Ready(phase)) c.Step();
            }
            routines.RemoveAll(c => c.done);
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.cancelled) continue;
                if (!i.owner) { i.cancelled = true; continue; }
                if (Time.t < i.due) continue;
                if (i.rate > 0) i.due += i.rate; else i.cancelled = true;
                if (!i.owner.Message(i.method)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
            invokes.RemoveAll(i => i.cancelled);
        }

        public static void Quit()
        {
            if (IsQuit) return;
            SendAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
            IsQuit = true;
        }

        // A key set down between frames is down (GetKeyDown) in the next frame.
        public static void SetKey(KeyCode key, bool down) { if (!down) Input.keys.Remove(key); else if (Input.keys.Add(key)) Input.downFrames[key] = Time.frameCount + 1; }
        public static void SetTouches(params Touch[] touches) { Input.touchList.Clear(); Input.touchList.AddRange(touches); }
        public static void SetAcceleration(Vector3 tilt) { Input.tilt = tilt; }
        public static void SetMouseButton(int button, bool down) { Input.mouse[button] = down; }
        public static void SetMousePosition(Vector3 position) { Input.mousePos = position; }
        public static void SetAxis(string axisName, float value) { Input.axes[axisName] = value; }
    }
}
