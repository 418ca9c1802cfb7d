/*
 * Shows a "Banned" message box when an OK reply's JSON object contains a "banned" key.
 */
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;
using UnityEngine;

public class CheckUserAccount : MonoBehaviour {
    private void Start() {
    }

    private void afterSync(HttpPostResponseData Data) {
        // Unity's bool check is false once the component is destroyed, so late replies are
        // ignored.
        if (!this) {
            return;
        }

        if (Data.StatusCode == HttpStatusCode.OK) {
            Dictionary<string, string> response = JsonConvert.DeserializeObject<Dictionary<string, string>>(Data.Response);
            if (response != null && response.ContainsKey("banned")) {
                EzMessageBox.Show("Banned", string.Empty, EzMessageBox.ButtonsModes.OkOnly);
            }
        }
    }
}
