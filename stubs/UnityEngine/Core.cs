// Stand-in for UnityEngine (engine not rebuilt): Time, Debug, Application, Screen, Resources, ScriptableObject,
// PlayerPrefs (a JSON file in persistentDataPath), JsonUtility (through Newtonsoft: public and [SerializeField] fields).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        internal static float t, ut, dt, udt, fixedT;
        internal static int frames;
        internal static bool inFixed;
        public static float time => inFixed ? fixedT : t;
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float unscaledTime => ut;
        public static float unscaledDeltaTime => udt;
        public static float realtimeSinceStartup => ut;
        /// <summary>
        /// Fixed at 0.02 with no setter here; Unity's fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount => frames;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public interface ILogger
    {
        void Log(object message);
        void LogError(string tag, object message);
    }

    public class Logger : ILogger
    {
        public void Log(object message) => Debug.Write(LogType.Log, message);
        public void LogError(string tag, object message) => Debug.Write(LogType.Error, tag + ": " + message);
    }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();

        internal static void Write(LogType type, object message, string stack = "")
        {
            var s = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? s : "[" + type + "] " + s);
            Application.Raise(s, stack, type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception, exception?.StackTrace ?? "");
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Raise(string s, string stack, LogType type) => logMessageReceived?.Invoke(s, stack, type);

        /// <summary>
        /// Always Android here, and isEditor always false, whatever the host; Unity reports the
        /// platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool genuine => true;
        public static string persistentDataPath => StandInPlayer.dataPath;
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");
        public static string version => StandInPlayer.Version;
        public static string identifier => StandInPlayer.Identifier;
        /// <summary>
        /// Nothing opens here; Unity's OpenURL hands the URL to the system browser or app.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); StandInPlayer.OpenedUrls.Add(url); }
    }


    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 by 720 here; Unity reports the current screen resolution.
        /// </summary>
        public static int width { get; } = 1280;
        public static int height { get; } = 720;
    }

    public class ScriptableObject : Object
    {
    }

    public static class Resources
    {
        public static Object Load(string path) => StandInPlayer.LoadAsset(path);
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            var a = Load(path);
            if (a is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            return type.IsInstanceOfType(a) ? a : null;
        }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is loaded at once and the request finished before it returns; Unity's
            // LoadAsync completes over later frames.
            var r = new ResourceRequest { loaded = Load(path, type) };
            r.Finish();
            return r;
        }
        /// <summary>
        /// Nothing is unloaded here; the operation comes back already finished.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var r = new AsyncOperation(); r.Finish(); return r; }
    }

    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> ints = new(); public Dictionary<string, float> floats = new(); public Dictionary<string, string> strings = new(); }
        static Store s = new Store();
        static string File => Path.Combine(StandInPlayer.dataPath, "PlayerPrefs.json");

        internal static void Load()
        {
            s = System.IO.File.Exists(File) ? JsonConvert.DeserializeObject<Store>(System.IO.File.ReadAllText(File)) ?? new Store() : new Store();
        }
        public static void Save()
        {
            Directory.CreateDirectory(StandInPlayer.dataPath);
            System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(s));
        }
        static void Del(string k) { s.ints.Remove(k); s.floats.Remove(k); s.strings.Remove(k); }
        public static void SetString(string key, string value) { Del(key); s.strings[key] = value; }
        public static string GetString(string key, string defaultValue = "") => s.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key);
        public static void DeleteKey(string key) => Del(key);
    }

    public static class JsonUtility
    {
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var l = new List<MemberInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    l.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly
                            && !typeof(Object).IsAssignableFrom(f.FieldType) && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
                return l;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        /// <summary>
        /// Top-level arrays and dictionaries are read here through Newtonsoft, though Unity's
        /// JsonUtility does not support them.
        /// </summary>
        public static object FromJson(string json, Type type) =>
            string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, settings);
    }
}
