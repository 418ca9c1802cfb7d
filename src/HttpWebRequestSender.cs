/*
 * Sends POST requests as coroutines on one persistent GameObject and reports each final outcome to
 * a callback as an HttpPostResponseData. SendPostRequest packs the URL, UTF-8 body, callback,
 * silent flag and timeout into an HttpPostRequestData, and SendRequest polls a WWW for it once per
 * frame, retrying up to RetryCount attempts. Unless a request is silent, a connecting overlay
 * shows while it runs and a no-connection overlay appears after a final error or timeout. Every
 * response object that is built saves MenusData to disk.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;
using UnityEngine;

public class HttpWebRequestSender : MonoBehaviour
{
    private static HttpWebRequestSender m_Instance;

    public static HttpWebRequestSender Instance
    {
        get
        {
            if (m_Instance == null)
            {
                // With no sender yet, a new GameObject is made; AddComponent runs Awake, which
                // stores this same component in m_Instance.
                m_Instance = new GameObject("HttpWebRequestSender").AddComponent<HttpWebRequestSender>();
            }
            return m_Instance;
        }

        private set
        {
            m_Instance = value;
        }
    }

    /// <summary>
    /// Set false when an error mentions java.io.EOFException or java.net, and back to true on any
    /// error-free response; other errors and timeouts leave it unchanged.
    /// </summary>
    public static bool IsInternetAvailable = true;

    /// <summary>
    /// Milliseconds; SendRequest divides by 1000, so 5000 gives each attempt five seconds.
    /// </summary>
    public const int DefaultTimeOut = 5000;

    /// <summary>
    /// Attempts per request, counting the first; with 3 the loop runs i = 0, 1, 2 and only i = 2
    /// reports a failure to the caller.
    /// </summary>
    public static int RetryCount = 3;

    /// <summary>
    /// Joined to the path in the first SendPostRequest overload by plain concatenation, so it must
    /// end with a slash.
    /// </summary>
    [SerializeField]
    private string BaseUrl = "http://www.game-backend.example/vaneti/";

    private void Awake()
    {
        // A sender placed in the scene is the one the game uses.
        Instance = this;
        // Keeps the sender, and the request coroutines running on it, alive across scene loads.
        DontDestroyOnLoad(gameObject);        
    }

    /// <summary>
    /// The coroutine starts at once, so the callback runs on a later frame, never during this call.
    /// </summary>
    public void SendPostRequest(string URL, string PostData, OnHttpWebRequestComplete OnComplete, bool silent = false, bool shallEncrypt = true, int timeOut = DefaultTimeOut)
    {        
        HttpPostRequestData data = new HttpPostRequestData(BaseUrl+URL, UTF8Encoding.UTF8.GetBytes(PostData), OnComplete, silent, shallEncrypt, timeOut);

        StartCoroutine(SendRequest(data));
    }

    /// <summary>
    /// Sends a request whose URL is already whole (not under BaseUrl).
    /// </summary>
    public void SendPostRequest(HttpPostRequestData data)
    {
        StartCoroutine(SendRequest(data));
    }

    /// <summary>
    /// Each attempt makes a fresh WWW and then checks it once per frame; break moves on to a new
    /// attempt, and yield break ends the request. Callers get OK, BadRequest, InternalServerError
    /// or RequestTimeout.
    /// </summary>
    private IEnumerator SendRequest(HttpPostRequestData data)
    {
        GameObject connectingUI = null;
        if (!data.Silent)
        {
            connectingUI = Instantiate(Resources.Load("Prefabs/ConnectingUI")) as GameObject;
        }


        for (int i = 0; i < RetryCount; i++)
        {
            WWW w = new WWW(data.URL, data.PostData, new Dictionary<string, string>
                    {
                        { "GAMEVERSION", "vaneti"}
                    });

            // The timeout is measured in unscaled time, so pausing or slowing Time.timeScale does
            // not stretch it. Each request keeps its own start time.
            float StartTime = Time.unscaledTime;

            

            // The check follows the yield, so even a request that is already done is seen no
            // sooner than the next frame.
            while (true)
            {
                yield return null;
                if (w.isDone)
                {
                    Debug.Log(w.text);
                    
                    // With no callback there is nobody to tell, so a finished request just ends.
                    if (data.OnComplete == null)
                    {
                        if (connectingUI != null)
                            Destroy(connectingUI);
                        yield break;
                    }
                    else
                    {
                        if (w.error != null)
                        {
                            if (i == RetryCount - 1)
                            {
                                Debug.LogError(w.error + " URL: " + data.URL + " error: " + w.text);
                                
                                if (connectingUI != null)
                                    Destroy(connectingUI);
                                if (!data.Silent)
                                {
                                    Instantiate(Resources.Load("Prefabs/NoInternetConnectionUI"));
                                }
                                // A static callback has no Target and is always called; an
                                // instance callback is skipped when its target's ToString gives
                                // "null".
                                if (data.OnComplete.Target == null || !data.OnComplete.Target.ToString().Equals("null"))
                                {
                                    data.OnComplete(new HttpPostResponseData(HttpStatusCode.BadRequest, w.error, data.OnComplete));
                                    
                                }
                                else
                                    Debug.Log("Delegation Object null exception handled");
                                yield break;
                            }
                            else
                            {
                                Debug.LogError(w.error + " URL: " + data.URL + " error: " + w.text);
                                // continue restarts this inner loop, not the for loop: the same
                                // finished WWW is read again next frame, and with i now on the
                                // last attempt it takes the final-failure branch, so a 500 is
                                // never retried.
                                if (w.error.Contains("500"))
                                {
                                    i = RetryCount - 1;
                                    continue;
                                }
                                else if (w.error.Contains("java.io.EOFException") || w.error.Contains("java.net"))
                                {
                                    // The same early end as for a 500, and it also marks the
                                    // connection as lost.
                                    i = RetryCount - 1;
                                    IsInternetAvailable = false;
                                    continue;
                                }
                                else
                                {
                                    // Any other error waits one second and then breaks out to a
                                    // fresh attempt.
                                    yield return new WaitForSeconds(1);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            IsInternetAvailable = true;
                            // Only this exact text is matched; any other body, even one with an
                            // error field, goes to the caller as OK.
                            if (w.text != "{\"error\":1}")
                            {
                                if (connectingUI != null)
                                    Destroy(connectingUI);

                                HttpPostResponseData result = new HttpPostResponseData(HttpStatusCode.OK,
                                    w.text, data.OnComplete);
                                if (data.OnComplete.Target == null || !data.OnComplete.Target.ToString().Equals("null"))
                                {
                                    data.OnComplete(result);
                                }
                                else Debug.Log("Delegation Object null exception handled");
                                
                                yield break;
                            }
                            else
                            {
                                Debug.LogError("{\"error\":1} URL: " + data.URL);
                                // A body of exactly {"error":1} counts as an attempt; after the last
                                // one the caller gets it as a server error.
                                if (i == RetryCount - 1)
                                {
                                    if (connectingUI != null)
                                        Destroy(connectingUI);
                                    if (data.OnComplete.Target == null || !data.OnComplete.Target.ToString().Equals("null"))
                                    {
                                        data.OnComplete(new HttpPostResponseData(HttpStatusCode.InternalServerError, w.text, data.OnComplete));
                                    }
                                    else Debug.Log("Delegation Object null exception handled");
                                    yield break;
                                }
                                yield return new WaitForSeconds(1);
                                break;
                            }
                        }
                    }
                }
                else if ((Time.unscaledTime - StartTime) > (data.TimeOut / 1000f))
                {
                    if (i == RetryCount - 1)
                    {
                        if (connectingUI != null)
                            Destroy(connectingUI);
                        if (!data.Silent)
                        {
                            Instantiate(Resources.Load("Prefabs/NoInternetConnectionUI"));
                        }
                        Debug.LogError("TimeOut URL: " + data.URL);
                        // Needed here because a timed-out request never reaches the isDone branch
                        // that deals with a missing callback.
                        if (data.OnComplete != null)
                        {
                            if (data.OnComplete.Target == null || !data.OnComplete.Target.ToString().Equals("null"))
                            {
                                data.OnComplete(new HttpPostResponseData(HttpStatusCode.RequestTimeout, w.error, data.OnComplete));
                                
                            }
                            else Debug.Log("Delegation Object null exception handled");
                        }
                        yield break;
                    }
                    else
                    {
                        Debug.LogError("TimeOut URL: " + data.URL);
                        // No callback for this attempt; the for loop makes a new WWW and restarts
                        // the clock.
                        break;
                    }
                }
            }
        }
    }


    public void DownloadTexture(string URL, Action<Texture2D> OnSuccess)
    {
        StartCoroutine(DownloadingTexture(URL, OnSuccess));
    }

    /// <summary>
    /// A single try with no timeout, retry or overlay; on an error, or with no callback, nothing is
    /// reported.
    /// </summary>
    private IEnumerator DownloadingTexture(string URL, Action<Texture2D> OnSuccess)
    {
        WWW www = new WWW(URL);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && OnSuccess != null)
        {
            if (OnSuccess.Target == null || !OnSuccess.Target.ToString().Equals("null"))
            {
                // Hands over textureNonReadable, whose pixels cannot be read back on the CPU.
                OnSuccess(www.textureNonReadable);
            }
            else Debug.Log("Delegation Object null exception handled");
        }
    }
}

public class HttpPostRequestData
{
    /// <summary>
    /// Used exactly as given, so callers of the second SendPostRequest overload must pass a full
    /// address.
    /// </summary>
    public string URL;

    public byte[] PostData;

    public OnHttpWebRequestComplete OnComplete;

    public bool Silent;

    /// <summary>
    /// Milliseconds allowed for each attempt, not for the request as a whole.
    /// </summary>
    public int TimeOut;

    public HttpPostRequestData(string url, byte[] postData, OnHttpWebRequestComplete OnCompleteMethod, bool silent, bool encrypt, int timeOut)
    {
        URL = url;
        PostData = postData;
        OnComplete = OnCompleteMethod;

        Silent = silent;
        TimeOut = timeOut;
    }
}

public class HttpPostResponseData
{
    public HttpStatusCode StatusCode;
    public string Response;
    public OnHttpWebRequestComplete OnComplete;
    /// <summary>
    /// Every construction writes MenusData to Menu.data and sets errorCount to 0, whatever the
    /// status, so each finished request saves once.
    /// </summary>
    public HttpPostResponseData(HttpStatusCode statusCode, string response, OnHttpWebRequestComplete OnCompleteMethod)
    {
        StatusCode = statusCode;
        Response = response;
        OnComplete = OnCompleteMethod;
        MenusData.Instance.SaveDataToFile();
        MenusData.Instance.errorCount = 0;
    }
}

public static class JsonGlobalSetting
{
    public static readonly JsonSerializerSettings DefaultSetting;

    /// <summary>
    /// Runs once, before DefaultSetting is first read; the field is readonly, but the settings
    /// object and its Converters list can still be changed.
    /// </summary>
    static JsonGlobalSetting()
    {
        JsonSerializerSettings setting = new JsonSerializerSettings();
        setting.Converters.Add(new safeIntConverter());
        setting.Converters.Add(new safeFloatConverter());
        setting.Converters.Add(new DateTimeConverter());
        DefaultSetting = setting;
    }
}
