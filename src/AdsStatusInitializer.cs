/*
 * Blanks the game while a video ad plays and brings it back when the ad reports a result.
 * OnStartVideo mutes audio, switches off the UI camera objects and every enabled camera, records
 * them in static lists and then shows a black camera. OnVideoResultListener turns the recorded
 * items back on, skipping destroyed ones, and hides that camera.
 */
using UnityEngine;
using System;
using ZenvoTor.Advertisment;

public class AdsStatusInitializer : MonoBehaviour
{
    /// <summary>
    /// These are static, so the record lasts from the start event to the result event. It is shared
    /// by all instances and cleared after each restore.
    /// </summary>
    static BetterList<GameObject> disabledList = new BetterList<GameObject>();
    static BetterList<Behaviour> disabledCameras = new BetterList<Behaviour>();
    static GameObject adCam;
    /// <summary>
    /// Where the ads config is asked for.
    /// </summary>
    public string ConfigUrl = "http://ads-config.example/vaneti/users/adsAgency";
    void Awake()
    {
        VideoAdController.Init(new InitSetting { confURL = ConfigUrl, market = VersionCheck.marketName.ToLower(), version = Application.version }, null);
        VideoAdController.BeganVideoAd += OnStartVideo;
        VideoAdController.GlobalResultListener += OnVideoResultListener;
    }

    private static void OnVideoResultListener(VideoAdResult result, string message)
    {
        AudioListener.volume = 1;
        foreach (var item in disabledList)
        {
            if (item != null)
                item.SetActive(true);
        }
        disabledList.Clear();
        foreach (var item in disabledCameras)
        {
            if (item != null)
                item.enabled = true;
        }
        disabledCameras.Clear();
        // No black camera yet, or a scene change destroyed it.
        if (adCam != null)
            adCam.SetActive(false);
    }

    static private void OnStartVideo()
    {
        AudioListener.volume = 0;
        foreach (var item in UICamera.list)
        {
            disabledList.Add(item.gameObject);
            item.gameObject.SetActive(false);
        }
        // FindObjectsOfType returns only active objects, so cameras on the UI camera objects
        // switched off above are not recorded twice. Cameras that are already off are skipped, so
        // the restore leaves them off.
        foreach (var item in FindObjectsOfType<Camera>())
        {
            if (item.enabled)
            {
                disabledCameras.Add(item);
                item.enabled = false;
            }
        }
        // The camera is built once and reused. Its culling mask of 0 draws nothing, so the screen
        // clears to solid black.
        if (adCam == null)
        {
            adCam = new GameObject("adcam");
            var c = adCam.AddComponent<Camera>();
            c.cullingMask = 0;
            c.clearFlags = CameraClearFlags.SolidColor;
            c.backgroundColor = Color.black;
            adCam.AddComponent<GUILayer>();
        }
        adCam.SetActive(true);
    }
}
