// Stand-in for the Heyzap ads SDK (HeyzapAds, banner, interstitial and incentivized ads), written
// from what the game's scripts call. No ad network is reached: ads "load" at once and are reported.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
    /// <summary>
    /// Starts the SDK. Ads here do not need the start; it is only recorded.
    /// </summary>
    public static class HeyzapAds
    {
        public static string PublisherId { get; private set; }
        public static int Flags { get; private set; }
        public static bool Started { get; private set; }

        public static void Start(string publisherId, int flags)
        {
            PublisherId = publisherId;
            Flags = flags;
            Started = true;
        }
    }

    public class HZBannerShowOptions
    {
        // Only the size the game uses: AdMob's standard banner, 320 x 50 dp.
        public enum AdMobSize
        {
            Banner,
        }

        /// <summary>"top" or "bottom" (the SDK's default).</summary>
        public string Position = "bottom";
        public AdMobSize SelectedAdMobSize = AdMobSize.Banner;
    }

    /// <summary>
    /// One banner at a time. Shown, it has the AdMob banner size in pixels at the screen's
    /// density, centred at the top or bottom edge (Unity screen coordinates, origin bottom left).
    /// </summary>
    public static class HZBannerAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        const string DefaultTag = "default";

        static AdDisplayListener _listener;
        static HZBannerShowOptions _shown;

        public static bool IsShown { get { return _shown != null; } }
        public static string Position { get { return _shown != null ? _shown.Position : null; } }

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            _listener = listener;
        }

        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            if (options == null) options = new HZBannerShowOptions();
            _shown = options;
            Engine.Report("ad: banner shown at " + options.Position);
            var listener = _listener;
            if (listener != null) Engine.RunNextFrame(() => listener("loaded", DefaultTag));
        }

        /// <summary>
        /// True and the banner's rectangle in screen pixels while a banner is shown; false and an
        /// empty rectangle otherwise.
        /// </summary>
        public static bool GetCurrentBannerDimensions(out Rect rect)
        {
            if (_shown == null)
            {
                rect = new Rect(0, 0, 0, 0);
                return false;
            }

            // AdMob's banner is 320 x 50 dp; px = dp * dpi / 160. Unity gives a dpi of 0 when
            // unknown, then 160 (one pixel per dp).
            float dpi = Screen.dpi > 0 ? Screen.dpi : 160f;
            float width = 320f * dpi / 160f;
            float height = 50f * dpi / 160f;
            float x = (Screen.width - width) / 2f;
            float y = _shown.Position == "top" ? Screen.height - height : 0f;
            rect = new Rect(x, y, width, height);
            return true;
        }
    }

    /// <summary>
    /// Available once fetched. Show plays the fetched ad; as the SDK's auto-fetch does, the next
    /// one is fetched at once, so the ad stays available after the first Fetch.
    /// </summary>
    public static class HZInterstitialAd
    {
        static bool _fetched;

        public static void Fetch()
        {
            _fetched = true;
        }

        public static bool IsAvailable()
        {
            return _fetched;
        }

        public static void Show()
        {
            if (!_fetched)
            {
                Engine.Report("ad: no interstitial available");
                return;
            }
            Engine.Report("ad: interstitial shown");
        }
    }

    public class HZIncentivizedShowOptions
    {
        public string Tag = "default";
    }

    /// <summary>
    /// Rewarded video. Available once fetched (the tag only labels the ad, as in the SDK's
    /// reporting). A shown video is watched to the end: the display listener hears
    /// "incentivized_result_complete" with the show options' tag on the next frame. As for
    /// interstitials, the next video is fetched at once, so it stays available.
    /// </summary>
    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        static AdDisplayListener _listener;
        static bool _fetched;

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            _listener = listener;
        }

        public static void Fetch(string tag)
        {
            _fetched = true;
        }

        public static bool IsAvailable()
        {
            return _fetched;
        }

        public static void ShowWithOptions(HZIncentivizedShowOptions options)
        {
            string tag = options != null && options.Tag != null ? options.Tag : "default";
            if (!_fetched)
            {
                Engine.Report("ad: no rewarded video available");
                return;
            }
            Engine.Report("ad: rewarded video watched (" + tag + ")");
            var listener = _listener;
            if (listener != null) Engine.RunNextFrame(() => listener("incentivized_result_complete", tag));
        }
    }
}
