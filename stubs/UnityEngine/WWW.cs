// Stand-in for UnityEngine.WWW (engine not rebuilt): a real HTTP request through HttpClient on a background task,
// its result seen from the frame after the request on.
// Errors read as on an Android device: "<code> <reason>" for an HTTP error status, "java.net.…" for a failed connection.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cts = new CancellationTokenSource();
        readonly Task task;
        // As in the engine, a result is delivered on a later frame than the request's.
        readonly int startFrame = Time.frameCount;
        byte[] data = new byte[0];
        string err;
        readonly Dictionary<string, string> respHeaders = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            task = Send(url, postData, headers);
            StandInPlayer.requests.Add(task);
        }

        async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                    foreach (var h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                        {
                            req.Content.Headers.Remove(h.Key);
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                using var resp = await client.SendAsync(req, cts.Token).ConfigureAwait(false);
                data = await resp.Content.ReadAsByteArrayAsync(cts.Token).ConfigureAwait(false);
                foreach (var h in resp.Headers) respHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                foreach (var h in resp.Content.Headers) respHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (HttpRequestException e)
            {
                err = (e.HttpRequestError == HttpRequestError.NameResolutionError ? "java.net.UnknownHostException: " : "java.net.ConnectException: ") + e.Message;
            }
            catch (OperationCanceledException) { err = cts.IsCancellationRequested ? "Request aborted" : "java.net.SocketTimeoutException: timeout"; }
            catch (Exception e) { err = "java.io.IOException: " + e.Message; }
        }

        public bool isDone => task.IsCompleted && Time.frameCount > startFrame;
        public string error => isDone ? err : null;
        public byte[] bytes => isDone ? data : new byte[0];
        public string text => isDone ? Encoding.UTF8.GetString(data) : "";
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        /// <summary>
        /// Returns the same readable texture as texture, whereas Unity's textureNonReadable gives a
        /// texture marked non-readable.
        /// </summary>
        public Texture2D textureNonReadable => texture;
        public override bool keepWaiting => !isDone;
        public void Dispose() => cts.Cancel();
    }
}
