/*
 * Asks the server whether the Nowrouz flag is on and activates every object in objs only when the
 * reply is status 200 with a JSON field isNowrouz set to true.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class NowroozObjectActive : MonoBehaviour
{
    public GameObject[] objs;

	void Awake () {
        HttpWebRequestSender.Instance.SendPostRequest("users/isNowrouz", " ", delegate (HttpPostResponseData resp)
        {
            if ((int)resp.StatusCode == 200)
            {
                Dictionary<string, bool> isNowrouz = JsonConvert.DeserializeObject<Dictionary<string, bool>>(resp.Response);
                // A missing key counts as false, so an absent field leaves the objects as they
                // were.
                if (isNowrouz.ContainsKey("isNowrouz") && isNowrouz["isNowrouz"] == true)
                {
                    foreach (var item in objs)
                    {
                        item.SetActive(true);
                    }
                }
            }
        }, true, false, HttpWebRequestSender.DefaultTimeOut);
	}
}
