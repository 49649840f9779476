// Stand-in for Google Play Games' PlayGamesLocalUser (GooglePlayGames): part of a plain stand-in of a sign-in service; one fixed local player.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public const string LocalPlayerId = "g00000000000000000001";

        public bool authenticated { get; private set; }

        public string id
        {
            get { return authenticated ? LocalPlayerId : string.Empty; }
        }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            if (callback != null)
            {
                callback(true);
            }
        }

        internal void SignOut()
        {
            authenticated = false;
        }
    }
}
