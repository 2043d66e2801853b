/// <summary>
/// Collects the game's shared constants in one static class: folder paths for loaded assets, full
/// project paths and names for asset bundles, localization sheet names, stored preference keys,
/// analytics and reward templates, time formats, and match-3 chip ids with sound and text key
/// tables. Most members are const, so their values are built into the calling code at compile time.
/// The arrays and the dictionary are static readonly: the references are fixed, but their contents
/// can still change at run time. Two methods pick key names for the current environment from the
/// general settings on every call. Strings with {0} or {1} slots are composite format templates to
/// fill with String.Format.
/// </summary>
public static class Constants
{
    #region Path constants
    /// <summary>
    /// Paths in this region are relative names with no Assets/ prefix and no file extension, unlike
    /// the full project paths in the asset bundle region below.
    /// </summary>
    public const string PATH_TO_ACTIONS = "Actions";
    public const string PATH_TO_DIALOGUE_GAME_OBJECTS = "DialogueGO";
    public const string PATH_TO_DIALOGUE_SPRITES = "DialogueSprites";
    public const string PATH_TO_DIALOGUE_PREFABS = "DialoguePrefabs";
    public const string PATH_TO_FUE_PREFABS = "FUEPrefabs";
    
    public const string PATH_TO_MAIL_ICONS = "MailIcons";

    public const string PATH_TO_MAIL_WINDOWS = "MailWindows";
    
    public const string PATH_TO_MAIL_SPRITES = "MailSprites";

    public const string PATH_TO_UI_REWARD_PREFABS = "RewardPrefabs";
    public const string PATH_TO_MAIL_REWARD_ICONS = "MailRewardIcons";
    public const string PATH_TO_CUSTOMIZATION_SPRITES = "Customization";

    /// <summary>
    /// Nested folders are joined with a forward slash.
    /// </summary>
    public const string PATH_TO_QUEST_ICONS = "UI/QuestIcons";
    public const string PATH_TO_STORY_PHOTOS = "StoryPhotos";
    public const string PATH_TO_JOURNAL_FRIENDS = "JournalFriends";
    public const string PATH_TO_ANIMAL_AREAS = "AnimalAreas";
    public const string PATH_TO_HISTORICAL_PHOTOS = "HistoricalPhotos";   
    public const string PATH_TO_TEXT_STYLES = "TextStyles";
    /// <summary>
    /// This is PATH_TO_TEXT_STYLES plus /NewTextStyles, so renaming that folder means editing both
    /// constants.
    /// </summary>
    public const string PATH_TO_TEXT_STYLES_TEMPLATES = "TextStyles/NewTextStyles";

    public const string PATH_TO_UI_AUDIO_CLIPS = "Audio/UI";

    /// <summary>
    /// Unlike most paths here it ends with a slash, so an item name is appended directly:
    /// "UI/Match3/Boosters/" + "name" gives "UI/Match3/Boosters/name".
    /// </summary>
    public const string PATH_TO_UI_BOOSTERS = "UI/Match3/Boosters/";
    public const string PATH_TO_CHARACTER_FOLDER = "Characters";    
    public const string PATH_TO_NAVIGATIONPATH = "Navigations/Waypoints";
    public const string PATH_TO_BUBBLE_ICONS = "UI/BubbleIcons";
    
    public const string PATH_TO_SCRIPTABLE_ACTIONS = "ActionsScriptableObjects";
    public const string PATH_TO_SHOP_CUTSCENE_ACTIONS = "Shop/Cutscenes";
    public const string PATH_TO_AREAS_PHOTO = "UI/AreasPhoto";
    public const string PATH_TO_BUSINESS = "Business";
    public const string PATH_TO_FONT_TEXTURE_LOADER_ASSET = "FontTextureLoader";
    /// <summary>
    /// Ends with a slash like PATH_TO_UI_BOOSTERS, so a name is appended without adding a
    /// separator.
    /// </summary>
    public const string PATH_TO_UI_SPECIAL_OFFERS = "UI/SpecialOffers/";
    public const string PATH_TO_BUSINESS_PREFABS = "Business/BusinessPrefabs";
    public const string PATH_TO_BUILDING_SCRIPTABLE_OBJECTS = "BuildingInteractScriptableObjects";

    /// <summary>
    /// Used as a prefix, so "photo_" + "3" gives "photo_3".
    /// </summary>
    public const string PHOTO_FILE_PREFIX = "photo_";
	public const string PATH_TO_LANGUAGE_ICONS = "LanguageIcons";

    /// <summary>
    /// Format template: String.Format with CHARACTER_NAME_HORSE ("Horse") gives
    /// "HorseFeedFinishAction".
    /// </summary>
    public const string CHARACTER_FEED_CUTSCENE_NAME = "{0}FeedFinishAction";
    public const string CHICKO_FEED_SHOP_PACK = "ChikoFeeds";
    public const string HORSE_FEED_SHOP_PACK = "HorseFeeds";
    public const string KATIE_HATS_SHOP_PACK = "KatieHats";
    public const string HORSE_SADDLES_SHOP_PACK = "HorseSaddles";
    public const string CHICKO_ACCESSORIES_SHOP_PACK = "ChikoAccessories";

	public const string CHARACTER_NAME_KATIE = "Alice";
	public const string CHARACTER_NAME_DOG = "Chicko";
	public const string CHARACTER_NAME_HORSE = "Horse";

	#endregion

	#region Asset Bundles Paths

	/// <summary>
	/// Paths from here on start at the project's Assets folder. This one ends with a slash so that
	/// a location name can be appended.
	/// </summary>
	public const string PATH_TO_LOCATION_BUNDLES = "Assets/Prefabs/Locations/";
	public const string PATH_TO_RESOURCES_BUNDLES = "Assets/Prefabs/ResBundles";
	public const string PATH_TO_SETTINGS_BUNDLES = "Assets/SettingsBundles";
	public const string PATH_TO_STREAMING_ASSETS_BUNDLES = "AssetBundles";
	/// <summary>
	/// Template with one slot: String.Format(PATH_TO_BUILDINGS_SOUNDS, "mill") gives
	/// "Assets/_Media/Audio/Buildings/mill.ogg".
	/// </summary>
	public const string PATH_TO_BUILDINGS_SOUNDS = "Assets/_Media/Audio/Buildings/{0}.ogg";
	/// <summary>
	/// Takes two slots, a subfolder for {0} and a file name for {1}: ("barn", "idle") gives
	/// "Assets/Prefabs/ResBundles/BuildingSpineTextures/barn/idle.png".
	/// </summary>
	public const string PATH_TO_BUILDING_ANIM_TEXTURES = "Assets/Prefabs/ResBundles/BuildingSpineTextures/{0}/{1}.png";
	public const string PATH_TO_ACHIEVEMENT_ICONS = "Assets/Prefabs/ResBundles/UI/AchievementsIcons/{0}.png";
	public const string PATH_TO_SPINE_ANIM_TEXTURES = "Assets/Prefabs/ResBundles/SpineTextures/{0}/{1}.png";
	public const string PATH_TO_UI_ANIM_TEXTURES = "Assets/Prefabs/ResBundles/SpineUITextures/{0}/{1}.png";
	/// <summary>
	/// Takes only one slot, the file name directly under the Spine folder, unlike the two-slot
	/// texture templates above.
	/// </summary>
	public const string PATH_TO_SPINE_RES_ANIM_TEXTURES = "Assets/Resources/UI/WindowsSprites/Spine/{0}.png";
	public const string PATH_TO_UI_RES_ANIM_TEXTURES = "Assets/Resources/UI/WindowsSprites/Spine/{0}.png";
	
	public const string QUEST_AUDIO_CONTAINER = "QuestAudioContainer";
	public const string MUSIC_AUDIO_CONTAINER = "MusicAudioContainer";
	public const string LOCATION_MUSIC_NAME = "rancho_location_theme_full";
	public const string BLAST_LEVEL_MUSIC_NAME = "rancho_level_blast_theme_full";

	/// <summary>
	/// Extensions are stored without the leading dot, so joining one to a file name needs a "."
	/// between them.
	/// </summary>
	public const string FILE_EXTENSION_PNG = "png";
	public const string FILE_EXTENSION_PREFAB = "prefab";
	public const string FILE_EXTENSION_XML = "xml";
	public const string FILE_EXTENSION_ASSET = "asset";
	/// <summary>
	/// Bundle names here are all lowercase, which matches Unity's lowercasing of asset bundle
	/// names.
	/// </summary>
	public const string AUDIO_BUNDLE_NAME = "audio";
	public const string BUILDING_ANIM_TEXTURES_BUNDLE_NAME = "building_anims";
	public const string UI_ANIM_TEXTURES_BUNDLE_NAME = "ui_anims";
	public const string COMMON_RESOURCES_BUNDLE_NAME = "commonresources";
	public const string CHARACTER_BUNDLE_NAME = "characters";
	public const string COMMON_SETTINGS_BUNDLE_NAME = "settings";
	public const string COMMON_LEVELS_BUNDLE_NAME = "settings_levels";
	public const string COMMON_DIALOGUES_BUNDLE_NAME = "dialogues";
	public const string COMMON_FONTS_BUNDLE_NAME = "fonts";

	public const string BLAST_COMMON_BUNDLE_NAME = "blast_res";

	public const string BLAST_FUE_BUNDLE_NAME = "blast_fue";

	public const string UI_BUNDLE_NAME = "uibundle";
	public const string TOY_YOY_SCENE_BUNDLE_NAME = "toy_toy_scene";

	#endregion

	#region Server paths, urls, etc
	public const string FILE_PATH_MAILS = "mails";
	#endregion

	#region Localizations
	/// <summary>
	/// This is a message name, not a sheet; the other constants in this region name localization
	/// sheets.
	/// </summary>
	public const string LOCALIZATION_UPDATE_MESSAGE = "OnLanguageSwitch";
	public const string LOCALIZATION_SHEET_COMMON = "Common";
	public const string LOCALIZATION_SHEET_QUESTS = "Quests";
    public const string LOCALIZATION_SHEET_QUESTS_POPUP = "Quest_popups";
    public const string LOCALIZATION_SHEET_DIALOGUES = "Dialogues";
	public const string LOCALIZATION_SHEET_MAILS = "Mails";
	public const string LOCALIZATION_SHEET_JOURNAL = "Journal";
	public const string LOCALIZATION_SHEET_NOTIFICATIONS = "Notifications";
	public const string LOCALIZATION_SHEET_PHRASES = "Phrases";
	public const string LOCALIZATION_SHEET_BUILDINGS = "Buildings";
	public const string LOCALIZATION_SHEET_MATCH3 = "Match3";
	public const string LOCALIZATION_SHEET_FACEBOOK = "Facebook";
	public const string LOCALIZATION_SHEET_FUE = "FUE";
	public const string LOCALIZATION_SHEET_SPECIAL_OFFERS = "SpecialOffers";
	public const string LOCALIZATION_SHEET_BUSINESS = "Business";
	public const string LOCALIZATION_ACHIEVEMENTS = "Achievments";
	public const string LOCALIZATION_GARDEN_SHOP = "Garden_shop";
	public const string LOCALIZATION_PET_SCREEN = "Pet_screen";
	public const string LOCALIZATION_WARDROBE = "Wardobe";
	public const string LOCALIZATION_SHEET_SHOP = "Shop";
	public const string LOCALIZATION_SHEET_ACHIEVEMENTS = "Achievments";

	//плюрал формы для разных языкв 
	public const string LOCALIZATION_SERVICE_KEY_PLURAL_FORMS = "plural_forms";
	#endregion

	#region Locations
	public const string BUILDINGS_ROOT_GAMEOBJECT_NAME = @"Locations";
	#endregion

	#region Application constants

	public const int CELL_SIZE_HISTORICAL_PHOTO = 128;
	public const float BUILDING_START_PRESS_DURATION = 0.25f;
	public const float BUILDING_END_PRESS_DURATION = 1.15f;
	/// <summary>
	/// These texts are the keys under which the values are stored, so changing a text leaves any
	/// value saved under the old key unread.
	/// </summary>
	public const string PLAYER_PREFS_MUTE_MUSIC = "PlayerPrefs.MuteMusic";
	public const string PLAYER_PREFS_MUTE_SOUND = "PlayerPrefs.MuteSound";
	public const string USER_INPUT_NAME = "name";
	public const string RANCHO_INPUT_NAME = "ranch_name";
	public const string SIGNBOARD_BUILDING_NAME = "L1_Signboard";
	public const string LINK_RATE_US_GOOGLE_PLAY = "https://play.google.com/store/apps/details?id=com.dorbero.ranchoblast";
	public const string LINK_RATE_US_APP_STORE = "https://itunes.apple.com/us/app/id1333680922";
	public const string LINK_RATE_US_FACEBOOK = "https://play.google.com/store/apps/details?id=com.dorbero.ranchoblast";
	public const string LINK_FACEBOOK = "https://www.facebook.com/ranchoblast/";
	public const string LINK_YOUTUBE = "https://www.youtube.com/channel/UCItbtmbR7vkPurBN8OXKj5A";
	public const string LINK_INSTAGRAM = "https://www.instagram.com/ranchoblast/";
	public const string LINK_TWITTER = "https://twitter.com/RanchoBlast/";
	public const string FACEBOOK_APP_LINKS_URL = "App Store: https://itunes.apple.com/us/app/rancho-blast/id1333680922 \nGoogle Play: https://play.google.com/store/apps/details?id=com.dorbero.ranchoblast";
	public const string MAIL_ISSUE_REPORT = "support@game-support.example";

	public const string UI_AUDIO_CLIP_NAME_TASK = "ui_task";
	public const string UI_AUDIO_CLIP_NAME_GET_TASK = "ui_task_get";

	/// <summary>
	/// Templates with a slot take the item: "Booster.{0}" with "Mole" gives "Booster.Mole".
	/// LivesRefill, Lightning and ReturnLizard have no slot and are used as they are.
	/// </summary>
	public const string ANALYTICS_ITEM_POWER_UP = "Booster.{0}";
	public const string ANALYTICS_ITEM_LIVES_REFILL = "LivesRefill";
	public const string ANALYTICS_ITEM_TURNS_REFILL = "TurnsRefill.{0}";
	public const string ANALYTICS_ITEM_LIGHTNING  = "Lightning";
	public const string ANALYTICS_ITEM_RETURN_LIZARD = "ReturnLizard";
    public const string ANALYTICS_ITEM_SPECIAL_OFFER = "SpecialOffer.{0}";

    public const string NOTIFY_ICON_MISSING_N_DAYS = "ic_missing_for_n_days";
	public const string NOTIFY_ICON_REWARD_N_DAYS = "ic_missing_for_n_days";
	public const string NOTIFY_ICON_FEED_PET = "ic_feed_pet_text";
	public const string NOTIFY_ICON_HEARTS_RECOVERED = "ic_heart_recovered";
	public const string NOTIFY_ICON_INVITE_FRIENDS = "ic_invite_friends";

	/// <summary>
	/// A stored key like the mute keys above, so renaming it loses the previously saved date.
	/// </summary>
	public const string PLAYER_PREFS_LAST_SAVE_DATE = "last_save_date";

	#endregion

	#region Security

	public const string UNAUTHORIZED_SESSION = "UNAUTH";

	#endregion

	#region Devices
	public const string PP = "PP_SECRET_PLACEHOLDER";

	public const string FIRST_DEVICE_ID = "fdid";
	#endregion

	#region Rewards
	/// <summary>
	/// "rewardFor{0}Days" with 7 gives "rewardFor7Days".
	/// </summary>
	public const string NDAYS_REWARD_ID = "rewardFor{0}Days";
	#endregion

	#region Data Formats

	/// <summary>
	/// Each slot is padded to at least two digits, so (5, 7) gives "05:07". Larger values print
	/// every digit, so (125, 3) gives "125:03".
	/// </summary>
	public const string TIME_FORMAT_MS = "{0:00}:{1:00}";
	
	/// <summary>
	/// Same padding with hours first: (1, 2, 3) gives "01:02:03".
	/// </summary>
	public const string TIME_FORMAT_HMS = "{0:00}:{1:00}:{2:00}";

	#endregion

	// ------------------------ Game Keys ----------------------------
	public static string GetKeyGameId()
	{
		// Settings are read again on every call. Staging maps to the "s_" key and Production to
		// the "p_" key; any other environment value falls through to the unprefixed "game_id".
		switch (ResourceManager.GetGeneralSettings().Environment)
		{
			case GeneralSettings.EEnvironment.Staging:
				return "s_game_id";
			case GeneralSettings.EEnvironment.Production:
				return "p_game_id";
			default:
				return "game_id";
		}
	}

	public static string GetKeyGameToken()
	{
		// Uses the same environment mapping as GetKeyGameId, so an id key and its token key always
		// share a prefix. A new environment needs a case in both switches.
		switch (ResourceManager.GetGeneralSettings().Environment)
		{
			case GeneralSettings.EEnvironment.Staging:
				return "s_game_token";
			case GeneralSettings.EEnvironment.Production:
				return "p_game_token";
			default:
				return "game_token";
		}
	}

	#region Match3

	/// <summary>
	/// Values are explicit and leave gaps. Several names are aliases of the same value, so ToString
	/// or a switch on the value cannot tell them apart, and a switch with cases for both Acorn and
	/// Nut would not compile because they are one constant.
	/// </summary>
	public enum ChipType
	{
		Acorn = 6,
		Nut = Acorn,
		Tile_white = 7,
		Magic_Hat = 8,
		Firework = 11,
		GoodsKit = 18,
		Empty_Generator = 21,
		OneLevelLock = 30,
		TwoLevelLock = 31,
		/// <summary>
		/// The colour toys run 50 to 55 in order, so Toy_n equals 49 + n. For example, Toy_3 is 52,
		/// the same value as Toy_Yellow.
		/// </summary>
		Toy_Red = 50,
		Toy_Blue = 51,
		Toy_Yellow = 52,
		Toy_Orange = 53,
		Toy_Violet = 54,
		Toy_Green = 55,
		Toy_1 = Toy_Red,
		Toy_2 = Toy_Blue,
		Toy_3 = Toy_Yellow,
		Toy_4 = Toy_Orange,
		Toy_5 = Toy_Violet,
		Toy_6 = Toy_Green,
		/// <summary>
		/// The timer bombs run 60 to 65, so Timer_Bomb_n equals 58 + n, e.g. Timer_Bomb_4 is 62.
		/// There is no Timer_Bomb_1.
		/// </summary>
		Timer_Bomb_2 = 60,
		Timer_Bomb_3 = 61,
		Timer_Bomb_4 = 62,
		Timer_Bomb_5 = 63,
		Timer_Bomb_6 = 64,
		Timer_Bomb_7 = 65,
		/// <summary>
		/// The slices take 70 to 73, and Slice_1 to Slice_4 are numbered aliases, so Slice_n equals
		/// 69 + n.
		/// </summary>
		Slice_Gum = 70,
		Slice_Chocolate = 71,
		Slice_Lemon = 72,
		Slice_Cherrie = 73,
		Slice_1 = Slice_Gum,
		Slice_2 = Slice_Chocolate,
		Slice_3 = Slice_Lemon,
		Slice_4 = Slice_Cherrie
	}

	public enum SimpleChipType
	{
		/// <summary>
		/// -1 cannot clash with any ChipType value, since all of those are positive.
		/// </summary>
		RandomColor = -1
	}

	public enum GsChipType
	{
		Cap = 8
	}

	/// <summary>
	/// readonly fixes only the array reference, so elements can still be reassigned. The six
	/// entries repeat "BombCrush" at indexes 2, 4 and 5, so the order matters wherever an entry is
	/// taken by position.
	/// </summary>
	public static readonly string[] BombCrushSounds = { "BombLineCrush", "BombCrossCrush", "BombCrush", "TornadoCrush", "BombCrush", "BombCrush" };
	public static readonly string[] CoinsAddSounds = { "CoinsAdd", "CoinAdd" };
	public static readonly string[] BlastCharacterAnimSounds = { "AliceAction", "ChickoAction", "HorseAction" };
	/// <summary>
	/// Thirteen keys: CollectBerry0 to CollectBerry11 fill indexes 0 to 11, and CollectDiamonds
	/// sits at index 12.
	/// </summary>
	public static readonly string[] COLLECT_BERRY_LOC =
	{
		"CollectBerry0", "CollectBerry1", "CollectBerry2", "CollectBerry3", "CollectBerry4", "CollectBerry5",
		"CollectBerry6", "CollectBerry7", "CollectBerry8", "CollectBerry9", "CollectBerry10", "CollectBerry11", "CollectDiamonds"
	};

	#endregion

	// Analytics ids of the tutorial mechanics that the match-3 FUEs report by number.
	public static readonly System.Collections.Generic.Dictionary<int, string> TutorMechanicEventIDs = new System.Collections.Generic.Dictionary<int, string>
	{
		{ 1, "Level1_blasttwochips" },
		{ 2, "Level1_collectallinthetask" },
		{ 3, "Level1_movesteps" },
		{ 4, "Level2_blasttolinebomb" },
		{ 5, "Level2_linebomb" },
		{ 6, "Level2_cannonbomb" },
		{ 7, "Level2_hivemechanic" },
		{ 8, "Level3_blasttocrossbomb" },
		{ 9, "Level3_crossbomb" },
		{ 10, "Level4_blasttotornado" },
		{ 11, "Level4_tornado" },
		{ 12, "tutorialC4Puzzle" },
		{ 13, "tutorialOneUnderOfAnother" },
		{ 14, "boosterLasso" },
		{ 15, "tutorialHaysack" },
		{ 16, "tutorialBlister" },
		{ 17, "Level26_boardsmechanic" },
		{ 19, "Level41_thornmechanic" },
		{ 20, "Level56_groundmechanic" },
		{ 21, "tutorialTransporter" },
		{ 23, "tutorialStone" },
		{ 25, "Level206_goodskitremovefruits" },
		{ 26, "Level252_timermechanic" },
		{ 27, "Level308_beehivemechanic" },
		{ 28, "Level308_beehivemechanic_tap" },
		{ 29, "Level363_slicemechanic" },
		{ 30, "Level363_slicemechanic_tap" },
		{ 1001, "boosterMowingMachine" },
		{ 1002, "boosterBull" },
		{ 1003, "boosterMole" },
		{ 1004, "boosterMill" }
	};
}
