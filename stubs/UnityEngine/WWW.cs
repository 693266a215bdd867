// Stand-in for Unity's WWW (an HTTP GET that a coroutine can wait for), written from what the
// game's scripts call. The offer-wall address is redirected to the OFFERWALL_URL setting.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Starts a real asynchronous GET at construction. text is the body once done ("" before, and
    /// on failure); error is null on success, else what went wrong. Requests for the offer wall
    /// (OfferWallAddress) go to the environment variable OFFERWALL_URL instead, the rest of the
    /// URL (the query) kept; with no setting they fail at once and nothing is sent.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        public const string OfferWallAddress = "https://admin.appnext.com/offerWallApi.aspx";
        public const string OfferWallSetting = "OFFERWALL_URL";

        static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly object _lock = new object();
        bool _isDone;
        string _text = "";
        string _error;
        Task _request;

        public string url { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            string target = url;
            if (url.StartsWith(OfferWallAddress, StringComparison.OrdinalIgnoreCase))
            {
                string setting = Environment.GetEnvironmentVariable(OfferWallSetting);
                if (string.IsNullOrWhiteSpace(setting))
                {
                    Finish("", "offer wall: " + OfferWallSetting + " is not set, request not sent");
                    return;
                }
                target = setting.Trim() + url.Substring(OfferWallAddress.Length);
            }
            _request = Task.Run(() => Fetch(target));
        }

        async Task Fetch(string target)
        {
            try
            {
                using (var response = await _client.GetAsync(target))
                {
                    string body = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        Finish(body, null);
                    }
                    else
                    {
                        Finish("", (int)response.StatusCode + " " + response.ReasonPhrase);
                    }
                }
            }
            catch (Exception e)
            {
                Finish("", e.Message);
            }
        }

        void Finish(string text, string error)
        {
            lock (_lock)
            {
                _text = text ?? "";
                _error = error;
                _isDone = true;
            }
        }

        public bool isDone
        {
            get { lock (_lock) return _isDone; }
        }

        public string text
        {
            get { lock (_lock) return _text; }
        }

        public string error
        {
            get { lock (_lock) return _error; }
        }

        /// <summary>Frames run on simulated time, far faster than a real request: a coroutine waiting on
        /// this holds its frame until the request ends (at most the client's timeout).</summary>
        public override bool keepWaiting
        {
            get
            {
                if (_request != null) _request.Wait();
                return !isDone;
            }
        }
    }
}
