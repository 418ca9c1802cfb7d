// Stand-in for the game's backend server (base URL in HttpWebRequestSender, ads config URL) and the
// connectivity probe (CheckInternetConnection), on 127.0.0.1. Answers are computed from the request
// and the clock.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class LoggedRequest
    {
        public string Method, Path, Route, Body, Reply;
        public int Status;
        public override string ToString() { return Method + " " + Path + " [" + Body + "] -> " + Status + " " + Reply; }
    }

    public class BackendServer : IDisposable
    {
        public static readonly TimeSpan IranOffset = TimeSpan.FromHours(3.5);

        // The server's clock; a test may replace it.
        public Func<DateTimeOffset> Clock = () => DateTimeOffset.UtcNow;

        // Shop price list: category, collection, item id (= market product id), price in toman, discount %.
        public readonly List<(string Category, string Collection, string Id, int Price, float Discount)> Prices = new List<(string, string, string, int, float)>
        {
            ("gems", "packs", "gem_pack_1", 999, 0), ("gems", "packs", "gem_pack_2", 19999, 0),
            ("gems", "packs", "gem_pack_3", 49999, 0), ("gems", "packs", "gem_pack_4", 99999, 0),
            ("gems", "packs", "gem_pack_5", 199999, 0), ("gems", "packs", "gem_pack_6", 399999, 0),
            ("promotions", "packs", "promotion_pack_1", 14900, 0), ("promotions", "packs", "promotion_pack_2", 9900, 0),
            ("promotions", "packs", "promotion_pack_jafar_nissan", 11000, 0), ("promotions", "packs", "promotion_pack_blazer_fj40", 38000, 0),
            ("goods", "other", "reverse_gear", 3450, 0),
            ("goods", "drivers", "driver_jafar", 2450, 0), ("goods", "drivers", "driver_jafar_discount_20", 2450, 20),
            ("goods", "drivers", "driver_jafar_discount_50", 2450, 50), ("goods", "drivers", "driver_rozita", 4450, 0),
            ("goods", "cars", "car_nissan", 2490, 0), ("goods", "cars", "car_nissan_discount_20", 2490, 20),
            ("goods", "cars", "car_nissan_discount_50", 2490, 50), ("goods", "cars", "car_foleks", 2490, 0),
        };

        public static readonly string[] AdNetworks = { "Deema", "TapsellPlus" };

        // Store name -> enabled ad networks in priority order; "*" for any other store.
        public readonly Dictionary<string, string[]> AdsByStore = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            ["*"] = new[] { "Deema", "TapsellPlus" },
            ["bazaar"] = new[] { "Deema", "TapsellPlus" },
            ["myket"] = new[] { "TapsellPlus", "Deema" },
            ["iranapps"] = new[] { "Deema" },
        };

        HttpListener listener;
        readonly List<LoggedRequest> log = new List<LoggedRequest>();

        public int Port { get; private set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

        public BackendServer Start(int port = 0)
        {
            if (listener != null) throw new InvalidOperationException("Server already started");
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                var l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try { l.Start(); }
                catch (HttpListenerException) when (port == 0 && attempt < 5) { l.Close(); continue; }
                listener = l;
                Port = p;
                Task.Run(() => Loop(l));
                return this;
            }
        }

        public void Stop()
        {
            var l = listener;
            listener = null;
            if (l == null) return;
            try { l.Stop(); l.Close(); } catch (ObjectDisposedException) { }
        }

        public void Dispose() { Stop(); }

        public IReadOnlyList<LoggedRequest> Requests { get { lock (log) return log.ToArray(); } }

        static int FreePort()
        {
            var t = new TcpListener(IPAddress.Loopback, 0);
            t.Start();
            int p = ((IPEndPoint)t.LocalEndpoint).Port;
            t.Stop();
            return p;
        }

        async Task Loop(HttpListener l)
        {
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await l.GetContextAsync(); }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { break; }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            string body;
            using (var r = new StreamReader(req.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
            var entry = new LoggedRequest
            {
                Method = req.HttpMethod, Path = req.Url.AbsolutePath, Route = Route(req.Url.AbsolutePath), Body = body,
            };
            string contentType;
            try { entry.Status = Answer(entry.Route, body, out entry.Reply, out contentType); }
            catch (Exception e) { entry.Status = 500; entry.Reply = e.Message; contentType = "text/plain"; }
            lock (log) log.Add(entry);
            try
            {
                var bytes = Encoding.UTF8.GetBytes(entry.Reply);
                ctx.Response.StatusCode = entry.Status;
                ctx.Response.ContentType = contentType + "; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException) { }
        }

        // "/Users/ShopX/" -> "users/shopx": lower case, no slashes at the ends.
        public static string Route(string path)
        {
            return (path ?? "").Trim('/').ToLowerInvariant();
        }

        // Body "a=1&b=2&" (keys and values as the game joins them, URL-encoded or not) -> fields.
        public static Dictionary<string, string> ParseForm(string body)
        {
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var pair in (body ?? "").Split('&'))
            {
                if (pair.Trim().Length == 0) continue;
                int eq = pair.IndexOf('=');
                string k = eq < 0 ? pair : pair.Substring(0, eq), v = eq < 0 ? "" : pair.Substring(eq + 1);
                d[WebUtility.UrlDecode(k).Trim()] = WebUtility.UrlDecode(v).Trim();
            }
            return d;
        }

        public int Answer(string route, string body, out string reply, out string contentType)
        {
            contentType = "application/json";
            var form = ParseForm(body);
            switch (route)
            {
                case "":
                    contentType = "text/html";
                    reply = "<html><body>OK</body></html>";
                    return 200;
                case "users/servertime":
                    reply = JsonConvert.SerializeObject(new { time = Clock().UtcDateTime });
                    return 200;
                case "users/isnowrouz":
                    reply = JsonConvert.SerializeObject(new { isNowrouz = IsNowruz(Clock()) });
                    return 200;
                case "users/iplocationfinder":
                    // The server runs on this machine: a loopback client has no country.
                    reply = JsonConvert.SerializeObject(new { data = new { countryCode = "" } });
                    return 200;
                case "users/shop":
                    reply = PriceList().ToString(Formatting.None);
                    return 200;
                case "users/adsagency":
                    form.TryGetValue("storename", out var store);
                    reply = new JObject(new JProperty("ads", AdsFor(store))).ToString(Formatting.None);
                    return 200;
                case "users/donetransaction":
                    int status = DoneTransaction(form, out reply);
                    if (status != 200) contentType = "text/plain";
                    return status;
            }
            contentType = "text/plain";
            reply = "Not found: " + route;
            return 404;
        }

        // Nowruz holidays: 1 to 13 Farvardin in Iran's calendar and time zone.
        public static bool IsNowruz(DateTimeOffset now)
        {
            var local = now.ToOffset(IranOffset).DateTime;
            var pc = new PersianCalendar();
            return pc.GetMonth(local) == 1 && pc.GetDayOfMonth(local) <= 13;
        }

        JObject PriceList()
        {
            var root = new JObject();
            foreach (var p in Prices)
            {
                var cat = (JObject)(root[p.Category] ?? (root[p.Category] = new JObject()));
                var coll = (JObject)(cat[p.Collection] ?? (cat[p.Collection] = new JObject()));
                coll[p.Id] = new JObject
                {
                    ["discount"] = p.Discount,
                    ["price"] = p.Price.ToString("N0", CultureInfo.InvariantCulture),
                    ["priceafterdiscount"] = Math.Round(p.Price * (100 - (decimal)p.Discount) / 100).ToString("N0", CultureInfo.InvariantCulture),
                    ["itemStoreId"] = p.Id,
                };
            }
            return root;
        }

        JArray AdsFor(string store)
        {
            if (string.IsNullOrEmpty(store) || !AdsByStore.TryGetValue(store, out var on)) on = AdsByStore["*"];
            var ads = new JArray();
            foreach (var name in AdNetworks)
            {
                int i = Array.IndexOf(on, name);
                ads.Add(new JObject { ["name"] = name, ["priority"] = i < 0 ? 0 : i + 1, ["enable"] = i < 0 ? "0" : "1" });
            }
            return ads;
        }

        // Takes the user's done transactions; the reply is a JSON string of their ids.
        int DoneTransaction(Dictionary<string, string> form, out string reply)
        {
            var ids = new List<int>();
            bool ok = form.TryGetValue("userId", out var u) & long.TryParse(u, out _);
            form.TryGetValue("transactionIds", out var list);
            foreach (var s in (list ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                if (int.TryParse(s.Trim(), out int id)) ids.Add(id); else ok = false;
            }
            if (!ok || ids.Count == 0)
            {
                reply = "Bad request: userId and transactionIds (comma list of ints) are needed";
                return 400;
            }
            reply = JsonConvert.ToString(string.Join(",", ids));
            return 200;
        }
    }
}
