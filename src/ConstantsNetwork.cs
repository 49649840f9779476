/*
 * Collects the string constants, timing values and small lookups the networking code builds
 * requests from: operation names and path segments, auth header scheme words, timeout and interval
 * numbers, and a server key exposed as bytes. The base URL is read from general settings on every
 * call, while the key bytes are encoded once and then reused.
 */
using System.Text;

public static class ConstantsNetwork
{
    // endpoints
    public const string ADD_API_REQUEST = "api/?op=";
    public const string BUNDLES = "bundles";
    public const string GET_SAVES = "state.load";
    public const string UPLOAD_SAVES = "state.save";
    public const string STATE_CHECK = "state.check";
    public const string BUNDLES_LOAD = "bundles/";
    public const string BUNDLES_PATH = "v2-bundles/";
    public const string NEW_API_REQUEST = "v2/";

    /// <summary>
    /// Marked obsolete with the error flag set, so any reference to this constant stops
    /// compilation; the segmented offers operation is the one to use.
    /// </summary>
    [System.Obsolete("Use SPECIAL_OFFERS_WITH_SEGMENTS instead", true)]
    public const string SPECIAL_OFFERS = "offers";
    public const string SPECIAL_OFFERS_WITH_SEGMENTS = "offers.list"; 
    public const string VERSIONS = "versions";
    public const string ADVERTISING = "advertising";
    public const string EVENTS = "events";
    public const string INVITATIONS = "invitations";
    public const string PN_REWARDS = "pnrewards";
    public const string FB_NOTIFICATIONS = "notifications.enqueue";
    public const string LINK_LOGIN = "link.login";
    public const string LINK_SERVICE = "link.service";
    public const string TRACK_EVENT = "track";
    public const string TRACK_DEPOSIT = "track.deposit";
    public const string TRACK_OFFLINE = "track.offline";
    public const string GIFTS_INCOMING = "gifts.list";
    public const string GIFTS_SEND = "gifts.send";
    public const string GIFTS_ACCEPT = "gifts.accept";
    public const string GET_TOURNAMENT = "tournament.get";
    public const string GET_LEADEARBOARD = "tournament.lb";
    public const string POST_TOURNAMENT_SCORE = "tournament.score";
    public const string FINISH_TOURNAMENT = "tournament.finish";
    public const string UPDATE_TOURNAMENTS = "tournament.update";
    /// <summary>
    /// These three M3 names hold the same operation strings as the plain tournament get,
    /// leaderboard and score constants above.
    /// </summary>
    public const string GET_M3TOURNAMENT = "tournament.get";
    public const string GET_M3LEADEARBOARD = "tournament.lb";
    public const string POST_M3TOURNAMENT_SCORE = "tournament.score";
    public const string GET_TOURNAMENT_LIST = "tournament.list";

    public const int AUTO_CHECKER_DEFAULT_INTERVAL = 20;
    public const int MAX_SERVER_TIME_SPAN = 40;

    // types of headers
    public const string FACEBOOK_AUTH = "Facebook";
    public const string BEARER_AUTH = "Bearer";
    public const string SESSION_AUTH = "Session";
    public const string TIMEOUT_ERROR = "Timeout error";

    public const float CHECK_TIMEOUT_TIME = 63f;
    public const float GS_TIMEOUT = 4f;
    public const int MIN_FRAME_COUNT = 5;
    private const string SKEY = "YOUR_SERVER_KEY";
    private static byte[] _sKeyBytes;
    /// <summary>
    /// Encodes the key as UTF-8 on the first call and caches it, so every later call returns that
    /// same array instance rather than a fresh copy.
    /// </summary>
    public static byte[] GetServerKeyBytes()
    {
        if (_sKeyBytes == null)
        {
            _sKeyBytes = Encoding.UTF8.GetBytes(SKEY);
        }
        return _sKeyBytes;
    }

    public static string GetBaseURL()
    {
        // Not cached: each call asks the resource manager again, so a change in settings shows up
        // in the next URL built.
        var settings = ResourceManager.GetGeneralSettings();
        return settings.GetBaseURL();
    }

    public static string GetBundleType()
    {
        return "android";
    }

    public static string GetPlatformType()
    {
        return "android";
    }
}
