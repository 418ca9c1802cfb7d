/*
 * Wraps the Google Play Games plugin behind Unity's Social API. Init builds the achievement id map
 * and activates the platform with saved games enabled. Login authenticates the local user; on
 * success it re-reports achievements that were claimed locally but not yet confirmed, then marks
 * the profile as signed in. GiveAchievement reports full progress for a mapped achievement type,
 * and its success callback flags that achievement as stored in Google and saves the achievement
 * data. Init must run before GiveAchievement, because the id map is created there.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;

public static class GooglePlayWrapper
{
    private static bool isInitialized = false;
    public static bool IsInitialized { get { return isInitialized; }    }

    /// <summary>
    /// Null until Init; calling GiveAchievement earlier throws a NullReferenceException, which its
    /// catch does not handle.
    /// </summary>
    private static Dictionary<Achievements.NotificationType, string> TypeToGoogleId = null;

    public static void Init()
    {
        FillInIds();
        try
        {
            // EnableSavedGames is needed for the saved-game client that GooglePlaySaveHandler
            // uses.
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration
            .Builder()
            .EnableSavedGames()
            .Build();

            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;
            // Activate makes Play Games the active Social platform, so Social.localUser and
            // Social.ReportProgress below go through it.
            PlayGamesPlatform.Activate();
            // Reached only when configuration and activation did not throw.
            isInitialized = true;
            Debug.Log("Google Play Initialization success");
        }
        catch (Exception err)
        {
            Debug.Log("Google Play Initialization failed: " + err.Message);
            isInitialized = false;
        }
    }
  

    public static void Login(Action<bool> OnComplete,bool isFirstTime = false)
    {
        Social.localUser.Authenticate((bool success) =>
        {
            // Pending achievements are re-reported before the caller's callback runs, and the
            // profile flag is saved after it.
            OnLogin(success);
            OnComplete(success);
            if (success)
            {
                // Remembering the sign-in makes later launches try to sign in again through
                // GooglePlayStartUp.
                UserManager.Instance.userProfile.GoogleSignedIn = true;
                UserManager.Instance.SaveToFile(false);

            }
        });
    }

    /// <summary>
    /// Reads the authentication state live from Social, not from a stored flag.
    /// </summary>
    public static bool IsLoggedIn {  get { return Social.localUser.authenticated; }  }
          
    public static void GiveAchievement(Achievements.NotificationType type)
    {
        try
        {
            // Progress 100 marks the achievement fully unlocked; a type missing from the map
            // throws KeyNotFoundException before anything is reported.
            Social.ReportProgress(TypeToGoogleId[type], 100, (bool success) => OnAchievement(type, success));
        }
        catch(KeyNotFoundException)
        {
            Debug.LogError(type +" is not added to google play achievements collection , ignored");
        }
    }

    public static void LogOut()
    {
        Debug.Log("google logout successfully");
        // Only signs out of Play Games; the GoogleSignedIn profile flag is not cleared here.
        PlayGamesPlatform.Instance.SignOut();
    }



    static void FillInIds()
    {
        // A fresh dictionary is built on every Init, so calling Init again does not hit the
        // duplicate-key exception from Add.
        TypeToGoogleId = new Dictionary<Achievements.NotificationType, string>();
        TypeToGoogleId.Add(Achievements.NotificationType.Go_5_KM, "ACHIEVEMENT_ID_GO_5_KM");
        TypeToGoogleId.Add(Achievements.NotificationType.Go_15_KM, "ACHIEVEMENT_ID_GO_15_KM");
        TypeToGoogleId.Add(Achievements.NotificationType.Go_50_KM, "ACHIEVEMENT_ID_GO_50_KM");
        TypeToGoogleId.Add(Achievements.NotificationType.Go_100_KM, "ACHIEVEMENT_ID_GO_100_KM");

        TypeToGoogleId.Add(Achievements.NotificationType.Watch_25_Video, "ACHIEVEMENT_ID_WATCH_25_VIDEO");
        TypeToGoogleId.Add(Achievements.NotificationType.Watch_50_Video, "ACHIEVEMENT_ID_WATCH_50_VIDEO");

        TypeToGoogleId.Add(Achievements.NotificationType.Buy_All_Cars, "ACHIEVEMENT_ID_BUY_ALL_CARS");
        TypeToGoogleId.Add(Achievements.NotificationType.Buy_All_Drivers, "ACHIEVEMENT_ID_BUY_ALL_DRIVERS");

        TypeToGoogleId.Add(Achievements.NotificationType.First_Deal, "ACHIEVEMENT_ID_FIRST_DEAL");

        TypeToGoogleId.Add(Achievements.NotificationType.Level_10_3Stars, "ACHIEVEMENT_ID_LEVEL_10_3_STARS");
        TypeToGoogleId.Add(Achievements.NotificationType.Season1_Complete_3Stars, "ACHIEVEMENT_ID_SEASON_1_3_STARS");
        TypeToGoogleId.Add(Achievements.NotificationType.Level_20_3Stars, "ACHIEVEMENT_ID_LEVEL_20_3_STARS");
        TypeToGoogleId.Add(Achievements.NotificationType.Season2_Complete_3Stars, "ACHIEVEMENT_ID_SEASON_2_3_STARS");
        TypeToGoogleId.Add(Achievements.NotificationType.Level_30_3Stars, "ACHIEVEMENT_ID_LEVEL_30_3_STARS");
        TypeToGoogleId.Add(Achievements.NotificationType.Season3_Complete_3Stars, "ACHIEVEMENT_ID_SEASON_3_3_STARS");
        TypeToGoogleId.Add(Achievements.NotificationType.Use_Reverse_Gear, "ACHIEVEMENT_ID_USE_REVERSE_GEAR");
        TypeToGoogleId.Add(Achievements.NotificationType.NearMiss_50, "ACHIEVEMENT_ID_NEAR_MISS_50");
        TypeToGoogleId.Add(Achievements.NotificationType.NearMiss_200, "ACHIEVEMENT_ID_NEAR_MISS_200");
        TypeToGoogleId.Add(Achievements.NotificationType.NearMiss_1000, "ACHIEVEMENT_ID_NEAR_MISS_1000");
        TypeToGoogleId.Add(Achievements.NotificationType.Truck_Dodge_10, "ACHIEVEMENT_ID_TRUCK_DODGE_10");
        TypeToGoogleId.Add(Achievements.NotificationType.Truck_Dodge_100, "ACHIEVEMENT_ID_TRUCK_DODGE_100");
        TypeToGoogleId.Add(Achievements.NotificationType.Truck_Dodge_500, "ACHIEVEMENT_ID_TRUCK_DODGE_500");
    }

    static void OnAchievement(Achievements.NotificationType type, bool success)
    {
        if (success)
        {
            // Recording the confirmation keeps OnLogin from reporting the same achievement again.
            Achievements.Instance.data[type].SaveInGoogle = true;
            Achievements.Instance.Save();
        }
    }

    static void OnLogin(bool success)
    {
        if (success)
        {
            if (Achievements.Instance.data.AchivementState != null)
            {
                foreach (var item in Achievements.Instance.data.AchivementState)
                {
                    // Only achievements claimed locally and not yet confirmed by Google are sent
                    // again.
                    if (item.Value.Claimed && item.Value.SaveInGoogle == false)
                    {
                        GiveAchievement(item.Key);
                    }
                }
            }
        }
    }
}
