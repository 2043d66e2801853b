/*
 * Gathers gameplay, economy, quest, social and session events and sends each one as a named event
 * with a parameter dictionary to every IAnalyticsController component on the same GameObject; some
 * events also go straight to the DevToDev SDK through DevToDevAnalyticsController. The singleton
 * lives across scenes. Awake subscribes to GameController events, either at once or when
 * OnGameReady fires, and to the static Facebook login events. Init then finds the component
 * controllers, initialises them, checks for a new session and sends the first tutorial step. Each
 * custom event passes through TrackEvent, which stamps the last-activity time in PlayerPrefs; on
 * resume this time is compared with the stored session start to close long sessions. The quest
 * methods share four quest fields, so QuestStarted, BuildingCustomized, QuestCompleted,
 * LocationUnlocked and TrackQuestEvent depend on the order in which they are called.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using Match3Engine;
using UnityEngine;

namespace RanchoBlastAnalytics
{
    public class RanchoBlastAnalyticsController : MonoSingleton<RanchoBlastAnalyticsController>
    {
        /// <summary>
        /// Init overwrites this with GetComponents&lt;IAnalyticsController&gt;(), so the serialized
        /// value only counts before Init runs. CanTrack treats a null or empty array as having
        /// nowhere to send events.
        /// </summary>
        [SerializeField]
        private IAnalyticsController[] _analyticsControllers;

        /// <summary>
        /// Holds the first quest announced by QuestStarted. While it is set, a further QuestStarted
        /// goes into _nextQuest instead. Its only visible role is as a flag that is either set or
        /// null, and BuildingCustomized copies the chosen skin into it.
        /// </summary>
        private QuestEventData _startedQuest;
        /// <summary>
        /// Queued quest data. TrackQuestEvent moves it into _startedQuest as a clone and then
        /// clears it.
        /// </summary>
        private QuestEventData _nextQuest;
        /// <summary>
        /// Clone of the data from the latest QuestStarted. LocationUnlocked and BuildingCustomized
        /// write to it, and it supplies pass data and skin id for "event_quest" events.
        /// </summary>
        private QuestEventData _currentQuest;
        // used to recover last completed quest
        // because in some cases completed goes before analytics event
        private Quest _lastCompletedQuest;

        /// <summary>
        /// Time value from DateTimeUtils.GetCurrentTime(true) at the last TrackEvent.
        /// CheckForNewSession subtracts the session start from it and compares the result with 15 *
        /// 60.
        /// </summary>
        private int _lastEventTrackTimer;
        /// <summary>
        /// Limits the "balance" event to once per instance. Both SubscribeListeners and the
        /// ProgressLoaded handler can call TrackPlayerBalance.
        /// </summary>
        private bool _balanceTracked;
        /// <summary>
        /// PlayerPrefs key that caches the last live match-3 level, so Level can still answer
        /// before GameController and storage are ready.
        /// </summary>
        private const string KEY_SAVE_LEVEL_FOR_ANALYTICS = "LevelForAnalytics";
        /// <summary>
        /// Matched in Init against the IronSource advertiser id and Unity's device identifier to
        /// set IsQaDevice.
        /// </summary>
        private readonly string[] _testDevices =
        {
            "00000000-0000-0000-0000-000000000001",
            "00000000-0000-0000-0000-000000000002",
            "00000000-0000-0000-0000-000000000003",
            "00000000-0000-0000-0000-000000000004",
            "00000000-0000-0000-0000-000000000005",
            "00000000-0000-0000-0000-000000000006",
            "00000000-0000-0000-0000-000000000007",
            "00000000-0000-0000-0000-000000000008",
            "00000000-0000-0000-0000-000000000009",
            "00000000-0000-0000-0000-000000000010",
            "00000000-0000-0000-0000-000000000011",
            "00000000-0000-0000-0000-000000000012",
            "00000000-0000-0000-0000-000000000013",
            "00000000-0000-0000-0000-000000000014",
            "00000000-0000-0000-0000-000000000015",
        };

        /// <summary>
        /// Set once in Init. It is static so other code can read it without the instance.
        /// </summary>
        public static bool IsQaDevice { get; private set; }

        /// <summary>
        /// Reads the live level when GameController exists and storage is ready, and writes it to
        /// PlayerPrefs as a side effect. Otherwise it returns the cached value. PlayerPrefs.GetInt
        /// gives 0 for a missing key, so on a fresh install, before the game is ready, the saved
        /// value 0 becomes level 1.
        /// </summary>
        private int Level
        {
            get
            {
                if (GameController.HasInstance && StorageController.Instance.isReady)
                {
                    var levelId = GameController.Instance.GetMatch3Level();
                    PlayerPrefs.SetInt(KEY_SAVE_LEVEL_FOR_ANALYTICS, levelId);
                    return levelId;
                }

                var savedLevelId = PlayerPrefs.GetInt(KEY_SAVE_LEVEL_FOR_ANALYTICS);
                if(savedLevelId == 0)
                {
                    savedLevelId = 1;
                }
                return savedLevelId;
            }
        }

        /// <summary>
        /// Reads the Stars currency, reported as cur_bal2 and curr_bal2. Unlike Coins it uses
        /// GameController.Instance directly, so callers need the game controller to exist.
        /// </summary>
        private int Keys
        {
            get { return GameController.Instance.GetCurrency(SoftCurrencyType.Stars); }
        }

        /// <summary>
        /// Falls back to 0 when no GameController exists, so balance fields stay numeric during
        /// early startup.
        /// </summary>
        private int Coins
        {
            get
            {
                return GameController.HasInstance ? GameController.Instance.GetCurrency(SoftCurrencyType.Coins) : 0;
            }
        }

        /// <summary>
        /// Guard used by nearly every public tracking method. It is true only when at least one
        /// controller exists to receive events.
        /// </summary>
        private bool CanTrack
        {
            get
            {
                if (_analyticsControllers == null)
                {
                    return false;
                }
                if (_analyticsControllers.Length == 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Running USD total of purchases made during a blast level. Each write calls
        /// PlayerPrefs.Save at once, so the total survives a restart until ResetBlastLevelDeposits.
        /// It is sent as "gross" in level_attempts2.
        /// </summary>
        private float BlastLevelDepositsGross
        {
            get { return PlayerPrefs.GetFloat("AnalyticsDepositsGrossForBlast"); }
            set
            {
                PlayerPrefs.SetFloat("AnalyticsDepositsGrossForBlast", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Number of purchases counted with BlastLevelDepositsGross, persisted and reset the same
        /// way.
        /// </summary>
        private int BlastLevelDepositsCount
        {
            get { return PlayerPrefs.GetInt("AnalyticsDepositsCountForBlast"); }
            set
            {
                PlayerPrefs.SetInt("AnalyticsDepositsCountForBlast", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Match-3 level type persisted as an int. A missing key reads as Match3Type.Default.
        /// GetLevelTypeParam turns values other than Default and Safe into "none".
        /// </summary>
        public static Match3Type LevelType
        {
            get
            {
                if (PlayerPrefs.HasKey("Analytics_LevelType"))
                {
                    return (Match3Type)PlayerPrefs.GetInt("Analytics_LevelType");
                }
                return Match3Type.Default;
            }
            set
            {
                PlayerPrefs.SetInt("Analytics_LevelType", (int)value);
                PlayerPrefs.Save();
            }
        }

        #region MonoBehaviour methods implementation

        /// <summary>
        /// DontDestroyOnLoad keeps one controller across scene loads. Init runs last, so listeners
        /// are in place before the controllers are gathered and the first events go out.
        /// </summary>
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            if (GameController.HasInstance)
            {
                // GameController is already there, so this subscribes now; otherwise the
                // subscription waits for OnGameReady.
                SubscribeListeners();
            }
            else
            {
                GameController.OnGameReady += SubscribeListeners;
            }
            FacebookActions.OnFbLogin += OnFbLogin;
            FacebookActions.OnFbLogout += OnFbLogOut;

            // The current level goes straight to DevToDev, bypassing CanTrack and
            // _analyticsControllers. Level may come from the PlayerPrefs fallback here, and each
            // read of Level can rewrite the cached value.
            DevToDev.Analytics.CurrentLevel(Level);
            var parameters = new Dictionary<string, object>
            {
                {"current level", Level},
            };
            DevToDevAnalyticsController.LogEvent("NATIVE CURRENT LEVEL", parameters);

            Init();
        }

        /// <summary>
        /// The Facebook events are static, so they are removed here; otherwise the destroyed object
        /// would still be referenced and called.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            FacebookActions.OnFbLogin -= OnFbLogin;
            FacebookActions.OnFbLogout -= OnFbLogOut;
        }

        /// <summary>
        /// On pause, the last-activity time is saved so the next resume can measure the session. On
        /// resume, CheckForNewSession decides whether the old session has ended. The log line
        /// appears only when the general settings enable DebugBundleLoading.
        /// </summary>
        private void OnApplicationPause(bool isPaused)
        {
            if (ResourceManager.GetGeneralSettings().DebugBundleLoading)
            {
                Debug.Log("[RanchoBlastAnalyticsController.OnApplicationPause] paused: " + isPaused);
            }
            if (isPaused)
            {
                PlayerPrefs.SetInt("lastTrackTime", _lastEventTrackTimer);
            } else
            {
                CheckForNewSession();
            }
        }

        /// <summary>
        /// Saves the last-activity time, which CheckForNewSession reads on the next launch through
        /// Init.
        /// </summary>
        private void OnApplicationQuit()
        {
            PlayerPrefs.SetInt("lastTrackTime", _lastEventTrackTimer);
        }

        #endregion

        #region Session tracking

        /// <summary>
        /// Session length is the time from the stored session start to the last tracked event, not
        /// to the moment of resume. A sessionStart of 0 means none was ever stored, so a session
        /// starts with no event. For example, start 1000 and last 2000 give 1000, which is over
        /// 900, so a "session" event is sent and a new start is stored. A gap of 900 or less keeps
        /// the current session, and a lastTime still at 0 gives a negative duration and no event.
        /// </summary>
        private void CheckForNewSession()
        {
            var lastTime = PlayerPrefs.GetInt("lastTrackTime");
            var sessionStart = PlayerPrefs.GetInt("lastSessionStartTime");
            if (sessionStart == 0)
            {
                StartNewSession();
                return;
            }
            var duration = lastTime - sessionStart;
            if (duration > 15 * 60)
            {
                var parameters = new Dictionary<string, object>
                {
                    {"start", sessionStart},
                    {"finish", lastTime},
                    {"duration", duration},
                };
                TrackEvent("session", parameters);
                StartNewSession();
            }
        }

        /// <summary>
        /// Writes only the start time. "lastTrackTime" keeps its old value until the next
        /// TrackEvent.
        /// </summary>
        private void StartNewSession()
        {
            PlayerPrefs.SetInt("lastSessionStartTime", DateTimeUtils.GetCurrentTime(true));
        }

        #endregion


        #region Game events listening

        /// <summary>
        /// Can run from Awake or from OnGameReady. The balance call here covers progress that
        /// loaded before this subscription; _balanceTracked stops a later ProgressLoaded from
        /// sending a second balance event.
        /// </summary>
        private void SubscribeListeners()
        {
            // Currency trackers will be handled in currency change events below
            GameController.Instance.OnCurrencyChanged += OnCurrencyChanged;
            GameController.Instance.ProgressLoaded += OnProgressLoaded;
            GameController.Instance.Mathc3LevelChanged += OnLevelChanged;

            if (GameController.Instance.IsProgressLoaded())
            {
                TrackPlayerBalance();
            }
        }

        private void OnProgressLoaded(GameEventArgs args)
        {
            TrackPlayerBalance();
        }

        /// <summary>
        /// Reports a level-up only to DevToDev, with no CanTrack check and no custom event through
        /// TrackEvent.
        /// </summary>
        private void OnLevelChanged(ValueChangedArgs<int> arg)
        {
            DevToDev.Analytics.LevelUp(arg.New);
            var parameters = new Dictionary<string, object>
            {
                {"new level", arg.New},
            };
            DevToDevAnalyticsController.LogEvent("NATIVE LEVEL UP", parameters);
        }

        /// <summary>
        /// The change is New minus Old. For Coins, a positive change goes to CoinsReceived with
        /// GameController's last currency source. A zero or negative change goes to CoinsSpent as
        /// an absolute value, so Old 100 and New 70 send 30 spent. Other currencies are reported
        /// only on increases, as DevToDev earned accruals; decreases are ignored.
        /// </summary>
        private void OnCurrencyChanged(SoftCurrencyType arg1, ValueChangedArgs<int> arg2)
        {
            var value = arg2.New - arg2.Old;
            if (arg1 == SoftCurrencyType.Coins)
            {
                if (value > 0)
                {
                    CoinsReceived(GameController.Instance.LastCurrencySource, value, Level);
                }
                else
                {
                    CoinsSpent(GameController.Instance.LastPurchasedItemId, GameController.Instance.LastPurchasedItemCategory.ToString(), Mathf.Abs(value), Level);
                }
            }
            else
            {
                if (value > 0)
                {
                    DevToDev.Analytics.CurrencyAccrual(value, arg1.ToString(), DevToDev.AccrualType.Earned);
                    var parameters = new Dictionary<string, object>
                    {
                        {"value", value},
                        {"currency", arg1.ToString()},
                        {"accrual type", DevToDev.AccrualType.Earned.ToString()},
                    };
                    DevToDevAnalyticsController.LogEvent("NATIVE CURRENCY ACCRUAL", parameters);
                }
            }
        }

        #endregion

        #region Interface implementation

        /// <summary>
        /// IsQaDevice is true when any listed id equals the IronSource advertiser id or Unity's
        /// deviceUniqueIdentifier. The controllers are gathered and each one's Init is called
        /// before any event is sent. Tutorial step 1 is guarded by PlayerPrefs, so it goes out only
        /// until it has been sent once.
        /// </summary>
        private void Init()
        {
            string adsId = IronSource.Agent.getAdvertiserId();
            Debug.Log("Device Ads Id: " + adsId);
            if (_testDevices != null)
            {
                IsQaDevice = _testDevices.Any(x => x.Equals(adsId) || x == SystemInfo.deviceUniqueIdentifier);
            }

            Debug.Log("Is Qa device: " + IsQaDevice);
            // Replaces any serialized array with the components found now, so controllers added to
            // the GameObject later are not picked up.
            _analyticsControllers = GetComponents<IAnalyticsController>();

            foreach (var controller in _analyticsControllers)
            {
                controller.Init();
            }

            CheckForNewSession();
            TrackTutorialSequenceEvent(1);
        }

        /// <summary>
        /// Sends the user id to every component controller. If the AppsFlyer singleton exists, it
        /// gets the id too, tested through Unity's object truth check.
        /// </summary>
        public void TrackGameUserId(string id)
        {
            if (!CanTrack)
            {
                return;
            }

            foreach (var analyticsController in _analyticsControllers)
            {
                analyticsController.TrackGameUserId(id);
            }

            if (AppsFlyerAnalyticsController.Instance)
            {
                AppsFlyerAnalyticsController.Instance.TrackGameUserId(id);
            }
        }

        #region Events

        /// <summary>
        /// Sends each tutorial step at most once per install. The "tracked_tutor_seq" + id flag is
        /// set only after TrackEvent, so a call made while CanTrack is false leaves the step free
        /// to be sent later.
        /// </summary>
        public void TrackTutorialSequenceEvent(int id)
        {
            if(!CanTrack)
            {
                return;
            }

            if(PlayerPrefs.GetInt("tracked_tutor_seq" + id) > 0)
            {
                return;
            }

            const string eventName = "tutor_seq";
            var parameters = new Dictionary<string, object>
            {
                {"tutorial_step_id", id},
            };
            TrackEvent(eventName, parameters);
            PlayerPrefs.SetInt("tracked_tutor_seq" + id, 1);
        }

        /// <summary>
        /// Turns the id into an analytics id through Constants.TutorMechanicEventIDs, so id must be
        /// a valid index or key there. Unlike the sequence steps, this event is sent on every call.
        /// </summary>
        public void TrackTutorialMechanicEvent(int id)
        {
            if(!CanTrack)
            {
                return;
            }

            var analyticId = Constants.TutorMechanicEventIDs[id];
            const string eventName = "tutor_mechanics";
            var parameters = new Dictionary<string, object>
            {
                {"tutorial_step_id", analyticId},
                {"level_id", Level},
            };
            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// Purchases flagged as test are dropped. The caller's parameter dictionary is passed on
        /// unchanged as "Buy_IAP".
        /// </summary>
        public void TrackIap(Dictionary<string, object> parameters, bool testPurchase = false)
        {
            if(!CanTrack || testPurchase)
            {
                return;
            }
            const string eventName = "Buy_IAP";
            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// Goal data is gathered in TaskList order, keyed by TargetId. TargetIds must be unique,
        /// since Dictionary.Add throws on a repeat. goal_1 to goal_4 and tiles_rec_1 to tiles_rec_4
        /// come from the first four tasks, and 0 fills the slots of missing tasks.
        /// </summary>
        public void TrackLevelAttempts()
        {
            if(!CanTrack)
            {
                return;
            }

            var fieldData = FieldAssistant.main.fieldData;
            var targetIds = new List<int>();
            var goalsAmount = new Dictionary<int, int>();
            var tilesRecAmount = new Dictionary<int, int>();
            foreach (var task in SessionAssistant.logic.TaskList)
            {
                targetIds.Add(task.TargetId);
                goalsAmount.Add(task.TargetId, task.Need);
                // A completed task reports exactly its target. For example, Need 20 with 25
                // collected reports 20, while an unfinished task reports what it has collected.
                tilesRecAmount.Add(task.TargetId, task.Complete ? task.Need : task.Collected);
            }

            string eventName = "level_attempts2";
            var level = GameController.Instance.GetMatch3Level();
            var moveLimit = LevelLoadController.currLevelBalance.movesLimit;
            var iapHistory = StorageController.Instance.IAPHistory;
            var prelevelBoosters = SessionAssistant.logic.PrelevelBoosters;
            var usedPreparedBoosters = SessionAssistant.logic.PurchasableBoostersUsed;
            var purchasedBoosters = SessionAssistant.Instance.PurchasedBoosters;

            // True only when the player had no deposits at the start of the level session and has
            // at least one now, meaning the first purchase happened during this level.
            var isNewDepositor = SessionAssistant.Instance.IapDepositsOnSessionStart == 0
                                 && iapHistory.GetTotalDepositsCount() > 0;
            var dynamicMechanics = string.Empty;
            // Appends "occupant" only when collect occupants exist and are incremented.
            // GetNoneIfEmpty then turns an empty result into "none".
            if(fieldData.collectOccupants != null && fieldData.collectOccupants.incremented) dynamicMechanics += "occupant";
            dynamicMechanics = GetNoneIfEmpty(dynamicMechanics);

            // Rewards count only on completion: the collected coins, and a single key.
            var coinsReceived = SessionAssistant.logic.IsComplete ? SessionAssistant.logic.CollectedCoinsCount : 0;
            var keysReceived = SessionAssistant.logic.IsComplete ? 1 : 0;

            // booster_1 to booster_3 count pre-level picks, booster_4 to booster_8 count
            // purchasable boosters used during the level, and the booster_add fields count
            // purchased ones. curr1_received, curr2_received and gross are sent as strings. The
            // rest are numbers or 0/1 flags.
            var parameters = new Dictionary<string, object>
            {
                { "bundle_ver", ResourceManager.GetGeneralSettings().BundleVersion },
                { "level_ver", GetLevelVerParam() },
                { "abgroup", GameController.Instance.GetABTestGroupId() },//AbTestGroup
                { "is_tutorial", SessionAssistant.Instance.IsTutorialTry ? 1 : 0 },
                { "level_type", GetLevelTypeParam() },// Should be like part of new order type analytics
                { "level_type_id", GetLevelTypeIdParam() },
                { "level_id", level },
                { "goal_1", targetIds.Count > 0 ? goalsAmount[targetIds[0]] : 0 },
                { "goal_2", targetIds.Count > 1 ? goalsAmount[targetIds[1]] : 0 },
                { "goal_3", targetIds.Count > 2 ? goalsAmount[targetIds[2]] : 0 },
                { "goal_4", targetIds.Count > 3 ? goalsAmount[targetIds[3]] : 0 },
                { "dynamic_mechanics", dynamicMechanics },
                { "steps_lim", moveLimit },
                { "tiles_rec_1", targetIds.Count > 0 ? tilesRecAmount[targetIds[0]] : 0 },
                { "tiles_rec_2", targetIds.Count > 1 ? tilesRecAmount[targetIds[1]] : 0 },
                { "tiles_rec_3", targetIds.Count > 2 ? tilesRecAmount[targetIds[2]] : 0 },
                { "tiles_rec_4", targetIds.Count > 3 ? tilesRecAmount[targetIds[3]] : 0 },
                { "x_booster", SessionAssistant.Instance.CannonShotsCount },
                { "timer_bomb_fail", SessionAssistant.logic.IsFailedFromTimerBomb ? 1 : 0 },
                { "completed", SessionAssistant.logic.IsComplete ? 1 : 0 },
                { "adsteps", SessionAssistant.logic.AdditionalMovesPurchases },
                { "boosts_onlvl", SessionAssistant.logic.PurchasableBoostersUsed.Count }, // All
                { "boosts_beforelvl", SessionAssistant.logic.PrelevelBoosters.Count }, // All
                { "unused_steps_add", SessionAssistant.Instance.UnusedMovesCount }, // All
                { "gold_value", SessionAssistant.Instance.usedGoldValue }, // All
                { "coins_spent", SessionAssistant.Instance.coinsSpent }, // All
                { "curr1_received", coinsReceived.ToString() },// Could be boolean
                { "curr2_received", keysReceived.ToString() },// Could be boolean
                { "new_depositor", isNewDepositor ? 1 : 0 },// All
                { "is_depositor", StorageController.Instance.IAPHistory.IsDepositor() ? 1 : 0 }, //All
                { "gross", BlastLevelDepositsGross.ToString() }, // All
                { "booster_1", prelevelBoosters.Count(type => type == BoosterType.Bomb_line) },
                { "booster_2", prelevelBoosters.Count(type => type == BoosterType.Bomb_Cross) },
                { "booster_3", prelevelBoosters.Count(type => type == BoosterType.Tornado) },
                { "booster_4", usedPreparedBoosters.Count(type => type == BoosterType.Lasso) },
                { "booster_5", usedPreparedBoosters.Count(type => type == BoosterType.MowingMachine) },
                { "booster_6", usedPreparedBoosters.Count(type => type == BoosterType.Bull) },
                { "booster_7", usedPreparedBoosters.Count(type => type == BoosterType.Mole) },
                { "booster_8", usedPreparedBoosters.Count(type => type == BoosterType.Mill) },
                { "booster_add1", GameController.Instance.PrelevelBoostersPurchased.Count(type => type == BoosterType.Bomb_line) },
                { "booster_add2", GameController.Instance.PrelevelBoostersPurchased.Count(type => type == BoosterType.Bomb_Cross) },
                { "booster_add3", GameController.Instance.PrelevelBoostersPurchased.Count(type => type == BoosterType.Tornado) },
                { "booster_add4", purchasedBoosters.Count(type => type == BoosterType.Lasso) },
                { "booster_add5", purchasedBoosters.Count(type => type == BoosterType.MowingMachine) },
                { "booster_add6", purchasedBoosters.Count(type => type == BoosterType.Bull) },
                { "booster_add7", purchasedBoosters.Count(type => type == BoosterType.Mole) },
                { "booster_add8", purchasedBoosters.Count(type => type == BoosterType.Mill) },
            };
            TrackEvent(eventName, parameters);
        }

        public void TrackLevelSetup()
        {
            // Reports the level configuration: move limit, level id, and the spawn probability of
            // each chip colour.
            var moveLimit = LevelLoadController.currLevelBalance.movesLimit;
            var level = GameController.Instance.GetMatch3Level();
            var probabilities = FieldAssistant.main.fieldData.chipSet;
            // Six slots indexed by chip.num, so each num must be from 0 to 5. Colours absent from
            // the chip set stay at 0 and are still sent as ratio0 to ratio5.
            var probabilitiesForChip = new int[6];
            foreach (var chip in probabilities)
            {
                probabilitiesForChip[chip.num] = chip.probability;
            }

            const string eventName = "level_setup";
            var parameters = new Dictionary<string, object>
            {
                { "bundle_ver", ResourceManager.GetGeneralSettings().BundleVersion },
                { "level_ver", GetLevelVerParam() },
                { "level_type", GetLevelTypeParam() },
                { "level_type_id", GetLevelTypeIdParam() },
                { "abgroup", GameController.Instance.GetABTestGroupId() },
                { "steps_lim", moveLimit },
                { "is_tutorial", SessionAssistant.Instance.IsTutorialTry ? 1 : 0 },
                { "level_id", level },
            };
            
            for (int i = 0; i < probabilitiesForChip.Length; i++)
            {
                parameters.Add("ratio" + i, probabilitiesForChip[i]);
            }

            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// Sends booster stock from progress slots 8 to 15 as booster_1 to booster_8. friends is -1
        /// when Facebook is not logged in. Coin and Stars balances are added too.
        /// </summary>
        private void TrackPlayerBalance()
        {
            if (!CanTrack)
            {
                return;
            }
            if (_balanceTracked)
            {
                return;
            }
            _balanceTracked = true;

            const string eventName = "balance";
            var parameters = new Dictionary<string, object>();
            AddBoosterParams(parameters);
            parameters.Add("friends", FacebookActions.IsFacebookLoggedIn() ? FacebookActions.FriendsCounts : -1);
            parameters.Add("is_depositor", StorageController.Instance.IAPHistory.IsDepositor());
            parameters.Add("level_id", Level);
            parameters.Add("cur_bal1", Coins);
            parameters.Add("cur_bal2", Keys);
            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// source_type_id is "Level" while a SessionAssistant exists and "Location" otherwise.
        /// </summary>
        public void TrackReward(string rewardId, string categoryId, int amount)
        {
            if (!CanTrack)
            {
                return;
            }

            const string eventName = "reward";
            var parameters = new Dictionary<string, object>
            {
                { "reward_id", rewardId },
                { "category_id", categoryId },
                { "source_type_id", GetSourceTypeId() },
                { "amount", amount },
                { "level_id", Level },
            };
            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// Pairs the old and new save values for level, coins and stars, together with the caller's
        /// unsync descriptions.
        /// </summary>
        public void TrackUnsync(SavesMainData lastData, SavesMainData newData, string unsyncCoins, string unsyncLevel, bool isDepositor)
        {
            if(!CanTrack)
            {
                return;
            }

            string eventName = "unsync";
            var parameters = new Dictionary<string, object>
            {
                { "level_new", newData.level },
                { "level_last", lastData.level },
                { "currency1_new", newData.coins },
                { "currency1_last", lastData.coins },
                { "currency2_new", newData.stars },
                { "currency2_last", lastData.stars },
                { "unsync_coins", unsyncCoins },
                { "unsync_level_main", unsyncLevel },
                { "is_depositor", isDepositor },
            };
            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// Records a shop purchase with the currency type and category given by the caller.
        /// </summary>
        public void TrackShopPurchase(string itemId, int spent, string currencyType, string category)
        {   
            if (!CanTrack)
            {
                return;
            }

            const string eventName = "shop";
            var parameters = new Dictionary<string, object>
            {
                { "item_id", itemId },
                { "spent", spent },
                { "curr_type", currencyType },
                { "category", category },
            };
            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// coins_balance is read from GameController when the event is built, not passed in.
        /// level_type comes from the persisted LevelType.
        /// </summary>
        public void CoinsSpent(string itemId, string category, int spent, int level)
        {
            if(!CanTrack)
            {
                return;
            }

            const string eventName = "coins_spent";
            var parameters = new Dictionary<string, object>
            {
                { "item_id", itemId },
                { "category", category },
                { "coins_spent", spent },
                { "level_id", level },
                { "coins_balance", Coins },
                { "level_type", GetLevelTypeParam() },// Should be like part of new order type analytics
                { "level_type_id", GetLevelTypeIdParam() },
            };
            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// category starts as "Level" inside a match-3 session or "Location" outside one, and Bank
        /// purchases override it to "IAP". The DevToDev accrual is marked Purchased for Bank and
        /// Earned for any other source. A custom "coins_received" event follows either way.
        /// </summary>
        public void CoinsReceived(CurrencySource source, int coinsReceived, int level)
        {
            if(!CanTrack)
            {
                return;
            }

            var category = MonoSingleton<SessionAssistant>.HasInstance ? "Level" : "Location";
            if(source == CurrencySource.Bank)
            {
                category = "IAP";
                DevToDev.Analytics.CurrencyAccrual(coinsReceived, "Coins", DevToDev.AccrualType.Purchased);
                var parameters = new Dictionary<string, object>
                {
                    {"value", coinsReceived},
                    {"currency", "Coins"},
                    {"accrual type", DevToDev.AccrualType.Purchased.ToString()},
                };
                DevToDevAnalyticsController.LogEvent("NATIVE CURRENCY ACCRUAL", parameters);
            }
            else
            {
                DevToDev.Analytics.CurrencyAccrual(coinsReceived, "Coins", DevToDev.AccrualType.Earned);
                var parameters = new Dictionary<string, object>
                {
                    {"value", coinsReceived},
                    {"currency", "Coins"},
                    {"accrual type", DevToDev.AccrualType.Earned.ToString()},
                };
                DevToDevAnalyticsController.LogEvent("NATIVE CURRENCY ACCRUAL", parameters);
            }
            const string eventName = "coins_received";
            var eventKeys = new Dictionary<string, object>
            {
                { "source_id", source.ToString() },
                { "category", category },
                { "coins_received", coinsReceived },
                { "level_id", level },
                { "coins_balance", Coins },
                { "level_type", GetLevelTypeParam() }, // Should be like part of new order type analytics
                { "level_type_id", GetLevelTypeIdParam() },
            };
            TrackEvent(eventName, eventKeys);
        }

        /// <summary>
        /// Shared by LocationUnlocked ("opened") and LocationRestored ("restored").
        /// </summary>
        private void TrackLocationEvent(string locationId, string actionId)
        {
            if(!CanTrack)
            {
                return;
            }

            const string eventName = "location";
            var parameters = new Dictionary<string, object>
            {
                {"location_id", locationId},
                {"action_id", actionId},
                {"level_id", Level},
            };
            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// Failed logins are ignored. A successful one sends "fb_connect" with the level and also
        /// reports a Facebook connect to DevToDev.
        /// </summary>
        private void OnFbLogin(bool succes)
        {
            if(!CanTrack)
            {
                return;
            }
            
            if(!succes)
            {
                return;
            }

            const string eventName = "fb_connect";
            var parameters = new Dictionary<string, object>
            {
                { "level_id", Level },
            };
            TrackEvent(eventName, parameters);
            DevToDev.Analytics.SocialNetworkConnect(DevToDev.SocialNetwork.Facebook);
            var parameters2 = new Dictionary<string, object>
            {
                {"SocialNetwork", "Facebook"},
            };
            DevToDevAnalyticsController.LogEvent("NATIVE SOCIAL CONNECT", parameters2);
        }

        /// <summary>
        /// Sends "FB_disconnect" with the current level whenever the logout event fires and
        /// tracking is possible.
        /// </summary>
        public void OnFbLogOut()
        {
            if(!CanTrack)
            {
                return;
            }

            const string eventName = "FB_disconnect";
            var parameters = new Dictionary<string, object>
            {
                { "level_id", Level },
            };
            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// Records a rate-app prompt with the screen and the trigger given by the caller.
        /// </summary>
        public void TrackRateApp(string screenId, string trigeredBy)
        {
            if(!CanTrack)
            {
                return;
            }

            const string eventName = "rate_app";
            var parameters = new Dictionary<string, object>
            {
                { "screen_id", screenId },
                { "trigered_by", trigeredBy },
                { "level_id", Level },
            };
            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// Records an ad view with the caller's target, end state, reward and source, plus the
        /// depositor flag and level.
        /// </summary>
        public void TrackShowAds(string target, int end, string reward_type, int reward, string source_type_id)
        {
            if(!CanTrack)
            {
                return;
            }

            const string eventName = "ad";
            var parameters = new Dictionary<string, object>
            {
                { "target", target },
                { "end", end },
                { "reward_type", reward_type },
                { "reward", reward },
                { "source_type_id", source_type_id },
                { "is_depositor", StorageController.Instance.IAPHistory.IsDepositor() },
                { "level_id", Level },
            };
            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// Besides the custom "share" event, the post is always reported to DevToDev as a Facebook
        /// post, whatever the type argument says.
        /// </summary>
        public void TrackShare(string type, string screenSource, string triggeredBy, int level)
        {
            if(!CanTrack)
            {
                return;
            }

            const string eventName = "share";
            var parameters = new Dictionary<string, object>
            {
                { "type", type },
                { "screen_source", screenSource },
                { "trig_by", triggeredBy },
                { "level_id", level },
                { "level_type", GetLevelTypeParam() }, // Should be like part of new order type analytics
                { "level_type_id", GetLevelTypeIdParam() },
            };
            TrackEvent(eventName, parameters);
            DevToDev.Analytics.SocialNetworkPost(DevToDev.SocialNetwork.Facebook, triggeredBy);
            var parameters2 = new Dictionary<string, object>
            {
                {"trig_by", triggeredBy},
                {"SocialNetwork", "Facebook"},
            };
            DevToDevAnalyticsController.LogEvent("NATIVE SHARE", parameters2);
        }

        /// <summary>
        /// Adds the live heart balance from storage progress to the caller's friend counts.
        /// </summary>
        public void TrackAskLives(int selectedFriendsAmount, int totalFriendsInGame, int messageLifes)
        {
            if(!CanTrack)
            {
                return;
            }

            const string eventName = "ask_lives";
            var parameters = new Dictionary<string, object>
            {
                { "level_id", Level },
                { "curr_bal1", Coins },
                { "curr_bal2", Keys },
                { "is_depositor", StorageController.Instance.IAPHistory.IsDepositor() },
                { "lives_balance", StorageController.Instance.Progress.Hearts },
                { "selected", selectedFriendsAmount },
                { "friends", totalFriendsInGame },
                { "message_lifes", messageLifes },
            };
            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// Like TrackAskLives but without the heart balance or message count.
        /// </summary>
        public void TrackSendLives(int selectedFriendsAmount, int totalFriendsInGame)
        {
            if(!CanTrack)
            {
                return;
            }

            const string eventName = "send_lives";
            var parameters = new Dictionary<string, object>
            {
                { "level_id", Level },
                { "curr_bal1", Coins },
                { "curr_bal2", Keys },
                { "is_depositor", StorageController.Instance.IAPHistory.IsDepositor() },
                { "selected", selectedFriendsAmount },
                { "friends", totalFriendsInGame },
            };
            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// When a quest is current, the location is marked unlocked on it and an "event_quest" with
        /// task_action_id "passed" is sent at once. The marked flag stays on _currentQuest for any
        /// later "passed" event in TrackQuestEvent. The "location" event with "opened" is sent
        /// whether or not a quest exists.
        /// </summary>
        public void LocationUnlocked(string locationId)
        {
            if (!CanTrack)
            {
                return;
            }

            var quest = _currentQuest;
            if (quest != null)
            {
                quest.LocationUnlocked = true;

                const string eventName = "event_quest";
                string taskType = "simple";

                var spentCountValue = 0;
                var receivedCount = 0;
                // Coins paid go to cur_spent1 and set cur_pass to 1; a Stars amount goes to
                // cur_spent2. For example, Coins 50 gives cur_pass 1, cur_spent1 50 and cur_spent2
                // 0, while Stars 3 gives 0, 0 and 3.
                switch (quest.CurrencyTypeForPass)
                {
                    case SoftCurrencyType.Coins:
                        spentCountValue = quest.SpentCurrencyForPass;
                        break;
                    case SoftCurrencyType.Stars:
                        receivedCount = quest.SpentCurrencyForPass;
                        break;
                }

                int currPass = 0;
                if (spentCountValue > 0)
                    currPass = 1;

                var parameters = new Dictionary<string, object>
                {
                    {"cur_pass", currPass},
                    {"cur_spent1", spentCountValue},
                    {"cur_spent2", receivedCount},
                    {"skin_id", GetCurrentBuildingSkinId()},
                    {"cur_bal1", GameController.Instance.GetCurrency(SoftCurrencyType.Coins)},
                    {"cur_bal2", GameController.Instance.GetCurrency(SoftCurrencyType.Stars)},
                    {"location_unlocked", quest.LocationUnlocked},
                    {"task_action_id", "passed"},
                    {"task_id", quest.Id},
                    {"level_id", Level},
                    {"task_type", taskType},
                };
                TrackEvent(eventName, parameters);
            }

            TrackLocationEvent( locationId, "opened" );
        }

        public void LocationRestored(string locationId)
        {
            if(!CanTrack)
            {
                return;
            }

            TrackLocationEvent(locationId, "restored");
        }

        /// <summary>
        /// A null quest falls back to _lastCompletedQuest, so either value must be non-null.
        /// targetQuest defaults to _currentQuest and must be non-null for "passed", the only branch
        /// that reads it. task_type becomes "event" when the reported quest is an events quest.
        /// </summary>
        public void TrackQuestEvent(string actionType, Quest quest)
        {
            if(!CanTrack)
            {
                return;
            }

            var currentQuest = quest ?? _lastCompletedQuest;
            var targetQuest = _currentQuest;
            if (actionType == "available" && _nextQuest != null)
            {
                targetQuest = _nextQuest;
            }

            var parameters = new Dictionary<string, object>();
            string taskType = "simple";
            if (currentQuest.EventsQuest)
            {
                taskType = "event";
            }
            if(actionType == "passed")
            {
                var spentCountValue = 0;
                var receivedCount = 0;
                switch (targetQuest.CurrencyTypeForPass)
                {
                    case SoftCurrencyType.Coins:
                        spentCountValue = targetQuest.SpentCurrencyForPass;
                        break;
                    case SoftCurrencyType.Stars:
                        receivedCount = targetQuest.SpentCurrencyForPass;
                        break;
                }

                int currPass = 0;
                if (spentCountValue > 0)
                    currPass = 1;

                parameters.Add("cur_pass", currPass);
                parameters.Add("cur_spent1", spentCountValue);
                parameters.Add("cur_spent2", receivedCount);
                parameters.Add("skin_id", GetCurrentBuildingSkinId());
                parameters.Add("location_unlocked", targetQuest.LocationUnlocked);
            }

            parameters.Add("cur_bal1", GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            parameters.Add("cur_bal2", GameController.Instance.GetCurrency(SoftCurrencyType.Stars));
            
            const string eventName = "event_quest";
            parameters.Add("task_action_id", actionType);
            parameters.Add("task_id", currentQuest.Id);
            parameters.Add("level_id", Level);
            parameters.Add("task_type", taskType);
            TrackEvent(eventName, parameters);
            
            // After each quest event, a queued quest becomes the started one, as a clone, and the
            // queue empties. A later QuestStarted made while _startedQuest is set then queues
            // again.
            if(_nextQuest != null)
            {
                _startedQuest = _nextQuest.Clone() as QuestEventData;
                _nextQuest = null;
            }
        }

        /// <summary>
        /// Returns "none" when there is no current quest or no skin has been chosen for it.
        /// </summary>
        private string GetCurrentBuildingSkinId()
        {
            string skinId = "none";
            if(_currentQuest != null && !string.IsNullOrEmpty(_currentQuest.SelectedSkinId))
            {
                skinId = _currentQuest.SelectedSkinId;
            }
            return skinId;
        }

        /// <summary>
        /// The first start fills _startedQuest; a start while one is held fills _nextQuest. For
        /// example, starting A and then B gives started A, next B, and current a clone of B.
        /// _currentQuest always follows the latest start.
        /// </summary>
        public void QuestStarted(string id, SoftCurrencyType currency, int count)
        {
            if(!CanTrack)
            {
                return;
            }

            var data = new QuestEventData
            {
                Id = id,
                CurrencyTypeForPass = currency,
                SpentCurrencyForPass = count,
            };
            if (_startedQuest != null)
            {
                _nextQuest = data;
            }
            else
            {
                _startedQuest = data;
            }
            _currentQuest = (QuestEventData)data.Clone();
        }

        /// <summary>
        /// Stores the quest for TrackQuestEvent's null fallback only while a started quest is held.
        /// Three tutorial quest ids map to tutorial steps 8, 6 and 14, each sent once.
        /// </summary>
        public void QuestCompleted(Quest quest)
        {
            if(!CanTrack)
            {
                return;
            }

            if(_startedQuest != null)
            {
                _lastCompletedQuest = quest;
            }

            switch(quest.Id)
            {
                case "L1Q2CleanUp_Tut":
                    TrackTutorialSequenceEvent(8);
                    break;
                case "L1Q1FixTheBridge_Tut":
                    TrackTutorialSequenceEvent(6);
                    break;
                case "L1Q9SetTitleName":
                    TrackTutorialSequenceEvent(14);
                    break;
            }
        }

        /// <summary>
        /// Writes the skin string to both started and current quest data, so later "passed" events
        /// carry it as skin_id.
        /// </summary>
        public void BuildingCustomized(string questId, BuildingSkinOption skin, Building building)
        {
            if(!CanTrack)
            {
                return;
            }

            var skingId = GetBuildingCustomizedString(skin, building);
            if(_startedQuest != null)
            {
                _startedQuest.SelectedSkinId = skingId;
            }
            if(_currentQuest != null)
            {
                _currentQuest.SelectedSkinId = skingId;
            }
        }

        /// <summary>
        /// Builds the string from the skin's 1-based position in the enumeration order of
        /// SkinOptions.Values and its name. For example, a third option named Red gives "[3]Red",
        /// and a skin not in the list gives IndexOf -1, which becomes "[0]" plus the name.
        /// </summary>
        public static string GetBuildingCustomizedString(BuildingSkinOption skin, Building building)
        {
            var index = building.SkinOptions.Values.ToList().IndexOf(skin);
            var value = $"[{index + 1}]{skin.Name}";
            return value;
        }

        /// <summary>
        /// Maps level 1 to step 4, level 2 to step 7, levels 3 to 6 to steps 9 to 12 (level plus
        /// 6), and level 8 to step 13. Level 7 and all others send nothing. Each step is sent at
        /// most once through TrackTutorialSequenceEvent.
        /// </summary>
        public void TrackLevelStarted()
        {
            if(!CanTrack)
            {
                return;
            }
            var seqId = 0;
            switch (Level)
            {
                case 1:
                    seqId = 4;
                    break;
                case 2:
                    seqId = 7;
                    break;
                case 3: case 4: case 5: case 6:
                    seqId = Level + 6;
                    break;
                case 8:
                    seqId = 13;
                    break;
                default:
                    return;
            }
            TrackTutorialSequenceEvent(seqId);
        }

        #endregion

        #region SyncManager

        public void AccountEntered()
        {
        }

        public void SynchronizationDisplayed()
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void TrackProfileBeforeSynchronization()
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void TrackProfileAfterSynchronization()
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void SyncLowerLevelSelected()
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void SyncHigherLevelSelected()
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void SyncLowerCoinsSelected()
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void SyncHigherCoinsSelected()
        {
            foreach (var controller in _analyticsControllers)
            {

            }
        }

        #endregion

        #region Old calls

        public void TrackPlayLevel()
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void CompleteNormalLevel(Dictionary<string, object> data)
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void TrackBlastDepositors(int succes)
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void TrackDepositors(int succes)
        {
            foreach (var controller in _analyticsControllers)
            {

            }
        }

        public void TrackUseBooster(string id, int amount)
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void BuyBoosterBeforeBlast(string id, int coinsSpent)
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void BuyBoosterInBlast(string id, int coinsSpent)
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void TrackEarnCoins(int coins)
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void TrackSpendCoins(int coins)
        {
            foreach (var controller in _analyticsControllers)
            {

            }
        }

        public void TrackOfferAvaliable(Dictionary<string, object> data)
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void TrackNewQuest(string id)
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void QuestCompleted(string id)
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void LocationXdayXfinished(string locationId, int day)
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        #region Facebook

        private void ConnectToFacebookAtStart(string fbId)
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        private void ConnectToFacebookFromAnother(string fbId)
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void DisconnectFacebook(string fbId)
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        #endregion

        public void OpenAskForLives(int used)
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void AskForLivesFriendsSelected(int friendsSelectedCount)
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void AskForLivesAllFriendsUsed(int friendsSelectedCount)
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void LivesReceived(int amount)
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void SendLivesUsed(int used)
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void SendLivesFriendsSelected(int friendsSelectedCount)
        {
            foreach (var controller in _analyticsControllers)
            {

            }
        }

        public void SendLivesAllFriendsSelected(int friendsSelectedCount)
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void RateAppFromPopup()
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        public void RateAppFromSettings()
        {
            foreach (var controller in _analyticsControllers)
            {
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// A purchase counts toward the blast-level totals only inside a match-3 session, or while
        /// the "TasksForLevel" window is buying a booster. For example, a 4.99 purchase in a level
        /// with totals at 0 leaves gross 4.99 and count 1. Purchases made elsewhere leave both
        /// unchanged.
        /// </summary>
        public void HandleBankPurchase(IAPProduct iapProduct)
        {
            if(!CanTrack)
            {
                return;
            }
            var blastWindow = UIMainController.Instance.GetWindow<UIMatch3TaskWindow>("TasksForLevel");
            var inBlast = MonoSingleton<SessionAssistant>.HasInstance
                          || (blastWindow && blastWindow.IsBuyingBooster);
            if(inBlast)
            {
                BlastLevelDepositsGross += iapProduct.PriceUSD;
                BlastLevelDepositsCount++;
            }
        }

        /// <summary>
        /// Both setters call PlayerPrefs.Save, so the reset is written to disk at once.
        /// </summary>
        public void ResetBlastLevelDeposits()
        {
            BlastLevelDepositsCount = 0;
            BlastLevelDepositsGross = 0;
        }

        /// <summary>
        /// level_ver is sent as 0 in both level_attempts2 and level_setup.
        /// </summary>
        public static int GetLevelVerParam()
        {
            return 0;
        }

        /// <summary>
        /// Maps the persisted LevelType to the string sent as level_type; values other than Default
        /// and Safe become "none".
        /// </summary>
        public static string GetLevelTypeParam()
        {
            switch(LevelType)
            {
                case Match3Type.Default:
                    return "default";
                case Match3Type.Safe:
                    return "safe";
                default:
                    return "none";
            }
        }

        /// <summary>
        /// level_type_id is always sent as "default".
        /// </summary>
        public static string GetLevelTypeIdParam()
        {
            return "default";
        }
        
        /// <summary>
        /// Copies progress booster slots 8 to 15 into prefix1 to prefix8. Slots past the array end
        /// give 0. For example, a length of 12 fills booster_1 to booster_4 from slots 8 to 11 and
        /// sets booster_5 to booster_8 to 0. The dictionary must not already hold these keys, since
        /// Add throws on duplicates.
        /// </summary>
        public static void AddBoosterParams(Dictionary<string, object> parameters, string prefix = "booster_")
        {
            var boosters = GameController.Instance.GetProgress().Boosters;
            for (int i = 8; i < 16; i++)
            {
                var num = i - 8 + 1;
                parameters.Add(prefix + num, i < boosters.Length ? boosters[i] : 0);
            }
        }

        /// <summary>
        /// Same test as the category in CoinsReceived: "Level" while a SessionAssistant exists,
        /// "Location" otherwise.
        /// </summary>
        public static string GetSourceTypeId()
        {
            return MonoSingleton<SessionAssistant>.HasInstance
                ? "Level"
                : "Location";
        }
        
        /// <summary>
        /// Sends to each controller in array order and does not check CanTrack itself, so each
        /// caller applies the guard. Every call updates the last-activity time in memory and in
        /// PlayerPrefs, which CheckForNewSession uses as the session end.
        /// </summary>
        private void TrackEvent(string name, Dictionary<string, object> parameters)
        {
            foreach (var controller in _analyticsControllers)
            {
                controller.TrackCustomEvent( name, parameters );
            }

            _lastEventTrackTimer = DateTimeUtils.GetCurrentTime(true);
            PlayerPrefs.SetInt("lastTrackTime", _lastEventTrackTimer);
        }

        /// <summary>
        /// Replaces a null or empty string with "none", so optional text parameters are never
        /// blank.
        /// </summary>
        private static string GetNoneIfEmpty(string s)
        { 
            if(string.IsNullOrEmpty(s)) s = "none";
            return s;
        }
    }
}
