/*
 * Wraps the Facebook Unity SDK for the game. It covers SDK start-up, login with an optional
 * connectivity check and coin reward, logout, cached friend lists, app requests for invites and
 * lives, and level-based prompts for the invite popup and the Facebook reminder. The cached flag
 * _isLoggedIn is copied from the SDK in the init and login callbacks, and the Try* and request
 * methods check it. A successful login goes through FacebookOnLogin. That handler starts the
 * friends fetch, fires OnFbLogin and then runs the single queued action. OnFbLogin, the queued
 * action and both friends-ready callbacks are cleared after they fire, so callers must register
 * again for each request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Facebook.Unity;
using Assets.Scripts.Core;

public static class FacebookActions
{
    /// <summary>
    /// One friend entry built by ParseFriends from a Graph API record: id, name, and the URL and
    /// silhouette flag of the 128x128 picture the query asks for.
    /// </summary>
    public class FriendInfo
    {
        public string Id;
        public string Name;
        public string PictureUrl;
        public bool PictureIsSilhouette;
    }

    /// <summary>
    /// Decides whether a successful login pays coins; FacebookOnLogin pays for RewardedCoins and
    /// then resets the value to None.
    /// </summary>
    public enum FbLoginRewardedType
    {
        None,
        RewardedCoins,
    }

    public enum RequestType
    {
        AskGift,
        IncomingGift,
    }

    public delegate void FbLoginCallBack(bool succes);
    /// <summary>
    /// CheckFbLoginCallBack invokes and then nulls this whole event, so each handler fires at most
    /// once per login attempt and must be added again. FacebookOnInit invokes it for a restored
    /// session without clearing it.
    /// </summary>
    public static event FbLoginCallBack OnFbLogin;
    
    public delegate void FbReminderCall();
    public static event FbReminderCall OnCallFbReminder;

    /// <summary>
    /// Raised by FacebookLogout after the flag and both cached lists are cleared.
    /// </summary>
    public static event Action OnFbLogout;

    /// <summary>
    /// One-shot: InvokeFacebookFriendsReady nulls it after invoking; it receives null when the
    /// Graph response has no "data" key.
    /// </summary>
    public static UnityAction<List<FriendInfo>> OnFacebookFriendsReady;
    public static UnityAction<bool> OnFacebookLoginReady;
    /// <summary>
    /// One-shot as well; it receives _invitableFriends, which is either the freshly parsed list or
    /// the empty list InvitableFriendsCallback created.
    /// </summary>
    public static UnityAction<List<FriendInfo>> OnFacebookInvitableFriendsReady;

    private const string FRIENDS_NOTIFICATION_TEXT_KEY = "InviteFriends.NotificationMessage";

    /// <summary>
    /// FacebookOnLogin sets this to the inverse of the login result, so it is true after a failed
    /// or cancelled login and false after a success.
    /// </summary>
    public static bool UserIgnoredFBLogin { get; private set; }

    /// <summary>
    /// Friends cache. FriendsListCallback replaces it, FacebookGetFriendsList reuses it while it is
    /// non-empty, and logout clears it.
    /// </summary>
    private static List<FriendInfo> _friends = new List<FriendInfo>();
    private static List<FriendInfo> _invitableFriends = new List<FriendInfo>();

    /// <summary>
    /// Reward choice for the pending login, stored by LoginToFbWithInternetChecking even when that
    /// call returns early because the user is already logged in.
    /// </summary>
    private static FbLoginRewardedType _rewardedType;
    /// <summary>
    /// The single action to run after a login succeeds, such as opening invites or the lives
    /// popups. A later assignment replaces an earlier one. It is cleared after it fires and on a
    /// failed login.
    /// </summary>
    private static System.Action _internalFbLoginCallBack = null;

    /// <summary>
    /// Holds the CheckPermissions caller until PermissionsCallBack runs; a second CheckPermissions
    /// before the response arrives overwrites it.
    /// </summary>
    private static System.Action<bool> _checkPermissionCallBack = null;
    /// <summary>
    /// Hook for app-request results, called with true unless the dialog was cancelled; unlike the
    /// login callbacks it is never cleared here.
    /// </summary>
    public static System.Action<bool> FbRequestCallBack = null;

    /// <summary>
    /// Cached login state, written by FacebookOnInit, FacebookOnLogin and FacebookLogout; it can
    /// differ from FB.IsLoggedIn until one of those runs.
    /// </summary>
    private static bool _isLoggedIn = false;
    private static bool _isInit = false;

    private static string _userId;

    public static bool IsFacebookLoggedIn()
    {
        return _isLoggedIn;
    }

    public static int FriendsCounts
    {
        get { return _friends.Count; }
    }

    /// <summary>
    /// Calls FB.Init only when the SDK is not yet initialized, so FacebookOnInit runs at most once
    /// per SDK start and later calls change nothing.
    /// </summary>
    public static void InitFbSdk()
    {
        if (!Facebook.Unity.FB.IsInitialized)
        {
            Facebook.Unity.FB.Init(FacebookOnInit);
        }
    }

    /// <summary>
    /// Copies the SDK's init and login state into the cached flags. For a session that is already
    /// active, it shows the invite button and reports true to OnFbLogin without clearing the
    /// subscribers.
    /// </summary>
    private static void FacebookOnInit()
    {
        _isInit = Facebook.Unity.FB.IsInitialized;
        _isLoggedIn = Facebook.Unity.FB.IsLoggedIn;
        if (_isInit)
        {
            Facebook.Unity.FB.ActivateApp();

            if(ResourceManager.GetGeneralSettings().DebugLogin)
            Debug.Log("[FacebookActions.FacebookOnInit]: FB.IsLoggedIn: " + Facebook.Unity.FB.IsLoggedIn);

            if(_isLoggedIn)
			{
                AppUtils.ShowInviteButton();
                if (OnFbLogin != null)
                    OnFbLogin(_isLoggedIn);
            }
        }
        else if (ResourceManager.GetGeneralSettings().DebugMode)
            Debug.Log("Problem starting Facebook API");
    }

    /// <summary>
    /// Does nothing unless the SDK is initialized and logged in. Clearing both caches makes the
    /// next friends request fetch from Graph again before the logout event and the server account
    /// update.
    /// </summary>
    public static void FacebookLogout()
    {
        if (!Facebook.Unity.FB.IsInitialized)
            return;
        if (!Facebook.Unity.FB.IsLoggedIn)
            return;

        Facebook.Unity.FB.LogOut();
        _isLoggedIn = false;
        _invitableFriends.Clear();
        _friends.Clear();

        if (OnFbLogout != null)
            OnFbLogout();

        GameServer.Instance.UpdateAccountData();
    }

    /// <summary>
    /// Stores the reward choice before the early return, then runs the login only when the
    /// connectivity check succeeds. The background window's handler is added to OnFbLogin, so
    /// CheckFbLoginCallBack releases it on success, on failure and on the offline branch alike.
    /// </summary>
    public static void LoginToFbWithInternetChecking(FbLoginRewardedType rewardedType = FbLoginRewardedType.None)
    {
        _rewardedType = rewardedType;

        if (Facebook.Unity.FB.IsLoggedIn)
            return;

        UIFacebookBackGround fbBackground = UIMainController.Instance.GetWindow<UIFacebookBackGround>("BackForFb");
        if (fbBackground != null)
        {
            fbBackground.OpenWindow();
            OnFbLogin += fbBackground.CloseFbNativeLoginWindowCallBack;
        }

        NetworkUtilities.CheckInternetConnection((res) => {
            if (res)
            {
                LoginToFb();
            }
            else
            {
                // Offline branch: fires and clears OnFbLogin with the cached _isLoggedIn so
                // pending handlers are not left subscribed, then opens the lost-connection popup.
                CheckFbLoginCallBack();
                var window = UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
                window.OpenPopupCheckConnectionFB(x => { }); 
            }
        });
    }

    /// <summary>
    /// Same flow for the publish permission, but it does not check for an existing login first. It
    /// reports the connectivity result to checkInternetCallback before branching.
    /// </summary>
    public static void LoginToFbForPublishWithInternetChecking(Action<bool> checkInternetCallback = null)
    {
        UIFacebookBackGround fbBackground = UIMainController.Instance.GetWindow<UIFacebookBackGround>("BackForFb");
        if (fbBackground != null)
        {
            fbBackground.OpenWindow();
            OnFbLogin += fbBackground.CloseFbNativeLoginWindowCallBack;
        }

        NetworkUtilities.CheckInternetConnection((res) =>
        {
            EventHelper.SafeCall(checkInternetCallback, res);
            if (res)
            {
                LoginWithPublishPermissions();
            }
            else
            {
                CheckFbLoginCallBack();
                var window = UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
                window.OpenPopupCheckConnectionFB(x => { });
            }
        });
    }

    /// <summary>
    /// Read-permission login whose result goes through FacebookOnLogin, with reward, account sync
    /// and friends fetch.
    /// </summary>
    private static void LoginToFb()
    {
        List<string> permissions = new List<string> { "public_profile", "email", "user_friends" };
        Facebook.Unity.FB.LogInWithReadPermissions(permissions, FacebookOnLogin);
    }

    /// <summary>
    /// Requests the same read permissions, but the result goes to OnGetPermissions, which only
    /// refreshes friends and runs the queued action. PermissionsCallBack uses it when user_friends
    /// is missing.
    /// </summary>
    private static void LoginWithPermissions()
    {
        List<string> permissions = new List<string> { "public_profile", "email", "user_friends" };
        Facebook.Unity.FB.LogInWithReadPermissions(permissions, OnGetPermissions);
    }

    /// <summary>
    /// Publish-permission login; its result also goes through FacebookOnLogin.
    /// </summary>
    private static void LoginWithPublishPermissions()
    {
        List<string> permissions = new List<string> { "publish_actions" };
        Facebook.Unity.FB.LogInWithPublishPermissions(permissions, FacebookOnLogin);
    }

    /// <summary>
    /// Runs whatever the login result is. The friends refresh returns at once if _isLoggedIn is
    /// false, and the queued action fires in either case.
    /// </summary>
    private static void OnGetPermissions(Facebook.Unity.ILoginResult result)
    {
        Debug.Log("[FacebookActions.OnGetPermissions] " + Facebook.Unity.FB.IsLoggedIn);
        FacebookGetFriendsList();
        CheckInternalFbLoginCallBack();
    }

    private static void OnGetPublishPermissions(Facebook.Unity.ILoginResult result)
    {
        Debug.Log("[FacebookActions.OnGetPublishPermissions] " + Facebook.Unity.FB.IsLoggedIn);
        CheckInternalFbLoginCallBack();
    }

    /// <summary>
    /// On success it records EverLoginToFacebook once, updates the flags, syncs the account, pays
    /// any reward, tracks the achievement, starts the friends fetch, then fires OnFbLogin and the
    /// queued action in that order. On failure it drops the queued action and still reports false.
    /// </summary>
    private static void FacebookOnLogin(Facebook.Unity.ILoginResult result)
    {
        if (ResourceManager.GetGeneralSettings().DebugLogin)
            Debug.Log("[FacebookActions.FacebookOnLogin]: FB.IsLoggedIn: " + Facebook.Unity.FB.IsLoggedIn);

        if (Facebook.Unity.FB.IsLoggedIn)
        {
            Debug.Log("[FacebookActions.FacebookOnLogin]: permissions: " + Facebook.Unity.Utilities.ToCommaSeparateList(AccessToken.CurrentAccessToken.Permissions));

            if (ResourceManager.GetGeneralSettings().DebugLogin)
            {
                Debug.Log("[FacebookActions.FacebookOnLogin]: FB UserId: " + AccessToken.CurrentAccessToken.UserId);
            }

            if (StorageController.HasInstance)
            {
                // The flag is saved only the first time. Once it is set, the Try* methods skip the
                // sign-in window and log in directly.
                if (StorageController.Instance.SavesData != null && !StorageController.Instance.Progress.EverLoginToFacebook)
                {
                    Debug.Log("[FacebookActions.FacebookOnLogin]: set EverLoginToFacebook true and save");
                    StorageController.Instance.Progress.EverLoginToFacebook = true;
                    StorageController.Instance.SaveAll(false, true);
                }
            }
            else
            {
                Debug.Log("[FacebookActions.FacebookOnLogin] Try to save EverLoginToFacebook failed, StorageController is null!");
            }
        }

        // Must be set before FacebookGetFriendsList below, which returns early while _isLoggedIn
        // is false.
        _isLoggedIn = Facebook.Unity.FB.IsLoggedIn;
        UserIgnoredFBLogin = !_isLoggedIn;

        if (Facebook.Unity.FB.IsLoggedIn)
        {
            AppUtils.ShowInviteButton();
            GameServer.Instance.UpdateAccountData();

            // Pays once per rewarded login. The reset to None happens even when GameController is
            // missing, so that reward is then skipped rather than carried to a later login.
            if (_rewardedType == FbLoginRewardedType.RewardedCoins)
            {
                if (GameController.Instance != null)
                    GameController.Instance.AddFbRewardCoins(ResourceManager.GetGameSettings().facebook_login_reward_coins);
                _rewardedType = FbLoginRewardedType.None;
            }

            if (Achievements.HasInstance)
                Achievements.Instance.TrackConnectToFacebook();

            FacebookGetFriendsList();
            CheckFbLoginCallBack();

            if (_internalFbLoginCallBack != null)
            {
                _internalFbLoginCallBack();
                _internalFbLoginCallBack = null;
            }
        }
        else
        {
            // A failed login discards the queued action, so a later login does not unexpectedly
            // open that popup.
            _internalFbLoginCallBack = null;
            CheckFbLoginCallBack();
        }
    }

    /// <summary>
    /// Invokes every OnFbLogin subscriber with the cached state, then removes them all.
    /// </summary>
    private static void CheckFbLoginCallBack()
    {
        if (OnFbLogin == null)
            return;
        OnFbLogin(_isLoggedIn);
        OnFbLogin = null;
    }

    /// <summary>
    /// Runs and clears the queued action; does nothing when none is queued.
    /// </summary>
    private static void CheckInternalFbLoginCallBack()
    {
        if (_internalFbLoginCallBack == null)
            return;
        _internalFbLoginCallBack();
        _internalFbLoginCallBack = null;
    }

    /// <summary>
    /// Shows the invite popup at the minimum level, or after it once enough levels have passed
    /// since the last showing. Example: min 10, gap 5, last shown at 10 — level 14 gives 14 &gt;=
    /// 15, false; level 15 shows and records 15. At exactly the minimum level it shows on every
    /// call while attempts remain.
    /// </summary>
    public static void CheckForInviteFriendsByLevelCompleted()
    {
        GameSettings settings = ResourceManager.GetGameSettings();
        StorageController sc = StorageController.Instance;

        int init = settings.inviteFriendsMinLevel;
        int current = sc.Progress.Match3Level;
        int levelD = settings.levels_between_invite_friends;

        int attemptMax = settings.max_display_attempts_invite_friends;
        int attempt = sc.Progress.InviteFriendsAttemtsCount;
        int lastDisplayLevel = sc.Progress.LastLevelWithInviteFriends;

        // A maximum of zero means no limit; with a maximum of 3 and 3 recorded attempts it stops.
        if (attemptMax != 0 && attemptMax <= attempt)
            return;

        if (current == init || (current > init && current >= lastDisplayLevel + levelD))
        {
            // The level and attempt are recorded and saved before opening, so the next gap counts
            // from this level.
            sc.Progress.LastLevelWithInviteFriends = current;
            sc.Progress.InviteFriendsAttemtsCount++;
            sc.SaveAll();
            UIMainController.Instance.GetWindow("InvitePopup").OpenWindow();
        }
    }

    /// <summary>
    /// Uses the same level and attempt rule as the invite check, but returns false for logged-in
    /// users, on WebGL and below the minimum level. It only evaluates and changes no state.
    /// </summary>
    public static bool CheckForFacebookReminder()
    {
        if (_isLoggedIn)
            return false;
        if (Application.platform == RuntimePlatform.WebGLPlayer)
            return false;

        GameSettings settings = ResourceManager.GetGameSettings();
        StorageController sc = StorageController.Instance;

        int init = settings.facebook_reminder_min_level;
        int current = sc.Progress.Match3Level;
        int levelD = settings.levels_between_facebook_reminder;

        int attemptMax = settings.max_display_attempts_facebook_reminder;
        int attempt = sc.Progress.FacebookReminderAttemtsCount;
        int lastDisplayLevel = sc.Progress.LastLevelWithFacebookReminder;

        if (current < init)
            return false;
        if (attemptMax != 0 && attemptMax <= attempt)
            return false;

        return current == init || (current > init && current >= lastDisplayLevel + levelD);
    }

    /// <summary>
    /// Records the level and the attempt and saves them before opening the sign-in window, so the
    /// check returns false again until the gap has passed.
    /// </summary>
    public static void TryOpenFacebookReminder()
    {
        if (!CheckForFacebookReminder())
            return;

        StorageController sc = StorageController.Instance;
        sc.Progress.LastLevelWithFacebookReminder = StorageController.Instance.Progress.Match3Level;
        sc.Progress.FacebookReminderAttemtsCount++;
        sc.SaveAll();

        UIMainController.Instance.GetWindow("FacebookSignIn").OpenWindow(true);
    }

    /// <summary>
    /// If messages were ever used, the popup opens unconditionally. Otherwise it needs at least one
    /// accepted or sent message, for example 0 + 0 returns, then marks UsedMessegesEver on Progress
    /// and opens it.
    /// </summary>
    public static void CheckForInviteFriendsAfterMessenges(int acceptedMessenges, int sendedMessenges)
    {
        bool messegesEver = StorageController.Instance.Progress.UsedMessegesEver;

        if (messegesEver)
        {
            UIMainController.Instance.GetWindow("InvitePopup").OpenWindow();
        }
        else
        {
            if (acceptedMessenges + sendedMessenges <= 0)
                return;

            StorageController.Instance.Progress.UsedMessegesEver = true;
            UIMainController.Instance.GetWindow("InvitePopup").OpenWindow();
        }
    }

    /// <summary>
    /// Three routes. Logged in opens the dialog now. Never logged in checks connectivity, then
    /// opens the sign-in window with the invite queued. Logged in before starts the login directly
    /// with the invite queued.
    /// </summary>
    public static void TryOpenInviteFriends()
    {
        if (_isLoggedIn)
        {
            OpenFbInviteFriends();
        }
        else
        {
            if (!StorageController.Instance.Progress.EverLoginToFacebook)
            {
                NetworkUtilities.CheckInternetConnection((res) =>
                {
                    if (res)
                    {
                        UIMainController.Instance.GetWindow("FacebookSignIn").OpenWindow();
                        // Queued after the window opens; FacebookOnLogin or OnGetPermissions runs
                        // it after a later successful login.
                        _internalFbLoginCallBack = OpenFbInviteFriends;
                    }
                    else
                    {
                        var window = UIMainController.Instance.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection");
                        window.OpenPopupCheckConnection(x => { });
                    }
                });
            }
            else
            {
                LoginToFbWithInternetChecking();
                // The queued action takes effect only if this assignment happens before
                // FacebookOnLogin runs for the login just started.
                _internalFbLoginCallBack = OpenFbInviteFriends;
            }                
        }
    }

    /// <summary>
    /// Same routes as TryOpenInviteFriends, but even a logged-in user gets a connectivity check
    /// before the popup opens.
    /// </summary>
    public static void TryOpenAskLives()
    {
        if (_isLoggedIn)
        {
            NetworkUtilities.CheckInternetConnection((res) =>
            {
                if (res)
                {
                    OpenAskLives();
                }
                else
                {
                    var window = UIMainController.Instance.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection");
                    window.OpenPopupCheckConnection(x => { });
                }
            });
        }
        else
        {
            if (!StorageController.Instance.Progress.EverLoginToFacebook)
            {
                NetworkUtilities.CheckInternetConnection((res) =>
                {
                    if (res)
                    {
                        UIMainController.Instance.GetWindow("FacebookSignIn").OpenWindow();
                        _internalFbLoginCallBack = OpenAskLives;
                    }
                    else
                    {
                        var window = UIMainController.Instance.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection");
                        window.OpenPopupCheckConnection(x => { });
                    }
                });
            }
            else
            {
                LoginToFbWithInternetChecking();
                _internalFbLoginCallBack = OpenAskLives;
            }
        }
    }

    /// <summary>
    /// Opens the ask-lives popup with an empty result handler.
    /// </summary>
    private static void OpenAskLives()
    {
        UIAskLivesPopup askPopup = UIMainController.Instance.GetWindow<UIAskLivesPopup>("AskLivesPopup");
        askPopup.OpenPopup(x => { });
    }

    /// <summary>
    /// Mirrors TryOpenAskLives, queueing OpenSendLives instead.
    /// </summary>
    public static void TryOpenSendLives()
    {
        if (_isLoggedIn)
        {
            NetworkUtilities.CheckInternetConnection((res) =>
            {
                if (res)
                {
                    OpenSendLives();
                }
                else
                {
                    var window = UIMainController.Instance.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection");
                    window.OpenPopupCheckConnection(x => { });
                }
            });
        }
        else
        {
            if (!StorageController.Instance.Progress.EverLoginToFacebook)
            {
                NetworkUtilities.CheckInternetConnection((res) =>
                {
                    if (res)
                    {
                        UIMainController.Instance.GetWindow("FacebookSignIn").OpenWindow();
                        _internalFbLoginCallBack = OpenSendLives;
                    }
                    else
                    {
                        var window = UIMainController.Instance.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection");
                        window.OpenPopupCheckConnection(x => { });
                    }
                });
            }
            else
            {
                LoginToFbWithInternetChecking();
                _internalFbLoginCallBack = OpenSendLives;
            }
        }
    }

    /// <summary>
    /// Opens the send-lives popup with an empty result handler.
    /// </summary>
    private static void OpenSendLives()
    {
        UISendLivesPopup sendLivesPopup = UIMainController.Instance.GetWindow<UISendLivesPopup>("SendLivesPopup");
        sendLivesPopup.OpenPopup(x => { });
    }

    public static void CreateNotification()
    {
    }

    /// <summary>
    /// Opens the SDK request dialog filtered to "app_non_users", with no explicit recipients and no
    /// maximum. Analytics and the achievement are tracked only when the dialog was not cancelled.
    /// </summary>
    public static void OpenFbInviteFriends()
    {
        string messageText = Language.Get("FacebookInviteFriends", "Facebook");

        var frilist = new List<object>() { "app_non_users" };
        int? fri = null;

        Facebook.Unity.FB.AppRequest(
            messageText,
            null,
            frilist,
            null,
            fri,
            null,
            null,
            (Facebook.Unity.IAppRequestResult result) =>
            {
                if (MonoSingleton<AnalyticsController>.HasInstance && !result.Cancelled)
                    MonoSingleton<AnalyticsController>.Instance.TrackFriendsInvite();

                if (MonoSingleton<Achievements>.HasInstance && !result.Cancelled)
                    MonoSingleton<Achievements>.Instance.TrackInviteFriend();

                if (ResourceManager.GetGeneralSettings().DebugMode)
                    Debug.Log(result.RawResult);
            }
        );
    }

	/// <summary>
	/// Sends the localized invite to the given IDs with a maximum of 100 recipients and empty data
	/// and title. Analytics counts only uncancelled requests, while the achievement tracking runs
	/// for every result.
	/// </summary>
	public static void InviteFriends(List<string> to)
    {
        string messageText = Language.Get("FacebookInviteFriends", "Facebook");

        Facebook.Unity.FB.AppRequest(
            messageText,
            to,
            null,
            null,
            100,
            string.Empty, 
            string.Empty, 
            (Facebook.Unity.IAppRequestResult result) =>
            {
                if (MonoSingleton<AnalyticsController>.HasInstance && !result.Cancelled)
                    MonoSingleton<AnalyticsController>.Instance.TrackFriendsInvite();

                if (MonoSingleton<Achievements>.HasInstance)
                    MonoSingleton<Achievements>.Instance.TrackInviteFriend();

                if (ResourceManager.GetGeneralSettings().DebugMode)
                    Debug.Log(result.RawResult);
            }
        );
    }

    /// <summary>
    /// Answers from the cache when it is non-empty, otherwise starts a Graph request. When not
    /// logged in it returns without touching OnFacebookFriendsReady. An empty Graph result leaves
    /// the cache empty, so every later call fetches again.
    /// </summary>
    public static void FacebookGetFriendsList()
    {
        if (!_isLoggedIn)
            return;

        if (_friends.Count == 0)
            GetFbFriends();
        else
        {
            InvokeFacebookFriendsReady(_friends);
        }
    }

    /// <summary>
    /// Same caching rule for invitable friends, but the cached path invokes the callback directly,
    /// so it does not go through InvokeFacebookFriendsReady.
    /// </summary>
    public static void FacebookGetInvitableFriends()
    {
        if (!_isLoggedIn)
            return;

        if (_invitableFriends.Count == 0)
            GetInvitableFriends();
        else
        {
            if (OnFacebookInvitableFriendsReady != null)
            {
                OnFacebookInvitableFriendsReady(_invitableFriends);
                OnFacebookInvitableFriendsReady = null;
            }
        }
    }

    private static void GetFbFriends()
    {
        // Asks for id, name and a 128x128 picture per friend; FriendsListCallback parses the
        // response.
        string query = "/me/friends?fields=id,name,picture.width(128).height(128)";

        Facebook.Unity.FB.API(query, Facebook.Unity.HttpMethod.GET, FriendsListCallback);
    }

    private static void GetInvitableFriends()
    {
        // limit=100 caps the page size, and the callback reads only this response's data array.
        string query = "/me/invitable_friends?limit=100&fields=id,name,picture.width(128).height(128)";

        Facebook.Unity.FB.API(query, Facebook.Unity.HttpMethod.GET, InvitableFriendsCallback);
    }

    /// <summary>
	/// Проверяет, что есть разрешение на получение списка друзей. 
	/// Если разрешения нет, то он его запрашивает
	/// </summary>
	/// <param name="callBack"> если true - то есть разрешение на получение списка, иначе false</param>
	public static void CheckPermissions(System.Action<bool> callBack)
    {
        // Stores the caller before the request, because PermissionsCallBack reports through this
        // field.
        _checkPermissionCallBack = callBack;
        Facebook.Unity.FB.API("/me/permissions", Facebook.Unity.HttpMethod.GET, PermissionsCallBack);
    }
    /// <summary>
    /// Revokes the app's permissions with DELETE and calls callBack whatever the result.
    /// </summary>
    public static void DeletePermissions(System.Action callBack)
    {
        Facebook.Unity.FB.API("/me/permissions", Facebook.Unity.HttpMethod.DELETE, result => { callBack(); });
    }
    /// <summary>
    /// проверка разрешений
    /// </summary>
    private static void PermissionsCallBack(Facebook.Unity.IGraphResult data)
    {
        // Scans the data array for the first "user_friends" entry and treats it as allowed only
        // when its status is "granted". Example: email granted and user_friends declined gives
        // false, so the caller gets false and a read-permission login starts. The caller is
        // answered before that login, so it is not told about a grant made there.
        bool userFriendsPermissionAllowed = false;

        SimpleJSON.JSONNode respData = SimpleJSON.JSONNode.Parse(data.RawResult);

        for(int i = 0; i < respData["data"].Count; i++)
        {
            var k = respData["data"][i].AsObject;
            if(string.Compare(k["permission"], "user_friends") == 0)
            {
                string status = k["status"];
                if(string.Compare(status, "granted") == 0)
                {
                    userFriendsPermissionAllowed = true;
                }
                break;
            }
        }
        _checkPermissionCallBack(userFriendsPermissionAllowed);
        if (!userFriendsPermissionAllowed)
        {
            LoginWithPermissions();
        }
    }

    /// <summary>
    /// Reads the current SDK access token; it depends on a token being present.
    /// </summary>
    public static string GetUserId()
    {
        return AccessToken.CurrentAccessToken.UserId;
    }

    /// <summary>
    /// Needs both the cached login flag and "publish_actions" among the token's permissions; the
    /// flag is checked first, so the token is read only when logged in.
    /// </summary>
    public static bool HasPublishPermission()
    {
        return IsFacebookLoggedIn() && AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions");
    }

    /// <summary>
    /// Reached from InvokeFacebookFriendsReady on every dispatch, including the cached and
    /// missing-data paths.
    /// </summary>
    private static void CheckForFriendsRequests()
    {
        GameServer.Instance.EnableAutoChecker(20);
    }

    /// <summary>
    /// Resets the cache before parsing, so a response without "data" leaves it empty.
    /// ResultDictionary is copied into a new dictionary for ParseFriends.
    /// </summary>
    private static void FriendsListCallback(Facebook.Unity.IGraphResult data)
    {
        _friends = new List<FriendInfo>();
        Dictionary<string, object> dict = new Dictionary<string, object>(data.ResultDictionary);
        ParseFriends(dict, ref _friends);
    }

    /// <summary>
    /// Same as FriendsListCallback, but for the invitable list, and it sets the isInvitable flag
    /// for ParseFriends.
    /// </summary>
    private static void InvitableFriendsCallback(Facebook.Unity.IGraphResult data)
    {
        _invitableFriends = new List<FriendInfo>();
        Dictionary<string, object> dict = new Dictionary<string, object>(data.ResultDictionary);
        ParseFriends(dict, ref _invitableFriends, true);
    }

    /// <summary>
    /// Each item must carry id, name and picture.data with url and is_silhouette, or the casts and
    /// lookups fail. The new list replaces the field through ref. When "data" is missing, the
    /// friends path reports null while the invitable path reports the empty field.
    /// </summary>
    private static void ParseFriends(Dictionary<string, object> dict, ref List<FriendInfo> targetList, bool isInvitable = false)
    {
        if (dict.ContainsKey("data"))
        {
            List<object> objects = dict["data"] as List<object>;
            List<FriendInfo> friends = new List<FriendInfo>();
            foreach (object item in objects)
            {
                Dictionary<string, object> itemDict = item as Dictionary<string, object>;
                FriendInfo info = new FriendInfo();
                info.Id = itemDict["id"].ToString();
                info.Name = itemDict["name"].ToString();

                Dictionary<string, object> pictureDictionary = itemDict["picture"] as Dictionary<string, object>;
                Dictionary<string, object> pictureData = (Dictionary<string, object>)pictureDictionary["data"];
                info.PictureUrl = pictureData["url"].ToString();
                info.PictureIsSilhouette = (bool)pictureData["is_silhouette"];

                friends.Add(info);
            }

            // Because the field itself was passed by ref, _invitableFriends already refers to this
            // new list when it is passed below.
            targetList = friends;

            if (isInvitable)
            {
                if (OnFacebookInvitableFriendsReady != null)
                {
                    OnFacebookInvitableFriendsReady(_invitableFriends);
                    OnFacebookInvitableFriendsReady = null;
                }
            }
            else
            {
                InvokeFacebookFriendsReady(friends);
            }
        }
        else
        {
            if (isInvitable)
            {
                if (OnFacebookInvitableFriendsReady != null)
                {
                    OnFacebookInvitableFriendsReady(_invitableFriends);
                    OnFacebookInvitableFriendsReady = null;
                }
            }
            else
            {
                InvokeFacebookFriendsReady(null);
            }
        }
    }

    /// <summary>
    /// Exact Id match in the cached friends; returns null when the cache is empty or no entry
    /// matches.
    /// </summary>
    public static FriendInfo GetUserDataById(string id)
    {
        if(_friends.Count > 0)
        {
            return _friends.FirstOrDefault(o => o.Id == id);
        }

        return null;
    }

    /// <summary>
    /// Sends a request to the given targets with the localized incoming-request text. When not
    /// logged in it does nothing and no callback fires; otherwise the result reaches
    /// FbRequestCallBack.
    /// </summary>
    public static void FacebookAskLives(List<string> targets)
    {
        if (_isLoggedIn)
        {
            string message = Language.Get("FacebookIncomingRequest", "Facebook");

            Facebook.Unity.FB.AppRequest(message, targets, null, null, null, string.Empty, string.Empty, FacebookGameRequestResult);
        }
    }

    /// <summary>
    /// Same as FacebookAskLives with the incoming-gift text.
    /// </summary>
    public static void FacebookSendLives(List<string> targets)
    {
        if (_isLoggedIn)
        {
            string message = Language.Get("FacebookIncomingGift", "Facebook");

            Facebook.Unity.FB.AppRequest(message, targets, null, null, null, string.Empty, string.Empty, FacebookGameRequestResult);
        }
    }

    /// <summary>
    /// Enables the server's auto checker even when no subscriber is waiting, then fires and clears
    /// the one-shot callback.
    /// </summary>
    private static void InvokeFacebookFriendsReady(List<FriendInfo> friends)
    {
        CheckForFriendsRequests();

        if (OnFacebookFriendsReady != null)
        {
            OnFacebookFriendsReady(friends);
            OnFacebookFriendsReady = null;
        }
    }

    /// <summary>
    /// Reports true unless the dialog was cancelled; nothing happens while the hook is unset.
    /// </summary>
    private static void FacebookGameRequestResult(Facebook.Unity.IAppRequestResult res)
    {
        if(FbRequestCallBack != null)
        {
            FbRequestCallBack(!res.Cancelled);
        }
    }

    /// <summary>
    /// Lets callers drop a queued action without logging in, so a later login does not run it.
    /// </summary>
    public static void ClearInternalFbCallBack()
    {
        _internalFbLoginCallBack = null;
    }
    
    /// <summary>
    /// Raises OnCallFbReminder for any subscribers; does nothing when there are none.
    /// </summary>
    public static void CallFbReminderCb()
    {
        OnCallFbReminder?.Invoke();
    }
}
