// Stand-in for Google Play Games' PlayGamesPlatform (GooglePlayGames): a plain stand-in of a sign-in service, no network.
// Authentication signs in one fixed local player at once and answers success; Activate makes it Unity's Social.Active.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    using UnityEngine.SocialPlatforms;

    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform _instance;

        private readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayGamesPlatform();
                }
                return _instance;
            }
        }

        public PlayGamesLocalUser localUser
        {
            get { return _localUser; }
        }

        ILocalUser ISocialPlatform.localUser
        {
            get { return _localUser; }
        }

        /// <summary>
        /// The configuration holds no options here, so a fresh platform is all it sets up.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            _instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void SignOut()
        {
            _localUser.SignOut();
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(_localUser.authenticated);
            }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(_localUser.authenticated);
            }
        }

        public void ShowAchievementsUI()
        {
        }
    }
}
