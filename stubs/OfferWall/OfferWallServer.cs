// Stand-in for the AppNext offer-wall service: a small HTTP server on this machine's loopback that
// answers like the offer wall, with made-up apps read from OfferWall/apps.json.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace OfferWall
{
    /// <summary>
    /// One server at a time. Any GET under its address answers {"apps":[{"title","desc","urlApp"},
    /// ...]} with the first cnt apps (query parameter cnt, all when missing or not a number) of
    /// apps.json, a JSON array of such apps beside the Stubs assembly.
    /// </summary>
    public static class OfferWallServer
    {
        public const string Setting = "OFFERWALL_URL";

        static readonly object _lock = new object();
        static HttpListener _listener;

        /// <summary>The address the server listens on (scheme, host, port), null when stopped.</summary>
        public static string Prefix { get; private set; }

        /// <summary>Requests answered since the start.</summary>
        public static int RequestCount { get; private set; }

        public static bool IsRunning
        {
            get { lock (_lock) return _listener != null; }
        }

        /// <summary>
        /// Starts the server when OFFERWALL_URL is set to a loopback http URL with a port (e.g.
        /// http://127.0.0.1:8765/offerwall). Returns whether it runs.
        /// </summary>
        public static bool StartFromSetting()
        {
            string setting = Environment.GetEnvironmentVariable(Setting);
            Uri uri;
            if (string.IsNullOrWhiteSpace(setting) || !Uri.TryCreate(setting.Trim(), UriKind.Absolute, out uri)) return false;
            if (uri.Scheme != Uri.UriSchemeHttp || !uri.IsLoopback) return false;
            if (IsRunning) return true;
            Start(setting.Trim());
            return true;
        }

        /// <summary>Listens on the URL's scheme, host and port (the path is not checked).</summary>
        public static void Start(string url)
        {
            var uri = new Uri(url);
            if (!uri.IsLoopback) throw new ArgumentException("the offer-wall stand-in listens on loopback only: " + url);
            string prefix = uri.Scheme + "://" + uri.Authority + "/";
            lock (_lock)
            {
                if (_listener != null) throw new InvalidOperationException("the offer-wall stand-in already runs at " + Prefix);
                var listener = new HttpListener();
                listener.Prefixes.Add(prefix);
                listener.Start();
                _listener = listener;
                Prefix = prefix;
                RequestCount = 0;
                Task.Run(() => Serve(listener));
            }
        }

        public static void Stop()
        {
            HttpListener listener;
            lock (_lock)
            {
                listener = _listener;
                _listener = null;
                Prefix = null;
            }
            if (listener != null) listener.Close();
        }

        static async Task Serve(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                    // The client went away; keep serving.
                }
            }
        }

        static void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            int status = 200;
            string body;
            if (context.Request.HttpMethod != "GET")
            {
                status = 405;
                body = "{\"error\":\"GET only\"}";
            }
            else
            {
                try
                {
                    body = AppsResponse(context.Request.QueryString["cnt"]);
                }
                catch (Exception e)
                {
                    status = 500;
                    body = new JsonObject { ["error"] = e.Message }.ToJsonString();
                }
            }
            lock (_lock) RequestCount++;
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            response.StatusCode = status;
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        /// <summary>The response body for a request asking for cnt apps.</summary>
        public static string AppsResponse(string cnt)
        {
            var apps = JsonNode.Parse(File.ReadAllText(AppsPath())).AsArray();
            int count;
            if (!int.TryParse(cnt, out count) || count < 0 || count > apps.Count) count = apps.Count;

            var list = new JsonArray();
            for (int i = 0; i < count; i++)
            {
                var app = apps[i];
                list.Add(new JsonObject
                {
                    ["title"] = (string)app["title"],
                    ["desc"] = (string)app["desc"],
                    ["urlApp"] = (string)app["urlApp"],
                });
            }
            return new JsonObject { ["apps"] = list }.ToJsonString();
        }

        static string AppsPath()
        {
            string beside = Path.GetDirectoryName(typeof(OfferWallServer).Assembly.Location);
            string path = Path.Combine(string.IsNullOrEmpty(beside) ? AppContext.BaseDirectory : beside, "OfferWall", "apps.json");
            if (File.Exists(path)) return path;
            return Path.Combine(AppContext.BaseDirectory, "OfferWall", "apps.json");
        }
    }
}
