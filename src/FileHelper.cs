/*
 * Keeps game data as a keyed store of JSON strings and saves it, encrypted and Base64-encoded,
 * under the PlayerPrefs key "file". Reads and writes go through ramFiles, which holds live objects
 * with a dirty flag, while diskFiles holds their JSON text. WriteToDisk serializes dirty entries
 * into diskFiles, encrypts the whole dictionary, saves it, and also passes it to
 * GooglePlaySaveHandler. InitializeMasterFileIfNeeded runs before the first read or write. It
 * loads diskFiles from PlayerPrefs and creates a persistent FileHelperAgent, which flushes on
 * level change, focus loss and quit. SyncFileWithServer flushes dirty entries and builds a Base64
 * JSON payload of diskFiles without a fixed set of keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
public class FileHelper
{
    /// <summary>
    /// Wraps one stored object with a dirty flag; a new unit starts dirty, and NotifyWritten clears
    /// the flag once the object's JSON is in diskFiles.
    /// </summary>
    class DataUnit
    {
        public object obj;
        public bool MustWriteToDisk { get; private set; }

        public DataUnit(object value)
        {
            obj = value;
            MustWriteToDisk = true;
        }

        public void NotifyWritten()
        {
            MustWriteToDisk = false;
        }
    }

    /// <summary>
    /// Deserialized objects by key; an entry here takes precedence over diskFiles when reading.
    /// </summary>
    private static Dictionary<string, DataUnit> ramFiles = new Dictionary<string, DataUnit>();
    /// <summary>
    /// JSON text by key; this whole dictionary is what gets encrypted into PlayerPrefs.
    /// </summary>
    private static Dictionary<string, string> diskFiles = new Dictionary<string, string>();

    private static bool _isSyncing = false;
    private static bool _initialized = false;
    /// <summary>
    /// Set by WriteToMasterFile and ReWriteMasterFile; WriteToDisk and WriteToFileDic do nothing
    /// while it is false.
    /// </summary>
    private static bool _mustWriteToDisk = false;
    /// <summary>
    /// Appended to the user name to form the encryption key, so the key changes with
    /// GameManager.Instance.UserName.
    /// </summary>
    public const string PublicPassword = "x283y";
    /// <summary>
    /// Holds the serialized payload between building it and encoding it.
    /// </summary>
    private static string _dataToServer;

    private static string m_DataPath;
    private static string m_DataPathInternal;
    private static OnHttpWebRequestComplete _syncDoneCallBack;

    private FileHelper()
    {
    }

    public static void SyncFileWithServer(OnHttpWebRequestComplete cb)
    {
        // A call made while a sync is running returns at once, and its callback is not stored.
        if (_isSyncing)
        {
            return;
        }

        _syncDoneCallBack = cb;

        _isSyncing = true;
        // Moves dirty ramFiles entries into diskFiles first, so the payload reflects the current
        // objects.
        WriteToFileDic();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        InitializeMasterFileIfNeeded();

        try
        {
            foreach (KeyValuePair<string, string> pair in diskFiles)
            {
                // These keys are never put in the payload; every other diskFiles entry is copied
                // as its JSON string.
                if (pair.Key == "serverKey.data" || pair.Key == "PaymentBackUps" || pair.Key == "PriceList.data" || pair.Key == "News.data" || pair.Key == "NewNews.data" || pair.Key == "Achivements.data")
                {
                    continue;
                }

                dic[pair.Key] = pair.Value;
            }

            // If diskFiles is empty or holds only excluded keys, the method logs an error, clears
            // the syncing flag and returns without a payload.
            if (dic.Count > 0)
            {
                _dataToServer = JsonConvert.SerializeObject(dic);
            }
            else
            {
                _isSyncing = false;
                Debug.LogError("You Are trying to send empety file to server (Highwayracerusers/updateData)");
                return;
            }
        }
        catch (Exception e)
        {
            _isSyncing = false;
            Debug.LogError(e.Message);
            return;
        }

        // UTF-8 then Base64, unlike the UTF-16 used for the local save; for example {"a":"b"}
        // becomes eyJhIjoiYiJ9.
        byte[] bytesToEncode = Encoding.UTF8.GetBytes(_dataToServer);
        string compressedData = Convert.ToBase64String(bytesToEncode);
        // The payload is cleared once it has been encoded, and the sync ends.
        _dataToServer = string.Empty;
        _isSyncing = false;
    }

    private static void SyncFileWithServerAsync<T, U>(Dictionary<string, string> dic)
    {
        // Applies the same key exclusions to the given dictionary and leaves the JSON in
        // _dataToServer; it neither flushes ramFiles nor sets _isSyncing.
        Dictionary<string, string> outDic = new Dictionary<string, string>();

        InitializeMasterFileIfNeeded();

        try
        {
            foreach (KeyValuePair<string, string> pair in dic)
            {
                if (pair.Key == "serverKey.data" || pair.Key == "PaymentBackUps" || pair.Key == "PriceList.data" || pair.Key == "News.data" || pair.Key == "NewNews.data" || pair.Key == "Achivements.data")
                {
                    continue;
                }
                outDic[pair.Key] = pair.Value;
            }

            if (outDic.Count > 0)
            {
                _dataToServer = JsonConvert.SerializeObject(outDic);
            }
            else
            {
                _isSyncing = false;
                Debug.LogError("You Are trying to send empety file to server (Highwayracerusers/updateData)");
                return;
            }
        }
        catch (Exception e)
        {
            _isSyncing = false;
            Debug.LogError(e.Message);
            return;
        }
    }

    private static void InitializeMasterFileIfNeeded()
    {
        // The body runs at most once per process; because the flag is set first, a failed load is
        // not retried and diskFiles keeps whatever it held.
        if (!_initialized)
        {
            _initialized = true;
            string masterFile = PlayerPrefs.GetString("file", null);
            // With no saved string, diskFiles stays empty, so every read returns a new T until
            // something is written.
            if (!string.IsNullOrEmpty(masterFile))
            {
                string s = null;
                try
                {
                    byte[] compressedBytes = Convert.FromBase64String(masterFile);
                    // Decryption needs the same user name that was used when the file was written;
                    // the decrypted bytes are read as UTF-16 to match WriteToDisk.
                    byte[] decompressed = SecurityHelper.Decrypt(compressedBytes, GameManager.Instance.UserName + PublicPassword);
                    s = Encoding.Unicode.GetString(decompressed);
                    diskFiles = (Dictionary<string, string>)ConvertFromJson<Dictionary<string, string>>(s);
                }
                catch (CryptographicException rsaE)
                {
                    // Each load failure below is only logged, and diskFiles keeps its previous
                    // contents; only the cast failure also empties ramFiles.
                    Debug.LogError("Crypto Graphy Error: " + rsaE.Message);
                }
                catch (JsonReaderException jsonReader)
                {
                    Debug.LogError("Could not convert from json: " + jsonReader.Message + "  " + s);
                }
                catch (InvalidCastException icE)
                {
                    Debug.LogError("Could not cast to Dictrionary<string,object>: " + icE.Message);
                    ramFiles = new Dictionary<string, DataUnit>();
                }
                catch (Exception e)
                {
                    Debug.LogError("save-load exc: " + e.Message);
                }
            }

            // Created once alongside the first load and kept across scene loads, so its flush
            // hooks stay active for the whole session.
            GameObject agent = new GameObject("FileHelperAgent");
            GameObject.DontDestroyOnLoad(agent);
            agent.AddComponent<FileHelperAgent>();

            _initialized = true;
        }
    }

    public static String DataPath
    {
        get
        {
            // Each path is fetched on first use and then cached; an empty result is fetched again
            // on the next access.
            if (String.IsNullOrEmpty(m_DataPath))
            {
                m_DataPath = Application.persistentDataPath;
            }

            return m_DataPath;
        }
    }

    public static String InternalDataPath
    {
        get
        {
            if (String.IsNullOrEmpty(m_DataPathInternal))
            {
                m_DataPathInternal = AndroidHelper.Instance.GetInternalDir();
            }

            return m_DataPathInternal;
        }
    }

    public static bool FileExists(String fileName)
    {
        return File.Exists(Path.Combine(DataPath, fileName));
    }

    public static bool FileExistsInInternal(String fileName)
    {
        return File.Exists(Path.Combine(InternalDataPath, fileName));
    }

    public static string ConvertToJson<T>(object obj)
    {
        // Both overloads serialize the runtime object without indentation, using the same settings
        // that ConvertFromJson reads with.
        return JsonConvert.SerializeObject(obj, Formatting.None, JsonGlobalSetting.DefaultSetting);
    }
    public static string ConvertToJson(object obj)
    {
        return JsonConvert.SerializeObject(obj, Formatting.None, JsonGlobalSetting.DefaultSetting);
    }

    public static object ConvertFromJson<T>(string data)
    {
        try
        {
            // The result is returned as object, so callers cast it; deserialization errors reach
            // the caller.
            return JsonConvert.DeserializeObject<T>(data, JsonGlobalSetting.DefaultSetting);
        }
        catch (Exception e)
        {
            throw e;
        }
    }

    public static object ConvertFromJson(string data, Type type)
    {
        try
        {
            return JsonConvert.DeserializeObject(data, type, JsonGlobalSetting.DefaultSetting);
        }
        catch (Exception e)
        {
            throw e;
        }
    }

    public static void ReWriteMasterFile(string data)
    {
        // The local file is loaded first, so no later first read loads it over the new data.
        InitializeMasterFileIfNeeded();
        try
        {
            // Replaces the whole store with the given dictionary and drops every cached object, so
            // later reads deserialize from the new data.
            diskFiles = (Dictionary<string, string>)FileHelper.ConvertFromJson<Dictionary<string, string>>(data);
            ramFiles.Clear();
            bool profileUpdated = false;
            try
            {
                if (diskFiles.ContainsKey("Profile.data"))
                {
                    UserProfile profile = (UserProfile)FileHelper.ConvertFromJson<UserProfile>(diskFiles["Profile.data"]);
                    // If the incoming profile carries another id, that id moves to OldUniqueId and
                    // UniqueIdSyncedWithServer is cleared; either way the profile is stored under
                    // the current user name. For example, UniqueId "A" with user "B" gives
                    // OldUniqueId "A" and UniqueId "B".
                    if (profile.UniqueId != GameManager.Instance.UserName)
                    {
                        profile.UniqueIdSyncedWithServer = false;
                        profile.OldUniqueId = profile.UniqueId;
                        profileUpdated = true;
                    }
                    profile.UniqueId = GameManager.Instance.UserName;
                    diskFiles["Profile.data"] = FileHelper.ConvertToJson<UserProfile>(profile);
                }
            }
            catch (Exception e)
            {
                // A profile error is logged, and the rest of the rewrite still goes ahead.
                Debug.LogError("Rewriting master file error: " + e.Message);
            }
            // The singletons reload from the replaced store, and the flag then makes the next
            // flush save it.
            DataBasedSingleton.UpdateSingletons();
            MonoBehaviourSingleton.UpdateSingletons();
            _mustWriteToDisk = true;
        }
        catch (InvalidCastException)
        {
            // Only a cast failure is caught here; a JSON parse error from ConvertFromJson goes to
            // the caller.
            Debug.LogError("Type Cast Exception in ReWriteMasterFile");
        }
    }

    public static void WriteToMasterFile<T>(T data, string Key)
    {
        InitializeMasterFileIfNeeded();
        // The unit is marked dirty, and its JSON is produced only at the next flush.
        ramFiles[Key] = new DataUnit(data); //This is not good dude, value reference copy ram size!!!
        _mustWriteToDisk = true;
    }

    public static T ReadFromMasterFile<T>(string Key) where T : new()
    {
        InitializeMasterFileIfNeeded();
        DataUnit output;
        // A key in ramFiles wins over diskFiles, and a null unit yields a fresh T.
        if (ramFiles.TryGetValue(Key, out output))
        {
            if (output != null)
            {
                // Throws InvalidCastException if the key was stored with a different type.
                return (T)output.obj;
            }
            else
            {
                return new T();
            }
        }
        else
        {
            if (diskFiles.ContainsKey(Key))
            {
                Type type = typeof(T);
                // The object is deserialized as T, cached and marked as written, so changes to it
                // are serialized only if WriteToMasterFile stores it again.
                object obj = ConvertFromJson(diskFiles[Key], type);

                ramFiles[Key] = new DataUnit(obj);
                ramFiles[Key].NotifyWritten();
                return (T)obj;
            }
            else
            {
                // A missing key returns new T() without caching it, so nothing is saved for that
                // key.
                return new T();
            }
        }
    }

    public static void WriteToDisk()
    {
        // Nothing is saved unless a write or rewrite has happened since the last flush.
        if (_mustWriteToDisk)
        {
            foreach (KeyValuePair<string, DataUnit> pair in ramFiles)
            {
                // Only dirty units are serialized again; other keys keep their existing JSON.
                if (pair.Value.MustWriteToDisk)
                {
                    diskFiles[pair.Key] = ConvertToJson(pair.Value.obj);
                    pair.Value.NotifyWritten();
                }
            }

            String diskFilesJS = FileHelper.ConvertToJson<Dictionary<string, string>>(diskFiles);
            // The JSON is turned into UTF-16 bytes, encrypted with the user-name key,
            // Base64-encoded and stored under "file"; InitializeMasterFileIfNeeded undoes these
            // steps in reverse.
            byte[] bytesToEncode = Encoding.Unicode.GetBytes(diskFilesJS);

            byte[] compressed = SecurityHelper.Encrypt(bytesToEncode, GameManager.Instance.UserName + PublicPassword);
            string compressedMasterFile = Convert.ToBase64String(compressed);
            PlayerPrefs.SetString("file", compressedMasterFile);
            PlayerPrefs.Save();
            Debug.unityLogger.Log("Written To Disk");
            _mustWriteToDisk = false;

            // The same JSON bytes go to GooglePlaySaveHandler.SaveGame without the encryption used
            // for PlayerPrefs.
            GooglePlaySaveHandler.SaveGame(Encoding.Unicode.GetBytes(diskFilesJS));
        }
    }

    public static void DeleteMasterFile()
    {
        // Removes only the stored string; the in-memory dictionaries remain, so a later
        // WriteToDisk with pending changes saves them again.
        PlayerPrefs.DeleteKey("file");
    }

    private static void WriteToFileDic()
    {
        // Does the same flush as WriteToDisk but leaves _mustWriteToDisk set, so the next
        // WriteToDisk still saves.
        if (_mustWriteToDisk)
        {
            foreach (KeyValuePair<string, DataUnit> pair in ramFiles)
            {
                if (pair.Value.MustWriteToDisk)
                {
                    diskFiles[pair.Key] = ConvertToJson(pair.Value.obj);
                    pair.Value.NotifyWritten();
                }
            }
        }
    }
}

/// <summary>
/// Flushes the store when a level change starts, when the app loses focus, and on quit.
/// </summary>
public class FileHelperAgent : MonoBehaviour
{
    private void Awake()
    {
        LevelChange.OnLevelChanging += CallWriteToDisk;
    }

    public void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            CallWriteToDisk();
        }
    }

    public void OnApplicationQuit()
    {
        CallWriteToDisk();
    }

    private void CallWriteToDisk()
    {
        FileHelper.WriteToDisk();
    }
}
