/*
 * Builds a URL-encoded form body from a dictionary, posts it to a fixed path through
 * HttpWebRequestSender, and hands the reply, deserialized from JSON into T, to the caller's
 * delegate along with a status code. The usual order is to construct, optionally call SetData,
 * then call Fire. Cancel clears the delegate so a late reply reaches no one. Subclasses fix the
 * path and add typed SetData overloads.
 */
using System;
using System.Collections.Generic;
using System.Net;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class BaseRequest<T> where T : class {
    private OnResponseDelegate callback;
    private string path;
    /// <summary>
    /// Until SetData runs, the posted body is a single space rather than an empty string.
    /// </summary>
    private string data = " ";

    public delegate void OnResponseDelegate(HttpStatusCode Code, T resp);

    public BaseRequest(string path, OnResponseDelegate callback) {
        this.callback = callback;
        this.path = path;
    }


    public BaseRequest<T> SetData(System.Collections.IDictionary fields) {
        if (fields == null) {
            throw new ArgumentNullException("fields");
        }
        // Each call starts the body over, so fields from an earlier call are dropped; for example
        // {a:1, b:"x y"} gives "a=1&b=x%20y&".
        data = "";
        var en = fields.GetEnumerator();

        while (en.MoveNext()) {
            // Keys and values are URL-encoded, and a trailing "&" is always left after the last
            // pair.
            data += Uri.EscapeDataString(Convert.ToString(en.Key)) + "=" + Uri.EscapeDataString(Convert.ToString(en.Value)) + "&";
        }

        return this;
    }

    /// <summary>
    /// The sender calls this when the post completes; it parses the body with the shared
    /// JsonGlobalSetting and reports the server's status with the result.
    /// </summary>
    private void OnResp(HttpPostResponseData resp) {
        try {
            T retObject = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(resp.Response,
                JsonGlobalSetting.DefaultSetting);
            if (callback != null) {
                callback(resp.StatusCode, retObject);
            }
        } catch (Newtonsoft.Json.JsonReaderException e) {
            // If the body mentions an unresolved host, the parse failure is swallowed and the
            // callback is never invoked.
            if (!resp.Response.Contains("Could not resolve host")) {
                Debug.LogErrorFormat("Json Parse Error {0} : {1}", e.Message, resp.Response);
                if (callback != null) {
                    callback(HttpStatusCode.InternalServerError, null);
                }
            }
        } catch (Newtonsoft.Json.JsonSerializationException) {
            // Serialization errors take the same route without logging.
            if (!resp.Response.Contains("Could not resolve host")) {
                if (callback != null) {
                    callback(HttpStatusCode.InternalServerError, null);
                }
            }
        } catch (ArgumentNullException) {
            // A null body (a request that timed out) is reported with its status and no object.
            Debug.LogErrorFormat("Response is null for : {0}", path);
            if (callback != null) {
                callback(resp.StatusCode, null);
            }
        }
    }

    /// <summary>
    /// The flags and timeout go straight to the sender, and returning this allows chaining after
    /// construction.
    /// </summary>
    public BaseRequest<T> Fire(bool encrypted = false, bool silent = false, int timeout = HttpWebRequestSender.DefaultTimeOut) {
        HttpWebRequestSender.Instance.SendPostRequest(path, data, OnResp, silent, encrypted, timeout);
        return this;
    }

    /// <summary>
    /// The request stays in flight and OnResp still runs, but the null checks skip the delegate.
    /// </summary>
    public void Cancel() {
        callback = null;
    }
}
