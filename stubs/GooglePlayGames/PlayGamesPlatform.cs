// Stand-in for the Google Play Games plugin (no Play services): sign-in succeeds as a local player,
// achievement reports are recorded in PlayGamesPlatform.ReportedProgress.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public const string LocalPlayerId = "local_player";
        /// <summary>
        /// The plugin has no such list; here every report accepted while authenticated is appended,
        /// and nothing in this class clears it.
        /// </summary>
        public static readonly List<(string Id, double Progress)> ReportedProgress = new List<(string, double)>();
        public static bool DebugLogEnabled { get; set; }

        static PlayGamesPlatform instance;
        readonly PlayGamesLocalUser user;
        ISavedGameClient savedGameClient;

        internal PlayGamesClientConfiguration Configuration { get; }

        PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            Configuration = configuration;
            user = new PlayGamesLocalUser();
        }

        public static PlayGamesPlatform Instance
        {
            get { return instance ??= new PlayGamesPlatform(PlayGamesClientConfiguration.DefaultConfiguration); }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance != null)
            {
                Debug.LogWarning("PlayGamesPlatform already initialized. Ignoring this call.");
                return;
            }
            instance = new PlayGamesPlatform(configuration);
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            Log("Activated PlayGamesPlatform.");
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }

        public ISavedGameClient SavedGame { get { return savedGameClient ??= new FileSavedGameClient(this); } }

        public bool IsAuthenticated()
        {
            return user.authenticated;
        }

        public void SignOut()
        {
            user.authenticated = false;
            Log("Signed out.");
        }

        /// <summary>
        /// Nothing is sent to a server in this stub; an accepted report is only added to
        /// ReportedProgress.
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = user.authenticated && !string.IsNullOrEmpty(achievementID);
            if (ok)
                ReportedProgress.Add((achievementID, progress));
            Log("ReportProgress " + achievementID + " " + progress + ": " + ok);
            callback?.Invoke(ok);
        }

        internal static void Log(string message)
        {
            if (DebugLogEnabled)
                Debug.Log(" *** [Play Games Plugin] " + message);
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; internal set; }
        public string id { get { return authenticated ? PlayGamesPlatform.LocalPlayerId : string.Empty; } }

        /// <summary>
        /// Always succeeds at once as the fixed LocalPlayerId, with no sign-in UI or Play services
        /// call, unlike the plugin.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            PlayGamesPlatform.Log("Authenticated as " + id);
            callback?.Invoke(true);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }

    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

        public bool EnableSavedGames { get; private set; }

        public class Builder
        {
            bool enableSavedGames;

            public Builder EnableSavedGames()
            {
                enableSavedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { EnableSavedGames = enableSavedGames };
            }
        }
    }
}
