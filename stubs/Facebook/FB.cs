// Stand-in for the Facebook SDK (Facebook.Unity.FB): signs in to the user and friends the start or a test sets; app events are recorded, nothing is sent.
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public static class FB
    {
        private static string _userId;
        private static readonly List<Dictionary<string, object>> _friends = new List<Dictionary<string, object>>();
        private static long _lastId;

        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        // For the start or a test: the account a log-in signs in to (null: the player cancels every log-in); logs out.
        public static void SetTestUser(string userId)
        {
            _userId = userId;
            _friends.Clear();
            AccessToken.CurrentAccessToken = null;
        }

        // For the start or a test: a friend of the test user, listed among the friends and the invitable friends (no picture: a silhouette).
        public static void AddTestFriend(string id, string name, string pictureUrl)
        {
            var picture = new Dictionary<string, object> { { "url", pictureUrl ?? "" }, { "is_silhouette", string.IsNullOrEmpty(pictureUrl) } };
            _friends.Add(new Dictionary<string, object> { { "id", id }, { "name", name }, { "picture", new Dictionary<string, object> { { "data", picture } } } });
        }

        /// <summary>
        /// Initialization completes at once and the callback runs before Init returns, with no app
        /// id needed, unlike the SDK, which initializes asynchronously.
        /// </summary>
        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            LogAppEvent("fb_mobile_activate_app", null, null);
        }

        /// <summary>
        /// No log-in dialog opens: the callback runs at once and every permission asked for is
        /// granted, whereas in the SDK the player sees a dialog and may decline permissions.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogIn(permissions, callback);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// Nothing reaches the Graph API: anything after '?' is dropped and only GET me/friends,
        /// GET me/invitable_friends, GET and DELETE me/permissions and POST me/photos get an
        /// answer; every other path gives an error result.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Answer(callback, Graph(query.TrimStart('/').Split('?')[0], method));
        }

        /// <summary>
        /// The form data is ignored, whereas the SDK sends its fields with the request.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
        {
            API(query, method, callback);
        }

        /// <summary>
        /// The message, filters, excluded ids, data and title are ignored and no request dialog is
        /// shown, unlike the SDK; the result comes back at once.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
            int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            var recipients = to == null ? new List<string>() : to.ToList();
            if (recipients.Count == 0)
            {
                // The friend selector opens and the player picks the friends it lists (the test user's), up to the maximum.
                recipients = _friends.Select(f => (string)f["id"]).Take(maxRecipients ?? _friends.Count).ToList();
            }
            if (!IsLoggedIn)
            {
                Answer(callback, Error("An active access token must be used."));
            }
            else if (recipients.Count == 0)
            {
                // The friend selector lists nobody: the player can only cancel it.
                Answer(callback, new Dictionary<string, object> { { "cancelled", true } });
            }
            else
            {
                Answer(callback, new Dictionary<string, object> { { "request", NextId() }, { "to", recipients } });
            }
        }

        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
        {
            var recorded = parameters == null ? new Dictionary<string, object>() : new Dictionary<string, object>(parameters);
            if (valueToSum.HasValue)
            {
                recorded["_valueToSum"] = valueToSum.Value;
            }
            Events.Add(new KeyValuePair<string, Dictionary<string, object>>(logEvent, recorded));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            var recorded = parameters == null ? new Dictionary<string, object>() : new Dictionary<string, object>(parameters);
            recorded["fb_currency"] = currency ?? "USD";
            LogAppEvent("fb_mobile_purchase", logPurchase, recorded);
        }

        public static class Canvas
        {
            // Facebook payments are not taken here: every payment answers as cancelled by the user, unpaid.
            public static void Pay(string product, string action, int quantity, int? quantityMin, int? quantityMax,
                string requestId, string pricepointId, string testCurrency, FacebookDelegate<IPayResult> callback)
            {
                Answer(callback, new Dictionary<string, object> { { "error_code", 1383010 }, { "error_message", "User canceled the order." }, { "cancelled", true } });
            }
        }

        private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (_userId == null)
            {
                Answer(callback, new Dictionary<string, object> { { "cancelled", true } });
                return;
            }
            var granted = IsLoggedIn ? AccessToken.CurrentAccessToken.Permissions.Union(permissions) : permissions.Distinct();
            AccessToken.CurrentAccessToken = new AccessToken(Guid.NewGuid().ToString("N"), _userId, granted.ToList());
            Answer(callback, new Dictionary<string, object>
            {
                { "user_id", _userId },
                { "access_token", AccessToken.CurrentAccessToken.TokenString },
                { "granted_permissions", AccessToken.CurrentAccessToken.Permissions }
            });
        }

        private static Dictionary<string, object> Graph(string path, HttpMethod method)
        {
            if (!IsLoggedIn)
            {
                return Error("An active access token must be used to query information about the current user.");
            }
            var permissions = AccessToken.CurrentAccessToken.Permissions.ToList();
            if ((path == "me/friends" || path == "me/invitable_friends") && method == HttpMethod.GET)
            {
                return Data(permissions.Contains("user_friends") ? _friends : new List<Dictionary<string, object>>());
            }
            if (path == "me/permissions" && method == HttpMethod.GET)
            {
                return Data(permissions.Select(p => new Dictionary<string, object> { { "permission", p }, { "status", "granted" } }).ToList());
            }
            if (path == "me/permissions" && method == HttpMethod.DELETE)
            {
                AccessToken.CurrentAccessToken = null;
                return new Dictionary<string, object> { { "success", true } };
            }
            if (path == "me/photos" && method == HttpMethod.POST)
            {
                if (!permissions.Contains("publish_actions"))
                {
                    return Error("(#200) Requires publish_actions permission.");
                }
                var id = NextId();
                return new Dictionary<string, object> { { "id", id }, { "post_id", _userId + "_" + id } };
            }
            return Error("Unsupported request: " + method + " " + path);
        }

        private static Dictionary<string, object> Data(List<Dictionary<string, object>> items)
        {
            return new Dictionary<string, object> { { "data", items } };
        }

        private static Dictionary<string, object> Error(string message)
        {
            return new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", message } } } };
        }

        private static string NextId()
        {
            return (++_lastId).ToString();
        }

        private static void Answer<T>(FacebookDelegate<T> callback, Dictionary<string, object> answer) where T : IResult
        {
            if (callback != null)
            {
                callback((T)(IResult)new Result(Json.Serialize(answer)));
            }
        }
    }

    public class AccessToken
    {
        internal AccessToken(string tokenString, string userId, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            Permissions = permissions;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }

        public IEnumerable<string> Permissions { get; private set; }
    }

    public static class Utilities
    {
        public static string ToCommaSeparateList(IEnumerable<string> list)
        {
            return string.Join(",", list);
        }
    }
}
