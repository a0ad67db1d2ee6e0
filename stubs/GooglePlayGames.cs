// Stand-in for Google Play Games (sign-in, achievements, leaderboards) of src/SocialLogin.cs,
// SocialAchievementLeaderboard.cs and GameManager.cs. The service is not rebuilt: sign-in succeeds at once unless a
// test sets refuseSignIn; reports are kept per id and answer true only while signed in (signed out: nothing kept,
// false); the UIs are counted. Left out: accounts, networking, the configuration.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser
    {
        public bool authenticated { get; internal set; }
    }

    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;

        private static PlayGamesPlatform instance;

        public readonly PlayGamesLocalUser localUser = new PlayGamesLocalUser();
        public readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        public int achievementsUIShown;
        public int leaderboardUIShown;

        // Set only by a test: sign-in then answers false and the user stays signed out.
        public bool refuseSignIn;

        public static PlayGamesPlatform Instance
        {
            get { return instance ??= new PlayGamesPlatform(); }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public void Authenticate(Action<bool> callback, bool silent)
        {
            localUser.authenticated = !refuseSignIn;
            callback(localUser.authenticated);
        }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            if (localUser.authenticated)
            {
                achievements[achievementId] = progress;
            }
            callback(localUser.authenticated);
        }

        public void ReportScore(long score, string leaderboardId, Action<bool> callback)
        {
            if (localUser.authenticated)
            {
                scores[leaderboardId] = score;
            }
            callback(localUser.authenticated);
        }

        public void ShowAchievementsUI()
        {
            achievementsUIShown++;
        }

        public void ShowLeaderboardUI()
        {
            leaderboardUIShown++;
        }

        internal static void ResetStandIn()
        {
            instance = null;
            DebugLogEnabled = false;
        }
    }
}
