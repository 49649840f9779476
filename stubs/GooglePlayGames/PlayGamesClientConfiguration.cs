// Stand-in for Google Play Games' PlayGamesClientConfiguration and its Builder (GooglePlayGames.BasicApi): part of a plain stand-in of a sign-in service; holds no options.
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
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
