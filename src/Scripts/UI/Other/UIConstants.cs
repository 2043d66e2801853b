/// <summary>
/// Shared UI constants. Most are the names under which windows and popups are looked up. The other
/// files pass the same strings, such as "BankPopup", "TryLevelAgain", "BuyBooster" and
/// "InvitePopup", as literals to UIMainController.GetWindow, so changing a value here does not
/// change those lookups and must be matched by hand.
/// </summary>
public class UIConstants
{
	public const int REFERENCE_PIXELS_PER_UNIT = 100;

	public const string WINDOW_UI_ROOT = "UIRoot";

	public const string WINDOW_SCENE_LOADING_SCREEN = "SceneLoadingScreen";

	public const string WINDOW_BLAST_LOADING_SCREEN = "SceneLoadingScreenBlast";

	public const string WINDOW_BUNDLES_LOADING_SCREEN = "BundlesLoadingScreen";

	public const string WINDOW_START_SCREEN = "StartScreen";

	public const string WINDOW_GAME_FUE = "GameFUE";

	public const string FUE_OPEN_JOURNAL = "open_journal";

	public const string WINDOW_GAME_UI = "GameUI";

	public const string WINDOW_MAIN_MENU_PANEL = "MainMenuPanel";

	public const string WINDOW_JOURNAL = "Journal";

	public const string WINDOW_ANIMAL_AREA = "AnimalArea";

	public const string WINDOW_STARTMATCH3 = "Match3StartWindow";

	public const string WINDOW_CHARACTER_DIALOGUE = "CharacterDialogue";

	public const string WINDOW_PLAY_VIDEO = "FullscreenVideo";

	public const string WINDOW_PLAY_VIDEO_INTRO = "FullscreenVideoIntro";

	public const string WINDOW_CUSTOMIZE_BUILDING = "CustomizeBuilding";

	public const string WINDOW_CUSTOMIZE_BUILDING_SHOP = "CustomizeBuildingShop";

	public const string WINDOW_BUILD = "BuildWindow";

	public const string WINDOW_REWARD_DISPLAYER = "RewardDisplayer";

	public const string WINDOW_TASK_FOR_LEVEL = "TasksForLevel";

	public const string WINDOW_NO_LEVELS_TRY_SAFES = "NoLevelsTrySafes";

	public const string WINDOW_OPEN_SAFES = "OpenSafes";

	public const string WINDOW_TASK_PANEL = "TaskPanel";

	public const string WINDOW_COMPLETE_LEVEL = "LevelComplete";

	public const string WINDOW_NOT_ENOUGH_KEYS = "NotEnoughKeys";

	public const string WINDOW_OUT_OF_MOVES = "OutOfMoves";

	public const string WINDOW_LIZARD_RUN_AWAY = "LizardRunAway";

	/// <summary>
	/// Same string as the window name checked by the time-up flow; keep it in step with the
	/// window's registered name.
	/// </summary>
	public const string WINDOW_TIME_UP = "TimeUp";

	public const string WINDOW_QUIT_MATCH3 = "QuitMatch3PopUp";

	/// <summary>
	/// UITimeUpWindow fetches the retry window with this exact literal.
	/// </summary>
	public const string WINDOW_TRY_LEVEL_AGAIN = "TryLevelAgain";

	/// <summary>
	/// UITryLevelAgainWindow fetches the booster purchase popup with this exact literal.
	/// </summary>
	public const string WINDOW_BUY_BOOSTER = "BuyBooster";

	public const string WINDOW_SETTINGS = "Settings";

	public const string WINDOW_BOOSTER_UNLOCKED = "BoosterUnlocked";

	public const string WINDOW_FACEBOOK_BACKGROUND = "BackForFb";

	public const string WINDOW_WAIT_BACKGROUND = "WaitBackground";

	public const string WINDOW_RATE_THE_GAME = "RateTheGame";

	public const string WINDOW_FACEBOOK_IS_CONNECTED = "FacebookIsConnectedWindow";

	public const string WINDOW_DAILY_BONUS = "DailyBonus";

	public const string POPUP_DEFAULT = "DefaultPopup";

	public const string POPUP_SPEED_UP = "SpeedUpPopup";

	/// <summary>
	/// Both fail windows open the bank popup with this exact literal when coins are short.
	/// </summary>
	public const string POPUP_BANK = "BankPopup";

	public const string POPUP_USER_INPUT = "UserInput";

	public const string POPUP_LIVES = "LivesPopup";

	public const string POPUP_MORE_LIVES = "GetMoreLives";

	public const string POPUP_SEND_LIVES = "SendLivesPopup";

	public const string POPUP_ASK_LIVES = "AskLivesPopup";

	/// <summary>
	/// UIInviteFriendJournalElement opens the invite popup with this exact literal.
	/// </summary>
	public const string POPUP_INVITE = "InvitePopup";

	public const string POPUP_FB_LOGIN = "FacebookSignIn";

	public const string POPUP_REQUESTS = "LivesInboxPopup";

	public const string POPUP_LIVES_FULL = "LivesFullPopup";

	public const string POPUP_RECEIVE_KEYS = "ReceiveKeys";

	public const string POPUP_RECEIVE_CURRENCY = "ReceiveCurrencyPopup";

	public const string POPUP_LOST_CONNECTION = "LostConnection";

	public const string POPUP_NEED_CONNECTION = "NeedInternetConnection";

	public const string POPUP_FUE = "FUE";

	public const string POPUP_SAVES_RESOLVER = "SavesResolverWindow";

	public const string POPUP_MATCH3_ALICE = "Match3Alice";

	public const string POPUP_AREA_REWARD = "AreaRewardPopup";

	public const string POPUP_ADVERTISEMENT = "UIAdvertisementPopup";

	public const string POPUP_ACHIEVEMENT = "UIAchievementPopup";

	public const string POPUP_INVITE_FRIENDS = "InviteFriendsPopup";

	public const string POPUP_QUIT_GAME = "QuitGamePopup";

	public const string POPUP_LOCATION_SCREEN = "LocationScreenPopup";

	public const string POPUP_ACHIEVEMENT_UNLOCKED = "AchievementUnlockedPopup";

	public const string POPUP_LOCKED_ELEMENT = "LockedElementPopup";

	public const string POPUP_BASIC_INFO = "BasicInfoPopup";

	public const string UI_NO_MAIN_QUESTS = "NoQuestsAvailable";

	/// <summary>
	/// Zero, so queued windows open with no extra delay.
	/// </summary>
	public const float QUEUE_OPEN_DELAY = 0f;
}
