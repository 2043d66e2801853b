/*
 * Keeps per-achievement progress, turns gameplay and shop events into progress updates, and shows
 * unlock popups. Achievement definitions come from the achievements settings. Init calls
 * ResetProgress, which builds one Achievement per definition through GetOrCreateAchievement. Each
 * is seeded from its saved ProgressData record, and its OnUpdate is wired to persist and broadcast
 * changes. Track* methods feed AddAchievementProgress, which changes ProgressRaw so the nested
 * Achievement recomputes its tier and completion. An unlock is shown at once when the UI allows
 * it, or queued in _deferedQueue and drained later by a single coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Match3Engine;
using UnityEngine;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;

public class Achievements : MonoSingleton<Achievements>
{
	public static event Action OnAchievementsReset;

	public static event Action<Achievements.Achievement> OnChangeAchievementProgress;

	/// <summary>
	/// Raised only from AddAchievementProgress when a tier is reached or the achievement completes;
	/// Init subscribes OpenAchievementUnlockedPopup to it.
	/// </summary>
	public event Action<Achievements.Achievement> OnAchievementUnlocked;

	/// <summary>
	/// Returns a fresh list built from the dictionary values, or an empty list when there is no
	/// instance or it has not been initialised, so callers can iterate without null checks.
	/// </summary>
	public static List<Achievements.Achievement> GetAchievementsList()
	{
		if (MonoSingleton<Achievements>.Instance != null && MonoSingleton<Achievements>.Instance._achievements != null)
		{
			return MonoSingleton<Achievements>.Instance._achievements.Values.ToList<Achievements.Achievement>();
		}
		return new List<Achievements.Achievement>();
	}

	/// <summary>
	/// True when any achievement has reached a tier that Notify has not yet acknowledged, which is
	/// what HasNotify compares.
	/// </summary>
	public static bool HasNewAchievements()
	{
		if (MonoSingleton<Achievements>.HasInstance)
		{
			foreach (KeyValuePair<int, Achievements.Achievement> keyValuePair in MonoSingleton<Achievements>.Instance._achievements)
			{
				if (keyValuePair.Value.HasNotify)
				{
					return true;
				}
			}
		}
		return false;
	}

	public static int GetAchievementsCount()
	{
		if (MonoSingleton<Achievements>.Instance == null)
		{
			return 0;
		}
		return MonoSingleton<Achievements>.Instance._achievements.Count;
	}

	public static int GetCompletedAchievementsCount()
	{
		if (MonoSingleton<Achievements>.Instance == null)
		{
			return 0;
		}
		return MonoSingleton<Achievements>.Instance._achievements.Count((KeyValuePair<int, Achievements.Achievement> pair) => pair.Value.Complete);
	}

	private static Achievements.AchievementData[] GetAchievementsDataList()
	{
		return ResourceManager.GetAchievementsSettings().AchievementsList;
	}

	/// <summary>
	/// Linear search of the settings array by Id; yields null when no definition matches, which
	/// GetOrCreateAchievement relies on.
	/// </summary>
	private static Achievements.AchievementData GetAchievementData(AchievementId Id)
	{
		return Array.Find<Achievements.AchievementData>(Achievements.GetAchievementsDataList(), (Achievements.AchievementData x) => x.Id == Id);
	}

	/// <summary>
	/// ResetProgress must run after the event subscriptions so the dictionary and queue exist
	/// before any tracked event arrives.
	/// </summary>
	protected override void Init()
	{
		base.Init();
		SessionAssistant.OnSessionStart += this.OnBlastLevelStart;
		SlotForChip.OnMatchTiles += this.TrackMatchTiles;
		this.ResetProgress();
		this.OnAchievementUnlocked += this.OpenAchievementUnlockedPopup;
	}

	/// <summary>
	/// Stopping coroutines ends any running popup drain, and the fresh dictionary drops the old
	/// Achievement objects together with their OnUpdate handlers. Each configured id is then
	/// rebuilt from saved progress.
	/// </summary>
	public void ResetProgress()
	{
		base.StopAllCoroutines();
		this._achievements = new Dictionary<int, Achievements.Achievement>();
		this._deferedQueue = new Queue<Achievements.Achievement>();
		IEnumerable<AchievementId> enumerable = from x in Achievements.GetAchievementsDataList()
		select x.Id;
		foreach (AchievementId id in enumerable)
		{
			this.GetOrCreateAchievement(id);
		}
		EventHelper.SafeCall(Achievements.OnAchievementsReset);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		SessionAssistant.OnSessionStart -= this.OnBlastLevelStart;
		SlotForChip.OnMatchTiles -= this.TrackMatchTiles;
	}

	/// <summary>
	/// The Complete and TaskIndex snapshots taken before the change are compared afterwards. For
	/// example, crossing the first of two tiers raises TaskIndex from 0 to 1, and the unlock event
	/// fires even though the achievement is not complete. Completed achievements take no further
	/// progress.
	/// </summary>
	private void AddAchievementProgress(AchievementId id, int addProgress)
	{
		Achievements.Achievement orCreateAchievement = this.GetOrCreateAchievement(id);
		bool complete = orCreateAchievement.Complete;
		int taskIndex = orCreateAchievement.TaskIndex;
		if (!orCreateAchievement.Complete)
		{
			// Bit mode ORs in a mask, so reporting the same index twice leaves the count
			// unchanged; otherwise the amount is added.
			if (orCreateAchievement.BitProgress)
			{
				// Assigning ProgressRaw runs Update only when the value actually changes, which
				// recomputes state, writes storage and raises the progress event.
				orCreateAchievement.ProgressRaw |= addProgress;
			}
			else
			{
				orCreateAchievement.ProgressRaw += addProgress;
			}
		}
		if ((!complete && orCreateAchievement.Complete) || taskIndex < orCreateAchievement.TaskIndex)
		{
			Action<Achievements.Achievement> onAchievementUnlocked = this.OnAchievementUnlocked;
			if (onAchievementUnlocked != null)
			{
				onAchievementUnlocked(orCreateAchievement);
			}
		}
	}

	/// <summary>
	/// Upserts the saved record by id, replacing any existing entry with a new one built from the
	/// current counters.
	/// </summary>
	private void WriteAchivementToStorage(Achievements.Achievement achv)
	{
		int num = MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.Achievements.FindIndex((ProgressData.AchievementData x) => x.id == achv.Id);
		ProgressData.AchievementData item = new ProgressData.AchievementData
		{
			id = achv.Id,
			progress = achv.ProgressRaw,
			complete = achv.Complete,
			rewards = achv.Rewards,
			notices = achv.Notices
		};
		if (num == -1)
		{
			MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.Achievements.Add(item);
		}
		else
		{
			MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.Achievements[num] = item;
		}
	}

	private void InvokeAchievementChangeProgress(Achievements.Achievement achv)
	{
		Action<Achievements.Achievement> onChangeAchievementProgress = Achievements.OnChangeAchievementProgress;
		if (onChangeAchievementProgress != null)
		{
			onChangeAchievementProgress(achv);
		}
	}

	private void OnBlastLevelStart()
	{
		this._usedBoosters = 0;
	}

	/// <summary>
	/// Started by the garden-load callback; clearing _waitGardenLoad lets a later out-of-level
	/// unlock register a new callback.
	/// </summary>
	private void ProcessPopupsQueueOnGardenLoad()
	{
		this._waitGardenLoad = false;
		if (this._queueRoutineRef == null)
		{
			this._queueRoutineRef = base.StartCoroutine(this.PopupsQueueRoutine(2f));
		}
	}

	/// <summary>
	/// _queueRoutineRef keeps at most one drain coroutine running; calls made while one runs do
	/// nothing.
	/// </summary>
	public void ProcessPopupsQueue()
	{
		if (this._queueRoutineRef == null)
		{
			this._queueRoutineRef = base.StartCoroutine(this.PopupsQueueRoutine(0f));
		}
	}

	/// <summary>
	/// Drains the queue one popup at a time. It waits while ActionManager is busy, waits for the
	/// popup to fully close plus 0.1 s, and only then dequeues the next entry. If the popup window
	/// cannot be found, entries are still dequeued but nothing is shown. The reference is cleared
	/// at the end so a later call can start a new drain.
	/// </summary>
	private IEnumerator PopupsQueueRoutine(float delay = 0f)
	{
		if (this._deferedQueue.Count == 0)
		{
			this._queueRoutineRef = null;
		}
		else
		{
			if (delay > 0f)
			{
				yield return new WaitForSeconds(delay);
			}
			ActionManager actionManager = MonoSingleton<ActionManager>.Instance;
			UIAchievementUnlockedPopup achvPopup = UIMainController.Instance.GetWindow<UIAchievementUnlockedPopup>("AchievementUnlockedPopup");

			while (this._deferedQueue.Count > 0)
			{
				if (actionManager != null && (actionManager.IsRunning || actionManager.IsFUERunning))
				{
					yield return new WaitWhile(() => actionManager.IsRunning || actionManager.IsFUERunning);
				}
				if (achvPopup && !achvPopup.IsWindowCompletelyClosed())
				{
					yield return new WaitUntil(() => achvPopup.IsWindowCompletelyClosed());
					yield return new WaitForSeconds(0.1f);
				}
				else
				{
					Achievements.Achievement achv = this._deferedQueue.Dequeue();
					if (achvPopup)
					{
						achvPopup.SetData(achv);
						achvPopup.OpenPopup(null);
					}
				}
			}
			this._queueRoutineRef = null;
		}
		yield break;
	}

	/// <summary>
	/// Inside "Level_scene" with quests present, the popup opens immediately unless it is already
	/// open or ActionManager is busy, in which case the unlock is queued and the drain started.
	/// With no quests, the unlock is only queued. In any other scene it is queued, and one
	/// garden-load callback is registered.
	/// </summary>
	private void OpenAchievementUnlockedPopup(Achievements.Achievement achv)
	{
		if (SceneLoader.GetActiveScene().name == "Level_scene")
		{
			bool flag = GlobalStorageController.Instance.LocalStorage.GetLocalSaves(false).questData.quests.Count > 0;
			if (flag)
			{
				UIAchievementUnlockedPopup window = UIMainController.Instance.GetWindow<UIAchievementUnlockedPopup>("AchievementUnlockedPopup");
				ActionManager actionManager = MonoSingleton<ActionManager>.Instance;
				if (!window.IsWindowCompletelyClosed() || actionManager.IsRunning || actionManager.IsFUERunning)
				{
					this._deferedQueue.Enqueue(achv);
					this.ProcessPopupsQueue();
				}
				else
				{
					window.SetData(achv).OpenPopup(null);
				}
			}
			else
			{
				this._deferedQueue.Enqueue(achv);
			}
		}
		else
		{
			this._deferedQueue.Enqueue(achv);
			// Guards against registering a callback per unlock; one callback drains everything
			// queued before the garden loads.
			if (!this._waitGardenLoad)
			{
				this._waitGardenLoad = true;
				MonoSingleton<GameController>.Instance.AddActionOnGardenLoad(new Action(this.ProcessPopupsQueueOnGardenLoad));
			}
		}
	}

	/// <summary>
	/// Returns the cached instance if present. Otherwise it needs a settings entry for id and
	/// returns null without one; the callers here use the result directly, so the ids they pass
	/// must be configured. A missing storage record is created with default values first, so every
	/// configured achievement ends up with a saved entry.
	/// </summary>
	public Achievements.Achievement GetOrCreateAchievement(AchievementId id)
	{
		Achievements.Achievement achievement;
		if (!this._achievements.TryGetValue((int)id, out achievement))
		{
			Achievements.AchievementData achievementData = Achievements.GetAchievementData(id);
			if (achievementData == null)
			{
				return null;
			}
			int num = MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.Achievements.FindIndex((ProgressData.AchievementData x) => x.id == id);
			if (num == -1)
			{
				MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.Achievements.Add(new ProgressData.AchievementData
				{
					id = id
				});
				num = MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.Achievements.Count - 1;
			}
			ProgressData.AchievementData achievementData2 = MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.Achievements[num];
			achievement = new Achievements.Achievement(id, achievementData2.progress, achievementData2.complete, achievementData2.rewards, achievementData2.notices, achievementData);
			// The storage write is subscribed before the broadcast, so listeners of
			// OnChangeAchievementProgress see storage already updated.
			achievement.OnUpdate += this.WriteAchivementToStorage;
			achievement.OnUpdate += this.InvokeAchievementChangeProgress;
			this._achievements.Add((int)id, achievement);
		}
		return achievement;
	}

	/// <summary>
	/// Completed and incremental achievements keep their progress. ComputeState only moves
	/// _taskIndex forward, so tiers already reached stay reached after a reset.
	/// </summary>
	public void TryResetAchievement(AchievementId id)
	{
		Achievements.Achievement orCreateAchievement = this.GetOrCreateAchievement(id);
		if (!orCreateAchievement.Complete && !orCreateAchievement.Incremental)
		{
			orCreateAchievement.ProgressRaw = 0;
		}
	}

	public void TryCompleteOneShotAchievement(AchievementId id)
	{
		Achievements.Achievement orCreateAchievement = this.GetOrCreateAchievement(id);
		if (!orCreateAchievement.IsOneShot && ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.LogError("Try to complete not OneShot achievement!");
		}
		this.AddAchievementProgress(id, 1);
	}

	public void TryAddAchievementProgress(AchievementId id, int addProgress)
	{
		this.AddAchievementProgress(id, addProgress);
	}

	/// <summary>
	/// Amount parses data as an integer and adds it when non-zero. Index parses a bit position in
	/// 0..31 and ORs 1 &lt;&lt; n, so "3" adds mask 8. Default only completes
	/// LevelDoesntInterestMe. Each mode rejects the wrong progress kind with an error.
	/// </summary>
	public void TrackAchievementData(AchievementId id, string data, Achievements.TrackDataType dataType)
	{
		if (dataType != Achievements.TrackDataType.Default)
		{
			if (dataType != Achievements.TrackDataType.Amount)
			{
				if (dataType == Achievements.TrackDataType.Index)
				{
					Achievements.Achievement orCreateAchievement = this.GetOrCreateAchievement(id);
					if (!orCreateAchievement.BitProgress)
					{
						Debug.LogError("Try set index to non BitProgress achievement!");
						return;
					}
					else
					{
						int num = -1;
						int.TryParse(data, out num);
						if (num >= 0 && num <= 31)
						{
							this.AddAchievementProgress(id, 1 << num);
						}
						else
						{
							Debug.LogError("Try set invalid index to BitProgress achievement!");
						}
					}
				}
			}
			else
			{
				Achievements.Achievement orCreateAchievement2 = this.GetOrCreateAchievement(id);
				if (orCreateAchievement2.BitProgress)
				{
					Debug.LogError("Try add count to BitProgress achievement!");
					return;
				}
				else
				{
					int num2 = 0;
					int.TryParse(data, out num2);
					if (num2 != 0)
					{
						this.AddAchievementProgress(id, num2);
					}
				}
			}
		}
		else if (id == AchievementId.LevelDoesntInterestMe)
		{
			this.TryCompleteOneShotAchievement(id);
			return;
		}
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("TrackAchievementData:" + data);
		}
	}

	public void TrackTakeBooster(BoosterType type)
	{
	}

	/// <summary>
	/// Ignored once the session logic is finished. Each of the four bomb types sets its own bit in
	/// _usedBoosters. Once the mask reaches 15, every later bomb of these types in the same session
	/// adds another unit to UseAllBoosters.
	/// </summary>
	public void TrackExplodeBomb(object bomb)
	{
		if (SessionAssistant.logic.IsFinished)
		{
			return;
		}
		if (bomb is Match3Engine.BombLine)
		{
			this.AddAchievementProgress(AchievementId.Cidermania, 1);
			this._usedBoosters |= 1;
			if ((this._usedBoosters & 15) == 15)
			{
				this.AddAchievementProgress(AchievementId.UseAllBoosters, 1);
			}
		}
		else if (bomb is Match3Engine.BombCross)
		{
			this.AddAchievementProgress(AchievementId.UseCrossBomb, 1);
			this._usedBoosters |= 2;
			if ((this._usedBoosters & 15) == 15)
			{
				this.AddAchievementProgress(AchievementId.UseAllBoosters, 1);
			}
		}
		else if (bomb is Tornado)
		{
			this.AddAchievementProgress(AchievementId.UseTornado, 1);
			this._usedBoosters |= 4;
			if ((this._usedBoosters & 15) == 15)
			{
				this.AddAchievementProgress(AchievementId.UseAllBoosters, 1);
			}
		}
		else if (bomb is CannonBomb)
		{
			this._usedBoosters |= 8;
			if ((this._usedBoosters & 15) == 15)
			{
				this.AddAchievementProgress(AchievementId.UseAllBoosters, 1);
			}
		}
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("TrackExplodeBomb " + bomb.GetType());
		}
	}

	public void TrackBoosterUnlocked(BoosterType type)
	{
	}

	public void TrackBuyLives(int amount = 1)
	{
		this.AddAchievementProgress(AchievementId.BuyLive, amount);
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("TrackBuyLives " + amount);
		}
	}

	public void TrackBuyBooster(BoosterType type, int amount = 1)
	{
		// Only line, cross and tornado purchases count; other booster types are just logged.
		if (type == BoosterType.Bomb_line || type == BoosterType.Bomb_Cross || type == BoosterType.Tornado)
		{
			this.AddAchievementProgress(AchievementId.BuyBooster, amount);
		}
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("TrackBuyBooster " + type + " " + amount);
		}
	}

	public void TrackBuyCurrencyPack(SoftCurrencyType type, int amount = 1)
	{
		if (type == SoftCurrencyType.Coins)
		{
			this.AddAchievementProgress(AchievementId.BuyCoins, amount);
		}
		Debug.LogFormat("TrackBuyCurrencyPack {0} {1}", new object[]
		{
			type,
			amount
		});
	}

	public void TrackWinInTheDailyLottery()
	{
		this.AddAchievementProgress(AchievementId.WinPrize, 1);
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("TrackWinInTheDailyLottery ");
		}
	}

	public void TrackConnectToFacebook()
	{
		this.AddAchievementProgress(AchievementId.ConnectFacebook, 1);
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("TrackConnectToFacebook ");
		}
	}

	public void TrackInviteFriend()
	{
		this.AddAchievementProgress(AchievementId.InviteFriend, 1);
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("TrackInviteFriend ");
		}
	}

	public void TrackCollectHorseshoe(int amount = 1)
	{
		this.AddAchievementProgress(AchievementId.CollectHorseshoes, amount);
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("TrackCollectHorseshoe " + amount);
		}
	}

	public void TrackEarnGold(int amount = 1)
	{
		this.AddAchievementProgress(AchievementId.EarnGold, amount);
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("TrackEarnGold " + amount);
		}
	}

	public void TrackSetCustomLocObject(int amount = 1)
	{
		this.AddAchievementProgress(AchievementId.SetCustomisedObjects, amount);
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("TrackSetCustomLocObject " + amount);
		}
	}

	public void TrackMatchTiles(int amount = 1)
	{
		this.AddAchievementProgress(AchievementId.SmoothieMaster, amount);
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("TrackMatchTiles " + amount);
		}
	}

	/// <summary>
	/// Counts a completion only when the level differs from the last one recorded. Completing 5
	/// then 5 again counts once, while 5, 6, 5 counts three times.
	/// </summary>
	public void TrackLevelComplete(int level)
	{
		if (MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.LastLevelCompleted != level)
		{
			MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.LastLevelCompleted = level;
			this.AddAchievementProgress(AchievementId.CompleteBlast, 1);
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.Log("TrackLevelComplete " + level);
			}
		}
	}

	/// <summary>
	/// Checks the four clothing shop categories in order; the first category containing itemKey
	/// adds one unit and the loop stops, so an item counts once.
	/// </summary>
	public void TrackBuyNewCloth(string itemKey)
	{
		foreach (string text in Achievements.KatieClothes)
		{
			List<Shop.ShopItem> shopItems = MonoSingleton<Shop.ShopController>.Instance.GetShopItems(text);
			if (shopItems != null && shopItems.FindIndex((Shop.ShopItem x) => x.key == itemKey) != -1)
			{
				this.AddAchievementProgress(AchievementId.GetClothesKatie, 1);
				if (ResourceManager.GetGeneralSettings().DebugMode)
				{
					Debug.Log("TrackGetNewKatieCloth ");
				}
				break;
			}
		}
	}

	/// <summary>
	/// Keyed by the int value of AchievementId and rebuilt by ResetProgress.
	/// </summary>
	private Dictionary<int, Achievements.Achievement> _achievements;

	/// <summary>
	/// Unlocks waiting for a popup, in arrival order; filled by OpenAchievementUnlockedPopup and
	/// drained by PopupsQueueRoutine.
	/// </summary>
	private Queue<Achievements.Achievement> _deferedQueue;

	private bool _waitGardenLoad;

	private Coroutine _queueRoutineRef;

	/// <summary>
	/// Bit values that TrackExplodeBomb ORs into _usedBoosters as literals; MainBoosters is the
	/// mask of all four.
	/// </summary>
	private const int BombLine = 1;

	private const int BombCross = 2;

	private const int BombTornado = 4;

	private const int BombCannon = 8;

	private const int MainBoosters = 15;

	/// <summary>
	/// Reset to 0 at each session start by OnBlastLevelStart, so the all-boosters check covers a
	/// single session.
	/// </summary>
	private int _usedBoosters = -1;

	private static string[] KatieClothes = new string[]
	{
		"KatieHats",
		"KatieShoes",
		"KatieOverdress",
		"KatieAccessories"
	};

	/// <summary>
	/// Runtime state of one achievement. Progress moves through ordered tasks (tiers), while
	/// _rewards and _notices count how many reached tiers have been rewarded and acknowledged.
	/// </summary>
	public class Achievement
	{
		public event Action<Achievements.Achievement> OnUpdate;

		public AchievementId Id { get; private set; }

		/// <summary>
		/// In bit mode this is the number of set bits, so a raw value of 11 (binary 1011) reports
		/// 3.
		/// </summary>
		public int Progress
		{
			get
			{
				if (!this.BitProgress)
				{
					return this._progress;
				}
				return this.BitSetCount(this._progress);
			}
		}

		/// <summary>
		/// Internal so only this assembly can move progress; writing an unchanged value does not
		/// trigger Update.
		/// </summary>
		internal int ProgressRaw
		{
			get
			{
				return this._progress;
			}
			set
			{
				if (this._progress != value)
				{
					this._progress = value;
					this.Update();
				}
			}
		}

		public bool Complete
		{
			get
			{
				return this._complete;
			}
		}

		/// <summary>
		/// True only when completion coincides with _taskIndex having passed every task.
		/// </summary>
		public bool CompleteAll
		{
			get
			{
				return this._complete && this._taskIndex == this.TaskCount;
			}
		}

		public int TaskTarget
		{
			get
			{
				return this._taskTarget;
			}
		}

		public int TaskIndex
		{
			get
			{
				return this._taskIndex;
			}
		}

		public int Rewards
		{
			get
			{
				return this._rewards;
			}
		}

		public int Notices
		{
			get
			{
				return this._notices;
			}
		}

		public int TaskCount
		{
			get
			{
				if (this._data != null)
				{
					return this._data.Tasks.Length;
				}
				return 0;
			}
		}

		public bool Incremental
		{
			get
			{
				return this._data != null && this._data.Incremental;
			}
		}

		public bool BitProgress
		{
			get
			{
				return this._data != null && this._data.BitProgress;
			}
		}

		/// <summary>
		/// A single task with target 1, the shape TryCompleteOneShotAchievement expects.
		/// </summary>
		public bool IsOneShot
		{
			get
			{
				return this.TaskCount == 1 && this.TaskTarget == 1;
			}
		}

		/// <summary>
		/// _rewards below _taskIndex means at least one reached tier has not had its mail reward
		/// sent.
		/// </summary>
		public bool HasRewards
		{
			get
			{
				return this._rewards < this._taskIndex;
			}
		}

		public bool HasNotify
		{
			get
			{
				return this._notices < this._taskIndex;
			}
		}

		public Achievements.AchievementData Data
		{
			get
			{
				return this._data;
			}
		}

		/// <summary>
		/// The data argument must be non-null with a Tasks array, because ComputeState dereferences
		/// it. Saved counters are replayed through ComputeState to restore _taskIndex and
		/// _taskTarget.
		/// </summary>
		public Achievement(AchievementId id, int progress, bool complete, int rewards, int notices, Achievements.AchievementData data)
		{
			this.Id = id;
			this._progress = progress;
			this._complete = complete;
			this._rewards = rewards;
			this._notices = notices;
			this._data = data;
			this.ComputeState();
		}

		/// <summary>
		/// Sends the mail reward of the oldest unrewarded tier, using _rewards as the task index,
		/// then persists through OnUpdate; it does nothing once every reached tier is rewarded.
		/// </summary>
		public void Reward()
		{
			if (this._rewards >= this._taskIndex)
			{
				return;
			}
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.Log("RecieveRewards " + this.Id);
			}
			MonoSingleton<GameController>.Instance.AddMail(this._data.Tasks[this._rewards].MailRewardId);
			this._rewards++;
			Action<Achievements.Achievement> onUpdate = this.OnUpdate;
			if (onUpdate != null)
			{
				onUpdate(this);
			}
		}

		/// <summary>
		/// Acknowledges one reached tier per call, so HasNotify clears only after one call per
		/// tier.
		/// </summary>
		public void Notify()
		{
			if (this._notices >= this._taskIndex)
			{
				return;
			}
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.Log("NotifyAboutReward " + this.Id);
			}
			this._notices++;
			Action<Achievements.Achievement> onUpdate = this.OnUpdate;
			if (onUpdate != null)
			{
				onUpdate(this);
			}
		}

		/// <summary>
		/// Mail id of the tier currently being worked toward, or null once every task has been
		/// passed.
		/// </summary>
		public string GetTargetRewardMailId()
		{
			if (this.TaskIndex < this.TaskCount)
			{
				return this._data.Tasks[this.TaskIndex].MailRewardId;
			}
			return null;
		}

		public void Update()
		{
			this.ComputeState();
			Action<Achievements.Achievement> onUpdate = this.OnUpdate;
			if (onUpdate != null)
			{
				onUpdate(this);
			}
		}

		/// <summary>
		/// The last task's target is the completion threshold, and _taskIndex advances past each
		/// task whose target Progress meets. With targets [10, 50], progress 12 stops at index 1
		/// with target 50. Progress 52 passes index 1, is clamped to 50, and completes the
		/// achievement. In bit mode, targets are clamped to 1..31 because Progress counts bits.
		/// </summary>
		private void ComputeState()
		{
			if (this._data.Tasks.Length <= 0)
			{
				return;
			}
			int num = this._data.Tasks.Length;
			int num2 = this._data.Tasks[num - 1].Target;
			if (this.BitProgress)
			{
				num2 = Mathf.Clamp(num2, 1, 31);
			}
			while (this._taskIndex < num)
			{
				this._taskTarget = this._data.Tasks[this._taskIndex].Target;
				if (this.BitProgress)
				{
					this._taskTarget = Mathf.Clamp(this._taskTarget, 1, 31);
				}
				if (this.Progress < this._taskTarget)
				{
					break;
				}
				this._taskIndex++;
			}
			if (this.Progress > num2)
			{
				this._progress = num2;
			}
			if (!this._complete && this.Progress == num2)
			{
				this._complete = true;
			}
		}

		private int CalcBitProgress(int raw)
		{
			return this.BitSetCount(this._taskTarget & raw);
		}

		/// <summary>
		/// Parallel bit count: it sums bits in pairs, then nibbles, then bytes, and keeps the low
		/// six bits of the total.
		/// </summary>
		private int BitSetCount(int x)
		{
			x -= (x >> 1 & 1431655765);
			x = ((x & 858993459) + (x >> 2 & 858993459));
			x = (x + (x >> 4) & 252645135);
			x += x >> 8;
			x += x >> 16;
			return x & 63;
		}

		private int _progress;

		private int _taskTarget;

		private int _taskIndex;

		private int _rewards;

		private int _notices;

		private bool _complete;

		private Achievements.AchievementData _data;
	}

	/// <summary>
	/// Serialized definition from the achievements settings. Tasks are tiers in order, and the last
	/// task's target defines completion.
	/// </summary>
	[Serializable]
	public class AchievementData
	{
		[HideInInspector]
		public string Name;

		public AchievementId Id;

		public string GplayId;

		public string IosId;

		public string IconName;

		public bool Incremental;

		public bool BitProgress;

		public AchievementCup Cup;

		public Achievements.AchievementTask[] Tasks;
	}

	[Serializable]
	public class AchievementTask
	{
		public int Target;

		public string MailRewardId;
	}

	/// <summary>
	/// Selects how TrackAchievementData interprets its string argument.
	/// </summary>
	public enum TrackDataType
	{
		Default,
		Amount,
		Index
	}
}
