/*
 * Holds string keys that name windows, popups, UI notifications and quest states. The window and
 * popup keys are passed to UIMainController.GetWindow and HasWindow, so each value must match the
 * name a window is registered under. Some callers use the same strings as literals, such as
 * "BuyBooster", "BankPopup" and "GameFUE", so a renamed value must be changed there too.
 */
using System;

public class UIConstants
{
    /// <summary>
    /// Shared value of 100 pixels per unit.
    /// </summary>
    public const int REFERENCE_PIXELS_PER_UNIT = 100;

    /// <summary>
    /// Name of the root that the UI hierarchy hangs under.
    /// </summary>
    public const string WINDOW_UI_ROOT = "UIRoot";

    /// <summary>
    /// Loading, start, info and quit screens.
    /// </summary>
    public const string WINDOW_SCENE_LOADING_SCREEN = "SceneLoadingScreen";
    public const string WINDOW_BUNDLES_LOADING_SCREEN = "BundlesLoadingScreen";
    public const string WINDOW_START_SCREEN = "StartScreen";
    public const string WINDOW_GAME_FUE = "GameFUE";
    public const string WINDOW_GAME_INFO = "GameInfo";
    public const string WINDOW_QUIT_GAME = "QuitGame";

    /// <summary>
    /// Main game windows. WINDOW_GAME_UI is checked by the task window's default close hook before
    /// it shows the HUD, and WINDOW_TASK_FOR_LEVEL_ADVANCED names the task window.
    /// </summary>
    public const string WINDOW_GAME_UI = "GameUI";
    public const string WINDOW_MATCH3_GAME_UI = "Match3Window";
    public const string WINDOW_MAIN_MENU_PANEL = "MainMenuPanel";
    public const string WINDOW_JOURNAL = "Journal";
    public const string WINDOW_MAGICBOX = "MagicBox";
    public const string WINDOW_STARTMATCH3 = "Match3StartWindow";
    public const string WINDOW_CHARACTER_DIALOGUE = "CharacterDialogue";
    public const string WINDOW_CUSTOMIZE_BUILDING = "CustomizeBuilding";
    /// <summary>
    /// Marked obsolete with error set to true, so any reference fails to compile and points to
    /// WINDOW_TASK_FOR_LEVEL_ADVANCED.
    /// </summary>
    [Obsolete("Use WINDOW_TASK_FOR_LEVEL_ADVANCED instead", true)]
    public const string WINDOW_TASK_FOR_LEVEL = "TasksForLevel";
    public const string WINDOW_TASK_FOR_LEVEL_ADVANCED = "TasksForLevelAdvanced";
    public const string WINDOW_TASK_PANEL = "TaskPanel";
    public const string WINDOW_COMPLETE_LEVEL = "LevelComplete";
    public const string WINDOW_NOT_ENOUGH_KEYS = "NotEnoughKeys";
    public const string WINDOW_OUT_OF_MOVES = "OutOfMoves";
    public const string WINDOW_LIZARD_RUN_AWAY = "LizardRunAway";
    public const string WINDOW_TIME_UP = "TimeUp";
    public const string WINDOW_QUIT_MATCH3 = "QuitMatch3PopUp";
    public const string WINDOW_TRY_LEVEL_AGAIN = "TryLevelAgain";
    /// <summary>
    /// Its value equals the literal that UIBuyBoostersPanel uses to open the purchase popup.
    /// </summary>
    public const string WINDOW_BUY_BOOSTER = "BuyBooster";
    public const string WINDOW_SETTINGS = "Settings";
    public const string WINDOW_BOOSTER_UNLOCKED = "BoosterUnlocked";
    public const string WINDOW_FACEBOOK_BACKGROUND = "BackForFb";
    public const string WINDOW_WAIT_BACKGROUND = "WaitBackground";
    public const string WINDOW_PET_REWARD = "PetRewardPopup";
    public const string WINDOW_GARDEN_REWARD = "GardenRewardPopUp";
    public const string WINDOW_CONFIRM_PURCHASE = "ConfirmPurchasePopUp";
    public const string WINDOW_SKIN_CUSTOMIZE = "SkinCustomizePopUp";
    public const string WINDOW_DAILY_BONUS = "DailyBonus";

    /// <summary>
    /// Also a compile error when referenced, for the same reason as WINDOW_TASK_FOR_LEVEL.
    /// </summary>
    [Obsolete("Use WINDOW_TASK_FOR_LEVEL_ADVANCED instead", true)]
    public const string WINDOW_TASK_FOR_SEQ_LEVEL = "SeqLevelTasks";
    /// <summary>
    /// Windows for completing, failing or retrying levels that are part of a sequence, plus the
    /// tournament rating.
    /// </summary>
    public const string WINDOW_COMPLETE_SEQUENCE = "SequenceComplete";
    public const string WINDOW_COMPLETE_SEQ_LEVEL = "SeqLevelComplete";
    public const string WINDOW_TOURNAMENT_RATING = "TournamentRating";
    public const string WINDOW_OUT_OF_MOVES_SEQ_LEVEL = "SeqLevelOutOfMoves";
    public const string WINDOW_TIME_UP_SEQ_LEVEL = "SeqLevelTimeUp";
    public const string WINDOW_TRY_SEQUENCE_AGAIN = "TrySequenceAgain";

    /// <summary>
    /// Popup keys. POPUP_BANK equals the literal used to open the bank popup, and POPUP_MORE_LIVES
    /// is opened when a sequence level is started with no hearts.
    /// </summary>
    public const string POPUP_DEFAULT = "DefaultPopup";
    public const string POPUP_SPEED_UP = "SpeedUpPopup";
    public const string POPUP_BANK = "BankPopup";
    public const string POPUP_USER_INPUT = "UserInput";
    public const string POPUP_LIVES = "LivesPopup";
    public const string POPUP_MORE_LIVES = "GetMoreLives";
    public const string POPUP_SEND_LIVES = "SendLivesPopup";
    public const string POPUP_ASK_LIVES = "AskLivesPopup";
    public const string POPUP_INVITE = "InvitePopup";
    public const string POPUP_FB_LOGIN = "FacebookSignIn";
    public const string POPUP_REQUESTS = "LivesInboxPopup";
    public const string POPUP_LIVES_FULL = "LivesFullPopup";
    public const string POPUP_RECEIVE_KEYS = "ReceiveKeys";
    public const string POPUP_LOST_CONNECTION = "LostConnection";
    public const string POPUP_CHANGE_SKIN = "ChangeSkin";
    public const string POPUP_GET_FB_ID = "CopyId";
    /// <summary>
    /// "FUE" is a separate key from WINDOW_GAME_FUE ("GameFUE") and from POPUP_MATCH3_FUE.
    /// </summary>
    public const string POPUP_FUE = "FUE";
    public const string POPUP_SAVES_RESOLVER = "SavesResolverWindow";
    public const string POPUP_MATCH3_ALICE = "Match3Alice";
    public const string POPUP_RATE_US = "RateUs";
    public const string POPUP_FOLLOW_US = "FollowUs";
    public const string POPUP_RECOMMENDED_UPDATED = "RecommendedUpdate";
    public const string POPUP_FORCED_UPDATED = "ForcedUpdate";
    public const string POPUP_INVITE_FRIENDS = "InviteFriends";
    public const string POPUP_FRENDIES = "Frendies";
    public const string POPUP_THANKS_FOR_PURCHASE = "ThankForPurchase";
    public const string POPUP_DAILY_CHALLENGES = "DailyChallengesPopup";
    public const string POPUP_CHALLENGE_PROGRESS = "ChallengeProgressPopup";
    public const string POPUP_REWARDED_VIDEO = "RewardedVideo";
    public const string POPUP_FB_LOGIN_REQUIRED = "FBLoginRequired";
    public const string POPUP_MATCH3_POPUPS_ROOT = "Match3PopupsRoot";
    public const string POPUP_RESOLVE_CONFIRMATION = "ResolveConfirmation";
    public const string POPUP_REWARD_RECEIVED = "RewardReceived";
    public const string POPUP_GAME_UPDATED = "GameUpdated";
    public const string POPUP_MATCH3_FUE = "Match3FUE";
    public const string POPUP_INFORMATION = "InformationPopup";
    public const string POPUP_SHARE_MOTIVATION = "ShareMotivationPopup";
    public const string POPUP_PONY_COMING_SOON = "PonyComingSoon";
    public const string POPUP_FINISH_TOURNAMENT = "FinishTournamentPopUp";
    public const string POPUP_TOURNAMENT_INFO = "TournamentInfoPopUp";
    public const string POPUP_LEVEL_FEEDBACK = "LevelFeedback";
    public const string POPUP_ASK_FOR_PUSHES = "AskForPushes";
    public const string POPUP_TOURNAMENT_FUE = "TournamentFUE";
    public const string POPUP_TOURNAMENT_REWARD = "TournamentReward";
    public const string POPUP_TOURNAMENT_START_1 = "TournamentStart1";
    public const string POPUP_TOURNAMENT_START_2 = "TournamentStart2";
    public const string POPUP_ROULETTE = "Roulette";
    public const string POPUP_PN_REWARD = "PNReward";
    public const string POPUP_TOURNAMENT_RESULT = "TournamentResult";
    
    /// <summary>
    /// "Waiting" is a different key from WINDOW_WAIT_BACKGROUND ("WaitBackground").
    /// </summary>
    public const string WINDOW_WAITING = "Waiting";
    public const string POPUP_CRAFTED_BOSTERS = "CraftedBoosters";
    public const string POPUP_MATCH3_FUE_ANIMATION = "Match3FUEAnimationPopUp";
    public const string POPUP_DETAIL_REWARD = "DetailRewardPopUp";

    /// <summary>
    /// Notification keys. "Journal" and "MagicBox" equal WINDOW_JOURNAL and WINDOW_MAGICBOX, so the
    /// value alone does not show which set it belongs to.
    /// </summary>
    public const string UI_NOTIFICATION_KEY_JOURNAL = "Journal";
    public const string UI_NOTIFICATION_KEY_QUESTS = "Quests";
    public const string UI_NOTIFICATION_KEY_STORY_PHOTOS = "StoryPhotos";
    public const string UI_NOTIFICATION_KEY_HISTORICAL_PHOTOS = "HistoricalPhotos";
    public const string UI_NOTIFICATION_KEY_FRIENDS = "Friends";
    public const string UI_NOTIFICATION_KEY_SHOP = "Shop";
    public const string UI_NOTIFICATION_KEY_MAGIC_BOX = "MagicBox";
    public const string UI_NOTIFICATION_KEY_WARDROBE = "Wardrobe";
    public const string UI_NOTIFICATION_KEY_PETS = "Pets";
    public const string UI_NOTIFICATION_KEY_SUPER_GARDEN = "SuperGarden";

    /// <summary>
    /// Strings that name quest availability states.
    /// </summary>
    public const string UI_NO_MAIN_QUESTS = "NoQuestsAvailable";
    public const string UI_SIDE_QUEST_AVAILABLE = "SideQuestsAvailable";
    public const string UI_FRENDIES_QUEST_AVAILABLE = "FrendiesQuestsAvailable";
}
