/*
 * Tracks friends' lives requests and gifts and sends their actions to the game server. Server
 * check data supplies the first counts, which are pushed to open windows. StartMessagesReceiver
 * then rebuilds _allIncomingRequests from local mail ids plus two INCOMING queries, and once both
 * replies are in, OnRequestsReady receives the list. AskLives and SendLives open a Facebook dialog
 * and tell the server only after the dialog succeeds. AcceptGift and CloseRequest drop entries
 * from the list and report those ids as accepted.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Class for handling messages, such as lives and requests from FB friends
/// </summary>
public class MessagesManager : SimpleMonoSingleton<MessagesManager>
{

    #region consts

    private const string INCOMING = "gifts.list";
    private const string SEND_GIFT = "gifts.send";
    private const string ACCEPT_GIFT = "gifts.accept";

    #endregion

    #region properties

    public int RequestsCount { get; private set; }
    public int GiftsCount { get; private set; }

    #endregion

    #region fields

    private bool _receiverIsStarted;
    private float _receiverTimer;
    private const float RECEIVER_TIMEOUT = 5f;
    private string _fbToken;
    private int _responsesCount;
    /// <summary>
    /// One shared args object is reused; each notification overwrites its count, so a window that
    /// keeps a reference sees later values.
    /// </summary>
    private UIEventsMessagesArgs _cachedUIEventMessagesArgs =
        new UIEventsMessagesArgs {eventType = UIEventType.MessagesCounterUpdated};
    /// <summary>
    /// Raised when the second of the two INCOMING replies is counted, with that reply's error flag
    /// and the full list, mail entries included.
    /// </summary>
    public UnityAction<bool, List<RequestInfo>> OnRequestsReady;
    private List<RequestInfo> _allIncomingRequests;

    #endregion

    #region MonoBehaviour

    /// <summary>
    /// Must be called explicitly; DontDestroyOnLoad keeps the manager and its subscriptions across
    /// scene loads.
    /// </summary>
    public void Init()
    {
        DontDestroyOnLoad(gameObject);

        // With an active Facebook session the token is read now; otherwise it is read in OnFbLogin
        // after a later successful login.
        if (FacebookActions.IsFacebookLoggedIn())
        {
            _fbToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
        }
        else
        {
            FacebookActions.OnFbLogin += OnFbLogin;
        }
    }

    private void Start()
    {
        GameServer.Instance.OnGetServerCheckData += OnGetCheckServerDataHandler;
    }

    private void OnDestroy()
    {
        FacebookActions.OnFbLogin -= OnFbLogin;
        // Checked first so teardown does not reach for a GameServer that no longer exists.
        if (GameServer.HasInstance)
        {
            GameServer.Instance.OnGetServerCheckData -= OnGetCheckServerDataHandler;
        }
    }

    #endregion

    private void OnGetCheckServerDataHandler(CheckData data)
    {
        RequestsCount = data.requestsCount;
        GiftsCount = data.giftsCount;

        // Windows receive the sum, e.g. 2 requests and 3 gifts give 5.
        NotifyActiveWindowsAboutRequests(RequestsCount + GiftsCount);
    }

    private void NotifyActiveWindowsAboutRequests(int count)
    {
        _cachedUIEventMessagesArgs.count = count;
        UIMainController.Instance.NotifyActiveWindows(_cachedUIEventMessagesArgs);
    }

    /// <summary>
    /// Public so FacebookActions.OnFbLogin can call it; a failed login keeps any earlier token.
    /// </summary>
    public void OnFbLogin(bool succes)
    {
        if (succes)
        {
            _fbToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
        }
    }

    /// <summary>
    /// Called after connecting to server and receiving user data
    /// </summary>
    public void StartMessagesReceiver()
    {
        ReceiveMessages();
    }

    /// <summary>
    /// Open FB Lives request with selected friends
    /// </summary>
    public void AskLives(List<string> to, System.Action callBack = null)
    {
        JSONObject json = new JSONObject();

        JSONObject toArray = new JSONObject(JSONObject.Type.ARRAY);
        to.ForEach(x => toArray.Add(x));
        json.AddField("to", toArray);
        // This flag is the only payload difference from SendLives; both post to SEND_GIFT.
        json.AddField("requests", true);

        // FbRequestCallBack holds a single callback, so each call replaces the previous one; the
        // server call and callBack run only when the dialog reports success.
        FacebookActions.FbRequestCallBack = (succes) =>
        {
            if (succes)
            {
                GameServer.Instance.SendFBRequest(SEND_GIFT, json, GameServerResponseDataType.JSONClass);
                if (callBack != null) callBack();
            }
        };
        FacebookActions.FacebookAskLives(to);

        if(MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.HasInstance)
        {
            // The friend count is sent as -1 when there is no Facebook session.
            MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.Instance.TrackAskLives(to.Count, FacebookActions.IsFacebookLoggedIn() ? FacebookActions.FriendsCounts : -1, GiftsCount);
        }
    }

    /// <summary>
    /// Open Fb Lives request to send lives to selected friends
    /// </summary>
    public void SendLives(List<string> to, bool byRequest = false, System.Action callBack = null)
    {
        // An empty list returns at once: no dialog, no server call, no analytics.
        if (to.Count == 0)
        {
            return;
        }
        JSONObject json = new JSONObject();

        JSONObject toArray = new JSONObject(JSONObject.Type.ARRAY);
        to.ForEach(x => toArray.Add(x));
        json.AddField("to", toArray);

        FacebookActions.FbRequestCallBack = (succes) =>
        {
            if (succes)
            {
                GameServer.Instance.SendFBRequest(SEND_GIFT, json, GameServerResponseDataType.JSONClass);
                if (callBack != null) callBack();
            }
        };
        FacebookActions.FacebookSendLives(to);

        if(MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.HasInstance)
        {
            MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.Instance.TrackSendLives(to.Count, FacebookActions.IsFacebookLoggedIn() ? FacebookActions.FriendsCounts : -1);
        }

    }

    /// <summary>
    /// Called after get live from Friend
    /// </summary>
    public void AcceptGift(List<string> senders)
    {
        foreach (string sender in senders)
        {
            // Needs the list built by ReceiveMessages, which holds one Gift entry per sender; a
            // sender listed twice or not found changes nothing locally but is still sent to the
            // server.
            var m = _allIncomingRequests.FirstOrDefault(o => o.Type == RequestInfo.RequestType.Gift && o.Sender.Id == sender);
            if (m != null) _allIncomingRequests.Remove(m);
        }

        // The count sent here covers every remaining entry, mail and requests included, not just
        // gifts.
        NotifyActiveWindowsAboutRequests(_allIncomingRequests.Count);

        JSONObject json = new JSONObject();

        JSONObject fromArray = new JSONObject(JSONObject.Type.ARRAY);
        senders.ForEach(x => fromArray.Add(x));
        json.AddField("from", fromArray);

        GameServer.Instance.SendFBRequest(ACCEPT_GIFT, json, GameServerResponseDataType.JSONClass);
    }

    /// <summary>
    /// Called after closing FB Lives request
    /// </summary>
    public void CloseRequest(List<string> askers)
    {
        foreach (string asker in askers)
        {
            // Same as AcceptGift but for Request entries; the payload also carries requests: true.
            var m = _allIncomingRequests.FirstOrDefault(o => o.Type == RequestInfo.RequestType.Request && o.Sender.Id == asker);
            if (m != null) _allIncomingRequests.Remove(m);
        }

        NotifyActiveWindowsAboutRequests(_allIncomingRequests.Count);

        JSONObject json = new JSONObject();

        JSONObject fromArray = new JSONObject(JSONObject.Type.ARRAY);
        askers.ForEach(x => fromArray.Add(x));
        json.AddField("from", fromArray);
        json.AddField("requests", true);
        GameServer.Instance.SendFBRequest(ACCEPT_GIFT, json, GameServerResponseDataType.JSONClass);
    }

    private void ReceiveMessages()
    {
        // Each run starts with a fresh list and response counter; mail ids come first, as Mail
        // entries with no sender or count.
        _allIncomingRequests = new List<RequestInfo>();
        _responsesCount = 0;

        foreach(string mailId in MonoSingleton<GameController>.Instance.GetMailIds())
        {
            RequestInfo requestInfo = new RequestInfo(mailId);
            _allIncomingRequests.Add(requestInfo);
        }

        JSONObject jsonRequests = new JSONObject();
        jsonRequests.AddField("requests", true);
        // When SendFBRequest returns false, an error reply is counted at once so the tally can
        // still reach two.
        if (!GameServer.Instance.SendFBRequest(INCOMING, jsonRequests, GameServerResponseDataType.JSONArray, delegate (GameServerResponse x) {
            if (x.status == GameServerResponseStatus.Ok)
            {
                var arr = x.arrayData;
                Dictionary<string, int> Requests = new Dictionary<string, int>();
                var requestsToRemove = new List<string>();
                // Entries are grouped by user id with a count, e.g. users a, b, a give a:2 and
                // b:1, which become two Request entries.
                for (int i = 0; i < arr.Count; i++)
                {
                    var user =  (string)arr[i]["user"];
                    if (Requests.ContainsKey(user))
                    {
                        Requests[user] = Requests[user] + 1;
                    }
                    else
                    {
                        Requests.Add(user, 1);
                    }
                }
                foreach (KeyValuePair<string, int> pair in Requests)
                {
                    var userInfo = FacebookActions.GetUserDataById(pair.Key);
                    // Users that GetUserDataById cannot resolve are not listed; they are closed on
                    // the server through CloseRequest instead.
                    if (userInfo == null)
                    {
                        requestsToRemove.Add(pair.Key);
                        continue;
                    }
                    RequestInfo requestInfo = new RequestInfo(userInfo, RequestInfo.RequestType.Request, pair.Value);
                    _allIncomingRequests.Add(requestInfo);
                }
                if (requestsToRemove.Count > 0)
                {
                    CloseRequest(requestsToRemove);
                }
            }
            // Counted whatever the status; a non-Ok status adds nothing to the list and is passed
            // on as an error.
            OnGetResponseFromServer(x.status != GameServerResponseStatus.Ok);
        }))
        {
            OnGetResponseFromServer(true);
        }

        // The gift query sends no payload, unlike the request query above; unknown senders here
        // are accepted through AcceptGift.
        if (!GameServer.Instance.SendFBRequest(INCOMING, null, GameServerResponseDataType.JSONArray, delegate (GameServerResponse x) {
            if (x.status == GameServerResponseStatus.Ok)
            {
                var arr = x.arrayData;
                Dictionary<string, int> Gifts = new Dictionary<string, int>();
                var requestsToRemove = new List<string>();
                for (int i = 0; i < arr.Count; i++)
                {
                    var user =  (string)arr[i]["user"];
                    if (Gifts.ContainsKey(user))
                    {
                        Gifts[user] = Gifts[user] + 1;
                    }
                    else
                    {
                        Gifts.Add(user, 1);
                    }
                }
                foreach (KeyValuePair<string, int> pair in Gifts)
                {
                    var userInfo = FacebookActions.GetUserDataById(pair.Key);
                    if (userInfo == null)
                    {
                        requestsToRemove.Add(pair.Key);
                        continue;
                    }
                    RequestInfo requestInfo = new RequestInfo(userInfo, RequestInfo.RequestType.Gift, pair.Value);
                    _allIncomingRequests.Add(requestInfo);
                }
                if (requestsToRemove.Count > 0)
                {
                    AcceptGift(requestsToRemove);
                }
            }
            OnGetResponseFromServer(x.status != GameServerResponseStatus.Ok);
        }))
        {
            OnGetResponseFromServer(true);
        }
    }

    private void OnGetResponseFromServer(bool error)
    {
        _responsesCount++;
        // Only the second reply does this work. Counts are rebuilt per entry, not from each
        // entry's Count, so [Mail, Request a x2, Request b, Gift c x3] gives RequestsCount 2 and
        // GiftsCount 1; mail counts toward neither.
        if (_responsesCount == 2)
        {
            RequestsCount = 0;
            GiftsCount = 0;
            _allIncomingRequests.ForEach(x =>
            {
                if (x.Type == RequestInfo.RequestType.Request)
                {
                    RequestsCount++;
                }
                if (x.Type == RequestInfo.RequestType.Gift)
                {
                    GiftsCount++;
                }
            });
            if (OnRequestsReady != null)
            {
                OnRequestsReady(error, _allIncomingRequests);
            }
        }
    }
}
