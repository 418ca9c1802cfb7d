/*
 * Reports through a callback whether one web request to ProbeUrl finished without an error. Check
 * runs the request as a coroutine on this component. Awake keeps the first instance in Instance
 * and only logs an error for any later one.
 */
using UnityEngine;
using System.Collections;
using System;

public class CheckInternetConnection : MonoBehaviour
{
    public static CheckInternetConnection Instance;

    public string ProbeUrl = "http://google.com";

    void Awake()
    {
        if (Instance != null)
        {
            Debug.LogError("Multiple instance of CheckInternetConnection was detected.");
            return;
        }
        Instance = this;
    }

    IEnumerator checkInternetConnection(Action<bool> action)
    {
        WWW www = new WWW(ProbeUrl);
        yield return www;
        if (www.error != null)
        {
            action(false);
        }
        else
        {
            action(true);
        }
    }

    public void Check(Action<bool> OnComplete)
    {
        StartCoroutine(checkInternetConnection((isConnected) => { OnComplete(isConnected); }));
    }

}
