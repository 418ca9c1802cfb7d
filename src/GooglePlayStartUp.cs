/*
 * Drives Google sign-in at app start. Once the internet check reports a connection, StartUp signs
 * in only if the local profile says the user signed in before or this is the first launch. A
 * successful sign-in shows a loading widget, starts a 15-second timeout and opens the cloud save,
 * passing a handler that may ask the user whether to restore the cloud data.
 * SplashController.LockLevel is raised once when login starts and lowered once on each finishing
 * path, including after the restore question is answered. The static fields let the static sign-in
 * callback reach the widget and this component.
 */
using GooglePlayGames.BasicApi.SavedGame;
using System;
using UnityEngine;


[RequireComponent(typeof(GooglePlaySaveHandler))]
public class GooglePlayStartUp : MonoBehaviour
{
    public UIWidget googleLoadingSprite;
    /// <summary>
    /// Copied from the inspector field in StartUp so the static callbacks can reach it.
    /// </summary>
    private static UIWidget loadingSpr;
    private static bool TimedOut = false;
    private static bool Opened = false;
    static GooglePlayStartUp instance;
    private void Start()
    {
        // Nothing happens without a connection, and sign-in is not retried later.
        CheckInternetConnection.Instance.Check((connected) =>
        {
            if (connected)
            {
                StartUp();
            }
        });
    }

    public void StartUp()
    {
        loadingSpr = googleLoadingSprite;
        instance = this;
        //if first install
        if (UserManager.Instance.userProfile.GoogleSignedIn || UserManager.Instance.userProfile.FirstTimeLaunchingTheApp)
        {
            try
            {
                GooglePlayWrapper.Init();
                if (GooglePlayWrapper.IsInitialized)
                {
                    GooglePlayWrapper.Login(OnSignIn);
                    // Raised after Login has been started; each OnSignIn outcome lowers it once.
                    SplashController.LockLevel++; // To prevent app from ignoring Login and being closed.
                }
            }
            catch(Exception err)
            {
                Debug.LogError("Could not initalize google: " + err.Message);
            }
        }
    }

    private void StartTimeout()
    {
        // After 15 seconds without an opened save the loading sprite is hidden; a later result is
        // still handled.
        Invoke("OnTimeoutReached", 15.0f);
    }

    private void OnTimeoutReached()
    {
        // If the save opened first, the timeout does nothing.
        if (!Opened)
        {
            TimedOut = true;
            if (loadingSpr != null)
            {
                loadingSpr.enabled = false;
            }
        }
    }

    private static void OnSignIn(bool Success)
    {
        Debug.Log("Google Play Sign In: " + Success);

        if (Success)
        {
            Debug.Log("Googel play Sign In succeeded");
            //make a loading sprite activate
            if (loadingSpr != null)
            {
                loadingSpr.enabled = true;
            }

            // instance was set in StartUp before Login was called, so it is available here.
            instance.StartTimeout();
            GooglePlaySaveHandler.OpenSavedGame((status, game) =>
            {
                // Set first so that a timeout firing after this point leaves the widget alone.
                Opened = true;
                // A late result after the timeout is handled as any other, so the splash lock is
                // released and the save handle kept.
                if (TimedOut)
                {
                    Debug.Log("Googel play time out");
                }
                // A non-null handler is passed, so OnSavedGameOpened reports back here instead of
                // rewriting the master file itself.
                GooglePlaySaveHandler.OnSavedGameOpened(status, game, (overwrite, json) =>
                {
                    Debug.Log("Googel play save game was opened. overwrite=" + overwrite);
                    if (overwrite)
                    {
                        var box = EzMessageBox.Show(Localization.Get("RESTORE_GCLOUD_SAVE"), Localization.Get("GOOGLE_RESTORE"), EzMessageBox.ButtonsModes.YesNo);
                        Debug.Log("Restored: " + json);
                        // The lock is lowered only once the user answers, so the splash waits for
                        // the choice; Yes first rewrites the master file with the cloud JSON.
                        box.OnResult = (button) =>
                        {
                            if (button == EzMessageBox.Buttons.YesButton)
                            {
                                FileHelper.ReWriteMasterFile(json);
                                SplashController.LockLevel--;
                            }
                            else
                            {
                                SplashController.LockLevel--;
                            }
                        };
                    }
                    else
                    {
                        SplashController.LockLevel--;
                    }

                    // The widget is hidden as soon as the decision arrives, even while the restore
                    // box is still shown.
                    if (loadingSpr != null)
                    {
                        loadingSpr.enabled = false;
                    }
                });
            });
        }
        else
        {
            Debug.Log("Google play Sign In failed");
            SplashController.LockLevel--;
        }
    }
}
