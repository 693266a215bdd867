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
    /// Any GET under its address answers {"apps":[{"title","desc","urlApp"}, ...]} with the first
    /// cnt apps (query parameter cnt, all when missing) of apps.json, copied beside the stand-ins.
    /// </summary>
    public static class OfferWallServer
    {
        public const string Setting = "OFFERWALL_URL";

        static HttpListener _listener;

        /// <summary>Requests answered since the start.</summary>
        public static int RequestCount { get; private set; }

        /// <summary>Starts the server when OFFERWALL_URL is a loopback URL
        /// (e.g. http://127.0.0.1:8765/offerwall); returns whether it runs.</summary>
        public static bool StartFromSetting()
        {
            string setting = Environment.GetEnvironmentVariable(Setting);
            Uri uri;
            if (!Uri.TryCreate(setting, UriKind.Absolute, out uri) || !uri.IsLoopback) return false;
            Start(setting);
            return true;
        }

        /// <summary>Listens on the URL's scheme, host and port (the path is not checked).</summary>
        public static void Start(string url)
        {
            var uri = new Uri(url);
            if (!uri.IsLoopback) throw new ArgumentException("the offer-wall stand-in listens on loopback only: " + url);
            var listener = new HttpListener();
            listener.Prefixes.Add(uri.Scheme + "://" + uri.Authority + "/");
            listener.Start();
            _listener = listener;
            RequestCount = 0;
            Task.Run(() => Serve(listener));
        }

        public static void Stop()
        {
            if (_listener != null) _listener.Close();
            _listener = null;
        }

        static async Task Serve(HttpListener listener)
        {
            while (listener.IsListening)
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
                byte[] body = Encoding.UTF8.GetBytes(AppsResponse(context.Request.QueryString["cnt"]));
                RequestCount++;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        static string AppsResponse(string cnt)
        {
            var apps = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "OfferWall", "apps.json"))).AsArray();
            int count;
            if (!int.TryParse(cnt, out count) || count > apps.Count) count = apps.Count;
            var list = new JsonArray();
            for (int i = 0; i < count; i++) list.Add(apps[i].DeepClone());
            return new JsonObject { ["apps"] = list }.ToJsonString();
        }
    }
}
