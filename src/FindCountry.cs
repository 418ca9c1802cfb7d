/*
 * Lazily created singleton that survives scene loads and asks the server for the player's country
 * once, in Awake. It exposes whether the reported code is IR. Callers should wait for isFinished
 * before trusting IsFromIran, which answers false until a successful response arrives.
 */
#region

using System.Net;
using UnityEngine;

#endregion

public class FindCountry : MonoBehaviour
{
    #region Singleton

    private static FindCountry instance;

    public static FindCountry Instance
    {
        get
        {
            if (instance == null)
            {
                // AddComponent runs Awake at once, so the request has already been fired by the
                // time the getter returns.
                instance = new GameObject("FindCountry").AddComponent<FindCountry>();
            }
            return instance;
        }
    }

    private string _countryCode;
    [HideInInspector] public bool isFinished;

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            // A second copy placed in a scene destroys itself, which keeps one instance and one
            // request.
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(instance.gameObject);

        new IpLocationFinderRequest(delegate (HttpStatusCode code, IpLocationFinderResponse resp)
        {
            if (code == HttpStatusCode.OK)
            {
                _countryCode = resp.data.countryCode;
            }
            // Set on failure too. A failed lookup leaves the code null, so IsFromIran stays false.
            isFinished = true;
        }).SetData().Fire(false, true, HttpWebRequestSender.DefaultTimeOut);
    }

    #endregion

    #region Additional Methods

    public bool IsFromIran()
    {
        if (!string.IsNullOrEmpty(_countryCode) && _countryCode == "IR")
            return true;
        return false;
    }

    #endregion
}
