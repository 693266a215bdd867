// Stand-in for Google Play Games for Unity (PlayGamesPlatform, PlayGamesClientConfiguration),
// written from what the game's scripts call. No server: sign-in succeeds, reports are recorded.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new PlayGamesClientConfiguration();
    }
}

namespace GooglePlayGames
{
    /// <summary>
    /// The Play Games platform. Activate makes it Social.Active. Sign-in always succeeds; like the
    /// real one it completes later, on the next frame (on the main thread). While signed in,
    /// achievement progress and scores are recorded (Achievements, Scores) and reported to the
    /// player; signed out, they fail (callback false) and nothing is recorded.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform _instance;
        static PlayGamesClientConfiguration _configuration;

        readonly PlayGamesLocalUser _localUser;

        /// <summary>Best progress reported per achievement id (percent, as reported).</summary>
        public Dictionary<string, double> Achievements { get; private set; }

        /// <summary>Scores reported per leaderboard id, in the order reported.</summary>
        public Dictionary<string, List<long>> Scores { get; private set; }

        public PlayGamesClientConfiguration Configuration { get; private set; }

        PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            Configuration = configuration;
            _localUser = new PlayGamesLocalUser();
            Achievements = new Dictionary<string, double>();
            Scores = new Dictionary<string, List<long>>();
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayGamesPlatform(_configuration ?? PlayGamesClientConfiguration.DefaultConfiguration);
                }
                return _instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            _configuration = configuration;
            if (_instance == null) _instance = new PlayGamesPlatform(configuration);
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return _localUser; }
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!_localUser.authenticated)
            {
                Engine.Report("achievement: " + achievementID + " not reported (not signed in)");
                if (callback != null) callback(false);
                return;
            }
            double best;
            Achievements[achievementID] = Achievements.TryGetValue(achievementID, out best) ? Math.Max(best, progress) : progress;
            Engine.Report("achievement: " + achievementID + " " + progress.ToString(System.Globalization.CultureInfo.InvariantCulture) + "%");
            if (callback != null) callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!_localUser.authenticated)
            {
                Engine.Report("leaderboard: " + board + " score " + score + " not reported (not signed in)");
                if (callback != null) callback(false);
                return;
            }
            List<long> scores;
            if (!Scores.TryGetValue(board, out scores))
            {
                scores = new List<long>();
                Scores[board] = scores;
            }
            scores.Add(score);
            Engine.Report("leaderboard: " + board + " score " + score);
            if (callback != null) callback(true);
        }

        /// <summary>Shows (reports) the scores recorded on that board.</summary>
        public void ShowLeaderboardUI(string leaderboardId)
        {
            if (!_localUser.authenticated)
            {
                Engine.Report("leaderboard: " + leaderboardId + " not shown (not signed in)");
                return;
            }
            List<long> scores;
            if (!Scores.TryGetValue(leaderboardId, out scores) || scores.Count == 0)
            {
                Engine.Report("leaderboard: " + leaderboardId + " shown, no scores");
                return;
            }
            Engine.Report("leaderboard: " + leaderboardId + " shown, scores " + string.Join(", ", scores.Select(s => s.ToString())));
        }
    }

    /// <summary>
    /// The signed-in player. Authenticate completes on the next frame: the user is then signed in
    /// and the callback hears true.
    /// </summary>
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        internal PlayGamesLocalUser()
        {
        }

        public void Authenticate(Action<bool> callback)
        {
            Engine.RunNextFrame(() =>
            {
                if (!authenticated)
                {
                    authenticated = true;
                    Engine.Report("play games: signed in");
                }
                if (callback != null) callback(true);
            });
        }
    }
}
