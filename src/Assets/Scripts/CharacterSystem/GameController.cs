/*
 * Acts as the long-lived hub of a game session: it boots the subsystems, exposes the player's
 * saved progress through wallet, heart, booster and match-3 level methods, and reacts to scene
 * changes. Start calls Reset, which reads progress first and then creates mail, journal,
 * notifications, locations, shop, quests, analytics, achievements and business objects in a fixed
 * order. Only after that does Start set up the camera, offers, purchases and the A/B group, and
 * then raise OnGameReady. Every balance change reads and writes
 * StorageController.Instance.Progress and raises an event carrying the old and new values, while
 * Update drives heart regeneration each frame. A name-keyed character registry spawns or reuses
 * character prefabs. The scene-change handler re-spawns scene objects, runs queued callbacks and
 * closes loading screens depending on which scene was left and which was entered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.AI;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using Assets.Scripts.LocalNotifications;
using Assets.Scripts.Quests;
using Shop;
using Assets.Scripts.Utilities;
using Match3Engine;
using RanchoBlastAnalytics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Gifts;
using Match3Level;

/// <summary>
/// Persistent player state lives in StorageController.Instance.Progress rather than here. This
/// class holds only per-run caches: characters, animation objects, booster selections and user
/// input.
/// </summary>
public class GameController : MonoSingleton<GameController>
{
	/// <summary>
	/// Static so it can be read without the instance. OnChapterSwitch sets it true;
	/// FinishLoadNewChapter or OnLoadNewChapterFailed sets it back to false.
	/// </summary>
	public static bool LoadingNewChapter { get; private set; }
	/// <summary>
	/// Set true by the reward-list overload of CompleteMatch3Level. The scene-change handler reads
	/// it to decide whether to open the journal after returning from ToyToyScene.
	/// </summary>
	public static bool PreviousLevelCompleted { get; set; }

	/// <summary>
	/// Raised right after StorageController.ReadAll, both in GetUserProgress and in the
	/// chapter-load failure path.
	/// </summary>
	public event GameEventDelegate<GameEventArgs> ProgressLoaded;
	/// <summary>
	/// Static and raised once, at the end of Start, after Reset and the A/B group setup have
	/// completed.
	/// </summary>
	public static event Action OnGameReady;
	/// <summary>
	/// Raised by AddHearts, AddRewardHearts and RemoveOneHeart, and only when the heart count
	/// really changed.
	/// </summary>
	public event GameEventDelegate<ValueChangedArgs<int>> HeartsChanged;
	public event GameEventDelegate<ValueChangedArgs<int>> CoinsChanged;
	public event GameEventDelegate<ValueChangedArgs<int>> StarsChanged;
    /// <summary>
    /// Raised by _AddCurrency for every currency type, coins and stars included, with the balance
    /// before and after the change.
    /// </summary>
    public event Action<SoftCurrencyType, ValueChangedArgs<int>> OnCurrencyChanged;
    /// <summary>
    /// Raised by AddMatch3Level after the level counter has been incremented and saved.
    /// </summary>
    public event GameEventDelegate<ValueChangedArgs<int>> Mathc3LevelChanged;
	public event GameEventDelegate<MailEventArgs> MailAdded;
	public event GameEventDelegate<MailEventArgs> MailRemoved;
    /// <summary>
    /// Invoked only when RemoveOneHeart actually takes a heart. It does not fire while hearts are
    /// at zero or infinite lives are active.
    /// </summary>
    public UnityEvent OnLoseLife;
    /// <summary>
    /// Fired from the scene-change handler when ToyToyScene is left for Level_scene.
    /// </summary>
    public UnityEvent OnMatch3Completed;
    /// <summary>
    /// One-shot callback: the next Level_scene load invokes it and then sets it to null. If it is
    /// null at that point, the handler saves all data instead.
    /// </summary>
    public Action OnGardenLoaded;
    /// <summary>
    /// Invoked by ClearSelectedBoosters after the selection list has been emptied.
    /// </summary>
    public Action OnBustersClear;
    public Action OnLocationAssetsLoad;
    /// <summary>
    /// Fired from OnFbLogin only on a successful login while EverLoginToFacebook is still false, so
    /// it fires at most once per save.
    /// </summary>
    public event Action OnFirstFbLogin;

    private AllGiftsPacks allGiftsPacks;
    public AllGiftsPacks AllGiftsPacks {
        get {
            // Loaded lazily from the asset bundle on first access. While the loader returns null,
            // every access tries the load again.
            if (allGiftsPacks == null)
            {
                allGiftsPacks = AssetBundlesLoader.Instance.GetAllGiftsPacksAsset(null, "AllGiftsPacks");
            }
            return allGiftsPacks;
        }
    }

    public MailSystem MailSystem { get; private set; }

    /// <summary>
    /// Set in Reset from the seconds since the last session multiplied by 1/60. For example, 7200 s
    /// gives 120 minutes. ResetAbsenceTime sets it to zero.
    /// </summary>
    public float AbsenceTimeInMinutes { get; private set; }

    public bool GameStarted { get; private set; }

    public JournalController Journal { get; private set; }

    public NotificationsController Notifications { get; private set; }

    public LocationController Locations { get; set; }

    public FUEController FUE { get; set; }

    public SpecialOffersController SpecialOffers { get; set; }

	public AnimalAreaController AnimalAreaController { get; set; }

    public GameEventsQueue GardenSceneGameEventsQueue { get; set; }
	public Business.BuildManager BuildManager { get; set; }



    /// <summary>
    /// Keyed by BaseCharacter.characterName. AddCharacter overwrites an entry with the same name
    /// instead of throwing.
    /// </summary>
    private Dictionary<string, CharacterSystem.BaseCharacter> _characters = new Dictionary<string, CharacterSystem.BaseCharacter>();
    private List<AnimationObject> _animationObjects = new List<AnimationObject>();

    /// <summary>
    /// Key/name pairs. SetUserInput keeps each key present at most once.
    /// </summary>
    private List<UserData.UserInput> _userInput = new List<UserData.UserInput>();
   
	private Assets.Scripts.AI.AIActions _aiActions;
	/// <summary>
	/// Created in Init, so it exists before Start and Reset run.
	/// </summary>
	public Assets.Scripts.AI.AIActions Actions;
    public GameSettings GameSettings { get; protected set; }
	public Business.BusinessFabrica BusinessFabrica { get; set; }
	public SafesController SafesController { get; set; }

    private GameSettings _settings;
	/// <summary>
	/// The most recently registered or set-up character whose AI reports MainCharacter. Start and
	/// the Level_scene handler center the camera on it.
	/// </summary>
	private CharacterSystem.BaseCharacter _mainCharacter;

	/// <summary>
	/// Set by AddCoins, AddRewardCurrency and the reward-list CompleteMatch3Level, because
	/// _AddCurrency itself does not record the source.
	/// </summary>
	public CurrencySource LastCurrencySource { get; private set; }

	/// <summary>
	/// Written by TrySpendCoins and TrySubstractCurrency before the balance check, so it also
	/// changes when the purchase is refused.
	/// </summary>
	public string LastPurchasedItemId { get; private set; }

	public PurchaseCategory LastPurchasedItemCategory { get; private set; }


	/// <summary>
	/// Runs before Start. The object survives scene loads, and StorageController must exist here
	/// because Reset and every progress accessor go through StorageController.Instance.
	/// </summary>
	protected override void Init()
	{
		base.Init();

		DontDestroyOnLoad(gameObject);
		Actions = new AIActions();

		// Creates storage only if no instance exists yet, so a storage controller created earlier
		// is kept.
		if (!StorageController.HasInstance)
		{
			StorageController.CreateInstance(false);
		}

		GameSettings = ResourceManager.GetGameSettings();
	}

    /// <summary>
    /// Order matters here. Progress is read before anything reads Progress fields, QuestSystem is
    /// initialized before AnimalAreaController loads from it, and GameStarted becomes true before
    /// saved settings are applied.
    /// </summary>
    public void Reset()
    {
        GameStarted = false;

        MailSystem = new MailSystem();

        Journal = new JournalController();
        Journal.ReadXml();

        Notifications = new NotificationsController();

        FUE = new FUEController();

        // загрузка пользовательских даных
        GetUserProgress();

        SocialServices.Init();

        Notifications.RegisterForNotifications();

        // загрузка локаций
        Locations = new LocationController();

        // The started flag is still set from the previous session, so the level was left without
        // QuitMatch3Level. The flag is cleared and one heart is charged as for a loss.
        if (IsMatch3LevelWasStarted())
        {
            Match3LevelStarted(false);
            // Does nothing if hearts are already zero or infinite lives are active. Otherwise it
            // also zeroes the winning streak and increments the losing streak.
            TrySubstractHeart();
        }

        // Instantiates the navigation-point prefab in the current scene. The
        // Level_scene-to-Level_scene reload repeats this.
        LoadNavigationPointsToScene();

        ShopController.CreateInstance(true);
        CharactersCustomizationController.CreateInstance(true);
        FeedingController.CreateInstance(true);
        PassersController.CreateInstance(true);

        QuestSystem.Instance.Initialize();

        if (!AdvertisementManager.HasInstance)
        {
            AdvertisementManager.CreateInstance(true);
        }

        RanchoBlastAnalyticsController.CreateInstance(true);

		AnimalAreaController = new AnimalAreaController();
		// Must follow QuestSystem.Instance.Initialize, because the area data is loaded from the
		// quest system.
		AnimalAreaController.LoadFromQuestSystem (QuestSystem.Instance);

        BusinessFabrica = new Business.BusinessFabrica();
        BuildManager = new Business.BuildManager ();
        BuildManager.Init ();

		SafesController = new SafesController();

        // Set before saves are applied and before the repair, quests and bonuses that follow.
        GameStarted = true;

        // меняет настроки звука и музыки для первого запуска
        StorageController.Instance.SavesData.Apply(true);

        // Runs after all subsystems exist, and before RunZeroQuests uses the repaired save.
        var saveManager = new RepairSaveManager();
        saveManager.RepairSave();

        QuestSystem.Instance.RunZeroQuests();

        // If Reset runs again while achievements already exist, their progress is reset; otherwise
        // the singleton is created.
        if (Achievements.HasInstance)
        {
            Achievements.Instance.ResetProgress ();
        }
        // если  нету ачивок создаем -- ачивки синглтон
        else 
        {
            Achievements.CreateInstance (true);
        }


        // GetCurrentTime and GetLastSessionTime are differenced in seconds, as CheckForReturnBonus
        // also does, and then converted to minutes for QueueGardenWindows.
        AbsenceTimeInMinutes = (DateTimeUtils.GetCurrentTime() - StorageController.Instance.GetLastSessionTime()) * 0.016666668f;
        // The coroutine measures the absence immediately but waits until no ActionManager sequence
        // is running before granting anything.
        StartCoroutine(CheckForReturnBonus());

        SimpleMonoSingleton<MessagesManager>.Instance.Init();

        // Already logged in: the login reward logic runs immediately. Otherwise OnFbLogin is
        // subscribed so the reward is granted when a login succeeds later.
        if (FacebookActions.IsFacebookLoggedIn())
        {
            OnFbLogin(true);
            Achievements.Instance.TrackConnectToFacebook();;
        }
        else
        {
            FacebookActions.OnFbLogin += OnFbLogin;
        }

        RanchoBlastAnalyticsController.Instance.TrackGameUserId(GameServer.Instance.GetActualId);

        
        // Runs after everything above, so any scheduled tutorial step sees fully loaded progress
        // and subsystems.
        FUE.TryShowScheduledFUE();
        UIGameWindow.TryInitRewardChest();
    }
	/// <summary>
	/// Reset must finish first: the camera target, SpecialOffers and location assets all depend on
	/// state that Reset builds.
	/// </summary>
	private void Start ()
	{
		Reset ();

		CameraController camera = CameraController.FindInstance ();
		camera.SetCamera ();
		// Centers the camera only if a main character was registered during Reset; otherwise only
		// SetCamera is applied.
		if (_mainCharacter != null) {
			camera.MoveCameraByTargetPosition (_mainCharacter.transform.position, camera.defaultLerpValue);
		}

		// Created after Reset, so code that runs before this point sees SpecialOffers as null. The
		// scene handler and UpdateTimedOffers check for null.
		SpecialOffers = new SpecialOffersController ();

		IapController.CreateInstance(true);
		SharingManager.CreateInstance(true);
        Locations.LoadLocationAssets();
        // From here on, each completed scene load is routed to SceneManager_activeSceneChanged
        // with the previous and next scene names.
        SceneLoader.OnSceneWasLoaded += SceneManager_activeSceneChanged;
        // Chooses the A/B group before OnGameReady fires, so listeners see the final group id.
        InitABTesting();

        if(OnGameReady != null)
            OnGameReady();

        // лапки в shop controller
		ShopController.Instance.TryShowJournalFue();
    }

    private void Update()
    {
        // Runs each frame. Only heart regeneration is driven from here, and only once progress is
        // loaded.
        UpdateGame();
    }

    /// <summary>
    /// Going to background saves everything and schedules local notifications; returning cancels
    /// them. Nothing happens before progress is loaded.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (ResourceManager.GetGeneralSettings().DebugBundleLoading)
        {
            Debug.Log("[GameController.OnApplicationPause] paused: " + pauseStatus);
        }

        if (StorageController.Instance.Progress == null)
            return;

        if (pauseStatus)
        {
			StorageController.Instance.SaveAll(true);
            Notifications.ScheduleAllLocalNotifications();
        }
        else
        {
            Notifications.CancelAllLocalNotifications();
        }
    }

	/// <summary>
	/// Same save-and-schedule path as pausing, but without the null-progress check.
	/// </summary>
	public void OnApplicationQuit()
	{
		StorageController.Instance.SaveAll (true);
		Notifications.ScheduleAllLocalNotifications();
	}

    #region Other

    /// <summary>
    /// Only "intro.mp4" is tracked. Every other name returns true, so it always plays.
    /// </summary>
    public bool IsNeedShowVideo(string name)
    {
        return name == "intro.mp4" ? (StorageController.Instance.Progress.IntroVideoWatched == false) : true;
    }

    /// <summary>
    /// Calling SaveAll with these arguments writes only progress, per the existing note. Names
    /// other than "intro.mp4" are ignored.
    /// </summary>
    public void VideoWatched(string name)
    {
        if (name == "intro.mp4")
        {
            StorageController.Instance.Progress.IntroVideoWatched = true;
            StorageController.Instance.SaveAll (false, true); //only save progress
        }
    }

    /// <summary>
    /// Only "open_journal" is tracked. Every other name returns true.
    /// </summary>
    public bool IsNeedShowFue(string name)
    {
        return name == "open_journal" ? (StorageController.Instance.Progress.IntroFueWatched == false) : true;
    }

    public void FueWatched(string name)
    {
        if (name == "open_journal")
        {
            StorageController.Instance.Progress.IntroFueWatched = true;
            StorageController.Instance.SaveAll(false, true); //only save progress
        }
    }

    /// <summary>
    /// Only sets the flag; it is persisted by whatever save runs next. QuitMatch3Level saves right
    /// after clearing it.
    /// </summary>
    public void Match3LevelStarted(bool started)
    {
        StorageController.Instance.Progress.Match3LevelStarted = started;
    }

    public bool IsMatch3LevelWasStarted()
    {
        return StorageController.Instance.Progress.Match3LevelStarted;
    }

    /// <summary>
    /// Order: send session analytics if a session exists, reset level deposits, clear the started
    /// flag, save, then load the garden. Saving before the scene load keeps the cleared flag from
    /// triggering the heart charge in Reset.
    /// </summary>
    public void QuitMatch3Level()
    {
        if (SessionAssistant.Instance)
            SessionAssistant.Instance.TrySendAnalytics();

        RanchoBlastAnalyticsController.Instance.ResetBlastLevelDeposits();

        Match3LevelStarted(false);
        StorageController.Instance.SaveAll(true);
        SceneLoader.Instance.LoadGarden();
    }

    /// <summary>
    /// Проверка на докидывание хартов в фейсбук за пройгранные полностью зоны(кликаван)
    /// </summary>
    public void CheckForLevelCompletedReminders()
    {
        try
        {
            FacebookActions.TryOpenFacebookReminder();
        }
        catch(Exception e)
        {
            Debug.LogException(e);
        }

    }

    /// <summary>
    /// Area levels only advance the animal area's level and coin counters and return, with no
    /// rewards or save. Other levels advance the main level, grant any booster unlocked at the new
    /// level, add stars and coins, and zero both streaks.
    /// </summary>
    public void CompleteMatch3Level(int starsReward, int coinsReward)
    {
        if (LevelLoadController.Match3Type == Match3Type.Area)
        {
            GameController.Instance.AnimalAreaController.activeData.currentLevel++;
            GameController.Instance.AnimalAreaController.activeData.currentCoins ++;
            if(ResourceManager.GetGeneralSettings().DebugMode)
                Debug.LogWarning ("Complete Match3 Area Level ");
            return;
        }

        if(ResourceManager.GetGeneralSettings().DebugMode)
            Debug.LogWarning ("Complete Match3 Level" );

        AddMatch3Level();
        // Runs after AddMatch3Level, so the unlock check sees the incremented level.
        AddBoostersReward(CurrencySource.FUE);

        // Records the deltas on UIGameWindow before the balances change, so the UI can animate by
        // these amounts.
        UIGameWindow.LastMoneyChange = coinsReward;
        UIGameWindow.LastKeysChange = starsReward;
        AddStars(starsReward);
        AddCoins(coinsReward, CurrencySource.LevelComplete);

        StorageController.Instance.Progress.WinningStreak = 0;
        StorageController.Instance.Progress.LosingStreak = 0;

        FUE.TryScheduleNewFUE();
    }

    /// <summary>
    /// Branches on the current Match3Type. Area advances the area level, Safe completes the safe
    /// level, and anything else advances the main level. Streaks, booster unlocks and tutorial
    /// scheduling are skipped for Safe.
    /// </summary>
    public void CompleteMatch3Level(List<Match3Level.LevelReward> rewards)
    {
        Match3Type match3Type = LevelLoadController.Match3Type;
        PreviousLevelCompleted = true;

        if (match3Type == Match3Type.Area)
        {
            AnimalAreaController.activeData.currentLevel ++;
        }
        else if (match3Type == Match3Type.Safe)
        {
            SafesController.CompleteCurrentLevel();
        }
        else
        {
            AddMatch3Level();
        }

        // Set once here because _AddCurrency does not record the source; the analytics inside
        // _AddCurrency still receive LevelComplete.
        LastCurrencySource = CurrencySource.LevelComplete;
        foreach (LevelReward reward in rewards)
        {
            // On Safe levels, None and Coins rewards are dropped. For example, rewards [Coins 50,
            // Stars 2] add only the 2 stars.
            if (match3Type == Match3Type.Safe &&
                (reward.type == SoftCurrencyType.None || reward.type == SoftCurrencyType.Coins)
            )
                continue;

            // ignoreSave is true, so the rewards are not saved here. On the default branch
            // AddMatch3Level has already saved, but that save ran before these balance changes.
            _AddCurrency(reward.count, reward.type, true, CurrencySource.LevelComplete);
        }

        if (match3Type != Match3Type.Safe)
        {
            AddBoostersReward (CurrencySource.FUE);
            // Increments the winning streak, unlike the int overload, which zeros it. The scene
            // handler hooks level-completed reminders only while this is above zero.
            StorageController.Instance.Progress.WinningStreak ++;
            StorageController.Instance.Progress.LosingStreak = 0;
            FUE.TryScheduleNewFUE();
        }
    }

    public int GetMatch3Level()
    {
        return StorageController.Instance.Progress.Match3Level;
    }
   
    /// <summary>
    /// Captures the old level, increments, saves, then raises the event. For example, level 12
    /// gives Old 12 and New 13.
    /// </summary>
    private void AddMatch3Level()
    {
        ValueChangedArgs<int> argCoins = new ValueChangedArgs<int>();
        argCoins.Old = StorageController.Instance.Progress.Match3Level;
        StorageController.Instance.Progress.Match3Level++;
        StorageController.Instance.SaveAll();
        argCoins.New = StorageController.Instance.Progress.Match3Level;
        InvokeMathc3LevelChanged(argCoins);
    }
    #endregion

    #region User Properties

    /// <summary>
    /// Returns the live list, so caller changes affect lookups directly.
    /// </summary>
    public List<UserData.UserInput> GetUserInputDict()
    {
        return _userInput;
    }

    public void SetUserInputDict(List<UserData.UserInput> value)
    {
        _userInput = value;
    }

    /// <summary>
    /// Uses the first entry whose key matches. Find returns the element type's default when nothing
    /// matches, so check with HasUserInput first.
    /// </summary>
    public string GetUserInput(string key)
    {
        return _userInput.Find(x => x.key.Equals(key)).name;
    }

    public bool HasUserInput(string key)
    {
        return !(_userInput.FindIndex(x => x.key.Equals(key)) == -1);
    }

    /// <summary>
    /// An empty key is ignored. An existing key has its name replaced in place, with no save or
    /// analytics. A new key is appended, saved and tracked as tutorial sequence event 5.
    /// </summary>
    public void SetUserInput(string key, string value)
    {
        if (key == string.Empty)
        {
            return;
        }
        int position = _userInput.FindIndex(x => x.key.Equals(key));
        if (position != -1)
        {
            // Reads the element, changes it and writes it back by index, so the update is kept
            // even if UserInput is a value type.
            UserData.UserInput data = _userInput[position];
            data.name = value;
            _userInput[position] = data;
            return;
        }

        _userInput.Add(new UserData.UserInput() { key = key, name = value });
        StorageController.Instance.SaveAll();
        RanchoBlastAnalyticsController.Instance.TrackTutorialSequenceEvent(5);
    }

    #endregion

    #region Wallet

	public int GetCurrency (SoftCurrencyType type)
	{
		return StorageController.Instance.Progress.GetCurrency (type);
	}

    public bool HasCurrencyAmount(int count, SoftCurrencyType type)
    {
        if (StorageController.Instance.Progress.GetCurrency(type) >= count)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Records the purchase id and category even when refused. Negative amounts and amounts above
    /// the balance return false. For example, balance 100 and amount 30 leave 70, and the spend is
    /// saved through AddCoins.
    /// </summary>
    public bool TrySpendCoins(int amount, PurchaseCategory category = PurchaseCategory.None, string itemId = "-")
    {
		LastPurchasedItemId = itemId;
		LastPurchasedItemCategory = category;
        if (amount >= 0 && amount <= GetCurrency(SoftCurrencyType.Coins))
        {
            // Source None means _AddCurrency does no reward tracking; and since the delta is
            // negative, it would not track it anyway.
            AddCoins(-amount, CurrencySource.None);
            if (SessionAssistant.HasInstance)
                SessionAssistant.Instance.coinsSpent += amount;
            return true;
        }
        else
            return false;
    }
    public bool TrySubstractStars(int starsToSubstract)
    {
        return TrySubstractCurrency (starsToSubstract, SoftCurrencyType.Stars);
    }

	/// <summary>
	/// Works for any currency despite the parameter name. A negative amount throws, and a short
	/// balance returns false. The deduction is applied with ignoreSave true, so nothing is saved
	/// here.
	/// </summary>
	public bool TrySubstractCurrency (int starsToSubstract, SoftCurrencyType type, PurchaseCategory category = PurchaseCategory.None, string itemId = "-")
	{
		LastPurchasedItemCategory = category;
		LastPurchasedItemId = itemId;

        if (starsToSubstract < 0)
        {
            throw new Exception("stars to substract must be greater or equal than zero");
        }

		if (StorageController.Instance.Progress.GetCurrency(type) >= starsToSubstract)
		{
			_AddCurrency (-starsToSubstract, type, true);
			return true;
		}
		else
		{
			return false;
		}
	}

    /// <summary>
    /// The received flag is set before the coins are added, so a second call is a no-op even though
    /// AddCoins raises events first.
    /// </summary>
    public void AddFbRewardCoins(int amount)
    {
        if (!StorageController.Instance.Progress.FbRewardReceived)
        {
            StorageController.Instance.Progress.FbRewardReceived = true;
            AddCoins(amount, CurrencySource.FbReward);
        }
    }

    public void AddRewardCoins(int amount, CurrencySource source)
    {
        AddCoins(amount, source);
    }

	/// <summary>
	/// Saves immediately, and tracks a reward when the amount is positive and the source is neither
	/// None nor Bank.
	/// </summary>
	public void AddRewardCurrency (int amount, SoftCurrencyType type, CurrencySource source)
	{
		LastCurrencySource = source;
		_AddCurrency (amount, type, false, source);
	}

	/// <summary>
	/// A negative amount throws. Adds with ignoreSave true and no source, so there is no save and
	/// no reward analytics.
	/// </summary>
	public void AddCurrency (int currencyToAdd, SoftCurrencyType type)
	{
        if (currencyToAdd < 0)
        {
            throw new Exception("stars to add must be greater or equal than zero");
        }

		_AddCurrency (currencyToAdd, type, true);
	}

    /// <summary>
    /// Accepts negative values, which TrySpendCoins relies on. It also refreshes the analytics user
    /// info when that controller exists.
    /// </summary>
    private void AddCoins(int addValue, CurrencySource source, bool ignoreSave = false)
    {
		LastCurrencySource = source;
		_AddCurrency (addValue, SoftCurrencyType.Coins, ignoreSave, source);
		if (AnalyticsController.HasInstance) AnalyticsController.Instance.UpdateUserInfo();
    }

    private void AddStars(int addValue, bool ignoreSave = false)
    {
		_AddCurrency (addValue, SoftCurrencyType.Stars, ignoreSave);
    }

	/// <summary>
	/// Every currency change funnels through here: read the old value, apply the delta, optionally
	/// save, read the new value, raise OnCurrencyChanged. For example, +20 Coins from LevelComplete
	/// is tracked as ("Coins", "LevelComplete", 20); spending or a Bank source is not tracked.
	/// </summary>
	private void _AddCurrency (int addValue, SoftCurrencyType type, bool ignoreSave, CurrencySource source = CurrencySource.None)
	{
		ValueChangedArgs<int> argCoins = new ValueChangedArgs<int>();
		argCoins.Old = StorageController.Instance.Progress.GetCurrency (type);
		StorageController.Instance.Progress.AddCurrency (addValue, type);
		if (!ignoreSave)
			StorageController.Instance.SaveAll();
		argCoins.New = StorageController.Instance.Progress.GetCurrency (type);
        InvokeCurrencyChanged(type, argCoins);

        if (addValue > 0 && source != CurrencySource.None && source != CurrencySource.Bank)
            RanchoBlastAnalyticsController.Instance.TrackReward(type.ToString(), source.ToString(), addValue);
    }

	public void TryAddStars (int starsReward)
	{
		AddStars (starsReward);
	}

    #endregion

    #region Hearts 

    /// <summary>
    /// Spends oneHeartPrice coins once, then refills to the maximum. For example, with maxHearts 5
    /// and 2 hearts, one payment adds 3 hearts.
    /// </summary>
    public bool TryBuyHearts()
    {
        int priceForHearth = ResourceManager.GetGameSettings().oneHeartPrice;

        if (TrySpendCoins(priceForHearth, PurchaseCategory.Hearts, itemId:"Heart"))
        {
            if (AnalyticsController.HasInstance) AnalyticsController.Instance.TrackLivesRefillForCoins(priceForHearth);
            if (Achievements.HasInstance) Achievements.Instance.TrackBuyLives (1);
            
            RefillHearts();
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Resets the level deposits, removes a heart, zeros the winning streak and increments the
    /// losing streak. Nothing is saved here.
    /// </summary>
    public bool TrySubstractHeart()
    {
        if (StorageController.Instance.Progress.Hearts > 0 && !IsInfinityLivesActive)
        {
            RanchoBlastAnalyticsController.Instance.ResetBlastLevelDeposits();
            RemoveOneHeart();

            // Write to historyProgress 
            StorageController.Instance.Progress.WinningStreak = 0;
            StorageController.Instance.Progress.LosingStreak ++;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Minutes become seconds, so 30 gives 1800. If no window is active, a new window starts now;
    /// otherwise the current period is extended.
    /// </summary>
    public void AddUnlimitedLives(int timePeriodInMinutes)
    {
        int seconds = timePeriodInMinutes * 60;
        if (!IsInfinityLivesActive)
        {
            StorageController.Instance.Progress.LastUnlimitedLivesPeriod = seconds;
            StorageController.Instance.Progress.LastUnlimitedLivesAddedTime = DateTimeUtils.GetCurrentTime();
        }
        else
        {
            StorageController.Instance.Progress.LastUnlimitedLivesPeriod += seconds;
        }

        // Shifts the next heart deadline by the same amount, so the regeneration timer does not
        // run down during the unlimited period.
        StorageController.Instance.Progress.NextHeartRecoveryTime += seconds;

        StorageController.Instance.SaveAll();
    }

    public bool IsInfinityLivesActive
    {
        get
        {
            // Active while the remaining seconds are positive. An expired window yields zero or
            // less.
            return InfinityLivesLastTime > 0;
        }
    }

    // сколько осталось до конца "бесконечки"
    public int InfinityLivesLastTime
    {
        get
        {
            // Remaining = period − seconds since the window started. For example, a 3600 s period
            // started 1000 s ago leaves 2600.
            return StorageController.Instance.Progress.LastUnlimitedLivesPeriod - (DateTimeUtils.GetCurrentTime() - StorageController.Instance.Progress.LastUnlimitedLivesAddedTime);
        }
    }

    /// <summary>
    /// A negative value can never remove hearts: it returns early while infinite lives are active,
    /// and the addValue &lt; 1 check drops it otherwise. Positive values are capped at the maximum.
    /// For example, 4 hearts of 5 plus 3 adds only 1.
    /// </summary>
    public void AddRewardHearts(int addValue)
    {
        if (addValue < 0 && IsInfinityLivesActive)
        {
            return;
        }

        int oldValue = StorageController.Instance.Progress.Hearts;
        int possibleAdd = GameSettings.maxHearts - oldValue;
        addValue = Mathf.Min(possibleAdd, addValue);

        if (addValue < 1)
            return;

        ValueChangedArgs<int> argHearts = new ValueChangedArgs<int>();
        argHearts.Old = oldValue;
        StorageController.Instance.Progress.Hearts += addValue;
        StorageController.Instance.SaveAll();
        argHearts.New = StorageController.Instance.Progress.Hearts;

        InvokeHeartsChanged(argHearts);
    }

	/// <summary>
	/// Same clamping as AddRewardHearts, plus an analytics user-info refresh and, when a source is
	/// given, a "heart" reward event.
	/// </summary>
	public void AddHearts(int addValue, CurrencySource source = CurrencySource.None)
	{
		if (addValue < 0 && IsInfinityLivesActive)
		{
			return;
		}

		int oldValue = StorageController.Instance.Progress.Hearts;
		int possibleAdd = GameSettings.maxHearts - oldValue;
		// If hearts already exceed the maximum, possibleAdd is negative and the method returns
		// without changes.
		addValue = Mathf.Min (possibleAdd, addValue);

		if (addValue < 1)
			return;

		ValueChangedArgs<int> argHearts = new ValueChangedArgs<int>();
		argHearts.Old = oldValue;
		StorageController.Instance.Progress.Hearts += addValue;
		StorageController.Instance.SaveAll();
		argHearts.New = StorageController.Instance.Progress.Hearts;

		InvokeHeartsChanged(argHearts);
		if (AnalyticsController.HasInstance) AnalyticsController.Instance.UpdateUserInfo();
		
        if (source != CurrencySource.None)
            RanchoBlastAnalyticsController.Instance.TrackReward("heart", source.ToString(), addValue);
    }
	
    /// <summary>
    /// Raises HeartsChanged and OnLoseLife but does not save. Persistence relies on a later save.
    /// </summary>
    public void RemoveOneHeart()
    {
        if (StorageController.Instance.Progress.Hearts > 0 && !IsInfinityLivesActive)
        {
            ValueChangedArgs<int> argHearts = new ValueChangedArgs<int>();
            argHearts.Old = StorageController.Instance.Progress.Hearts;
            StorageController.Instance.Progress.Hearts--;
            argHearts.New = StorageController.Instance.Progress.Hearts;
            InvokeHeartsChanged(argHearts);
            if (OnLoseLife != null)
                OnLoseLife.Invoke();

        }
    }

    /// <summary>
    /// Uses AddHearts without a source, so a refill is not reported as a reward.
    /// </summary>
    public void RefillHearts()
    {
        int hearts = StorageController.Instance.Progress.Hearts;
        if (hearts < GameSettings.maxHearts)
        {
            int addAmount = GameSettings.maxHearts - hearts;
            AddHearts(addAmount);
        }
    }

    public int GetHearts()
    {
        return StorageController.Instance.Progress.Hearts;
    }
    
    public int GetHeartRecoveryTimeLeft()
    {
        // Seconds until the next scheduled heart; negative once that moment has passed and before
        // UpdateHearts catches up.
        return StorageController.Instance.Progress.NextHeartRecoveryTime - DateTimeUtils.GetCurrentTime();
    }

    /// <summary>
    /// Возвращает true, если количество хартов достигло максимума
    /// </summary>
    public bool IsHeartsLimitReached()
    {
        return StorageController.Instance.Progress.Hearts >= GameSettings.maxHearts;
    }

    /// <summary>
    /// Time when hearts will be full = next deadline + interval × (hearts still missing after the
    /// next one). For example, max 5, 2 hearts, deadline T, interval 1800 gives T + 3600.
    /// </summary>
    public bool IsWaitingForNextHeart(out int scheduledFillingTime)
    {
        if (!StorageController.Instance.Progress.WaitingForNextHeart)
        {
            scheduledFillingTime = 0;
            return false;
        }

        scheduledFillingTime = StorageController.Instance.Progress.NextHeartRecoveryTime;
        scheduledFillingTime += GameSettings.heartRecoveryTime * (GameSettings.maxHearts - StorageController.Instance.Progress.Hearts - 1);
        return true;
    }

    /// <summary>
    /// логика регенерация хартов
    /// </summary>
    private void UpdateHearts()
    {
        // While waiting, each passed deadline grants one heart and moves the deadline by one
        // interval from the old deadline, not from now. The recursion then grants every heart
        // earned during a long absence in one call.
        if (StorageController.Instance.Progress.WaitingForNextHeart)
        {
            if (StorageController.Instance.Progress.NextHeartRecoveryTime < DateTimeUtils.GetCurrentTime())
            {
                // Example with interval 600 and a deadline 1000 s in the past: +1 and the deadline
                // moves to now−400, still past, so +1 again and the deadline moves to now+200,
                // which stops the recursion.
                AddHearts(1);

                if (!IsHeartsLimitReached())
                {
                    StorageController.Instance.Progress.NextHeartRecoveryTime += GameSettings.heartRecoveryTime;
                    UpdateHearts();
                }
            }

            // Once full, the timer stops. The next frame's else-branch restarts it from now when a
            // heart is lost.
            if (IsHeartsLimitReached ())
                StorageController.Instance.Progress.WaitingForNextHeart = false;
        }
        else
        {
            if (!IsHeartsLimitReached ())
            {
                // A fresh countdown starts from the current time, so a heart lost at any moment
                // takes a full interval to return.
                StorageController.Instance.Progress.WaitingForNextHeart = true;
                StorageController.Instance.Progress.NextHeartRecoveryTime = DateTimeUtils.GetCurrentTime() + GameSettings.heartRecoveryTime;
            }
        }
    }

    #endregion

    #region Mail

    /// <summary>
    /// Appends without checking for duplicates, so the same id can be stored twice. Nothing is
    /// saved here.
    /// </summary>
    public void AddMail(string id)
    {
        StorageController.Instance.Progress.Mails.Add(id);

        MailEventArgs argMail = new MailEventArgs();
        argMail.MailId = id;

        InvokeMailAdded(argMail);
    }

    /// <summary>
    /// A normal claim requires the id to be stored, and an instant claim skips that check. Remove
    /// takes out only the first matching id, then the listeners are told and the rewards granted.
    /// </summary>
    public void ClaimMail(Mail mail, bool instantMail = false)
    {
        if (!instantMail && !StorageController.Instance.Progress.Mails.Contains(mail.Id))
        {
            return;
        }

        StorageController.Instance.Progress.Mails.Remove(mail.Id);

        MailEventArgs argMail = new MailEventArgs();
        argMail.MailId = mail.Id;
        InvokeMailRemoved(argMail);

        mail.ReceiveAllRewards();
    }

    /// <summary>
    /// Returns the live stored list; changing it changes progress directly.
    /// </summary>
    public List<string> GetMailIds()
    {
        return StorageController.Instance.Progress.Mails;
    }

    /// <summary>
    /// On first use, the popup prefab is loaded from Resources/MailWindows and attached under
    /// GameUI. Later calls reuse the registered window.
    /// </summary>
    public UIBaseMailPopup AddMailAndOpenPopup(Mail mail, Action<PopupCallbackParameters> onCloseMailPopupWindow)
    {
        if (!UIMainController.Instance.HasWindow(mail.PrefabName))
        {
            GameObject prefab = Resources.Load<GameObject>("MailWindows/" + mail.PrefabName);
            UIGameWindow gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            gameUI.AddChildPopup(prefab.GetComponent<UIBaseWindow>());
        }

        UIBaseMailPopup mailWindow = UIMainController.Instance.GetWindow<UIBaseMailPopup>(mail.PrefabName);
        mailWindow.OpenMailPopup(mail, onCloseMailPopupWindow);
        return mailWindow;
    }
    #endregion

    #region Boosters

    /// <summary>
    /// Asks the settings whether the current match-3 level unlocks a new booster, and grants one of
    /// that type.
    /// </summary>
    private void AddBoostersReward(CurrencySource source)
    {
        BoosterType newBoosterType;
        if (GameSettings.IsNewBoosterUnlocked(GetMatch3Level(), out newBoosterType))
        {
            AddBooster(newBoosterType, 1, source);
        }
    }

    /// <summary>
    /// One payment buys a pack of three. Each unit is recorded separately in the pre-level purchase
    /// list, so it grows by three per purchase.
    /// </summary>
    public bool TryBuyBooster(BoosterType boosterType, bool fromMatch3 = false)
    {
        int price = GameSettings.GetBoosterPrice(boosterType);
        bool result = TrySpendCoins(price, PurchaseCategory.Boosters, boosterType.ToString());
        int boostersAmount = 3;

        if (result)
        {
            AddBooster(boosterType, boostersAmount);

			if (AnalyticsController.HasInstance) AnalyticsController.Instance.TrackBuyPowerUp(boosterType, price, fromMatch3);
			if (Achievements.HasInstance) Achievements.Instance.TrackBuyBooster (boosterType, boostersAmount);

            for (int i = 0; i < boostersAmount; i++)
            {
                _prelevelBoostersPurchased.Add(boosterType);
            }
            if (SessionAssistant.Instance)
                SessionAssistant.Instance.TrackPurchasedBooster(boosterType, boostersAmount);
        }

        return result;
    }

    /// <summary>
    /// Saves at once and reports a reward only when a source is given.
    /// </summary>
    public void AddBooster(BoosterType type, int amount, CurrencySource source = CurrencySource.None)
    {
        StorageController.Instance.Progress.AddBooster(type, amount);
        StorageController.Instance.SaveAll (true);

        if (source != CurrencySource.None)
            RanchoBlastAnalyticsController.Instance.TrackReward(type.ToString(), source.ToString(), amount);
    }
    /// <summary>
    /// Decrements and saves only when at least one booster of the type is held; otherwise returns
    /// false with no change.
    /// </summary>
    public bool UseBooster(BoosterType type)
    {
        bool result = false;

        if (StorageController.Instance.Progress.GetBooster(type) > 0)
        {
            StorageController.Instance.Progress.AddBooster(type, -1);
            StorageController.Instance.SaveAll (true);
            result = true;
        }

        return result;
    }

    public int GetBoosterCount(BoosterType type)
    {
        return StorageController.Instance.Progress.GetBooster(type);
    }

    public int GetBoosterPrice(BoosterType type)
    {
        return GameSettings.GetBoosterPrice(type);
    }

    public List<BoosterType> PrelevelBoostersPurchased
    {
        get
        {
            return _prelevelBoostersPurchased;
        }
    }

    /// <summary>
    /// Holds each type at most once because of the check in SelectBooster. It is cleared on every
    /// Level_scene load.
    /// </summary>
    private List<BoosterType> _selectedBoosters = new List<BoosterType>();
    /// <summary>
    /// One entry per booster unit bought; cleared only through ClearPurchasedPrelevelBoosters.
    /// </summary>
    private List<BoosterType> _prelevelBoostersPurchased = new List<BoosterType>();

    public void ClearSelectedBoosters()
    {
        _selectedBoosters.Clear();
        if (OnBustersClear != null)
            OnBustersClear.Invoke();
    }

    public void SelectBooster(BoosterType type)
    {
        if (!_selectedBoosters.Contains(type))
        {
            _selectedBoosters.Add(type);
        }
    }

    public void DeselectBooster(BoosterType type)
    {
        _selectedBoosters.Remove(type);
    }

    public bool IsBoosterSelected(BoosterType type)
    {
        return _selectedBoosters.Contains(type);
    }

    /// <summary>
    /// Depends only on the type: these five types return true whatever the stored counts are.
    /// </summary>
    public bool IsBoosterPurchased(BoosterType type)
    {
        bool isPurchased = type == BoosterType.Lasso ||
                           type == BoosterType.MowingMachine ||
                           type == BoosterType.Bull ||
                           type == BoosterType.Mole ||
                           type == BoosterType.Mill;

        return isPurchased;
    }

    /// <summary>
    /// For example, a booster with minimum level 7 is locked while the match-3 level is 5.
    /// </summary>
    public bool IsBoosterLocked(BoosterType type)
    {
        int minLevel = GameSettings.GetBoosterMinMatch3Level(type);
        return GetMatch3Level() < minLevel;
    }

    public bool IsAnyBoosterExists()
    {
        return StorageController.Instance.Progress.HasAnyBooster();
    }

    public void ClearPurchasedPrelevelBoosters()
    {
        _prelevelBoostersPurchased.Clear();
    }

    #endregion

    #region AnimationObjects

    public void ClearAnimationObjList()
    {
        _animationObjects.Clear();
    }
    /// <summary>
    /// An object already in the list is removed and appended again, with an error logged in debug
    /// mode, so each object appears once.
    /// </summary>
    public void AddAnimationObject(AnimationObject animationObject)
    {
        if (_animationObjects.Contains(animationObject))
        {
            _animationObjects.Remove(animationObject);
            if(ResourceManager.GetGeneralSettings().DebugMode)
                Debug.LogErrorFormat("This object already present in dictionary _animationObjects. ObjectName: {0}", animationObject.ObjectName);
        }

        _animationObjects.Add(animationObject);
    }
    private void RemoveAnimationObject(AnimationObject animationObject)
    {
        if (_animationObjects.Contains(animationObject))
        {
            _animationObjects.Remove(animationObject);
        }
    }
    /// <summary>
    /// A null or empty name returns null. Any other name returns a new list, which may be empty.
    /// </summary>
    public List<AnimationObject> GetAnimationObjectByName(string objName)
    {
        if (string.IsNullOrEmpty(objName))
            return null;

        List<AnimationObject> returnList = new List<AnimationObject>();
        foreach(AnimationObject anObject in _animationObjects)
        {
            if (anObject.ObjectName == objName)
                returnList.Add(anObject);
        }

        return returnList;
    }

    #endregion

    #region Characters

    /// <summary>
    /// A character with the same name replaces the earlier entry. The earlier object is not
    /// destroyed here.
    /// </summary>
    private void AddCharacter(CharacterSystem.BaseCharacter character)
    {
        if (!_characters.ContainsKey(character.characterName))
        {
            _characters.Add(character.characterName, character);
        }
        else
        {
            _characters[character.characterName] = character;
        }
    }
    
    /// <summary>
    /// Also drops the character from the storage cache, so it is not treated as a saved character
    /// afterwards.
    /// </summary>
    private void RemoveCharacter(CharacterSystem.BaseCharacter character)
    {
        if (_characters.ContainsKey(character.characterName))
        {
            _characters.Remove(character.characterName);
            StorageController.Instance.RemoveCharacterFromCache(character);
        }
    }

    public CharacterSystem.BaseCharacter GetCharacterByName(string charName)
    {
        if (string.IsNullOrEmpty(charName))
            return null;

        return (_characters.ContainsKey(charName)) ? _characters[charName] : null;
    }

    public Dictionary<string, CharacterSystem.BaseCharacter> GetAllCharacters()
    {
        return _characters;
    }
    
    /// <summary>
    /// The registry key for this path is instanceName, so the lookup uses it. The result is null if
    /// the prefab could not be found.
    /// </summary>
    public void CreateInstanceCharacterInScene(string characterName, string characterPrefabName, string instanceName, Vector3 position, Vector3 rotation, out CharacterSystem.BaseCharacter character, bool idleEnabled = true)
    {
        character = null;
        CreateCharacterInstanceInScene(characterName, characterPrefabName, instanceName, position, rotation, idleEnabled);
        character = GetCharacterByName(instanceName);
    }
    
    /// <summary>
    /// The lookup uses characterName, but registration uses the prefab component's own
    /// characterName. It finds the character only when the two match.
    /// </summary>
    public void CreateCharacterInScene(string characterName, string characterPrefabName, Vector3 position, Vector3 rotation, out CharacterSystem.BaseCharacter character, bool idleEnabled = true)
    {
        character = null;
        CreateCharacterInScene(characterName, characterPrefabName, position, rotation, idleEnabled);
        character = GetCharacterByName(characterName);
    }
    
    /// <summary>
    /// A live registered instance with this name is reused and repositioned. Otherwise the prefab
    /// is taken from CharactersSettings, falling back to the "characters" bundle, and logged and
    /// skipped if neither has it.
    /// </summary>
    public void CreateCharacterInstanceInScene(string characterName, string characterPrefabName, string instanceName, Vector3 position, Vector3 rotation, bool idleEnabled = true)
    {
        if (SetupCharacterInScene(instanceName, position, rotation, idleEnabled))
        {
            return;
        }

        GameObject prefab = null;

        CharactersSettings charSettings = ResourceManager.GetCharactersSettings();
        if (charSettings) {
            prefab = charSettings.GetCharacterPrefab(characterPrefabName);
        }

        if (prefab == null) {
            prefab = AssetBundlesLoader.Instance.GetResourceAsset<GameObject>
                ("characters", "Characters", characterPrefabName, "prefab");
        }

        if (prefab == null)
        {   
            Debug.LogErrorFormat("Not found character {0}", characterPrefabName);
            return;
        }

        GameObject characterInstance = Instantiate (prefab);
        characterInstance.name = instanceName;
        
        characterInstance.transform.position = position;
        characterInstance.transform.rotation = Quaternion.Euler (rotation);

        CharacterSystem.BaseCharacter character = characterInstance.GetComponent<CharacterSystem.BaseCharacter>();

        // Both names are set to instanceName, so AddCharacter registers the object under the
        // instance name rather than the prefab's.
        character.CharacterAI.characterName = instanceName;
        character.characterName = instanceName;

        if (character)
        {
            if (character.CharacterAI)
            {
                character.CharacterAI.Enable(idleEnabled);
                
                // The last main character created or set up becomes the camera target.
                if (character.CharacterAI.MainCharacter)
                    _mainCharacter = character;
            }
            
            AddCharacter(character);
        }
    }
    
    /// <summary>
    /// Same flow, but the settings lookup uses characterName while the bundle fallback and the
    /// object name use the prefab name. The component's characterName is left as the prefab defines
    /// it.
    /// </summary>
    public void CreateCharacterInScene(string characterName, string characterPrefabName, Vector3 position, Vector3 rotation, bool idleEnabled = true)
    {
        if (SetupCharacterInScene(characterName, position, rotation, idleEnabled))
        {
            return;
        }

        GameObject prefab = null;

        CharactersSettings charSettings = ResourceManager.GetCharactersSettings();
        if (charSettings)
        {
            prefab = charSettings.GetCharacterPrefab(characterName);
        }

        if (prefab == null)
        {
            prefab = AssetBundlesLoader.Instance.GetResourceAsset<GameObject>
                ("characters", "Characters", characterPrefabName, "prefab");
        }

        GameObject characterInstance = Instantiate (prefab);
        characterInstance.name = characterPrefabName;
        
        characterInstance.transform.position = new Vector3(position.x, position.y, position.z);
        characterInstance.transform.rotation = Quaternion.Euler (rotation.x, rotation.y, rotation.z);

        CharacterSystem.BaseCharacter character = characterInstance.GetComponent<CharacterSystem.BaseCharacter>();
        
        if (character)
        {
            if (character.CharacterAI)
            {
                character.CharacterAI.Enable(idleEnabled);
                
                if (character.CharacterAI.MainCharacter)
                    _mainCharacter = character;
            }
            
            AddCharacter(character);
        }
    }
    /// <summary>
    /// Returns true when a registered character can be reused. Its movement is reset, it is
    /// repositioned and rotated, and its AI is re-enabled.
    /// </summary>
    public bool SetupCharacterInScene(string characterName, Vector3 position, Vector3 rotation, bool idleEnabled = true)
    {
        // Unity's bool conversion is false for destroyed objects, so a stale entry falls through
        // to creation, which overwrites it.
        if (_characters.ContainsKey(characterName) && _characters[characterName])
        {
            CharacterSystem.BaseCharacter character = _characters[characterName];

            if (character.MovementController != null)
                character.MovementController.ResetMovement();

            character.SetPosition(new Vector3(position.x, position.y, position.z));
            character.SetRotation(new Vector3(rotation.x, rotation.y, rotation.z));

            if (character.CharacterAI != null)
            {
                character.CharacterAI.Enable(idleEnabled);

                if (character.CharacterAI.MainCharacter)
                    _mainCharacter = character;
            }

            return true;
        }
        
        return false;
    }
    /// <summary>
    /// Stops movement, unregisters (also clearing the storage cache), then destroys the GameObject.
    /// Unknown names do nothing.
    /// </summary>
    public void RemoveCharacterFromScene(string characterName)
    {
        CharacterSystem.BaseCharacter character = GetCharacterByName(characterName);
        if (character)
        {
            if (character.MovementController)
                character.MovementController.ForceStop();

            RemoveCharacter(character);
            
            Destroy(character.gameObject);
        }
    }
    
    public void RemoveAllCharactersFromScene()
    {
        // Iterates a copy of the keys because RemoveCharacterFromScene removes entries from the
        // dictionary.
        foreach (string characterName in (new List<string>(_characters.Keys)))
        {
            RemoveCharacterFromScene(characterName);
        }
    }
    
    /// <summary>
    /// Entries missing the character, its GameObject or its animation controller are logged and
    /// skipped. The rest have their animator stopped, AI paused and waypoints ignored, and are
    /// optionally deactivated.
    /// </summary>
    public void DisableCharacters(bool disableObjects = false)
    {
        Dictionary<string, CharacterSystem.BaseCharacter> characters = GetAllCharacters();
        
        foreach (KeyValuePair<string, CharacterSystem.BaseCharacter> ch in characters)
        {
            if (ch.Value == null)
            {
                Debug.LogError("[DisableCharacters] ch.Value == null " + ch.Key);
                continue;
            }
            
            if (ch.Value.gameObject == null)
            {
                Debug.LogError("[DisableCharacters] ch.Value.gameObject == null " + ch.Key);
                continue;
            }
            
            if (ch.Value.AnimController == null)
            {
                Debug.LogError("[DisableCharacters] ch.Value.AnimController == null " + ch.Key);
                continue;
            }

            ch.Value.AnimController.AnimatorActivate(false);
            ch.Value.CharacterAI.Pause (true);
            ch.Value.MovementController.SetIgnoreWaypoints(true);
            ch.Value.MovementController.ResetMovement ();
                
            if (disableObjects)
            {
                ch.Value.gameObject.SetActive(false);
            }
        }
    }

	/// <summary>
	/// Objects are reactivated before the animation-controller check, so an entry with no
	/// controller is still shown.
	/// </summary>
	public void EnableCharacters (bool enableObjects = false)
	{
		Dictionary<string, CharacterSystem.BaseCharacter> characters = GetAllCharacters();
        
        foreach (KeyValuePair<string, CharacterSystem.BaseCharacter> ch in characters)
		{
			if (ch.Value == null)
			{
				Debug.LogError("[EnableCharacters] ch.Value == null " + ch.Key);
				continue;
			}

			if (ch.Value.gameObject == null)
			{
				Debug.LogError("[EnableCharacters] ch.Value.gameObject == null " + ch.Key);
				continue;
			}

			if (enableObjects)
			{
				ch.Value.gameObject.SetActive(true);
			}

			if (ch.Value.AnimController == null)
			{
				Debug.LogError("[EnableCharacters] ch.Value.AnimController == null " + ch.Key);
				continue;
			}

			ch.Value.AnimController.AnimatorActivate(true);
			
			// AI and waypoints resume only when no ActionManager sequence is running; otherwise
			// the characters stay paused.
			if (!ActionManager.Instance.IsRunning)
			{
			    ch.Value.CharacterAI.Pause (false);
			    ch.Value.MovementController.SetIgnoreWaypoints(false);
			}
		}
    }

    public void LoadNavigationPointsToScene()
    {
        GameObject prefab = ResourceManager.GetNavigationPoints();
        // The instance keeps the prefab's stored position.
        GameObject navPointsInstance = Instantiate (prefab);
        navPointsInstance.transform.position = prefab.transform.position;
    }

    /// <summary>
    /// Start-game actions are used after a chapter finishes loading; LoadDefaultCharactersIdles is
    /// used after a failed chapter load.
    /// </summary>
    private void LoadStartCharactersIdles()
    {
        if (_characters.Count == 0)
        {
            return;
        }

        foreach (KeyValuePair<string, CharacterSystem.BaseCharacter> ch in _characters)
        {
            ch.Value.CharacterAI.LoadStartGameActions();
        }
    }

    private void LoadDefaultCharactersIdles()
    {
        if (_characters.Count == 0)
        {
            return;
        }

        foreach (KeyValuePair<string, CharacterSystem.BaseCharacter> ch in _characters)
        {
            ch.Value.CharacterAI.LoadDefaultActions();
        }
    }
    public void ResetAbsenceTime()
    {
        AbsenceTimeInMinutes = 0;
    }
    #endregion // #region Characters
    /// <summary>
    /// Run in order on the next Level_scene load, then cleared, so each action runs once.
    /// </summary>
    private List<Action> _actionsOnGardenLoad = new List<Action>();
    public void AddActionOnGardenLoad(Action action)
    {
        _actionsOnGardenLoad.Add(action);
    }



    public int GetWinningStreakValue()
    {
		return StorageController.Instance.Progress.WinningStreak;
    }

	public int GetLosingStreakValue()
	{
		return StorageController.Instance.Progress.LosingStreak;
    }

    /// <summary>
    /// Marks a chapter load in progress and reloads location assets. The result is reported through
    /// FinishLoadNewChapter or OnLoadNewChapterFailed.
    /// </summary>
    public void OnChapterSwitch()
    {
        LoadingNewChapter = true;
        Locations.LoadLocationAssets();
    }

    /// <summary>
    /// Rolls back to local saves. Order: stop actions, reload local saves, read all, apply saved
    /// settings, rerun zero quests, resume, notify listeners, clear the journal, restore default
    /// idles and re-enable characters.
    /// </summary>
    public void OnLoadNewChapterFailed()
    {
        LoadingNewChapter = false;

        UIMainController.Instance.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection").OpenPopupCheckConnection();

        ActionManager.Instance.Stop(false);

        GlobalStorageController.Instance.LocalStorage.GetLocalSaves(true);

        StorageController.Instance.ReadAll();
        StorageController.Instance.SavesData.Apply(false);
        QuestSystem.Instance.RunZeroQuests();

        ActionManager.Instance.Pause(false);

        InvokeProgressLoaded(new GameEventArgs());

        UIQuestJournalWindow journal = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        journal.questJournal.ClearAllQuests ();

        LoadDefaultCharactersIdles();
        EnableCharacters(false); 
    }

	/// <summary>
	/// Saved characters must be spawned before their start actions can be loaded, because
	/// LoadStartCharactersIdles walks the registry.
	/// </summary>
	public void FinishLoadNewChapter()
	{
        LoadingNewChapter = false;

        StorageController.Instance.SpawnSavedCharacters();
		LoadStartCharactersIdles();
	}

	public void GetUserProgress ()
	{
		StorageController.Instance.ReadAll();
		InvokeProgressLoaded(new GameEventArgs());
	}

	public ProgressData GetProgress ()
	{
		return StorageController.Instance.Progress;
	}

	/// <summary>
	/// Возвращает флаг того, что пользовательские данные загружены
	/// </summary>
	/// <returns>The progress loaded.</returns>
	public bool IsProgressLoaded()
	{
		// Reflects the storage controller's ready flag, not the ProgressLoaded event.
		return StorageController.Instance.isReady;
	}

    private void UpdateGame()
    {
        if (StorageController.Instance.Progress != null)
        {
            UpdateHearts();
        }
    }

	void UpdateTimedOffers() {
		// SpecialOffers stays null until Start creates it.
		if (SpecialOffers != null) {
			SpecialOffers.UpdateTimedOffers ();
		}
	}

    private IEnumerator CheckForReturnBonus()
    {
        // The absence is measured before the wait, so time spent waiting for a running sequence is
        // not counted.
        int absenceTime = DateTimeUtils.GetCurrentTime() - StorageController.Instance.GetLastSessionTime();
        TimeSpan span = new TimeSpan(0, 0, absenceTime);
        // TimeSpan(0, 0, seconds) converts seconds to days; 259200 s is 3.0 days.
        double absenceTotalDays = span.TotalDays;

        yield return new WaitWhile (() => IsRunningCutscene ());
        {
            // The first configured day strictly below the absence wins, so the order of rewardDays
            // decides the result. With {7, 3, 1} and 4 days away, the 3-day bonus is given;
            // exactly 3.0 days does not pass 3.
            foreach (int day in GameSettings.rewardDays)
            {
                if (absenceTotalDays > day)
                {
                    AddReturnBonus(day);
                    break;
                }
            }
        }
    }

	private bool IsRunningCutscene ()
	{
		if (ActionManager.Instance.IsRunning)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

    private void AddReturnBonus(int rewardDay)
    {
        // The bonus is the mail "MissingFor{day}Days". If the mail system has none for that day,
        // nothing is shown.
        Mail mail = MailSystem.GetMailById(string.Format("MissingFor{0}Days", rewardDay));
        if (mail == null)
            return;

        // The popup prefab is attached to GameUI only the first time; later bonuses reuse the
        // window.
        if (!UIMainController.Instance.HasWindow(mail.PrefabName))
        {
            GameObject prefab = Resources.Load<GameObject>("MailWindows/" + mail.PrefabName);
            UIGameWindow gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            gameUI.AddChildPopup(prefab.GetComponent<UIMultiRewardPopup>());
        }

        UIMainController.Instance.GetWindow<UIBaseMailPopup>(mail.PrefabName).OpenMailPopup(mail);
    }



    private void InitSchedulableFUEs()
    {

    }

    #region Invokes
    /// <summary>
    /// Each Invoke helper checks for subscribers before raising, so events with no listeners do not
    /// throw.
    /// </summary>
    private void InvokeProgressLoaded(GameEventArgs args)
    {
        if (ProgressLoaded != null)
        {
            ProgressLoaded(args);
        }
    }

    private void InvokeHeartsChanged(ValueChangedArgs<int> args)
    {
        if (HeartsChanged != null)
        {
            HeartsChanged(args);
        }
    }

    private void InvokeCoinsChanged(ValueChangedArgs<int> args)
    {
        if (CoinsChanged != null)
        {
            CoinsChanged(args);
        }
    }

    private void InvokeStarsChanged(ValueChangedArgs<int> args)
    {
        if (StarsChanged != null)
        {
            StarsChanged(args);
        }
    }

    private void InvokeCurrencyChanged(SoftCurrencyType type, ValueChangedArgs<int> args)
    {
        if (OnCurrencyChanged != null)
        {
            OnCurrencyChanged(type, args);
        }
    }

    private void InvokeMathc3LevelChanged(ValueChangedArgs<int> args)
    {
        if (Mathc3LevelChanged != null)
        {
            Mathc3LevelChanged(args);
        }
    }

    private void InvokeMailAdded(MailEventArgs args)
    {
        if (MailAdded != null)
        {
            MailAdded(args);
        }
    }

    private void InvokeMailRemoved(MailEventArgs args)
    {
        if (MailRemoved != null)
        {
            MailRemoved(args);
        }
    }

    #endregion

	/// <summary>
	/// Install age in seconds is compared with each configured day × seconds per day; for example,
	/// day 3 needs 259200 s. Each reached day is marked received in the local saves and sent as
	/// mail once.
	/// </summary>
	private void CheckForLocalRewards ()
	{
		SaveUserData localSaves = GlobalStorageController.Instance.LocalStorage.GetLocalSaves(false);

		int installTime = DateTimeUtils.GetCurrentTime() - localSaves.progressData.CreateTime;
		foreach (int day in ResourceManager.GetGameSettings().rewardNDays)
		{
			int installSeconds = day * DateTimeUtils.SECONDS_IN_DAY;
			if (installTime >= installSeconds)
			{
				string rewardDay = string.Format("rewardFor{0}Days", day);
				if (!localSaves.progressData.IsRewardRecieved(rewardDay))
				{
					localSaves.progressData.RewardRecieved(rewardDay);
					AddMail(rewardDay);
				}
			}
		}
	}

	/// <summary>
	/// Failed logins are ignored. The first-login event fires before the flag is set, and the coin
	/// reward is granted only once through AddFbRewardCoins.
	/// </summary>
	private void OnFbLogin(bool succes)
	{
		if(succes)
		{
            if (!StorageController.Instance.Progress.EverLoginToFacebook && OnFirstFbLogin != null)
            {
                OnFirstFbLogin();
            }

            StorageController.Instance.Progress.EverLoginToFacebook = true;
            AddFbRewardCoins(ResourceManager.GetGameSettings().facebook_login_reward_coins);

		}
	}

    /// <summary>
    /// Все что относится к инициализации ивентов ФЕ находится здесь
    /// </summary>
    private void SceneManager_activeSceneChanged(String arg0, String arg1)
    {
        Debug.Log("=========GameController.SceneManager_activeSceneChanged==========");

        // arg0 is the scene being left and arg1 the scene being entered. These flags drive every
        // branch below.
        bool isNextSceneBlast = "Level_scene".Equals(arg1);
        bool isNextSceneBlastToy = "ToyToyScene".Equals(arg1);

        bool isPrevSceneBlast = "Level_scene".Equals(arg0);
        bool isPrevSceneBlastToy = "ToyToyScene".Equals(arg0);
        bool isPrevSceneLoad = "GameStart".Equals(arg0);

        // закрываем всё якобы открытое
        UIMainController.Instance.ClearWindowsQueue();

        // turn spawn on or create
        if (PassersController.HasInstance)
        {
			// Passersby spawn only in Level_scene and are fully removed on any other scene.
			if (isNextSceneBlast)
            {
                PassersController.Instance.TurnSpawnOn();
            }
            else
            {
                PassersController.Instance.RemoveSpawnFully();
            }
        }

        // Quest refresh and the daily-bonus check run only once storage is ready.
        if (isNextSceneBlast && StorageController.Instance.isReady)
        {

			StorageController.Instance.WaitForReapply = false;

            QuestSystem.Instance.UpdateFromLoadScene();

            QueueGardenWindows();
        }

        if (isNextSceneBlast)
        {
            // Reloading Level_scene from itself recreates navigation points, location assets and
            // saved characters for the new scene.
            if (isPrevSceneBlast)
            {
                LoadNavigationPointsToScene();
                Locations.LoadLocationAssets();
                StorageController.Instance.SpawnSavedCharacters();
            }

            // The camera is centered only if a main character is known; a missing camera is only
            // logged.
            if (_mainCharacter != null)
            {
                if (CameraController.Instance != null)
                {
                    CameraController.Instance.SetCamera();
                    CameraController.Instance.MoveCameraByTargetPosition(_mainCharacter.transform.position, 
                                                                         CameraController.Instance.defaultLerpValue);
                }
                else
                {
                    Debug.LogError("[SceneManager_activeSceneChanged] Cant find cameraController instance!");
                }
            }

            SimpleMonoSingleton<MessagesManager>.Instance.Init();

            // Builder setup and the cleared booster selection run on every Level_scene entry.
            BuildManager.Init();
            ClearSelectedBoosters();

            if (OnGardenLoaded != null)
            {
                OnGardenLoaded.Invoke();
                OnGardenLoaded = null;
            }
            else
            {
                StorageController.Instance.SaveAll();
            }

            foreach (var action in _actionsOnGardenLoad)
            {
                action();
            }
            _actionsOnGardenLoad.Clear();
        }

        {
            bool isShowing = false;

            if (isNextSceneBlast && FUE != null)
            {
                isShowing = FUE.TryShowScheduledFUE();
            }

            if (isPrevSceneBlastToy)
            {
                if (isNextSceneBlast)
                {
                    // The journal opens, deferred through After, only when returning from
                    // ToyToyScene to Level_scene, in the first chapter of Chapters, after a
                    // completed level.
                    bool isJournal = QuestSystem.Instance.CurrentChaperId == QuestSystem.Instance.Chapters.First().Key;
                    if (isJournal && PreviousLevelCompleted)
                    {
                        this.After(1, () =>
                            {
                                UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal").OpenWindowInQueue();
                            });
                    }
                }
            }

            // Viewed offers are cleared on every scene change; the default-location offer
            // notification is refreshed only in Level_scene.
            StorageController.Instance.IAPHistory.ClearViewedOffers();
            if (isNextSceneBlast && SpecialOffers != null)
            {
                SpecialOffers.UpdateSpecialOfferNotificationOnDefaultLocation();
            }

            if (ResourceManager.GetGeneralSettings ().DebugMode)
                Debug.LogWarning ("is after winning: "+ StorageController.Instance.Progress.WinningStreak);

            if (isPrevSceneBlastToy)
            {
                // Ачивка выполнения левла
                if (isNextSceneBlast)
                {
                    EventHelper.SafeCall(OnMatch3Completed);
                }
            }


            // While the winning streak is positive, each return from ToyToyScene to Level_scene
            // adds another subscription of the reminder check.
            if (StorageController.Instance.Progress.WinningStreak > 0)
            {
                if (isPrevSceneBlastToy)
                {
                    if (isNextSceneBlast)
                    {
                        try
                        {
                            UIGameWindow.OnAnimationsCompleted += CheckForLevelCompletedReminders;
                        }
                        catch(Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                }
            }

            // Entering ToyToyScene closes its loading screen after 1.7 s; returning to Level_scene
            // from it closes the standard screen after 0.5 s.
            if (isNextSceneBlastToy)
            {
                SceneLoader.Instance.CloseLoadingScreenAfterDelay("SceneLoadingScreenBlast", 1.7f);
            }
            else
            {
                if (isNextSceneBlast)
                {
                    if (isPrevSceneBlastToy)
                    {
                        SceneLoader.Instance.CloseLoadingScreenAfterDelay("SceneLoadingScreen", 0.5f);
                    }
                }
            }
        }
    }

    private void QueueGardenWindows()
    {
        // The daily bonus is checked only when it exists, the match-3 level is above 2 and a popup
        // can open now. The absence is rounded to whole minutes.
        if (DailyBonus.HasInstance && GetMatch3Level() > 2 && UIMainController.CanSafelyOpenPopup())
        {
			DailyBonus.Instance.CheckDailyBonus(Mathf.RoundToInt(AbsenceTimeInMinutes), StorageController.Instance.Progress.LastDailyBonusDay,
                                                                                 StorageController.Instance.Progress.LastDailyBonusShowTime);
        }
    }

    void InitABTesting ()
    {
        // groupId starts from the debug override or the saved group. If the server returns groups,
        // a random one replaces it, overriding any debug value, and the saved level is reset
        // either way.
        ABTestData abData = StorageController.Instance.SavesData.abData;

        List<string> groups = GameServer.Instance.GetABTestGroupIds();
        string groupId = GetABTestGroupId();

        if (groups.Count > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so any index from 0 to
            // Count−1 can be picked.
            groupId = groups[UnityEngine.Random.Range(0, groups.Count)];
            abData.groupId = groupId;
            abData.level = 0;
        }
        else
        {
            // With no server groups, the saved id is cleared, but ABAnalytics still receives the
            // id read before clearing.
            abData.groupId = string.Empty;
            abData.level = 0;
        }

        if (ABAnalytics.HasInstance)
            ABAnalytics.Instance.Init (groupId);
    }

    string _debugAbGroup = null;

    /// <summary>
    /// An empty string is turned into null so GetABTestGroupId falls back to the saved group. A/B
    /// setup then runs again.
    /// </summary>
    public void SetDebugAbGroup(string debugAbGroup)
    {
        _debugAbGroup = debugAbGroup;
        if (string.IsNullOrEmpty(debugAbGroup))
        {
            _debugAbGroup = null;
        }

        InitABTesting();
    }

    public string GetABTestGroupId()
    {
        return _debugAbGroup ?? StorageController.Instance.SavesData.abData.groupId;
    }

    public int GetABTestVariant()
    {
        return StorageController.Instance.SavesData.abData.variant;
    }
}
