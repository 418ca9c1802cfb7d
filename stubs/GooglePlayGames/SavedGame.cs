// Stand-in for the Google Play Games saved-games API: each save is a folder under
// Application.persistentDataPath/SavedGames/<name> holding "data" and "metadata.json" (and "cover.png").
using System;
using System.IO;
using System.Text.RegularExpressions;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using Newtonsoft.Json;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus
    {
        Success = 1,
        TimeoutError = -1,
        InternalError = -2,
        AuthenticationError = -3,
        BadInputError = -4
    }

    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime,
        UseOriginal,
        UseUnmerged,
        UseMostRecentlySaved
    }

    /// <summary>
    /// The plugin's ISavedGameMetadata also exposes CoverImageURL, TotalTimePlayed and
    /// LastModifiedTimestamp; this stub declares only these three members.
    /// </summary>
    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
        string Description { get; }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void Delete(ISavedGameMetadata metadata);
    }

    public struct SavedGameMetadataUpdate
    {
        public bool IsDescriptionUpdated { get; private set; }
        public string UpdatedDescription { get; private set; }
        public byte[] UpdatedPngCoverImage { get; private set; }
        public TimeSpan? UpdatedPlayedTime { get; private set; }

        public struct Builder
        {
            bool descriptionUpdated;
            string description;
            byte[] cover;
            TimeSpan? playedTime;

            public Builder WithUpdatedDescription(string description)
            {
                descriptionUpdated = true;
                this.description = description;
                return this;
            }

            public Builder WithUpdatedPngCoverImage(byte[] newPngCoverImage)
            {
                cover = newPngCoverImage;
                return this;
            }

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                playedTime = newPlayedTime;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate
                {
                    IsDescriptionUpdated = descriptionUpdated,
                    UpdatedDescription = description,
                    UpdatedPngCoverImage = cover,
                    UpdatedPlayedTime = playedTime
                };
            }
        }
    }
}

namespace GooglePlayGames
{
    internal sealed class FileSavedGameMetadata : ISavedGameMetadata
    {
        [JsonIgnore] public bool IsOpen { get; set; }
        [JsonIgnore] public string Filename { get; set; }
        public string Description { get; set; }
        public TimeSpan TotalTimePlayed { get; set; }
        public DateTime LastModifiedTimestamp { get; set; }

        public FileSavedGameMetadata Copy()
        {
            return (FileSavedGameMetadata)MemberwiseClone();
        }
    }

    /// <summary>
    /// Keeps each save as local files under the folder given by Folder instead of in cloud storage,
    /// so a save exists only on this device.
    /// </summary>
    internal sealed class FileSavedGameClient : ISavedGameClient
    {
        static readonly Regex ValidFilename = new Regex(@"^[a-zA-Z0-9\-._~]{1,100}$");
        readonly PlayGamesPlatform platform;

        public FileSavedGameClient(PlayGamesPlatform platform)
        {
            this.platform = platform;
        }

        static string Folder(string filename)
        {
            return Path.Combine(Application.persistentDataPath, "SavedGames", filename);
        }

        SavedGameRequestStatus Check(ISavedGameMetadata metadata)
        {
            if (!platform.IsAuthenticated())
                return SavedGameRequestStatus.AuthenticationError;
            var m = metadata as FileSavedGameMetadata;
            return m != null && m.IsOpen ? SavedGameRequestStatus.Success : SavedGameRequestStatus.BadInputError;
        }

        /// <summary>
        /// DataSource and the conflict strategy are ignored in this stub: there is only one local
        /// copy, so nothing is fetched from the network and nothing is merged.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!platform.IsAuthenticated())
            {
                callback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            if (!platform.Configuration.EnableSavedGames)
            {
                Debug.LogError("Saved games are not enabled in PlayGamesClientConfiguration.");
                callback(SavedGameRequestStatus.InternalError, null);
                return;
            }
            if (filename == null || !ValidFilename.IsMatch(filename))
            {
                callback(SavedGameRequestStatus.BadInputError, null);
                return;
            }
            string folder = Folder(filename);
            Directory.CreateDirectory(folder);
            string metaPath = Path.Combine(folder, "metadata.json");
            var metadata = File.Exists(metaPath)
                ? JsonConvert.DeserializeObject<FileSavedGameMetadata>(File.ReadAllText(metaPath))
                : new FileSavedGameMetadata { LastModifiedTimestamp = Directory.GetCreationTime(folder) };
            metadata.Filename = filename;
            metadata.IsOpen = true;
            PlayGamesPlatform.Log("Opened saved game " + filename);
            callback(SavedGameRequestStatus.Success, metadata);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            var status = Check(metadata);
            if (status != SavedGameRequestStatus.Success)
            {
                completedCallback(status, null);
                return;
            }
            string path = Path.Combine(Folder(metadata.Filename), "data");
            completedCallback(status, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            var status = Check(metadata);
            if (status == SavedGameRequestStatus.Success && updatedBinaryData == null)
                status = SavedGameRequestStatus.BadInputError;
            if (status != SavedGameRequestStatus.Success)
            {
                callback(status, null);
                return;
            }
            var opened = (FileSavedGameMetadata)metadata;
            opened.IsOpen = false;
            var updated = opened.Copy();
            if (updateForMetadata.IsDescriptionUpdated)
                updated.Description = updateForMetadata.UpdatedDescription;
            if (updateForMetadata.UpdatedPlayedTime.HasValue)
                updated.TotalTimePlayed = updateForMetadata.UpdatedPlayedTime.Value;
            updated.LastModifiedTimestamp = DateTime.Now;
            string folder = Folder(updated.Filename);
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "data"), updatedBinaryData);
            File.WriteAllText(Path.Combine(folder, "metadata.json"), JsonConvert.SerializeObject(updated));
            if (updateForMetadata.UpdatedPngCoverImage != null)
                File.WriteAllBytes(Path.Combine(folder, "cover.png"), updateForMetadata.UpdatedPngCoverImage);
            PlayGamesPlatform.Log("Committed saved game " + updated.Filename + " (" + updatedBinaryData.Length + " bytes)");
            callback(SavedGameRequestStatus.Success, updated);
        }

        public void Delete(ISavedGameMetadata metadata)
        {
            if (metadata == null || !platform.IsAuthenticated())
                return;
            string folder = Folder(metadata.Filename);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            PlayGamesPlatform.Log("Deleted saved game " + metadata.Filename);
        }
    }
}
