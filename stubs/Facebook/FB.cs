// Stand-in for the Facebook SDK's FB class (Facebook.Unity): a plain stand-in of a sign-in service, no network.
// Init completes at once and finds the login kept on the device; a login signs in one fixed local user with the
// user's token, valid for a day, kept as the SDK keeps it between starts (a file in the player's data folder) until logout;
// graph requests, app requests and shares are answered at once from what the stand-in holds: the app requests
// sent are kept, listed under me/apprequests when they are sent to the local user, and deleted by id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public const string LocalUserId = "100000000000001";
        public const string LocalUserName = "Local User";

        private static readonly Dictionary<string, Dictionary<string, object>> _appRequests =
            new Dictionary<string, Dictionary<string, object>>();
        // The local user's friends who play, and those who may be invited: none unless something puts them here.
        private static readonly Dictionary<string, List<object>> _friends = new Dictionary<string, List<object>>
        {
            { "me/friends", new List<object>() },
            { "me/invitable_friends", new List<object>() }
        };
        private static int _lastId;

        private static string LoginFile
        {
            get { return Path.Combine(Application.persistentDataPath, "FacebookLogin.json"); }
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>
        /// onHideUnity is never called and authResponse is ignored here, whereas the SDK calls
        /// onHideUnity when its dialogs hide or show the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            AccessToken.CurrentAccessToken = File.Exists(LoginFile)
                ? JsonConvert.DeserializeObject<AccessToken>(File.ReadAllText(LoginFile))
                : null;
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>
        /// Does nothing here, whereas the SDK's ActivateApp logs an app activation event to
        /// Facebook.
        /// </summary>
        public static void ActivateApp()
        {
        }

        /// <summary>
        /// Records nothing here, whereas the SDK sends the event with its value and parameters to
        /// Facebook's analytics.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            File.Delete(LoginFile);
        }

        /// <summary>
        /// formData is ignored here, whereas the SDK sends it with the request.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Answer(callback, Graph(query, method));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
        {
            Answer(callback, Graph(query, method));
        }

        /// <summary>
        /// The SDK opens a request dialog, but here the request is stored at once with no dialog,
        /// and filters, excludeIds, maxRecipients and title are ignored.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            if (!IsLoggedIn)
            {
                Answer(callback, LocalResult.Failure("Not logged in"));
                return;
            }

            string requestId = NewId();
            List<object> recipients = to == null ? new List<object>() : to.Cast<object>().ToList();
            _appRequests[requestId] = new Dictionary<string, object>
            {
                { "id", requestId },
                { "message", message },
                { "data", data },
                { "from", new Dictionary<string, object> { { "id", LocalUserId }, { "name", LocalUserName } } },
                { "to", recipients }
            };
            Answer(callback, LocalResult.Success(new Dictionary<string, object>
            {
                { "request", requestId },
                { "to", recipients }
            }));
        }

        /// <summary>
        /// No share dialog opens here, unlike the SDK: any logged-in call succeeds with a new post
        /// id, and the link, title, description and photo are ignored.
        /// </summary>
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "",
            Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            if (!IsLoggedIn)
            {
                Answer(callback, LocalResult.Failure("Not logged in"));
                return;
            }

            Answer(callback, LocalResult.Success(new Dictionary<string, object> { { "postId", LocalUserId + "_" + NewId() } }));
        }

        public static class Canvas
        {
            /// <summary>
            /// Payments are billing: this stand-in takes none, so every call answers unpaid.
            /// </summary>
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null,
                int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null,
                FacebookDelegate<IPayResult> callback = null)
            {
                Answer(callback, LocalResult.Failure("Payments are not available"));
            }
        }

        /// <summary>
        /// Unlike the SDK, no login dialog is shown and nothing is declined or cancelled: every
        /// permission asked for is added to those already held, for read and publish logins alike.
        /// </summary>
        private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            var granted = new List<string>();
            if (AccessToken.CurrentAccessToken != null)
            {
                granted.AddRange(AccessToken.CurrentAccessToken.Permissions);
            }
            if (permissions != null)
            {
                granted.AddRange(permissions.Where(x => !granted.Contains(x)));
            }

            var token = new AccessToken("local-token-" + LocalUserId, LocalUserId, DateTime.UtcNow.AddDays(1), granted);
            AccessToken.CurrentAccessToken = token;
            File.WriteAllText(LoginFile, JsonConvert.SerializeObject(token));
            Answer(callback, LocalResult.Success(new Dictionary<string, object>
            {
                { "access_token", token.TokenString },
                { "user_id", token.UserId },
                { "expiration_timestamp", new DateTimeOffset(token.ExpirationTime).ToUnixTimeSeconds().ToString() },
                { "permissions", granted.Cast<object>().ToList() }
            }));
        }

        /// <summary>
        /// Answers a graph query: "me", its friends, its permissions, the stored app requests sent to it,
        /// a stored app request, its DELETE, and a POST under "me/" (a new object id). Pictures and anything else answer an error.
        /// </summary>
        private static LocalResult Graph(string query, HttpMethod method)
        {
            if (!IsLoggedIn)
            {
                return LocalResult.Failure("Not logged in");
            }

            string path = query ?? string.Empty;
            int queryStart = path.IndexOf('?');
            if (queryStart >= 0)
            {
                path = path.Substring(0, queryStart);
            }
            path = path.Trim('/');

            if (method == HttpMethod.POST)
            {
                if (path.StartsWith("me/", StringComparison.Ordinal))
                {
                    return LocalResult.Success(new Dictionary<string, object> { { "id", LocalUserId + "_" + NewId() } });
                }
                return LocalResult.Failure("Unsupported post request: " + query);
            }

            if (method == HttpMethod.DELETE)
            {
                if (_appRequests.Remove(path))
                {
                    return LocalResult.Success(new Dictionary<string, object> { { "success", true } });
                }
                return LocalResult.Failure("Unknown object: " + query);
            }

            if (method == HttpMethod.GET)
            {
                if (path == "me")
                {
                    return LocalResult.Success(new Dictionary<string, object> { { "id", LocalUserId }, { "name", LocalUserName } });
                }
                if (_friends.ContainsKey(path))
                {
                    return LocalResult.Success(new Dictionary<string, object> { { "data", new List<object>(_friends[path]) } });
                }
                if (path == "me/permissions")
                {
                    var data = AccessToken.CurrentAccessToken.Permissions
                        .Select(x => (object)new Dictionary<string, object> { { "permission", x }, { "status", "granted" } })
                        .ToList();
                    return LocalResult.Success(new Dictionary<string, object> { { "data", data } });
                }
                if (path == "me/apprequests")
                {
                    var data = _appRequests.Values
                        .Where(x => ((List<object>)x["to"]).Contains(LocalUserId))
                        .Select(x => (object)new Dictionary<string, object>(x))
                        .ToList();
                    return LocalResult.Success(new Dictionary<string, object> { { "data", data } });
                }
                Dictionary<string, object> request;
                if (_appRequests.TryGetValue(path, out request))
                {
                    return LocalResult.Success(new Dictionary<string, object>(request));
                }
            }

            return LocalResult.Failure("Unsupported get request: " + query);
        }

        private static void Answer<T>(FacebookDelegate<T> callback, LocalResult result) where T : class, IResult
        {
            if (callback != null)
            {
                callback(result as T);
            }
        }

        private static string NewId()
        {
            _lastId++;
            return _lastId.ToString();
        }
    }
}
