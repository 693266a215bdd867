// Stand-in for Unity's Social API (UnityEngine.Social and the UnityEngine.SocialPlatforms
// interfaces), written from what the game's scripts call: calls go to the active platform.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Forwards to Social.Active (set by a platform's activation, e.g. PlayGamesPlatform.Activate).
    /// With no platform active, reports fail (callback false) and localUser throws.
    /// </summary>
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser
        {
            get
            {
                if (Active == null) throw new InvalidOperationException("Social: no platform is active");
                return Active.localUser;
            }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (Active == null)
            {
                Engine.Report("achievement: " + achievementID + " not reported (no social platform)");
                if (callback != null) callback(false);
                return;
            }
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Active == null)
            {
                Engine.Report("leaderboard: " + board + " score " + score + " not reported (no social platform)");
                if (callback != null) callback(false);
                return;
            }
            Active.ReportScore(score, board, callback);
        }
    }
}
