/*
 * Holds the fixed strings, numbers and weights that the game's analytics reporting is built from:
 * event names, parameter keys, key patterns, category and source values, transaction codes and
 * scoring weights. Almost everything is a compile-time constant. The only other members are a
 * private weight table read through GetStatsMissingColorBlock, a method returning the platform
 * name, and a shared booster array. Callers pair an event name with parameter keys and values from
 * here, and any pattern containing {0} has to be filled by composite formatting before use. Public
 * const values are copied into the code that reads them, so a changed value only takes effect
 * where that code is rebuilt.
 */
using System.Runtime.CompilerServices;

/// <summary>
/// Static, so it cannot be instantiated and every member is reached through the type name; its
/// static field initializers run once, before the static fields are first used.
/// </summary>
public static class AnalyticsConstants
{
	/// <summary>
	/// The af_ keys form one lower-case, underscore-separated family, apart from the DTD_ names
	/// below, which use spaces or PascalCase. The text itself is the key, so editing a string
	/// changes what is reported under it.
	/// </summary>
	public const string AF_LEVEL_ACHIEVED = "af_level_achieved";

	public const string AF_LEVEL = "af_level";

	public const string AF_PURCHASE = "af_purchase";

	public const string AF_REVENUE = "af_revenue";

	public const string AF_CONTENT_ID = "af_content_id";

	public const string AF_CURRENCY = "af_currency";

	public const string AF_QUANTITY = "af_quantity";

	public const string AF_VALIDATED = "af_validated";

	public const string AF_RECEIPT_ID = "af_receipt_id";

	public const string AF_ORDER_ID = "af_order_id";

	/// <summary>
	/// The weights are all positive floats. Jam and the near-win constant share the largest value,
	/// 3, and fruit has the smallest, 0.3, so one missing jam weighs ten times as much as one
	/// missing fruit (3 / 0.3 = 10).
	/// </summary>
	public const float STATS_NEAR_WIN_MAX_COEF = 3f;

	public const float STATS_MISSING_FRUIT_COEF = 0.3f;

	public const float STATS_MISSING_NUT_COEF = 1f;

	public const float STATS_MISSING_PHOTO_COEF = 0.5f;

	public const float STATS_MISSING_GROUND_COINS_COEF = 1f;

	public const float STATS_MISSING_HONEY_COEF = 1f;

	public const float STATS_MISSING_LIZARD_COEF = 1f;

	public const float STATS_MISSING_JAM_COEF = 3f;

	public const float STATS_MISSING_LADYBUG_COEF = 1f;

	/// <summary>
	/// Mechanic IDs are plain labels except goal_{0} here and star_{0} below. Their {0} is filled
	/// by composite formatting: formatting goal_{0} with 2 gives goal_2, while the unformatted
	/// pattern would keep the braces as literal text.
	/// </summary>
	public const string MECHANIC_ID_GOAL = "goal_{0}";

	public const string MECHANIC_ID_PHOTOS = "photos";

	public const string MECHANIC_ID_BLOCKS = "blocks";

	public const string MECHANIC_ID_JAM = "jam";

	public const string MECHANIC_ID_VIAL = "vail";

	public const string MECHANIC_ID_ICE = "ice";

	public const string MECHANIC_ID_NUTS = "nuts";

	public const string MECHANIC_ID_ROPE = "rope";

	public const string MECHANIC_ID_STAR_GOAL = "star_{0}";

	public const string MECHANIC_ID_TRANSPORTER = "transporter";

	public const string MECHANIC_ID_FOUNTAIN = "fountain";

	public const string MECHANIC_ID_WALL = "wall";

	public const string MECHANIC_ID_ADD_MOVE = "addMove";

	public const string MECHANIC_ID_PORTALS = "portals";

	public const string MECHANIC_ID_EARTH = "earth";

	public const string MECHANIC_ID_STONE = "stone";

	public const string MECHANIC_ID_YOGURT = "yogurt";

	public const string MECHANIC_ID_LADY_BUG = "ladyBud";

	public const string MECHANIC_ID_LIZARD = "lizard";

	public const string MECHANIC_ID_TURTLE = "turtle";

	public const string MECHANIC_ID_TOOLBOX = "toolbox";

	public const string MECHANIC_ID_SNAIL = "snail";

	public const string MECHANIC_ID_TURTLE_GOAL = "turtleGoal";

	public const string MECHANIC_ID_SNAIL_GOAL = "snailGoal";

	/// <summary>
	/// 300 and 600 seconds are 5 and 10 minutes, so the second target is exactly twice the first.
	/// </summary>
	public const int GS_TRACKING_TARGET_SECONDS_1 = 300;

	public const int GS_TRACKING_TARGET_SECONDS_2 = 600;

	/// <summary>
	/// 900 is three times the first target above, which makes it 15 minutes if read in the same
	/// seconds.
	/// </summary>
	public const int SESSION_BREAK_TIME = 900;

	/// <summary>
	/// These eight names cover every combination of sync or mismatch, lower or higher, and level or
	/// coins, with exactly one name for each.
	/// </summary>
	public const string DTD_EVENT_SYNC_LOWER_LVL_SELECTED = "Sync lower level selected";

	public const string DTD_EVENT_SYNC_HIGHER_LVL_SELECTED = "Sync higher level selected";

	public const string DTD_EVENT_SYNC_LOWER_COINS_SELECTED = "Sync lower coins selected";

	public const string DTD_EVENT_SYNC_HIGHER_COINS_SELECTED = "Sync higher coins selected";

	public const string DTD_EVENT_MISMATCH_LOWER_LVL_SELECTED = "Mismatch lower level selected";

	public const string DTD_EVENT_MISMATCH_HIGHER_LVL_SELECTED = "Mismatch higher level selected";

	public const string DTD_EVENT_MISMATCH_LOWER_COINS_SELECTED = "Mismatch lower coins selected";

	public const string DTD_EVENT_MISMATCH_HIGHER_COINS_SELECTED = "Mismatch higher coins selected";

	public const string DTD_EVENT_GOLD_BALANCE = "Gold Balance";

	public const string DTD_EVENT_GOLD_SPENT = "Gold Spent";

	public const string DTD_EVENT_VIDEO_ENGAGED_USERS = "Video Engaged Users";

	public const string DTD_EVENT_INVITE_FRIENDS_SENT = "InviteFriendsSent";

	public const string DTD_EVENT_ACCOUNT_ENTERED = "AccountEntered";

	public const string DTD_EVENT_QUEST_STARTED = "Play Quest";

	public const string DTD_EVENT_QUEST_STARTEDFORCOINS = "Play Quest For Coins";

	public const string DTD_EVENT_QUEST_STARTED_FOR_FRENDIES = "PlayQuestForFrendies";

	public const string DTD_EVENT_QUEST_COMPLETED = "Complete Quest";

	public const string DTD_EVENT_BUILDING_CUSTOMIZED = "BuildingCustomized";

	public const string DTD_EVENT_START_CHALLENGE_CONTINUES = "StartChallengeCont";

	public const string DTD_EVENT_COMPLETE_CHALLENGE_CONTINUES = "CompleteChallengeCont";

	public const string DTD_EVENT_START_CHALLENGE_IN_A_ROW = "StartChallengeRow";

	public const string DTD_EVENT_COMPLETE_CHALLENGE_IN_A_ROW = "CompleteChallengeRow";

	/// <summary>
	/// The completion events come in normal and challenge pairs: plain, Engagement and Steps. Each
	/// one is a separate string, so a normal and a challenge completion are always reported under
	/// different names.
	/// </summary>
	public const string DTD_EVENT_PLAY_LEVEL = "Play Level";

	public const string DTD_EVENT_COMPLETE_NORMAL_LEVEL = "CompleteNormalLevel";

	public const string DTD_EVENT_COMPLETE_CHALLENGE_LEVEL = "CompleteChallengeLevel";

	public const string DTD_EVENT_COMPLETE_NORMAL_LEVEL_ENGAGEMENT = "CompleteNormalLevelEngagement";

	public const string DTD_EVENT_COMPLETE_CHALLENGE_LEVEL_ENGAGEMENT = "CompleteChallengeLevelEngagement";

	public const string DTD_EVENT_COMPLETE_LEVEL_STEPS = "CompleteLevelSteps";

	public const string DTD_EVENT_COMPLETE_CHALLENGE_LEVEL_STEPS = "CompleteChallengeLevelSteps";

	public const string DTD_EVENT_LEVEL_ATTEMPTS = "LevelAttempts";

	public const string DTD_EVENT_BUY_BOOSTER_BEFORE_LEVEL = "BuyBoostBeforeLevel";

	public const string DTD_EVENT_BUY_BOOSTER_ON_LEVEL = "BuyBoostOnLevel";

	public const string DTD_EVENT_LOCATION_UNLOCKED = "LocationUnlocked";

	public const string DTD_EVENT_DAY_FINISHED = "DayFinished";

	public const string DTD_EVENT_LOCATION_RESTORED = "LocationRestored";

	public const string DTD_EVENT_MY_SHOP_OPENED = "MyShopOpened";

	public const string DTD_EVENT_MY_SHOP_PURCHASED = "MyShopPurchased";

	public const string DTD_EVENT_PLANT_UNLOCKED = "PlantUnlocked";

	public const string DTD_EVENT_PLANT_WATERED = "PlantWatered";

	public const string DTD_EVENT_PLANT_GAVE_REWARD = "PlantGaveReward";

	public const string DTD_EVENT_SHARE_MADE = "ShareMade";

	public const string DTD_EVENT_OPEN_ROULETTE_WINDOW = "OpenChestsPopup";

	public const string DTD_EVENT_PLAY_ROULETTE = "PlayChests";

	/// <summary>
	/// Each of the four ad sources has an Opened name here and a Closed name below with the same
	/// source part, so an opened event can be matched to its closed counterpart by source.
	/// </summary>
	public const string DTD_EVENT_AD_FOR_COINS_OPENED = "AdForCoinsOpened";

	public const string DTD_EVENT_AD_FOR_LIVES_OPENED = "AdForLivesOpened";

	public const string DTD_EVENT_AD_FOR_LOST_LIVE_OPENED = "AdForLostLiveOpened";

	public const string DTD_EVENT_AD_FROM_JOURNAL_OPENED = "AdFromJournalOpened";

	public const string DTD_EVENT_AD_FOR_COINS_CLOSED = "AdForCoinsClosed";

	public const string DTD_EVENT_AD_FOR_LIVES_CLOSED = "AdForLivesClosed";

	public const string DTD_EVENT_AD_FOR_LOST_LIVE_CLOSED = "AdForLostLiveClosed";

	public const string DTD_EVENT_AD_FROM_JOURNAL_CLOSED = "AdFromJournalClosed";

	public const string DTD_EVENT_FRENDIES_FOR_FRIENDS_RECEIVED = "FrendiesForFriendsReceived";

	/// <summary>
	/// CoinsSpent and CoinsReceived appear again with the same text as DTD_PARAM_COINS_SPENT and
	/// DTD_PARAM_COINS_RECEIVED. The string alone therefore cannot show whether it was used as an
	/// event name or as a parameter key.
	/// </summary>
	public const string DTD_EVENT_COINS_SPENT = "CoinsSpent";

	public const string DTD_EVENT_COINS_RECEIVED = "CoinsReceived";

	public const string DTD_EVENT_TUTORIAL_SEQUENCE = "TutorialSequence";

	public const string DTD_EVENT_MATCH3_FUE = "Match3FUE";

	public const string DTD_EVENT_DAILY_BONUS_RECEIVED = "DailyBonusReceived";

	public const string DTD_EVENT_PUSH_RECEIVED = "PushReceived";

	public const string DTD_EVENT_PUSHES_ENABLED = "PushesEnabled";

	public const string DTD_EVENT_RATE_US = "ReateUs";

	public const string DTD_EVENT_MEMORY_WARNING_RECEIVED = "MemoryWarningReceived";

	public const string DTD_EVENT_LEVEL_FEEDBACK = "LevelFeedback";

	public const string DTD_EVENT_BUY_IAP = "BuyIAP";

	public const string DTD_EVENT_TOURNAMENT_RESULTS = "TournamentResults";

	public const string DTD_EVENT_TOURNAMENT_SCORE = "TournamentScore";

	public const string DTD_EVENT_TOURNAMENT_SCREEN = "TournamentScreen";

	public const string DTD_EVENT_TOURNAMENT_CLICK_ON = "TournamentClickOn";

	public const string DTD_EVENT_TOURNAMENT_TUTOR_SEQUENCE = "TournamentTutorSequence";

	/// <summary>
	/// Coins is also the text of DTD_CURRENCY_NAME_COINS, so one string serves both as this key and
	/// as that currency name.
	/// </summary>
	public const string DTD_PARAM_COINS = "Coins";

	public const string DTD_PARAM_VIEWS = "Views";

	public const string DTD_PARAM_DATE = "Date";

	/// <summary>
	/// Three type keys have different text: this one, DTD_PARAM_SHARE_TYPE and
	/// DTD_PARAM_TYPE_LOWERCASE. Default .NET string equality is ordinal, so none of them matches
	/// another.
	/// </summary>
	public const string DTD_PARAM_TYPE = " Type";

	public const string DTD_PARAM_AMOUNT = "Amount";

	public const string DTD_PARAM_ALL = "All";

	public const string DTD_PARAM_QUEST_ID = "QuestID";

	public const string DTD_PARAM_QUEST_COINS = "QuestCoins";

	public const string DTD_PARAM_BUILDING_ID = "BuildingID";

	public const string DTD_PARAM_SKIN_ID = "SkinID";

	public const string DTD_PARAM_LEVEL = "Level";

	public const string DTD_PARAM_LEVEL_ID = "LevelId";

	public const string DTD_PARAM_CHALLENGE_ID = "ChallengeId";

	public const string DTD_PARAM_CHALLENGE_RESETS = "ChallengeResets";

	public const string DTD_PARAM_CHALLENGE_COMPLETED = "ChallengeCompleted";

	public const string DTD_PARAM_REWARD_ID = "RewardId";

	public const string DTD_PARAM_ATTEMPTS = "Attempts";

	public const string DTD_PARAM_FAILED_LEVEL_ID = "FailedId";

	public const string DTD_PARAM_COMPLETED = "Completed";

	public const string DTD_PARAM_COINS_SPENT = "CoinsSpent";

	public const string DTD_PARAM_ADDITIONAL_STEPS = "AdditionalSteps";

	public const string DTD_PARAM_COINS_EARNED = "CoinsEarned";

	public const string DTD_PARAM_REWARDED_VIDEO = "RewardedVideo";

	public const string DTD_PARAM_DEPOSITS = "Deposits";

	public const string DTD_PARAM_NEW_DEPOSITOR = "NewDepositor";

	public const string DTD_PARAM_GROSS = "Gross";

	public const string DTD_PARAM_BOOSTER_ID = "Booster";

	public const string DTD_PARAM_LOCATION_ID = "Location";

	public const string DTD_PARAM_DAY = "Day";

	public const string DTD_PARAM_DURATION = "Duration";

	public const string DTD_PARAM_MOVES_LEFT = "MovesLeft";

	public const string DTD_PARAM_MOVES_LIMIT = "MovesLimit";

	public const string DTD_PARAM_ITEM_ID = "ItemId";

	public const string DTD_PARAM_KEYS = "Keys";

	public const string DTD_PARAM_PLANT_ID = "PlantId";

	public const string DTD_PARAM_UNUSED_STEPS_TOTAL = "UnusedSteps";

	public const string DTD_PARAM_FRIENDS_AMOUNT = "Friends";

	public const string DTD_PARAM_ROULETTE_ID = "ChestId";

	public const string DTD_PARAM_SECTOR_INDEX = "Sector";

	public const string DTD_PARAM_SPINS_USED = "Spins";

	public const string DTD_PARAM_CATEGORY = "Category";

	public const string DTD_PARAM_COINS_BALANCE = "CoinsBalance";

	public const string DTD_PARAM_SOURCE_ID = "SourceId";

	public const string DTD_PARAM_COINS_RECEIVED = "CoinsReceived";

	public const string DTD_PARAM_ADDITIONAL_STEPS_USED = "AdditionalStepsUsed";

	public const string DTD_PARAM_LOSING_STREAK = "LosingStreak";

	public const string DTD_PARAM_MECHANIC_ID = "MechanicId";

	public const string DTD_PARAM_STEP_ID = "StepId";

	/// <summary>
	/// DTD_PARAM_SHARE_RESULT has this same text, so both constants produce the same key.
	/// </summary>
	public const string DTD_PARAM_SUCCESS = "Success";

	public const string DTD_PARAM_ERROR = "Error";

	public const string DTD_PARAM_STARS = "Stars";

	public const string DTD_PARAM_SESSION_TIME = "SessionTime";

	public const string DTD_PARAM_SCENE_NAME = "SceneName";

	public const string DTD_PARAM_ENABLED = "Enabled";

	public const string DTD_PARAM_PURCHASE_NAME = "PurchaseName";

	public const string DTD_PARAM_PRICE = "Price";

	public const string DTD_PARAM_ISO_CODE = "ISOCode";

	public const string DTD_PARAM_BUNDLE_VERSION = "BundleVersion";

	public const string DTD_PARAM_BUNDLE_VERSION_MINOR = "BundleVersionMinor";

	public const string DTD_PARAM_LEVEL_VERSION = "LevelVersion";

	public const string DTD_PARAM_BOOSTS_USED_BEFORE_LEVEL = "BoostsBeforeLevel";

	public const string DTD_PARAM_BOOSTS_USED_ON_LEVEL = "BoostsOnLevel";

	public const string DTD_PARAM_AB_GROUP = "ABGroup";

	public const string DTD_PARAM_AB_VERSION = "ABVersion";

	public const string DTD_PARAM_AB_TESTING_ID = "ABTestingId";

	public const string DTD_PARAM_IS_TUTORIAL = "is_tutorial";

	public const string DTD_PARAM_TYPE_ID = "TypeId";

	/// <summary>
	/// These key patterns take one argument with no separator before it: Goal{0} with 1 gives
	/// Goal1, and TileRec{0} with 3 gives TileRec3.
	/// </summary>
	public const string DTD_PARAM_GOAL_FORMAT = "Goal{0}";

	public const string DTD_PARAM_TILE_REC_FORMAT = "TileRec{0}";

	public const string DTD_PARAM_X_BOOSTER = "XBooster";

	public const string DTD_PARAM_STEPS_LIMIT = "StepsLimit";

	public const string DTD_PARAM_ADDITIONAL_MOVES_PURCHASED = "AddMovesPurchased";

	public const string DTD_PARAM_BOOST_USED_IN_LEVEL = "BoostsUsedInLevel";

	public const string DTD_PARAM_BOOST_USED_BEFORE_LEVEL = "BoostsUsedBeforeLevel";

	/// <summary>
	/// Booster{0} follows the same pattern, for example Booster5. The named booster values after it
	/// are fixed strings with no placeholder.
	/// </summary>
	public const string DTD_PARAM_BOOSTER_FORMAT = "Booster{0}";

	public const string DTD_PARAM_BOOSTER_FRUITMIX_AND_WATERMELON = "FruitmixWatermelon";

	public const string DTD_PARAM_BOOSTER_WATERMELON = "Watermelon";

	public const string DTD_PARAM_BOOSTER_PUMPKIN_AND_WATERMELON = "PumpkinWatermelon";

	public const string DTD_PARAM_BOOSTER_MEGAGRAPEFRUIT = "Megagrapefruit";

	public const string DTD_PARAM_BOOSTER_VITAMIN_BOMB = "VitaminBomb";

	public const string DTD_PARAM_BOOSTER_RAKES = "Rakes";

	public const string DTD_PARAM_BOOSTER_SWAP = "Swap";

	public const string DTD_PARAM_SHARE_TYPE = "Type";

	public const string DTD_PARAM_SHARE_ITEM = "Item";

	public const string DTD_PARAM_SHARE_RESULT = "Success";

	/// <summary>
	/// These lower-case, underscore-separated keys sit beside PascalCase ones that differ only in
	/// case or separator, such as level_id and LevelId, completed and Completed, or type_id and
	/// TypeId. Ordinal comparison treats each pair as two distinct keys.
	/// </summary>
	public const string DTD_PARAM_MAJOR_BUNDLE_VERSION = "bundle_ver";

	public const string DTD_PARAM_AB_GROUP_ID = "abgroup";

	public const string DTD_PARAM_TYPE_LOWERCASE = "type";

	public const string DTD_PARAM_TYPE_ID_LOWERCASE = "type_id";

	public const string DTD_PARAM_LEVEL_ID_LOWERCASE = "level_id";

	public const string DTD_PARAM_COMPLETED_LOWERCASE = "completed";

	/// <summary>
	/// The tournament key patterns each take one {0} argument. winner_{0} and winner_{0}_rank share
	/// a prefix, so the argument d gives winner_d and winner_d_rank, and a prefix test for winner_d
	/// would match both.
	/// </summary>
	public const string DTD_PARAM_TOURNAMENT_FINISHED = "tour_fin_{0}";

	public const string DTD_PARAM_TOURNAMENT_GROUP_ID = "group_id_{0}";

	public const string DTD_PARAM_TOURNAMENT_TOTAL_SCORE = "total_score";

	public const string DTD_PARAM_TOURNAMENT_RANKING = "ranking_{0}";

	public const string DTD_PARAM_TOURNAMENT_WINNER = "winner_{0}";

	public const string DTD_PARAM_TOURNAMENT_REWARD_ID = "reward_id_{0}";

	public const string DTD_PARAM_TOURNAMENT_IS_DEPOSITOR = "is_depositor";

	public const string DTD_PARAM_TOURNAMENT_SCORE_RECEIVED = "score_rec";

	public const string DTD_PARAM_TOURNAMENT_SCORE_BALANCE = "score_{0}";

	public const string DTD_PARAM_TOURNAMENT_WINNER_RANK = "winner_{0}_rank";

	/// <summary>
	/// These screen and click values contain no placeholder, so unlike the patterns above they are
	/// used exactly as written.
	/// </summary>
	public const string DTD_PARAM_TOURNAMENT_SCREEN_START_1 = "tour_start_1";

	public const string DTD_PARAM_TOURNAMENT_SCREEN_START_2 = "tour_start_2";

	public const string DTD_PARAM_TOURNAMENT_SCREEN_REWARD = "tour_reward";

	public const string DTD_PARAM_TOURNAMENT_SCREEN_FINISH = "tour_fin";

	public const string DTD_PARAM_TOURNAMENT_CLICK_ON_LEADERBOARD = "tour_leaderb";

	public const string DTD_PARAM_TOURNAMENT_CLICK_ON_HINT = "hint";

	public const string DTD_PARAM_TUTORIAL_STEP_ID = "tutorial_step_id";

	/// <summary>
	/// none is a real non-empty string, so it is distinct from null and from an empty value.
	/// </summary>
	public const string DTD_VALUE_NONE = "none";

	/// <summary>
	/// One-letter period codes. Formatted into a pattern above such as tour_fin_{0}, the value d
	/// gives tour_fin_d.
	/// </summary>
	public const string DTD_TOURNAMENT_TYPE_DAY = "d";

	public const string DTD_TOURNAMENT_TYPE_WEEK = "w";

	public const string DTD_TOURNAMENT_TYPE_MONTH = "m";

	public const string DTD_CURRENCY_NAME_COINS = "Coins";

	public const string DTD_CURRENCY_NAME_FRENDIES = "Frendies";

	public const string DTD_PURCHASE_TYPE_REFILL_OF_LIVES = "RefillOfLives";

	public const string DTD_PURCHASE_TYPE_CONINUE_PLAYING = "ContinuePlaying";

	public const string DTD_PURCHASE_TYPE_BOOSTS = "Boosts";

	public const string DTD_INVITE_TYPE_MAIN_SCENE = "MainScene";

	public const string DTD_INVITE_TYPE_REMINDER_BETWEEN_LEVELS = "ReminderBetweenLevels";

	public const string DTD_INVITE_TYPE_REWARD = "Reward";

	public const string DTD_INVITE_TYPE_REMINDER_LIVES_POPUP = "ReminderLivesPopup";

	public const string DTD_CATEGORY_BUILDING_SKIN = "BuildingSkin";

	public const string DTD_CATEGORY_BOOSTERS = "Boosters";

	public const string DTD_CATEGORY_SHOP_ITEM = "ShopItem";

	public const string DTD_CATEGORY_QUEST_SKIP = "QuestSkip";

	public const string DTD_CATEGORY_LEVEL_COMPLETED = "LevelCompleted";

	public const string DTD_CATEGORY_FB_REWARD = "FBReward";

	public const string DTD_CATEGORY_MAIL_REWARD = "MailReward";

	public const string DTD_CATEGORY_REWARD_FOR_GAME_UPDATE = "RewardForUpdate";

	public const string DTD_CATEGORY_FOLLOW_US = "FollowUs";

	public const string DTD_CATEGORY_ADVERTISING = "Ads";

	public const string DTD_CATEGORY_DAILY_BONUS = "DailyBonus";

	public const string DTD_CATEGORY_IAP = "IAP";

	public const string DTD_CATEGORY_INVITATION = "Invitation";

	public const string DTD_CATEGORY_ROULETTE = "Roulette";

	public const string DTD_CATEGORY_PUSH_NOTIFICATIONS = "PushNotifications";

	public const string DTD_CATEGORY_PLANT = "Plant";

	public const string DTD_VALUE_FUE_SEEN = "Seen";

	public const string DTD_VALUE_FUE_DONE = "Done";

	public const string DTD_VALUE_MOVE_AFTER_FUE = "MoveAfterFUE";

	public const string DTD_VALUE_LEVEL_TYPE_MAIN = "Main";

	public const string DTD_VALUE_LEVEL_TYPE_CHALLENGE = "Challenge";

	public const string DTD_VALUE_RATE_APP_FROM_POPUP = "RateAppFromPopup";

	public const string DTD_VALUE_RATE_APP_FROM_SETTINGS = "RateAppFromSettings";

	/// <summary>
	/// The only int among the DTD_VALUE constants, equal to 2; the double underscore is part of the
	/// identifier.
	/// </summary>
	public const int DTD_VALUE_TOURNAMENT_TUTORIAL_SEQUENCE__STEP_2 = 2;

	public const string AB_TESTING_METHOD_INIT = "Init";

	public const string AB_TESTING_METHOD_ON_LEVEL_END = "OnLevelEnd";

	public const string AB_TESTING_METHOD_ON_PAYMENT = "OnPayment ";

	/// <summary>
	/// The offline event names are upper-case with underscores, so they cannot collide with the
	/// PascalCase or spaced event names above under ordinal comparison.
	/// </summary>
	public const string GS_OFFLINE_EVENT_CONNECT = "CONNECT";

	public const string GS_OFFLINE_EVENT_SET_LEVEL = "SET_LEVEL";

	public const string GS_OFFLINE_EVENT_DISCONNECT = "DISCONNECT";

	public const string GS_OFFLINE_EVENT_SEND_TRANSACTION = "SEND_TRANSACTION";

	public const string GS_OFFLINE_EVENT_TRANSACTION_RESULT = "TRANSACTION_RESULT";

	/// <summary>
	/// The three SOURCE_TYPE_ID values and the thirteen SOURCE_ID values share no text, so a value
	/// identifies its set. Among the SOURCE_ID values, SpecialOffer is a prefix of
	/// SpecialOfferAuto, so a prefix or contains test for the shorter one also matches the longer
	/// one.
	/// </summary>
	public const string SOURCE_TYPE_ID_MATCH3 = "Match3";

	public const string SOURCE_TYPE_ID_DEFAULT = "Default";

	public const string SOURCE_TYPE_ID_JOURNAL = "Journal";

	public const string SOURCE_ID_BOOSTER_HAMMER = "BoosterHammer";

	public const string SOURCE_ID_BOOSTER_SWAP = "BoosterSwap";

	public const string SOURCE_ID_BOOSTER_PRE_LEVEL = "BoosterPreLevel";

	public const string SOURCE_ID_CUSTOMIZATION = "Customization";

	public const string SOURCE_ID_COINS_BUTTON = "CoinsButton";

	public const string SOURCE_ID_SECRET_CHEST = "SecretChest";

	public const string SOURCE_ID_MORE_LIVES = "MoreLives";

	public const string SOURCE_ID_OUT_OF_MOVES = "OutOfMoves";

	public const string SOURCE_ID_QUEST = "Quest";

	public const string SOURCE_ID_SEQUENCE_OUT_OF_MOVES = "SeqOutOfMoves";

	public const string SOURCE_ID_SHOP = "Shop";

	public const string SOURCE_ID_SPECIAL_OFFER_AUTO = "SpecialOfferAuto";

	public const string SOURCE_ID_SPECIAL_OFFER = "SpecialOffer";

	/// <summary>
	/// The GS_ keys are snake_case and separate from the af_ family even where the meaning
	/// overlaps, such as currency. The _1 suffix on the two amount keys is part of the key text.
	/// </summary>
	public const string GS_PARAM_DEPOSIT_AMOUNT = "deposit_amount";

	public const string GS_PARAM_DEPOSIT_CURRENCY = "deposit_currency";

	public const string GS_PARAM_INTERNAL_TXN_ID = "internal_transaction_id";

	public const string GS_PARAM_OFFER_ID = "offer_id";

	public const string GS_PARAM_OFFER_POSITION = "offer_position";

	public const string GS_PARAM_OFFER_SEGMENT_ID = "offer_segment_id";

	public const string GS_PARAM_RECEIVE_COINS_AMOUNT = "receive_amount_1";

	public const string GS_PARAM_BONUS_COINS_AMOUNT = "bonus_amount_1";

	public const string GS_PARAM_TXN_SOURCE_ID = "transaction_source_id";

	public const string GS_PARAM_ORIGINAL_OFFER_AMOUNT = "original_offer_amount";

	public const string GS_PARAM_EXTERNAL_TXN_ID = "external_transaction_id";

	public const string GS_PARAM_TXN_STATUS_ID = "transaction_status_id";

	public const string GS_PARAM_PAID_TAX_AMOUNT = "paid_tax_amount";

	public const string GS_PARAM_PAYMENT_METHO_ID = "payment_method_id";

	/// <summary>
	/// The regular source is 0, while the status codes below run 1 to 5 without gaps, so no shown
	/// status equals 0.
	/// </summary>
	public const int GS_REGULAR_TXN_SOURCE = 0;

	public const int GS_TXN_STATUS_AUTHORIZED = 1;

	public const int GS_TXN_STATUS_REFUSED = 2;

	public const int GS_TXN_STATUS_CANCELED = 3;

	public const int GS_TXN_STATUS_PENDING = 4;

	public const int GS_TXN_STATUS_ERROR = 5;

	/// <summary>
	/// The payment method codes are 1, 9 and 10. They are not consecutive, so they cannot index a
	/// three-element array and must be compared by value.
	/// </summary>
	public const int GS_PAYMENT_METHOD_FACEBOOK = 1;

	public const int GS_PAYMENT_METHOD_GOOGLE_PLAY = 9;

	public const int GS_PAYMENT_METHOD_APP_STORE = 10;

	/// <summary>
	/// Weights indexed by colour-block level minus one: level 1 gives 1, level 2 gives 2, and
	/// levels 3 and 4 both give 3. The array is private and is read only through the method below.
	/// </summary>
	private static float[] _statsMissingColorBlock = new float[4] { 1f, 2f, 3f, 3f };

	/// <summary>
	/// Returns the weight for a 1-based level, or 0 for any level outside the table. Level 4 passes
	/// both range tests and reads index 3, giving 3. Level 0, any negative level, or level 5 fails
	/// the test and gives 0.
	/// </summary>
	public static float GetStatsMissingColorBlock(int colorBlockLevel)
	{
		// Both bounds are needed. The lower bound stops an index of -1 when the level is 0. The
		// upper bound is tied to Length, so adding entries to the table widens the accepted range
		// without changing this test.
		if (colorBlockLevel > 0 && colorBlockLevel <= _statsMissingColorBlock.Length)
		{
			return _statsMissingColorBlock[colorBlockLevel - 1];
		}
		// An out-of-range level returns an ordinary 0 weight instead of throwing, so any int input
		// yields a number.
		return 0f;
	}

	/// <summary>
	/// Always returns the fixed text android; no run-time platform check is made.
	/// </summary>
	public static string GetPlatformType()
	{
		return "android";
	}

	/// <summary>
	/// Seven booster types in a fixed order, and that order is the only position information the
	/// array carries. The public static array is a single shared instance, so a write to an element
	/// through any reference is seen by every reader.
	/// </summary>
	public static BoosterType[] boosterAnalyticsIds = new BoosterType[7]
	{
		BoosterType.TwoBombs,
		BoosterType.Lightning,
		BoosterType.DynamiteAndLightning,
		BoosterType.Hammer,
		BoosterType.Swap,
		BoosterType.DepthBomb,
		BoosterType.MegaBomb
	};
}
