/*
 * Decides whether the local save or the server save wins, for start, check, mismatch and
 * account-conflict entry points. Each entry wraps its inputs in a ConflictCase with a resolver
 * behaviour and passes it to ResolveSaveConflict. That method loads the server save, then either
 * settles the case at once, returns silently to defer it, or opens a popup for the player.
 * OnConflictResolved, or OnAccountConflictResolved for account cases, stores the server date,
 * uploads or applies saves, reloads the garden if needed and then calls the callback.
 */
using System;
using Assets.Scripts.Cutscene;
using RanchoBlastAnalytics;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SavesConflictResolver
{
	/// <summary>
	/// Start, check and account cases use _onLoginResolver, and only the mismatch case uses
	/// _onMismatchResolver. Their GetResolvingStatus and GetAutoMergeBehaviour results steer
	/// ResolveSaveConflict.
	/// </summary>
	private BaseResolverBehaviour _onLoginResolver = new OnStartResolverBehaviour();
	private BaseResolverBehaviour _onMismatchResolver = new OnMismatchResolverBehaviour();

	/// <summary>
	/// Set from the behaviour when a resolution begins and set to Resolved when one finishes. On
	/// the GameStart scene, any value other than Resolved blocks new requests.
	/// </summary>
	public ResolveStatus CurrentResolveStatus { get; private set; }

	public void ResolveSaveConflictOnStart(GameServerAccount userAccount, Action<ResolveResult> callback)
	{
		if (ResourceManager.GetGeneralSettings().DebugLogin)
		{
			Debug.Log("ResolveSaveConflictOnStart");
		}

		// Only this entry sets IsInitialConflictCase, which turns on the shortcut that compares
		// dates and sync data.
		var cc = new ConflictCase
		{
			account = userAccount,
			callback = callback,
			behaviour = _onLoginResolver,
			IsInitialConflictCase = true
		};

		ResolveSaveConflict(cc);
	}

	public void ResolveSaveConflictCheck(GameServerAccount userAccount, Action<ResolveResult> callback)
	{
		if (ResourceManager.GetGeneralSettings().DebugLogin)
		{
			Debug.Log("ResolveSaveConflictCheck");
		}

		// Uses the same behaviour as the start entry, but without the initial-case shortcut.
		var cc = new ConflictCase
		{
			account = userAccount,
			callback = callback,
			behaviour = _onLoginResolver
		};

		ResolveSaveConflict(cc);
	}

	public void ResolveSaveConflictOnMismatch(GameServerAccount userAccount, Action<ResolveResult> callback)
	{
		if (ResourceManager.GetGeneralSettings().DebugLogin)
		{
			Debug.Log("ResolveSaveConflictOnMismatch");
		}

		var cc = new ConflictCase
		{
			account = userAccount,
			callback = callback,
			behaviour = _onMismatchResolver
		};

		ResolveSaveConflict(cc);
	}

	public void ResolveAccountConflictOnStart(GameServerAccount userAccount, GameServerAccount conflictAccount,
		string reason, Action<ResolveResult> callback)
	{
		if (ResourceManager.GetGeneralSettings().DebugLogin)
		{
			Debug.Log("ResolveAccountConflictOnStart");
		}

		// Also carries the other account and the reason, which OnAccountConflictResolved needs to
		// link or switch accounts.
		var cc = new AccountsConflictCase
		{
			account = userAccount,
			callback = callback,
			behaviour = _onLoginResolver,
			conflictAccount = conflictAccount,
			reason = reason
		};

		ResolveSaveConflict(cc);
	}

	private void ResolveSaveConflict(ConflictCase cc)
	{
		var currentScene = SceneLoader.GetActiveScene();
		// While a resolution is not Resolved on GameStart, a new request is dropped, not queued.
		if (currentScene.name == "GameStart" && CurrentResolveStatus != ResolveStatus.Resolved)
		{
			Debug.Log("[ResolveSaveConflict]: START_SCENE ResolveStatus != Resolved");
			return;
		}

		// No resolution runs while the match-3 scene ToyToyScene is active.
		if (SceneLoader.GetActiveScene().name == "ToyToyScene")
		{
			Debug.Log("[ResolveSaveConflict]: MATCH3_SCENE return");
			return;
		}

		// The status is set before the asynchronous load, so GameStart requests arriving meanwhile
		// are blocked.
		CurrentResolveStatus = cc.behaviour.GetResolvingStatus();

		GameServer.Instance.LoadSave(cc.GetSyncAccount(), serverSave =>
		{
			// Local state is read when the response arrives, not when the request was sent.
			cc.localState = GlobalStorageController.Instance.LocalStorage.GetLocalSaves(false);
			cc.serverSave = serverSave;

			// A failed load, or a response without state, keeps the local saves; a missing local
			// state takes the server save.
			if (serverSave.error)
			{
				OnConflictResolved(cc, ResolveResult.KeepLocalSaves);
				return;
			}

			if (serverSave.response.state == null)    // Response not containing save data
			{
				OnConflictResolved(cc, ResolveResult.KeepLocalSaves);
				return;
			}

			if (cc.localState == null)
			{
				OnConflictResolved(cc, ResolveResult.GetServerSaves);
				return;
			}

			if (cc.IsInitialConflictCase)
			{
				// An equal last save time and server date, or an equal level and SavedCoins,
				// counts as already in sync.
				if (cc.localState.userData.lastSaveTime == serverSave.response.date 
					|| IsSyncDataMatch(cc.localState, serverSave.response.state))
				{
					OnConflictResolved(cc, ResolveResult.KeepLocalSaves);
					return;
				}
			}

			// Under AutoMergeOnMainDataMatch, equal level, coins and stars keep the local saves,
			// for example level 12, 500 coins and 30 stars on both sides.
			if (cc.behaviour.GetAutoMergeBehaviour() == ResolveAutoMergeBehaviour.AutoMergeOnMainDataMatch)
			{
				if (IsSavesMainDataMatch(cc.localState, serverSave.response.state))
				{
					OnConflictResolved(cc, ResolveResult.KeepLocalSaves);
					return;
				}
			}

			if (!(cc is AccountsConflictCase))
			{
				// Account cases skip this check. The same non-empty device id plus the same
				// progress CreateTime is treated as the same save line, so the local saves are
				// kept.
				if (!string.IsNullOrEmpty(cc.localState.deviceUniqueId)
				    && cc.localState.deviceUniqueId == serverSave.response.state.deviceUniqueId
				    && cc.localState.progressData != null
				    && serverSave.response.state.progressData != null
				    && cc.localState.progressData.CreateTime == serverSave.response.state.progressData.CreateTime)
				{
					if (ResourceManager.GetGeneralSettings().DebugLogin)
					{
						Debug.Log("ResolveSaveConflict deviceUniqueId == cc.localState.deviceUniqueId");
					}

					OnConflictResolved(cc, ResolveResult.KeepLocalSaves);
					return;
				}
			}

			// Past this point the player must choose. If FUE, actions, a starting quest or a
			// loading queue is busy, the method returns without calling back and the status stays
			// unresolved, so a later call must retry.
			if (ActionManager.HasInstance)
			{
				if (ActionManager.Instance.IsFUERunning)
				{
					Debug.Log("Need solve Save Conflict, wait ActionManager finish FUE");
					return;
				}

				if (ActionManager.Instance.IsRunning)
				{
					Debug.Log("Need solve Save Conflict, wait ActionManager finish actions");
					return;
				}
			}

			if (UIMainController.Instance.HasWindow("Journal"))
			{
				var questWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
				if (questWindow.questJournal.IsStartingQuest)
				{
					Debug.Log("Need solve Save Conflict, wait Quest complete");
					return;
				}
			}

			if (SceneLoader.Instance.IsLoadingQueue)
			{
				Debug.Log("Need solve Save Conflict, wait loading queue");
				return;
			}

			if (ResourceManager.GetGeneralSettings().DebugLogin)
			{
				Debug.Log("[GameServer.LoadSave.callback]: ShowResolvePopup");
			}
			
			ShowResolvePopup(cc);
		});
	}

	private void OnConflictResolved(ConflictCase cc, ResolveResult result)
	{
		if (ResourceManager.GetGeneralSettings().DebugLogin)
		{
			Debug.Log("OnConflictResolved: result: " + result);
		}

		// Account cases are forwarded first, so everything below applies only to plain save
		// conflicts.
		var acc = cc as AccountsConflictCase;
		if (acc != null)
		{
			OnAccountConflictResolved(acc, result);
			return;
		}

		CurrentResolveStatus = ResolveStatus.Resolved;
		if (!cc.serverSave.error)
		{
			// With no server state, the response ts becomes SaveDate; otherwise the save date
			// does.
			cc.account.SaveDate = cc.serverSave.response.state == null ?
				cc.serverSave.response.ts : cc.serverSave.response.date;
		}

		if (result == ResolveResult.KeepLocalSaves)
		{
			// Local saves are uploaded only when they exist and the load succeeded; the callback
			// fires in either case.
			if (cc.localState != null && !cc.serverSave.error)
			{
				cc.localState.progressData.UpdateSyncValue();
				GameServer.Instance.UploadSave(cc.localState, cc.account);
			}
			cc.callback(ResolveResult.KeepLocalSaves);
		}
		else
		{
			// This branch relies on the response state being non-null and error-free, which holds
			// because ResolveSaveConflict only chooses server saves after those checks.
			cc.serverSave.response.state.progressData.UpdateSyncValue();
			GlobalStorageController.Instance.LocalStorage.SaveUserProgress(cc.serverSave.response.state);
			GlobalStorageController.Instance.LocalStorage.SetLastSaveDate(cc.serverSave.response.date);

			// Outside GameStart, the garden is reloaded and the callback waits for OnGardenLoaded;
			// on GameStart it fires at once.
			if (SceneLoader.GetActiveScene().name != "GameStart")
			{
				GameController.Instance.OnGardenLoaded = () => 
				{
					GameController.Instance.EnableCharacters(false);
					cc.callback(ResolveResult.GetServerSaves);
				};
				// Staged actions are cleared and the running flag is dropped before the reload.
				ActionManager.Instance.StageQueue.Clear();
				ActionManager.Instance.IsRunning = false;
				SceneLoader.Instance.LoadGarden();
				GameController.Instance.Reset();
			}
			else
			{
				cc.callback(ResolveResult.GetServerSaves);
			}
		}
	}

	private void OnAccountConflictResolved(AccountsConflictCase acc, ResolveResult result)
	{
		CurrentResolveStatus = ResolveStatus.Resolved;
		if (!acc.serverSave.error)
		{
			acc.conflictAccount.SaveDate = acc.serverSave.response.state == null ?
				acc.serverSave.response.ts : acc.serverSave.response.date;
		}

		if (result == ResolveResult.KeepLocalSaves)
		{
			// Keeping local saves links the conflicting account with the given reason; unlike the
			// plain case, no save is uploaded here.
			GameServer.Instance.LinkService(acc.conflictAccount, acc.reason);
			if (acc.localState != null && !acc.serverSave.error)
			{
				acc.localState.progressData.UpdateSyncValue();
			}
			acc.callback(ResolveResult.KeepLocalSaves);
		}
		else
		{
			// The game switches to the conflicting account before that account's save is written
			// locally.
			GameServer.Instance.ChangeAccount(acc.conflictAccount);

			acc.serverSave.response.state.progressData.UpdateSyncValue();
			GlobalStorageController.Instance.LocalStorage.SaveUserProgress(acc.serverSave.response.state);
			GlobalStorageController.Instance.LocalStorage.SetLastSaveDate(acc.serverSave.response.date);

			if (SceneLoader.GetActiveScene().name != "GameStart")
			{
				GameController.Instance.OnGardenLoaded = () => 
				{
					GameController.Instance.EnableCharacters(false);
					acc.callback(ResolveResult.GetServerSaves);
				};
				ActionManager.Instance.StageQueue.Clear();
				ActionManager.Instance.IsRunning = false;
				SceneLoader.Instance.LoadGarden();
				GameController.Instance.Reset();
			}
			else
			{
				acc.callback(ResolveResult.GetServerSaves);
			}
		}
	}

	private bool IsSavesMainDataMatch(SaveUserData localSaves, SaveUserData serverSaves)
	{
		var serverLevel = serverSaves.progressData.Match3Level;
		var localLevel = localSaves.progressData.Match3Level;
		var serverCoins = serverSaves.progressData.Coins;
		var localCoins = localSaves.progressData.Coins;
		var serverStars = serverSaves.progressData.Stars;
		var localStars = localSaves.progressData.Stars;

		var condition = serverLevel == localLevel && serverCoins == localCoins && serverStars == localStars;
		return condition;
	}
	
	/// <summary>
	/// Compares SavedCoins rather than Coins and ignores stars; it is used only for initial cases.
	/// </summary>
	private bool IsSyncDataMatch(SaveUserData localSaves, SaveUserData serverSaves)
	{
		var serverLevel = serverSaves.progressData.Match3Level;
		var localLevel = localSaves.progressData.Match3Level;
		var serverCoins = serverSaves.progressData.SavedCoins;
		var localCoins = localSaves.progressData.SavedCoins;

		var condition = serverLevel == localLevel && serverCoins == localCoins;
		return condition;
	}

	private SavesMainData GetSaveMainData(SaveUserData saves)
	{
		var mainData = new SavesMainData
		{
			level = saves.progressData.Match3Level,
			coins = saves.progressData.Coins,
			stars = saves.progressData.Stars
		};
		return mainData;
	}

	private void ShowResolvePopup(ConflictCase cc)
	{
		SavesMainData localMainData = GetSaveMainData(cc.localState);
		SavesMainData serverMainData = GetSaveMainData(cc.serverSave.response.state);
		var localLevel = localMainData.level;
		var localCoins = localMainData.coins;
		
		var win =  UIMainController.Instance.GetWindow<UISavesResolver>("SavesResolverWindow");
		win.OpenWindow();
		win.SetMainData(localMainData, serverMainData);
		win.BringToTheForeground();
		
		win.SelectCallBack = (bool stayCurrentSaves) =>
		{
			// The statuses compare the chosen side with the local values, so keeping the local
			// saves always yields equal and equal.
			var saves = !stayCurrentSaves ? serverMainData : localMainData;

			var isServerDepositor = !stayCurrentSaves ?
				cc.serverSave.response.state.iapData.IAPHistory.IsDepositor() : cc.localState.iapData.IAPHistory.IsDepositor();

			var coinsStatisticsStatus = String.Empty;
			var levelStakisticsStatus = String.Empty;

			if (saves.coins == localCoins)
			{
				coinsStatisticsStatus = "equal";
			}
			else
			{
				// For example, chosen server coins of 300 against 500 local give lower, and 700
				// give higher.
				coinsStatisticsStatus = saves.coins <= localCoins ? "lower" : "higher";
			}

			if (saves.level == localLevel)
			{
				levelStakisticsStatus = "equal";
			}
			else
			{
				levelStakisticsStatus = saves.level <= localLevel ? "lower" : "higher";
			}
				
			// The resolution is applied before TrackUnsync is sent, so analytics fires after the
			// saves are applied or the reload has started.
			OnConflictResolved(cc, stayCurrentSaves ? ResolveResult.KeepLocalSaves : ResolveResult.GetServerSaves);
			RanchoBlastAnalyticsController.Instance.TrackUnsync(localMainData, saves, coinsStatisticsStatus, levelStakisticsStatus, isServerDepositor);
		};
	}
}
