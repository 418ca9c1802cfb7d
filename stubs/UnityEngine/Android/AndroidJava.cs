// Stand-in for UnityEngine's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable) over a plain stand-in device (AndroidDevice).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        internal readonly object[] ctorArgs;
        internal AndroidJavaObject(string className, bool record, object[] args)
        {
            this.className = className; ctorArgs = args ?? new object[0];
            if (record) AndroidDevice.Record(className, "<init>", ctorArgs);
        }
        public AndroidJavaObject(string className, params object[] args) : this(className, true, args) { }

        public void Call(string methodName, params object[] args) => AndroidDevice.Invoke<object>(this, methodName, args);
        public T Call<T>(string methodName, params object[] args) => AndroidDevice.Invoke<T>(this, methodName, args);
        public void CallStatic(string methodName, params object[] args) => AndroidDevice.Invoke<object>(this, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => AndroidDevice.Invoke<T>(this, methodName, args);
        public T GetStatic<T>(string fieldName) => AndroidDevice.GetField<T>(AndroidDevice.Statics(className), fieldName);
        /// <summary>
        /// Dispose does nothing here; in Unity it releases the reference to the Java object.
        /// </summary>
        public void Dispose() { }
        public override string ToString() => ctorArgs.Length == 0 ? className : className + "(" + string.Join(", ", ctorArgs) + ")";
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, false, null) { }
    }

    public class AndroidCall
    {
        public string ClassName, Method;
        public object[] Args;
        public override string ToString() => ClassName + "." + Method + "(" + string.Join(", ", Args) + ")";
    }

    // The stand-in device: every Java call is recorded in Calls; permissions are granted; the plugin's
    // prefs are kept (in android_prefs.json under persistentDataPath); other calls answer the type's default.
    public static class AndroidDevice
    {
        public static readonly List<AndroidCall> Calls = new List<AndroidCall>();
        public static readonly AndroidJavaObject Activity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity", false, null);
        static readonly Dictionary<string, Dictionary<string, object>> statics = new Dictionary<string, Dictionary<string, object>>();
        static Dictionary<string, object> prefs;
        static string prefsPath;
        static int? versionCode;

        public static int VersionCode
        {
            get { if (versionCode == null) { var d = new string((Application.version ?? "").Where(char.IsDigit).ToArray()); versionCode = int.TryParse(d, out var v) ? v : 1; } return versionCode.Value; }
        }

        public static Dictionary<string, object> Prefs
        {
            get
            {
                var path = Path.Combine(Application.persistentDataPath ?? "", "android_prefs.json");
                if (prefs == null || path != prefsPath)
                {
                    prefsPath = path;
                    prefs = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) ?? new Dictionary<string, object>() : new Dictionary<string, object>();
                }
                return prefs;
            }
        }
        static void SavePrefs() { var p = Prefs; Directory.CreateDirectory(Path.GetDirectoryName(prefsPath)); File.WriteAllText(prefsPath, JsonConvert.SerializeObject(p)); }
        static void PutPref(object file, object key, object value) { Prefs[file + "/" + key] = value; SavePrefs(); }
        static object GetPref(object file, object key) => Prefs.TryGetValue(file + "/" + key, out var v) ? v : null;

        static string Dir(string name) { var d = Path.Combine(Application.persistentDataPath ?? "", name); Directory.CreateDirectory(d); return d; }

        internal static Dictionary<string, object> Statics(string cls) { if (!statics.TryGetValue(cls, out var d)) statics[cls] = d = new Dictionary<string, object>(); return d; }

        internal static void Record(string cls, string method, object[] args) => Calls.Add(new AndroidCall { ClassName = cls, Method = method, Args = args ?? new object[0] });

        internal static T GetField<T>(Dictionary<string, object> fields, string name)
        {
            if (fields.TryGetValue(name, out var v)) return Convert<T>(v);
            if (name == "currentActivity" && typeof(T) == typeof(AndroidJavaObject)) return (T)(object)Activity;
            return Default<T>();
        }

        // A Java object result is a plain stand-in object; other results default.
        static T Default<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("java.lang.Object", false, null) : default;

        static T Convert<T>(object v)
        {
            if (v == null) return default;
            if (v is T t) return t;
            return (T)System.Convert.ChangeType(v, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
        }

        internal static T Invoke<T>(AndroidJavaObject target, string method, object[] args)
        {
            args ??= new object[0];
            Record(target.className, method, args);
            object Arg(int i) => i < args.Length ? args[i] : null;
            switch (method)
            {
                case "runOnUiThread": (Arg(0) as AndroidJavaRunnable)?.Invoke(); return default;
                case "HavePermission": return Convert<T>(true);
                case "PutIntPrefrences": case "PutStringPrefrences": PutPref(Arg(1), Arg(2), Arg(3)); return default;
                case "ReadIntPrefrences": return Convert<T>(GetPref(Arg(1), Arg(2)) ?? 0);
                case "ReadStringPrefrences": return Convert<T>(GetPref(Arg(1), Arg(2)));
                case "GetInternalDir": return Convert<T>(Dir("internal"));
                case "GetExternalDir": return Convert<T>(Dir("external"));
                case "GetPackageName": return Convert<T>(Application.identifier);
                case "GetVersionCode": return Convert<T>(VersionCode);
            }
            // An unknown method answers the type's default here, where Unity throws an
            // AndroidJavaException when the Java method is not found.
            return Default<T>();
        }
    }
}
