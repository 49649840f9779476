/*
 * Holds shared compile-time strings and numbers: resource and bundle paths, bundle and
 * localization sheet names, preference and service keys, analytics item formats and time factors.
 * Three methods choose key strings from the environment in the general settings, adding an "s_"
 * prefix for Staging, "p_" for Production and none otherwise. Because these are const fields, C#
 * copies their values into each assembly that reads them, so a changed value takes effect only in
 * code that is recompiled.
 */
using System;

public static class Constants
{
    /// <summary>
    /// These folder names carry no trailing slash, unlike PATH_TO_UI_BOOSTERS and the bank and
    /// location bundle paths, so code joining them with a name must not assume one.
    /// </summary>
    public const string PATH_TO_ACTIONS = "Actions";
    public const string PATH_TO_DIALOGUE_GAME_OBJECTS = "DialogueGO";
    public const string PATH_TO_DIALOGUE_SPRITES = "DialogueSprites";
    public const string PATH_TO_DIALOGUE_PREFABS = "DialoguePrefabs";
    public const string PATH_TO_FUE_PREFABS = "FUEPrefabs";
    // Mails
    public const string PATH_TO_MAIL_ICONS = "MailIcons";
    public const string PATH_TO_MAIL_WINDOWS = "MailWindows";
    public const string PATH_TO_MAIL_SPRITES = "MailSprites";
    // UI
    public const string PATH_TO_UI_REWARD_PREFABS = "RewardPrefabs";
    public const string PATH_TO_CUSTOMIZATION_SPRITES = "Customization";
    public const string PATH_TO_QUEST_ICONS = "UI/QuestIcons";
    public const string PATH_TO_STORY_PHOTOS = "StoryPhotos";
    public const string PATH_TO_JOURNAL_FRIENDS = "JournalFriends";
    public const string PATH_TO_HISTORICAL_PHOTOS = "HistoricalPhotos";
    public const string PATH_TO_TEXT_STYLES = "TextStyles";
    public const string PATH_TO_TEXT_STYLES_TEMPLATES = "TextStyles/StylesTemplates";
    public const string PATH_TO_UI_AUDIO_CLIPS = "Audio/UI";
    /// <summary>
    /// Ends with a slash, so a name can be appended directly, while most other paths here need a
    /// separator added.
    /// </summary>
    public const string PATH_TO_UI_BOOSTERS = "UI/Match3/Boosters/";
    // Location
    public const string PATH_TO_CHARACTER_FOLDER = "Characters";
    public const string PATH_TO_NAVIGATIONPATH = "Waypoints";
    public const string PATH_TO_WARDROPE_SKINS = "CharacterSkins";
    public const string PATH_TO_LANGUAGE_ICONS = "LanguageIcons";
    public const string PATH_TO_PETS_IMAGE = "Pets";
    public const string PATH_TO_MY_SHOP_IMAGE = "MyShop";
    public const string PATH_TO_MY_GARDEN_IMAGE = "MyGarden";
    public const string PATH_TO_ROULETTE_IMAGES = "Roulette";
    public const string PATH_TO_ANIMALS_SETTINGS = "AnimalsDataBase";
    public const string PATH_TO_PASSERS_SETTINGS = "PassersDataBase";
    public const string PATH_TO_STREAMING_ASSETS_BUNDLES = "Bundles";
    // Bank
    public const string PATH_TO_BANK_ASSETS = "UI/BankSprites/";
    // Progress fixes
    public const string PATH_TO_PROGRESS_FIXES = "ProgressFixes";
    // Audio
    public const string PATH_TO_MATCH3_AUDIO_RESOURCES = "Audio/Match3";
    //Fonts
    public const string PATH_TO_FONT_TEXTURE_LOADER_ASSET = "FontTextureLoader";
    //Bundles
    public const string PATH_TO_LOCATION_BUNDLES = "Assets/Prefabs/Locations/";
    /// <summary>
    /// These bundle paths start from the Assets folder, unlike the short folder names above; this
    /// one and the settings path have no trailing slash, while the two location paths do.
    /// </summary>
    public const string PATH_TO_RESOURCES_BUNDLES = "Assets/Prefabs/ResBundles";
    public const string PATH_TO_SETTINGS_BUNDLES = "Assets/SettingsBundles";
    public const string PATH_TO_LOCATION_CHARACTERS_BUNDLES = "Assets/Prefabs/CharacterBundles/LocationCharacters/";
    //Extensions
    public const string FILE_EXTENSION_PNG = "png";
    /// <summary>
    /// Extensions are stored without a leading dot; add it when building a file name, e.g. name +
    /// "." + FILE_EXTENSION_PNG.
    /// </summary>
    public const string FILE_EXTENSION_PREFAB = "prefab";
    public const string FILE_EXTENSION_XML = "xml";
    public const string FILE_EXTENSION_ASSET = "asset";

    /// <summary>
    /// All bundle names here are lower case, with underscores between words where a name has
    /// several parts.
    /// </summary>
    public const string COMMON_RESOURCES_BUNDLE_NAME = "commonresources";
    public const string COMMON_SETTINGS_BUNDLE_NAME = "settings";
    public const string COMMON_UI_BUNDLE_NAME = "uibundle";
    public const string COMMON_AUDIO_BUNLDE_NAME = "audioresources";
    public const string COMMON_FONTS_BUNDLE_NAME = "fonts";
    public const string COMMON_LOCATION_BUNDLE_NAME = "location_all";
    public const string COMMON_LOCATION_PLANTATION_BUNDLE_NAME = "location_plantation";
    public const string COMMON_TOURNAMENTS_BUNDLE_NAME = "tournaments";
    public const string DIALOGUES_BUNDLE_NAME = "dialogues";

    public const string COMMON_LOCATION_WITHOUT_TUTOR = "location_2_3_4_5_6_7";

    // Files
    public const string FILE_PATH_MAILS = "mails";

    // Localization sheet names
    public const string LOCALIZATION_SHEET_COMMON = "Common";
    /// <summary>
    /// Sheet names are capitalized words, while the localization service keys below are lower case
    /// with underscores.
    /// </summary>
    public const string LOCALIZATION_SHEET_QUESTS = "Quests";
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
    public const string LOCALIZATION_SHEET_PREDEFINED = "Predefined";
    public const string LOCALIZATION_SHEET_TOURNAMENTS = "Tournaments";

    // Localization service
    public const string LOCALIZATION_SERVICE_KEY_PLURAL_FORMS = "plural_forms";
    public const string LOCALIZATION_SERVICE_KEY_INPUT_FILTER = "input_filter";
    public const string LATIN_INPUT_FILTER = "latin";

    //Root
    public const string BUILDINGS_ROOT_GAMEOBJECT_NAME = "Locations";

    //StoryPhoto
    public const int CELL_SIZE_HISTORICAL_PHOTO = 128;

    //Building Press
    public const float BUILDING_START_PRESS_DURATION = 0.2f;
    public const float BUILDING_END_PRESS_DURATION = 0.95f;

    // Formatting time to yyyy-mm-dd hh:mm
    public const int SEC_IN_HOUR = 3600;
    public const int SEC_IN_MINUTE = 60;
    /// <summary>
    /// Derived factors: 60 seconds in a minute, 60*60 = 3600 in an hour and 24*3600 = 86400 in a
    /// day; a count t of seconds splits into hours as t / SEC_IN_HOUR and leftover minutes as t %
    /// SEC_IN_HOUR / SEC_IN_MINUTE, e.g. 7384 gives 2 hours and 3 minutes.
    /// </summary>
    public const int DAY_IN_SECONDS = 86400;

    // Options
    public const string PLAYER_PREFS_MUTE_MUSIC = "PlayerPrefs.MuteMusic";
    /// <summary>
    /// Both option keys share the "PlayerPrefs." prefix, while the save date key below is a bare
    /// lower-case name.
    /// </summary>
    public const string PLAYER_PREFS_MUTE_SOUND = "PlayerPrefs.MuteSound";
    
    // Other
    public const string PLAYER_PREFS_LAST_SAVE_DATE = "last_save_date";
    public const string USER_INPUT_NAME = "name";

    // Links
    public const string LINK_RATE_US_GOOGLE_PLAY = "https://play.google.com/store/apps/details?id=com.example.game";
    public const string LINK_RATE_US_APP_STORE = "https://itunes.apple.com/us/app/id<APP_STORE_ID>";
    public const string LINK_FACEBOOK = "https://www.facebook.com/examplegame/";
    public const string FACEBOOK_GROUP_ID = "<FACEBOOK_GROUP_ID>";
    public const string LINK_YOUTUBE = "https://www.youtube.com/channel/<YOUTUBE_CHANNEL_ID>/";
    public const string LINK_INSTAGRAM = "https://www.instagram.com/examplegame/";
    public const string LINK_TWITTER = "https://twitter.com/ExampleGame/";
    public const string LINK_PRIVACY_POLICY = "http://studio.example/privacy";
    public const string LINK_TERMS_OF_CONDITIONS = "http://studio.example/terms";
    public const string MAIL_ISSUE_REPORT = "support@studio.example";

    // Audio
    public const string UI_AUDIO_CLIP_NAME_TASK = "ui_task";
    public const string UI_AUDIO_CLIP_NAME_GET_TASK = "ui_task_get";

    //Analytics
    public const string ANALYTICS_ITEM_POWER_UP = "Booster.{0}";
    public const string ANALYTICS_ITEM_LIVES_REFILL = "LivesRefill";
    /// <summary>
    /// Entries with {0} take one argument through string.Format, e.g.
    /// string.Format(ANALYTICS_ITEM_TURNS_REFILL, 5) gives "TurnsRefill.5"; LivesRefill, Lightning
    /// and ReturnLizard take none.
    /// </summary>
    public const string ANALYTICS_ITEM_TURNS_REFILL = "TurnsRefill.{0}";
    public const string ANALYTICS_ITEM_LIGHTNING = "Lightning";
    public const string ANALYTICS_ITEM_RETURN_LIZARD = "ReturnLizard";
    public const string ANALYTICS_ITEM_SPECIAL_OFFER = "SpecialOffer.{0}";
    /// <summary>
    /// A plain value with no placeholder, used as is.
    /// </summary>
    public const string QUEST_CHAPTER_TRAINING = "training";

    /// <summary>
    /// Picks the game id key for the current environment: Staging gives "s_game_id", Production
    /// "p_game_id", and any other environment the unprefixed "game_id".
    /// </summary>
    public static string GetKeyGameId()
    {
        // Settings are read on every call, not cached, so the key follows whatever environment the
        // settings hold at that moment.
        switch (ResourceManager.GetGeneralSettings().environment)
        {
            case GeneralSettings.Environment.Staging:
                return "s_game_id";
            case GeneralSettings.Environment.Production:
                return "p_game_id";
            default:
                return "game_id";
        }
    }

    /// <summary>
    /// Same environment split as GetKeyGameId, applied to the token key, so a token stored under
    /// one environment's key is not found under another's.
    /// </summary>
    public static string GetKeyGameToken()
    {
        switch (ResourceManager.GetGeneralSettings().environment)
        {
            case GeneralSettings.Environment.Staging:
                return "s_game_token";
            case GeneralSettings.Environment.Production:
                return "p_game_token";
            default:
                return "game_token";
        }
    }

    /// <summary>
    /// Same split for the fake device id key; keep all three methods in step when adding an
    /// environment, or the new one falls to the unprefixed default keys.
    /// </summary>
    public static string GetKeyGameFakeDeviceId()
    {
        switch (ResourceManager.GetGeneralSettings().environment)
        {
            case GeneralSettings.Environment.Staging:
                return "s_fake_device_id";
            case GeneralSettings.Environment.Production:
                return "p_fake_device_id";
            default:
                return "fake_device_id";
        }
    }

    //CommandProcessor
    public const string FB_REQUEST_DATA_INVITE = "inv";

    //ServiceClient
    public const string PP = "<PP_KEY>";
    public const string PP2 = "<PP2_KEY>";
    public const string UNAUTHORIZED_SESSION = "UNAUTH";
    public const long SESSION_DISCONNECT_TIME = 600000;
    public const float LOGIN_TIMEOUT = 2.3f;
    public const float SECOND_LOGIN_TIMEOUT = 7.5f;
    public const string SESSIONS_HISTORY_KEY = "SESSIONS_HISTORY";
    public const string FIRST_DEVICE_ID = "fdid";

    //Push
    public const string PN_PARAM_NAME_REWARD = "reward_token";
    public const string PN_DEFAULT_REWARD_KEY = "default";
}
