/*
 * Fetches an ads configuration by POSTing the store name and version as a UTF-8 form body to the
 * given URL, then hands the result to onComplete. The response is parsed into AdsConfig with
 * Unity's JsonUtility. onComplete receives null for any non-OK status or for a body that fails to
 * parse, so callers must handle null.
 */
using System;
using System.Net;
using System.Text;

public static class AdUtilities
{
    public static void GetConfigFromServer(string configURL, string marketname, string version, Action<ZenvoTor.Advertisment.AdsConfig> onComplete)
    {

        HttpWebRequestSender.Instance.SendPostRequest(new HttpPostRequestData(
                 configURL,
                 Encoding.UTF8.GetBytes($"storename={marketname}&version={version}"),
                delegate (HttpPostResponseData resp)
                {
                    // Only a 200 status is parsed. Any other status, including other 2xx codes,
                    // skips parsing and reports null.
                    if (resp.StatusCode == HttpStatusCode.OK)
                    {
                        // convert to json and return
                        ZenvoTor.AdProject.Helper.Adlogger.Log("ConfigFrom Server: " + resp.Response);
                        ZenvoTor.Advertisment.AdsConfig json = null;
                        try
                        {
                            json = UnityEngine.JsonUtility.FromJson<ZenvoTor.Advertisment.AdsConfig>(resp.Response);
                        }
                        catch (Exception)
                        {
                            // A body that is not the config's JSON is answered as no config.
                        }

                        onComplete(json);
                    }
                    else
                    {
                        onComplete(null);
                    }
                }
                , false, false, 3000));
    }
}
