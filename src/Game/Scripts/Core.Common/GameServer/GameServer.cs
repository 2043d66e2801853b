/*
 * Keeps one game-server client for the whole game and runs the account's link cycle, save sync,
 * periodic state checks, event tracking, purchase validation and social requests. Each operation
 * builds a GameServerPostRequest, logs it when DebugLogin is on, and posts it through
 * GameServerAPI with an auth type. Responses come back through private callbacks that log them and
 * update the shared state: the current account, the online flag and the server timer. The
 * callbacks then hand results to the caller. The account moves from Unlinked to Linking in Login
 * and then to Linked or back to Unlinked in OnLogin. Save uploads are queued so that one request
 * is in flight at a time, with at most one more waiting behind it.
 */
using System;
using System.Collections.Generic;
using RanchoBlastAnalytics;
using SimpleJSON;
using UnityEngine;

public class GameServer
{
#region Public Members

	#region Private methods

	/// <summary>
	/// Reads the persisted game id and token and turns null into empty, so GameServerAccount never
	/// receives null. NextCheckTime starts at float.MaxValue, which means no state check is
	/// scheduled until EnableAutoChecker, DelayedCheck or a check response sets a real time.
	/// </summary>
	private GameServer()
	{
		var gameId = GlobalStorageController.Instance.LocalStorage.GetGameId() ?? string.Empty;
		var gameToken = GlobalStorageController.Instance.LocalStorage.GetGameToken() ?? string.Empty;		

        if (ResourceManager.GetGeneralSettings().DebugLogin)
        {
            // Only whether a token exists is printed, never its value.
            Debug.LogFormat("gameId: {0}, gameToken: {1}", gameId, string.IsNullOrEmpty(gameToken) ? "<empty>" : "<hidden>");
        }

        // This snapshot of the user's service identities is the baseline that UpdateAccountData
        // and UploadSave compare against to see whether the identities changed.
        _accountData = new UserAccountData();
		_currentAccount = new GameServerAccount(gameId, gameToken);
        NextCheckTime = float.MaxValue;
    }

	private void StartUpdater()
	{
        API.GetComponent<GameServerUpdater>().StartUpdater(this);
    }

	#endregion

	public static bool HasInstance
	{
		get { return _instance != null; }
	}

    /// <summary>
    /// The first access builds the instance and only then hands it to the GameServerUpdater
    /// component. StartUpdater therefore always receives a fully constructed object with its
    /// account already restored.
    /// </summary>
    public static GameServer Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameServer();
                _instance.StartUpdater();
            }
            return _instance;
        }
    }

	/// <summary>
	/// Returns the live list. Each successful login replaces it with a new list, so a caller
	/// holding an old reference does not see later groups.
	/// </summary>
	public List<string> GetABTestGroupIds() {
		return _ABTestGroupIds;
	}

	#region Logging

	/// <summary>
	/// Picks the log form by runtime type. Posts print their path and body, and any other request
	/// prints only its path.
	/// </summary>
	private void DebugRequest(string name, GameServerRequest request)
	{
		if (!ResourceManager.GetGeneralSettings().DebugLogin)
			return;

		var postRequest = request as GameServerPostRequest;
        if (postRequest != null)
		{
			Debug.LogWarningFormat("{0} POST {1} {2}", name, postRequest.path, postRequest.postData == null ? "null" : postRequest.postData.ToString());
		}
		else
		{
			Debug.LogWarningFormat("{0} GET {1}", name, request.path);
		}
	}

	/// <summary>
	/// Statuses other than WWWError, GameError and Ok, and data types other than the three listed,
	/// produce no log line.
	/// </summary>
	private void DebugResponse(string name, GameServerResponse response)
	{
		if (!ResourceManager.GetGeneralSettings().DebugLogin)
			return;

		switch (response.status)
		{
			case GameServerResponseStatus.WWWError:
		        Debug.LogErrorFormat("{0} SERVER ERROR", name);
				break;
			case GameServerResponseStatus.GameError:
		        Debug.LogErrorFormat("{0} GAME ERROR {1}", name, response.gameErrorMessage);
		        break;
			case GameServerResponseStatus.Ok:
				switch (response.dataType)
				{
					case GameServerResponseDataType.Empty:
		                Debug.LogWarningFormat("{0} OK", name);
						break;
					case GameServerResponseDataType.JSONClass:
						Debug.LogWarningFormat("{0} OK {1}", name, response.data != null ? response.data.ToString() : string.Empty);
						break;
					case GameServerResponseDataType.JSONArray:
						Debug.LogWarningFormat("{0} OK {1}", name, response.arrayData != null ? response.arrayData.ToString() : string.Empty);
						break;
				}
				break;
		}
	}

	/// <summary>
	/// The body is serialized for the log unless it is already a string.
	/// </summary>
	private void DebugRequest<TReq, TResp>(string name, GameServerPostRequest<TReq, TResp> request)
	{
		if (ResourceManager.GetGeneralSettings().DebugLogin)
		{
			Debug.LogWarningFormat("{0} POST {1} {2}", name, request.path, request.postData == null ? "null" : SerializationUtils.SerializeIfNotString(request.postData));
		}
	}

	private void DebugResponse<T>(string name, GameServerResponse<T> response)
	{
		if (!ResourceManager.GetGeneralSettings().DebugLogin)
			return;

		switch (response.status)
		{
			case GameServerResponseStatus.WWWError:
		        Debug.LogErrorFormat("{0} SERVER ERROR", name);
				break;
			case GameServerResponseStatus.GameError:
		        Debug.LogErrorFormat("{0} GAME ERROR {1}", name, response.responseData.message);
		        break;
			case GameServerResponseStatus.ParseError:
		        Debug.LogErrorFormat("{0} PARSE ERROR {1}", name, response.responseString);
		        break;
			case GameServerResponseStatus.Ok:
				Debug.LogWarningFormat("{0} OK {1}", name, response.responseData.data == null ? string.Empty : SerializationUtils.Serialize(response.responseData.data));
				break;
			default:
				break;
		}
	}

	#endregion

	private GameServerAPI API { get { return GameServerAPI.Instance; } }
    private SavesConflictResolver _conflictResolver = new SavesConflictResolver();
	private GameServerTimer _gsTimer = new GameServerTimer();

	/// <summary>
	/// Once OnLogin replaces _currentAccount, this returns the new account's id.
	/// </summary>
	public string GetActualId
	{
		get { return _currentAccount.Id; }
	}

	public string GetCurrentSessionId()
	{
		// Returns "UNAUTH" when there is no session. OnTrackEventOffline compares session ids
		// against this value, so that sentinel can match too.
		return _currentAccount.IsAuthorized(GameServerAuthType.Session) ? _currentAccount.Session : "UNAUTH";
	}

	public bool IsOnline()
	{
		return _isOnline;
	}

	/// <summary>
	/// The timer is advanced by the timestamps in load, upload and state-check responses.
	/// </summary>
	public GameServerTimerResult GetServerTime()
	{
		return _gsTimer.GetCurrentServerTS();
	}

    public string[] GetCurrentABGroups()
    {
        return _currentAccount.AB;
    }

	/// <summary>
	/// Skipped while a login is in flight. If a fresh snapshot differs from the stored one, for
	/// example because a new social id appeared, the account is unlinked and Login runs again so
	/// the server sees the new identities.
	/// </summary>
	public void UpdateAccountData()
	{
	    if (_currentAccount.LinkingState == AccountLinkingState.Linking)
            return;

        var newAccountData = new UserAccountData();
		if (_accountData.IsChanged(newAccountData))
		{
			_accountData = newAccountData;
			_currentAccount.Unlink();
            Login(() => { });
		}
    }

	/// <summary>
	/// Loads the server save for the given account. The result reaches the callback through
	/// OnLoadSave.
	/// </summary>
	public void LoadSave(GameServerAccount account, Action<SaveLoadResult> callback)
	{
		var request = new GameServerPostRequest<string, SaveLoadRespDTO>
		{
			path = "state.load",
			callback = x => OnLoadSave(x, callback)
		};

		DebugRequest("LOAD_SAVE", request);
		API.Post(request, account, GameServerAuthType.Session);
	}

	public void UploadSave(SaveUserData data)
	{
        UploadSave(data, _currentAccount);
    }

    /// <summary>
    /// Guards run in order, and each one except the mismatch case ends the call without uploading.
    /// An unlinked account triggers Login. A missing token is reported and triggers Login. Changed
    /// identities cause an unlink and a relogin. An unsynchronized account, or a resolver still
    /// resolving saves, goes to conflict resolution instead.
    /// </summary>
    public void UploadSave(SaveUserData data, GameServerAccount account)
	{
        if (account.LinkingState != AccountLinkingState.Linked)
        {
            Login(() => { });
            return;
        }

        if (string.IsNullOrEmpty(account.Token))
		{
			AppUtils.LogToUnityServer("Token is absent (UploadSave)");
			Login(() => { });
			return;
		}

		var newAccountData = new UserAccountData();
		if (_accountData.IsChanged(newAccountData))
		{
			_accountData = newAccountData;
			_currentAccount.Unlink();
			Login(() => { });
			return;
		}

		if (!_currentAccount.IsSynchronized())
		{
            _conflictResolver.ResolveSaveConflictOnStart(account, _ => { });
			return;
		}

        if (_conflictResolver.CurrentResolveStatus == ResolveStatus.ResolvingSaves)
		{
            _conflictResolver.ResolveSaveConflictOnStart(account, _ => { });
			return;
		}

        // A mismatch resolution is restarted, but unlike the cases above the upload still
        // continues.
        if (_conflictResolver.CurrentResolveStatus == ResolveStatus.ResolvingSavesOnMismatch)
		{
            _conflictResolver.ResolveSaveConflictOnMismatch(account, _ => { });
		}

		// Null means an upload is already in flight. In that case the new data waits as
		// DelayedSaveUpload and OnUploadSave sends it later.
		var postData = GetUploadSavePostData(account, data);
        if (postData != null)
		{
			UploadPendingSave(account);
		}
    }

	/// <summary>
	/// Clears any stored conflict account and links the service named by reason, which can be
	/// "facebook", "gplay" or "gamecenter".
	/// </summary>
	public void LinkService(GameServerAccount conflictAccount, string reason)
	{
        _conflictAccount = null;
		LinkService(reason);
	}

	/// <summary>
	/// Persisting the id and token makes the constructor restore this account on the next launch.
	/// </summary>
	public void ChangeAccount(GameServerAccount newAccount)
	{
        _currentAccount = newAccount;

        GlobalStorageController.Instance.LocalStorage.SaveGameId(_currentAccount.Id);
        GlobalStorageController.Instance.LocalStorage.SaveGameToken(_currentAccount.Token);

        _conflictAccount = null;
		OnUserIdChanged();
    }

    /// <summary>
    /// Without a session the event is dropped silently.
    /// </summary>
    public void TrackEvent(JSONObject eventData)
    {
        if (!_currentAccount.IsAuthorized(GameServerAuthType.Session))
            return;

		var request = new GameServerPostRequest
        {
            path = "track",
            postData = eventData,
            callback = x => DebugResponse("ON_TRACK_EVENT", x)
        };

		DebugRequest("TRACK_EVENT", request);
		API.Post(request, _currentAccount, GameServerAuthType.Session);
    }

	/// <summary>
	/// Without a session no request is sent. The next attempt is only rescheduled, and only when
	/// auto checking is on.
	/// </summary>
	public void CheckServer()
	{
        if (!_currentAccount.IsAuthorized(GameServerAuthType.Session))
		{
            if (IsAutoCheckerEnabled)
			{
                NextCheckTime = Time.time + AutoCheckerInterval;
			}
            return;
        }

		var request = new GameServerPostRequest
		{
			path = "state.check",
			callback = OnCheckServer
		};

		DebugRequest("STATE_CHECK", request);
        // Setting MaxValue while the request is in flight stops a second check from starting.
        // OnCheckServer schedules the next one. For example, with an interval of 20 and a reply at
        // Time.time 100, the next check is due at 120.
        NextCheckTime = float.MaxValue;
        API.Post(request, _currentAccount, GameServerAuthType.Session);
    }

	/// <summary>
	/// A value of zero disables auto checking.
	/// </summary>
	public int AutoCheckerInterval { get; private set; }

	public float NextCheckTime { get; private set; }

    public bool IsAutoCheckerEnabled
    {
        get { return AutoCheckerInterval > 0; }
    }

    /// <summary>
    /// Turns auto checking on with the given period in seconds and checks at once.
    /// </summary>
    public void EnableAutoChecker(int interval = 20)
    {
        AutoCheckerInterval = interval;
        CheckServer();
    }

    public void DisableAutoChecker()
    {
        AutoCheckerInterval = 0;
        NextCheckTime = float.MaxValue;
    }

    /// <summary>
    /// Overrides any scheduled time, including the MaxValue set while a check is in flight.
    /// </summary>
    public void DelayedCheck(float time)
    {
        NextCheckTime = Time.time + time;
    }

    /// <summary>
    /// Prefers session auth and falls back to Facebook auth. Returns false, sending nothing, when
    /// the account has neither.
    /// </summary>
    public bool SendFBRequest(string path, JSONObject json, GameServerResponseDataType respDataType = GameServerResponseDataType.JSONClass, Action<GameServerResponse> callback = null)
    {
		var authType = GameServerAuthType.Session;
        if (!_currentAccount.IsAuthorized(GameServerAuthType.Session))
        {
            if (_currentAccount.IsAuthorized(GameServerAuthType.Facebook))
            {
                authType = GameServerAuthType.Facebook;
            }
            else
            {
                return false;
            }
        }

        var request = new GameServerPostRequest
        {
            path = path,
            callback = x => OnSendFBRequest(path, x, callback),
			postData = json,
            responseDataType = respDataType
        };

		DebugRequest("FB_REQUEST_" + path, request);
		API.Post(request, _currentAccount, authType);
		return true;
    }

    /// <summary>
    /// The default time of zero leaves out the timeout field.
    /// </summary>
    public void ScheduleFBNotification(string key, int timeInSeconds = 0)
    {
        var json = GetFBNotificationPostData(key, timeInSeconds);
        SendFBRequest("notifications.enqueue", json);
    }

	public void ValidatePurchase(JSONObject depositData, Action<ValidationResult> onValidateCallback)
	{
        var request = new GameServerPostRequest
		{
			path = "track.deposit",
			postData = depositData,
			callback = x => OnValidatePurchase(x, onValidateCallback)
		};

		DebugRequest("VALIDATE_RECEIPT", request);
		API.Post(request, _currentAccount, GameServerAuthType.Session);
	}

	/// <summary>
	/// Returns false without posting when there is no session. Otherwise the response is logged and
	/// then passed to the callback.
	/// </summary>
	public bool GetInvitations(Action<GameServerResponse> callback)
	{
        if (!_currentAccount.IsAuthorized(GameServerAuthType.Session))
            return false;

        var request = new GameServerPostRequest
		{
			path = "invitations",
			callback = x =>
			{
				DebugResponse("ON_GOT_INVITATIONS", x);
                callback.Invoke(x);
            }
		};

		DebugRequest("GET_INVITATIONS", request);
        API.Post(request, _currentAccount, GameServerAuthType.Session);
		return true;
    }

#endregion

#region Private Members
    private static GameServer _instance;
    private UserAccountData _accountData;
    private GameServerAccount _currentAccount;
    private GameServerAccount _conflictAccount;
    private List<string> _ABTestGroupIds = new List<string>();
    /// <summary>
    /// Set true by a successful login and overwritten by each state-check reply with whether that
    /// check succeeded.
    /// </summary>
    public bool _isOnline;

	#region Log in

	/// <summary>
	/// Linking and Linked both count as not Unlinked, so repeated calls return at once and never
	/// send a second login. StartLinking runs before the asynchronous connectivity check, so
	/// UpdateAccountData and other callers already see Linking. With no connection the account
	/// returns to Unlinked.
	/// </summary>
	public void Login(Action callback)
	{
		Debug.Log("[GameServer.Login]");
		if (SocialServices.SocialServicesPlatform.IsAuthenticated() && ResourceManager.GetGeneralSettings().DebugLogin)
		{
			Debug.Log("GooglePlayId: " + SocialServices.SocialServicesPlatform.GetLocalUserId());
        }

        if (_currentAccount.LinkingState != AccountLinkingState.Unlinked)
        {
        	callback();
        	return;
        }

        _currentAccount.StartLinking();

		NetworkUtilities.CheckInternetConnection(res =>
		{
			if (res)
				AfterInternetCheckLoginRequest(callback);
			else
            {
				_currentAccount.Unlink();
				callback();
			}
		});
	}

	/// <summary>
	/// Posted without an account or auth type, because the stored token travels in the request
	/// body.
	/// </summary>
	private void AfterInternetCheckLoginRequest(Action callback)
	{
		var request = new GameServerPostRequest<string, LoginResponseDTO>()
		{
			path = "link.login",
			postData = GetLoginPostData(_currentAccount.Token, _accountData).ToString(),
			callback = x => OnLogin(x, callback)
		};

		DebugRequest("LOGIN", request);
		API.Post(request);
	}

	#endregion

    /// <summary>
    /// Starts a save check only when the account is linked. Otherwise it does nothing.
    /// </summary>
    public void CheckSaves()
    {
        if (_currentAccount.LinkingState == AccountLinkingState.Linked)
            _conflictResolver.ResolveSaveConflictCheck(_currentAccount, _ => { });
    }

	#region Link service

	/// <summary>
	/// Uses bearer auth. An unknown service or an empty service token leaves the account unlinked
	/// without sending anything.
	/// </summary>
	private void LinkService(string reason) 
	{
		var postData = GetLinkServicePostData(_accountData, reason);
        if (postData == null)
		{
			_currentAccount.Unlink();
            return;
        }

		var request = new GameServerPostRequest
        {
            path = "link.service",
            postData = postData,
            callback = x => OnLinkService(x, _currentAccount)
        };

		DebugRequest("LINK_SERVICE", request);
		API.Post(request, _currentAccount, GameServerAuthType.Bearer);
    }
	#endregion

	#region Save

	/// <summary>
	/// Sends the account's pending save. OnUploadSave clears it when the reply arrives.
	/// </summary>
	private void UploadPendingSave(GameServerAccount account)
	{
		var request = new GameServerPostRequest<SaveUploadDTO, SaveUploadRespDTO>
		{
			path = "state.save",
			postData = account.PendingSaveUpload,
			callback = x => OnUploadSave(x, account)
        };

		DebugRequest("UPLOAD_SAVE", request);
		API.Post(request, account, GameServerAuthType.Session);
    }
	#endregion

	#region Callbacks

	private void OnUserIdChanged()
	{
    }

	/// <summary>
	/// On a failed reply, or a reply without both token and session, the account is unlinked and
	/// the callback runs. Otherwise there are three branches. With no local token, the server's
	/// account is adopted and persisted. With a matching token, the session is stored. With a
	/// different token, an account conflict is resolved. In the resolver branches the callback
	/// waits for the resolver to finish.
	/// </summary>
	private void OnLogin(GameServerResponse<LoginResponseDTO> response, Action callback)
	{
		DebugResponse("ON_LOGIN", response);
		if (response.status != GameServerResponseStatus.Ok)
		{
            if (ResourceManager.GetGeneralSettings().DebugLogin)
            {
                Debug.Log("ON_LOGIN: response error");
            }

            _currentAccount.Unlink();
			callback();
            return;
		}

		RanchoBlastAnalyticsController.Instance.AccountEntered();

		_isOnline = true;

		var dto = response.responseData.data;

		if (string.IsNullOrEmpty(dto.token) || string.IsNullOrEmpty(dto.session))
        {
            if (ResourceManager.GetGeneralSettings().DebugLogin)
            {
                Debug.Log("ON_LOGIN: something went wrong");
            }
            AppUtils.LogToUnityServer(string.Format("On Login Error {0}", response.responseString));
            _currentAccount.Unlink();
            callback();
            return;
		}

        // Copies the groups, so later changes to the DTO do not affect the list.
        _ABTestGroupIds = new List<string>(dto.ab);

		if (string.IsNullOrEmpty(_currentAccount.Token))
        {
            if (ResourceManager.GetGeneralSettings().DebugLogin)
            {
                Debug.Log("ON_LOGIN: local token is absent");
            }
            _currentAccount = new GameServerAccount(dto);

	        GlobalStorageController.Instance.LocalStorage.SaveGameId(_currentAccount.Id);
	        GlobalStorageController.Instance.LocalStorage.SaveGameToken(_currentAccount.Token);

	        _conflictResolver.ResolveSaveConflictOnStart(_currentAccount, _ => callback());
            OnUserIdChanged();
            return;
        }

		// Same token: the session is attached. Save resolution runs only when the account is not
		// yet synchronized.
		if (_currentAccount.Token.Equals(dto.token))
        {
            if (ResourceManager.GetGeneralSettings().DebugLogin)
            {
                Debug.Log("ON_LOGIN: tokens identical");
            }

            _currentAccount.SetLinked(dto.session);
			_currentAccount.SetAB(dto.ab);

            if (_currentAccount.IsSynchronized())
            {
                if (ResourceManager.GetGeneralSettings().DebugLogin)
                {
                    Debug.Log("ON_LOGIN: already synchronized");
                }
                callback();
                return;
            }

            GlobalStorageController.Instance.LocalStorage.SaveGameId(_currentAccount.Id);
            GlobalStorageController.Instance.LocalStorage.SaveGameToken(_currentAccount.Token);

            _conflictResolver.ResolveSaveConflictOnStart(_currentAccount, _ => callback());
			return;
		}
		else
        {
            if (ResourceManager.GetGeneralSettings().DebugLogin)
            {
                Debug.Log("ON_LOGIN: tokens different");
            }
            _currentAccount.Unlink();
            // Keeps the server's account as the conflicting one. The local account stays unlinked
            // while the resolver decides.
            _conflictAccount = new GameServerAccount(dto);
            _conflictResolver.ResolveAccountConflictOnStart(_currentAccount, _conflictAccount, dto.reason, _ => callback());
        }
	}

	/// <summary>
	/// On success the locally stored saves go to the current account through the normal upload
	/// path.
	/// </summary>
	private void OnLinkService(GameServerResponse response, GameServerAccount acc)
	{
		DebugResponse("ON_LINK_SERVICE", response);

		if (response.status == GameServerResponseStatus.Ok)
		{
            var data = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();
            UploadSave(data, _currentAccount);
		}
	}

	/// <summary>
	/// The callback runs before the timer update. A non-Ok reply yields a result whose error flag
	/// is set and which has no response.
	/// </summary>
	private void OnLoadSave(GameServerResponse<SaveLoadRespDTO> response, Action<SaveLoadResult> callback)
	{
		DebugResponse("ON_LOAD_SAVE", response);

	    if (response.status == GameServerResponseStatus.Ok)
        {
            var dto = response.responseData.data;
            callback(new SaveLoadResult { response = dto });
            _gsTimer.UpdateServerTS(dto.ts);
            return;
        }

        callback(new SaveLoadResult { error = true});
	}

    /// <summary>
    /// The pending slot is cleared first, whatever the outcome, so the next upload can start.
    /// </summary>
    private void OnUploadSave(GameServerResponse<SaveUploadRespDTO> response, GameServerAccount account)
	{
		DebugResponse("ON_UPLOAD_SAVE", response);
		account.PendingSaveUpload = null;

		if (response.status == GameServerResponseStatus.Ok)
		{
			var date = response.responseData.data.date;
			account.SaveDate = date;
			
			if (account.DelayedSaveUpload != null)
			{
				account.PendingSaveUpload = account.DelayedSaveUpload;
				account.DelayedSaveUpload = null;
				// The delayed save captured the older SaveDate when it was created, so it is
				// rebased on the date just confirmed before being sent.
				account.PendingSaveUpload.previous = account.SaveDate;
				UploadPendingSave(account);
			}

			_gsTimer.UpdateServerTS(date);
            GlobalStorageController.Instance.LocalStorage.SetLastSaveDate(date);
            return;
        }

		// Game error code 100 is handled as a save mismatch. The waiting upload is dropped and
		// mismatch resolution starts. Other failures only leave the pending slot empty.
		if (response.status == GameServerResponseStatus.GameError && response.responseData.code == 100)
		{
			// mismatch, resolve conflict
			account.DelayedSaveUpload = null;
            _conflictResolver.ResolveSaveConflictOnMismatch(account, _ => { });
		}
	}

    /// <summary>
    /// Reschedules first, so the cycle continues even after a failed check. On success, the next
    /// in-app purchase is validated and subscribers get the parsed data before the timer is
    /// updated.
    /// </summary>
    private void OnCheckServer(GameServerResponse response)
    {
		DebugResponse("ON_STATE_CHECK", response);
		if (IsAutoCheckerEnabled)
		{
			NextCheckTime = Time.time + AutoCheckerInterval;
		}

        _isOnline = response.status == GameServerResponseStatus.Ok;
		if (response.status == GameServerResponseStatus.Ok)
		{
			var checkData = ParseCheckData(response);
			ValidateNextIAP();

			if (OnGetServerCheckData != null)
			{
				OnGetServerCheckData(checkData);
			}
			_gsTimer.UpdateServerTS(checkData.ts);
		}
    } 

	private void OnSendFBRequest(string path, GameServerResponse response, Action<GameServerResponse> callback)
	{
		DebugResponse("ON_FB_RESPONSE_" + path, response);
		if (callback != null)
		{
            callback(response);
		}
	}

	/// <summary>
	/// An Ok reply without data counts as Failed. With data, the "test" flag chooses Test over
	/// Success. Any non-Ok status gives Error. Nothing runs when callback is null.
	/// </summary>
	private void OnValidatePurchase(GameServerResponse response, Action<ValidationResult> callback)
	{
		DebugResponse("ON_VALIDATE_RECEIPT", response);

		if (callback != null)
		{
			if (response.status == GameServerResponseStatus.Ok)
			{
				var receipt = string.Empty;
				var testMode = false;

                if (response.data != null)
                {
                    receipt = response.data["id"];
                    testMode = response.data["test"].AsBool;

                    if (ResourceManager.GetGeneralSettings().DebugIAP)
                    {
                        Debug.Log("Received transaction id = " + receipt + " " + testMode);
                    }

                    callback(testMode ? ValidationResult.Test : ValidationResult.Success);
                }
                else
                {
                    callback(ValidationResult.Failed);
                }
            }
            else
			{
				callback(ValidationResult.Error);
			}
		}
	}

	/// <summary>
	/// The new session is applied only when sid still equals the current session id and the account
	/// is authorized. A reply to a request made under an older session therefore cannot replace a
	/// newer one.
	/// </summary>
	private void OnTrackEventOffline(GameServerResponse<TrackOfflineEventResponseDTO> response, string sid, Action<GameServerResponseStatus> callback)
	{
        DebugResponse("ON_TRACK_OFFLINE_EVENT", response);
	    callback(response.status);

		if (response.status == GameServerResponseStatus.Ok 
         && response.responseData.data != null 
         && sid.Equals(GetCurrentSessionId()))
		{
			var newSid = response.responseData.data.session;
            if (!string.IsNullOrEmpty(newSid) && _currentAccount.IsAuthorized(GameServerAuthType.Session))
            {
                _currentAccount.UpdateSessionId(newSid);
            }
		}
	}

	/// <summary>
	/// A non-Ok response yields default(CheckData).
	/// </summary>
	private CheckData ParseCheckData(GameServerResponse response)
	{
		var checkData = default(CheckData);
		if (response.status == GameServerResponseStatus.Ok)
		{
			checkData.tempPaymentsArray = response.data["payments"].AsArray;
			checkData.requestsCount = response.data["requests"].AsInt;
			checkData.giftsCount = response.data["gifts"].AsInt;
			checkData.ts = ParseLongFixed(response.data["ts"]);
		}
		return checkData;
	}

	/// <summary>
	/// A failed parse leaves the out value at 0, so null or "abc" returns 0.
	/// </summary>
	private long ParseLongFixed(string s)
	{
		long result;
		long.TryParse(s, out result);
		return result;
	}

	#endregion

	#region Request DTO

	/// <summary>
	/// Service identities are added only when non-null and the token only when non-empty. A first
	/// login sends no token, and OnLogin's "local token is absent" branch then adopts the server's
	/// account.
	/// </summary>
	private JSONObject GetLoginPostData(string gameToken, UserAccountData uaData)
	{
		var login = new JSONObject();
        if (uaData.FBToken != null)
            login.AddFieldEscaped("facebook", uaData.FBToken);
        if (uaData.GooglePlayId != null)
            login.AddFieldEscaped("gplay", uaData.GooglePlayId);
        if (uaData.GameCenterId != null)
            login.AddFieldEscaped("gamecenter", uaData.GameCenterId);
        if (!string.IsNullOrEmpty(gameToken))
            login.AddFieldEscaped("token", gameToken);
        login.AddFieldEscaped("device", AppUtils.GetDeviceId());
        login.AddFieldEscaped("platform", AppUtils.GetCurrentPlatform());
        login.AddFieldEscaped("version", AppUtils.GetMobileOSVersion());
        login.AddFieldEscaped("name", AppUtils.GetDeviceModel());
        login.AddFieldEscaped("daid", AppUtils.GetAdvertisingId());
        login.AddFieldEscaped("locale", Language.CurrentLanguage().ToString().ToLower());
		login.AddFieldEscaped("params", "AID=" + AppUtils.GetAdvertisingId());
        login.AddFieldEscaped("referrer", AppUtils.GetInstallReferrer());
        login.AddFieldEscaped("gv", Application.version);
        // Current time in milliseconds.
        login.AddField("time", DateTimeUtils.GetCurrentTimeInMs());
        login.AddField("resolution", AppUtils.GetScreenResolutionString());
		return login;
	}

	/// <summary>
	/// Maps the service name to the matching identity. Any other name, or an empty identity,
	/// returns null.
	/// </summary>
	private JSONObject GetLinkServicePostData(UserAccountData uaData, string service)
	{
		string token;
		switch (service)
		{
			case "facebook":
				token = uaData.FBToken;
				break;
			case "gplay":
				token = uaData.GooglePlayId;
				break;
			case "gamecenter":
				token = uaData.GameCenterId;
				break;
			default:
                token = string.Empty;
				break;
		}

		if (string.IsNullOrEmpty(token))
		{
			return null;
		}

		var postData = new JSONObject(JSONObject.Type.OBJECT);
		postData.AddField("service", service);
		postData.AddField("token", token);
		return postData;
    }

    /// <summary>
    /// Keeps a single upload in flight. If saves A, B and C arrive while A is sending, B waits as
    /// the delayed save and C then replaces B, so C is sent after A. Previous is the last confirmed
    /// save date.
    /// </summary>
    private SaveUploadDTO GetUploadSavePostData(GameServerAccount account, SaveUserData data)
	{
		var dto = new SaveUploadDTO();
		dto.state = data;
		dto.lang = Language.CurrentLanguage().ToString().ToLower();
		dto.previous = account.SaveDate;

        if (account.PendingSaveUpload != null)
        {
			account.DelayedSaveUpload = dto;
			return null;
		}

		account.PendingSaveUpload = dto;
		return dto;
    }

	private JSONObject GetFBNotificationPostData(string key, int timeInSeconds = 0)
	{
		var postData = new JSONObject(JSONObject.Type.OBJECT);
		postData.AddField("template", key);
		if (timeInSeconds > 0)
		{
			postData.AddField("timeout", timeInSeconds);
		}
		return postData;
	}
    #endregion

    #region FB Payments

    private void ConsumeFBPayments()
	{
    }

    private List<string> GetFBPaymentIds()
    {
		return null;
    }

    private void OnNewFBPaymentsReceived(JSONArray paymentsData)
    {
    }

    /// <summary>
    /// Runs after each successful state check. Does nothing when no IapController exists yet.
    /// </summary>
    private void ValidateNextIAP()
    {
		if (!IapController.HasInstance)
        	return;

        var paymentSystem = IapController.Instance.PaymentSystem as MobileStorePaymentSystem;
		paymentSystem.ValidateNext();
    }

	#endregion

	#region delegates

	/// <summary>
	/// Invoked after each successful state check with the parsed counts, payments and timestamp.
	/// </summary>
	public Action<CheckData> OnGetServerCheckData;

	#endregion
#endregion
}
