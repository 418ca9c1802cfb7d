// Shared by the billing and ads stand-ins (Soomla, Unity IAP, IranApps, Myket, Deema): a hidden host object that
// runs an SDK's callback on the next frame, as a device's store or ad service answers asynchronously.
using System;
using System.Collections;
using UnityEngine;

internal class StandInSdkHost : MonoBehaviour
{
    static StandInSdkHost host;

    public static void NextFrame(Action action)
    {
        if (host == null)
        {
            var go = new GameObject("StandInSdkHost");
            DontDestroyOnLoad(go);
            host = go.AddComponent<StandInSdkHost>();
        }
        host.StartCoroutine(Run(action));
    }

    static IEnumerator Run(Action action)
    {
        yield return null;
        action();
    }
}
