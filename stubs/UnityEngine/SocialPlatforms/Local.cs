// Stand-in for UnityEngine.SocialPlatforms.Local (Unity engine, not served by any registry): the default social platform, a plain sign-in with one local user; scores and achievement progress are kept in memory.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
    public class Local : ISocialPlatform
    {
        private readonly LocalUser _localUser = new LocalUser();
        private readonly Dictionary<string, long> _bestScores = new Dictionary<string, long>();
        private readonly Dictionary<string, double> _progress = new Dictionary<string, double>();

        public ILocalUser localUser
        {
            get { return _localUser; }
        }

        /// <summary>Keeps the best score of each board; fails while nobody is signed in.</summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = _localUser.authenticated && !string.IsNullOrEmpty(board);
            if (ok)
            {
                long best;
                if (!_bestScores.TryGetValue(board, out best) || score > best)
                    _bestScores[board] = score;
            }
            if (callback != null)
                callback(ok);
        }

        /// <summary>Keeps the highest progress (0 to 100) of each achievement; fails while nobody is signed in.</summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = _localUser.authenticated && !string.IsNullOrEmpty(achievementID);
            if (ok)
            {
                double before;
                if (!_progress.TryGetValue(achievementID, out before) || progress > before)
                    _progress[achievementID] = progress;
            }
            if (callback != null)
                callback(ok);
        }

        /// <summary>Nothing is drawn.</summary>
        public void ShowAchievementsUI()
        {
        }

        private sealed class LocalUser : ILocalUser
        {
            public string id { get; private set; } = "0";

            public bool authenticated { get; private set; }

            /// <summary>Signs the one local user in and answers at once.</summary>
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                id = "1000";
                if (callback != null)
                    callback(true);
            }
        }
    }
}
