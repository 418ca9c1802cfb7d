/*
 * Keeps one Google Play Games cloud save in static state and moves data between it and the local
 * save files. OpenSavedGame opens the named save, and OnSavedGameOpened stores the returned
 * metadata, reads its bytes and compares the cloud profile with the local one. From that
 * comparison it decides whether the cloud data should replace the local master file. SaveGame
 * commits bytes to the stored metadata, reopening the save first when the handle is closed. The
 * isOpening flag blocks overlapping opens and must be cleared by whichever callback receives the
 * open result, and SaveGame only writes after an open has succeeded at least once.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SocialPlatforms;


/// <summary>
/// RequireComponent makes AddComponent also attach GooglePlayStartUp, which in turn requires this
/// class, so the two end up on the same GameObject.
/// </summary>
[RequireComponent(typeof(GooglePlayStartUp))]
public class GooglePlaySaveHandler : MonoBehaviour
{
    /// <summary>
    /// Metadata from the last successful open; it is null until then, and SaveGame refuses to write
    /// while it is null.
    /// </summary>
    static ISavedGameMetadata SavedGame = null;
    static string SaveGameFileName = "HighwayRacer2";
    /// <summary>
    /// True from the start of an open until a callback resets it; while true, further OpenSavedGame
    /// calls return without invoking their callback.
    /// </summary>
    static bool isOpening = false;
    private static GooglePlaySaveHandler instance = null;
    public static object DataLock = new object();
    public static byte[] SaveData = null;

    private const int ADDITIVE_CODE = 8585;

    public GooglePlaySaveHandler()
    {
    }

    /// <summary>
    /// Creates a GameObject holding the handler on first access and returns that same component
    /// afterwards.
    /// </summary>
    public static GooglePlaySaveHandler Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("GooglePlaySaveHandler");
                instance = go.AddComponent<GooglePlaySaveHandler>();
            }
            return instance;
        }
    }

    public static void OpenSavedGame(Action<SavedGameRequestStatus, ISavedGameMetadata> cb)
    {
        // A second open while one is pending is dropped silently, so its callback never runs.
        if (isOpening)
            return;
        isOpening = true;

        //when the default account is not connected to the google play game service, the open game is not successful.
        //or the default account has played game long time before adding the save game service.
        Log("in open game");
        try
        {
            var client = PlayGamesPlatform.Instance.SavedGame;
            // ReadCacheOrNetwork may return a cached copy, and UseOriginal keeps the original
            // version when the service reports a conflict, so no merge is attempted.
            client.OpenWithAutomaticConflictResolution(SaveGameFileName, DataSource.ReadCacheOrNetwork,
                ConflictResolutionStrategy.UseOriginal, cb);
        }
        catch (Exception e)
        {
            Debug.LogError("Exception openning google save game " + e.Message);
            // Failure is reported through the callback so the caller's flow continues; isOpening
            // is left set here, and resetting it is up to the callback.
            cb(SavedGameRequestStatus.InternalError, null);
        }
    }

    /// <summary>
    /// Opens the save without checking isOpening and, on success, asks the client to delete it;
    /// true means the delete was requested, not that it finished, and the stored SavedGame is left
    /// unchanged.
    /// </summary>
    public static void deleteSavedGame(Action<bool> cb)
    {
        var client = PlayGamesPlatform.Instance.SavedGame;

        client.OpenWithAutomaticConflictResolution(SaveGameFileName, DataSource.ReadCacheOrNetwork,
                ConflictResolutionStrategy.UseOriginal, (s, g) =>
                {
                    if (s == SavedGameRequestStatus.Success)
                    {
                        client.Delete(g);
                        cb(true);
                    }
                    else
                    {
                        cb(false);
                    }
                });
    }

    public static void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game,Action<bool,string> ConflictHandler = null)
    {
        // Cleared first so that any result, including a failure, allows the next open.
        isOpening = false;
        if (status == SavedGameRequestStatus.Success)
        {
            SavedGame = game;
            // A save without a description is treated as new and nothing is loaded; SaveGame sets
            // a description on every commit.
            if (SavedGame.Description == null)
            {
                // first login with the user.
                Log("the first time login just save the email.");     
                ConflictHandler(false,null);
            }
            else
            {  
                Log("loading from google.");
                // Reading is asynchronous, so the conflict decision reaches ConflictHandler from
                // inside this callback, not on return.
                LoadGameData(SavedGame,(loadStatus, data)=>
                {
                    if(loadStatus == SavedGameRequestStatus.Success)
                    {
                        Log("loading now. length:"+data.Length);
                        // An empty save is treated like a missing one, with no overwrite.
                        if (data.Length == 0)
                        {                         
                            ConflictHandler(false, null);
                            return;
                        }
                        var localUser = ((PlayGamesLocalUser)Social.localUser);
                        try
                        {
                            // The bytes are decoded as UTF-16 little-endian text, so whatever
                            // writes the save must encode its JSON the same way.
                            var json = Encoding.Unicode.GetString(data);
                            // The JSON maps save file names to their contents, and only the
                            // Profile.data entry is inspected.
                            Dictionary<string, string> file = (Dictionary<string, string>)FileHelper.ConvertFromJson<Dictionary<string, string>>(json);
                            if (file.ContainsKey("Profile.data"))
                            {
                                Debug.Log(file["Profile.data"]);
                                UserProfile cloudProfile = JsonConvert.DeserializeObject<UserProfile>(file["Profile.data"], JsonGlobalSetting.DefaultSetting);
                                // A cloud profile with an id of 0 or below counts as empty and
                                // never replaces local data.
                                if (cloudProfile.id > 0)
                                {
                                    // Cloud data takes the overwrite path when its UniqueId
                                    // differs from the current user name, or when the ids match
                                    // but the PlayThroughId differs; for example, a cloud value of
                                    // 3 against a local 5 takes the second branch.
                                    if (cloudProfile.UniqueId != GameManager.Instance.UserName)
                                    {
                                        Debug.Log("Line1");
                                        // Without a handler the master file is overwritten with no
                                        // prompt; with one, the raw JSON is passed on and the
                                        // handler decides.
                                        if (ConflictHandler == null)
                                        {
                                            Log("rewriting file");
                                            FileHelper.ReWriteMasterFile(json);                                            
                                        }
                                        else
                                        {
                                            Log("asking for rewriting file");
                                            ConflictHandler(true,json);
                                        }
                                    }
                                    else if (cloudProfile.PlayThroughId != UserManager.Instance.userProfile.PlayThroughId)
                                    {
                                        Debug.Log("Line2");
                                        if (ConflictHandler == null)
                                        {
                                            Log("rewriting file");
                                            FileHelper.ReWriteMasterFile(json);
                                        }
                                        else
                                        {
                                            Log("asking for rewriting file");
                                            ConflictHandler(true, json);
                                        }
                                    }
                                    else
                                    {
                                       // Same user and same play-through, so local data is kept.
                                       ConflictHandler(false, null);
                                    }
                                }
                                else
                                {
                                   ConflictHandler(false, null);
                                }
                            }
                            else
                            {
                                ConflictHandler(false, null);
                            }

                        }
                        catch (Exception e)
                        {
                            // Any parse or deserialize error falls back to keeping local data.
                            Debug.LogError("Could not use google save: " + e.Message+"  "+e.StackTrace);
                            ConflictHandler( false, null);
                        }
                    }
                    else
                    {
                        LogError("loading problem.");
                        ConflictHandler( false, null);
                    }
                });
            }
        }
        else
        {
            LogError("opening Problem");
            ConflictHandler( false, null);
        }
    }

    public static void LoadGameData(ISavedGameMetadata game,Action<SavedGameRequestStatus,byte[]> cb)
    {
        var client = PlayGamesPlatform.Instance.SavedGame;

        // The callback receives the read status and the raw bytes; the metadata must come from a
        // successful open.
        client.ReadBinaryData(game, cb);
    }

    public static bool SaveGame(byte[] savedData, TimeSpan totalPlaytime, Texture2D savedImage = null)
    {
        // Returns false without writing when the user is not signed in or no open has succeeded
        // yet.
        if(!GooglePlayWrapper.IsLoggedIn || SavedGame == null)
        {
            Debug.unityLogger.Log(" Saving Game Ingoring: " + GooglePlayWrapper.IsLoggedIn);
            return false;
        }
        Debug.unityLogger.Log("Google saving game : "+PlayGamesPlatform.Instance.ToString());
        var client = PlayGamesPlatform.Instance.SavedGame;
        SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
        // The description changes on every commit, and that later marks the save as existing in
        // OnSavedGameOpened.
        builder = builder.WithUpdatedPlayedTime(totalPlaytime)
            .WithUpdatedDescription("Saved game at " + DateTime.Now);
        var localUser = ((PlayGamesLocalUser)Social.localUser);
        if(savedImage != null)
        {
            byte[] pngData = savedImage.EncodeToPNG();

            builder = builder.WithUpdatedPngCoverImage(pngData);
        }

        var updatedMetadata = builder.Build();
        // A closed handle cannot take a commit, so the save is reopened first and the commit runs
        // inside the open callback.
        if (SavedGame.IsOpen)
        {
            Log("it is open just save.");
            client.CommitUpdate(SavedGame, updatedMetadata, savedData, OnSavedGameWritten);
        }
        else
        {
            Log("open then save.");
            // If another open is still pending, OpenSavedGame returns at once and this callback
            // never runs, so nothing is written even though true is returned.
            OpenSavedGame( (status,game)=>
            {
                Log("after open game " + status);
                // This callback takes the place of OnSavedGameOpened, so it must clear the flag
                // itself.
                isOpening = false;
                if (status == SavedGameRequestStatus.Success)
                {
                    SavedGame = game;
                    client.CommitUpdate(SavedGame, updatedMetadata, savedData, OnSavedGameWritten);
                }
                else
                {
                    LogError("opening Problem");
                }
            });
        }
        // True means a commit was started or queued; the outcome only reaches OnSavedGameWritten,
        // which logs it.
        return true;
    }

    public static void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            Log("data saved successfully.");
        }
        else
        {
            LogError("saving Problem" + status);
        }

    }

    public static void SaveGame(byte[] SaveData)
    {
        // Uses a fixed played time of 1 hour, 1 minute and 1 second, and no cover image.
        SaveGame(SaveData, new TimeSpan(1,1,1), null);
    }

   
    private static void Log(string text)
    {
        Debug.Log(text);
    }

    private static void LogError(string text)
    {
        Debug.Log(text);

    }

}
