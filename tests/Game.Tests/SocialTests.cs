/*
 * Exercises the game's Facebook friends, lives, sharing, achievements, rewarded ads, A/B levels,
 * analytics, push rewards, settings and reminder popups, each from a Start of the Started base,
 * driving the interface with Tap, Play and PlayUntil. Facebook's data is seeded before the start
 * by writing into FB's private static _friends and _appRequests dictionaries through reflection,
 * so the started game reads them as the service's own. Assertions read the game's singletons, the
 * windows shown and the log lines Started captures, where Sent finds devtodev custom events.
 * TearDown puts back the language, the Facebook and Play Games sessions, the seeded lists and
 * requests, and the resource cache after each test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Assets.Scripts.Core;
using Backend;
using Facebook.Unity;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The jobs of friends, ads, analytics, notifications, settings and feedback, each from the start as the host plays it.
	public class SocialTests : Started
	{
		/// <summary>
		/// Each test begins logged out of Facebook, so a session exists only where the test calls
		/// FacebookSession.
		/// </summary>
		public SocialTests()
		{
			FB.LogOut();
		}

		protected override void TearDown()
		{
			// The settings test switches to RU; this puts EN back, with no callback.
			LocalizationUtils.SwitchLanguage("EN", null);
			FB.LogOut();
			GplayServices.Disconnect();
			// Called with no ids, FacebookHolds replaces the seeded lists with empty ones.
			FacebookHolds("me/friends");
			FacebookHolds("me/invitable_friends");
			Requests().Clear();
			ResourceManager.ClearCache();
		}

		// The player's Facebook session on this device, kept from an earlier login.
		private static void FacebookSession()
		{
			// Called before Start, so the starting game finds a session already there.
			FB.LogInWithReadPermissions(new[] { "public_profile", "user_friends" });
		}

		// What Facebook holds for the local user: its friends (or those it may invite), by id and name.
		private static void FacebookHolds(string list, params string[] friends)
		{
			// The dictionary is keyed by graph path such as "me/friends"; the cast fails with
			// InvalidCastException if the field's type differs.
			var held = (Dictionary<string, List<object>>)typeof(FB).GetField("_friends", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			// A new list replaces any earlier one, so each call overwrites rather than appends.
			held[list] = new List<object>();
			// Each id gets the name "Friend " + id and an empty silhouette picture; ids "2" and
			// "3" give "Friend 2" and "Friend 3", as the first test expects.
			foreach (string id in friends)
				held[list].Add(new Dictionary<string, object>
				{
					{ "id", id }, { "name", "Friend " + id },
					{ "picture", new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", "" }, { "is_silhouette", true } } } } }
				});
		}

		// Whether the game sent this analytics event (devtodev's log of it).
		private bool Sent(string eventName)
		{
			// An ordinal prefix match, where "Log" is the LogType that Started puts first on each
			// captured line.
			return _log.Exists(x => x.StartsWith("Log [DevToDev] CustomEvent " + eventName, StringComparison.Ordinal));
		}

		private static T Window<T>(string nameId) where T : UIBaseWindow
		{
			return UIMainController.Instance.GetWindow<T>(nameId);
		}

		private static Dictionary<string, Dictionary<string, object>> Requests()
		{
			// The same store is read by FacebookRequest, RequestsToMe and TearDown.
			return (Dictionary<string, Dictionary<string, object>>)typeof(FB).GetField("_appRequests", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		}

		// An app request that a friend sent to the local user, as Facebook holds it.
		private static void FacebookRequest(string id, string from, string message, string data)
		{
			// Keyed by request id, so a repeated id replaces the earlier request; FB.LocalUserId
			// is read here, after FacebookSession.
			Requests()[id] = new Dictionary<string, object>
			{
				{ "id", id }, { "message", message }, { "data", data },
				{ "from", new Dictionary<string, object> { { "id", from }, { "name", "Friend " + from } } },
				{ "to", new List<object> { FB.LocalUserId } }
			};
		}

		private static int RequestsToMe()
		{
			// The count stays -1 if the callback does not run before the return, so a check
			// against 0 fails instead of passing.
			int count = -1;
			// Counts the entries of the result's "data" list.
			FB.API("/me/apprequests", HttpMethod.GET, x => count = ((List<object>)x.ResultDictionary["data"]).Count);
			return count;
		}

		[Fact]
		public void AKeptFacebookSessionLogsInAndLoadsTheFriends()
		{
			FacebookSession();
			FacebookHolds("me/friends", "2", "3");
			// The request's data "inv" from friend 3 is what GetFBInviterId is expected to return.
			FacebookRequest("90", "3", "Come and play with me!", "inv");

			Start();

			FacebookSocialPlatform facebook = SocialController.Instance.FriendsPlatform;
			Assert.True(facebook.IsLoggedIn());
			Assert.Equal(new[] { "Friend 2", "Friend 3" }, facebook.GetFriends().ConvertAll(x => x.FriendName));
			Assert.Equal("3", facebook.GetFBInviterId());
			Assert.True(StorageController.Instance.Progress.EverLoginToFacebook);
			// Any line logged as an exception fails the test.
			Assert.DoesNotContain(_log, x => x.StartsWith("Exception", StringComparison.Ordinal));
		}

		[Fact]
		public void TheServersSavesChosenAfterAFacebookLoginInTheGardenAreTheGardensAndTheNextStarts()
		{
			// Another device, with an id of its own, whose player logs in to Facebook and keeps level 5 and 20 coins on the server.
			GlobalStorageController.Instance.LocalStorage.SaveFakeDeviceId("another-device");
			PlayerPrefs.Save();
			FacebookSession();
			Start();
			StorageController.Instance.Progress.Match3Level = 5;
			GameController.Instance.AddCoins(20 - GameController.Instance.GetCoins(), true, false);
			StorageController.Instance.SaveAll(false);
			// Ten frames run after the save, before this device's session begins.
			Play(10);
			// This device: a new player, who logs in to Facebook from the garden's settings and takes the server's saves.
			UnityEngine.StandIn.Player.Reset();
			// With the player reset and every file under DataPath deleted, the next Start is a new
			// player on this device.
			foreach (string file in System.IO.Directory.GetFiles(DataPath))
				System.IO.File.Delete(file);
			Start();

			Tap("UIRoot/GameUI/HUD/Top/SettingsButton");
			Tap("UIRoot/GameUI/Windows/Settings/Buttons/Facebook");
			Tap("UIRoot/FacebookSignIn/Login");
			// The login finds the server's saves and the resolver window opens for the choice.
			PlayUntil(() => Visible("SavesResolverWindow"));
			Tap("UIRoot/SavesResolverWindow/Server");
			Tap("UIRoot/ResolveConfirmation/Accept");
			// Twenty coins and level 5 are the other device's values, so reaching them means the
			// server's saves were taken.
			PlayUntil(() => GameController.Instance.GetCoins() == 20);
			Assert.Equal(5, StorageController.Instance.Progress.Match3Level);

			// A further start checks the session and the taken saves both persist.
			Start();
			Assert.True(SocialController.Instance.FriendsPlatform.IsLoggedIn());
			Assert.Equal((20, 5), (GameController.Instance.GetCoins(), StorageController.Instance.Progress.Match3Level));
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void AChallengesPetSharedWithAFacebookLoginLeavesTheSavesUploadedWithNoResolverWindow()
		{
			// A player of level 3, past the challenges' tutorial, wins the dog's challenge (one level) and shares the dog.
			Start();
			StorageController.Instance.Progress.Match3Level = 3;
			StorageController.Instance.DCHistory.FUEStep = (int)DailyChallengeSystem.FUEsStep.Done;
			StorageController.Instance.SaveAll(false);
			Start();
			// Frames run until four daily challenges exist.
			PlayUntil(() => GameController.Instance.DailyChallenges.GetDailyChallenges().Count == 4);
			// Each line goes to Program.Run as the host's script: tap a path, wait a number of
			// frames, or drag between two slots.
			foreach (string line in new[] { "tap GameUI/HUD/Notifications/Layout/Challenges", "tap DailyChallengesPopup/Challenges/Challenge(Clone)[2]/Button",
				"tap ChallengeProgressPopup/Play", "wait 200", "tap TasksForLevelAdvanced/Play", "wait 400", "drag Slots/Slot_2x0 Slots/Slot_2x1", "wait 1200" })
				Program.Run(line);
			Assert.Equal("dc_dog", GameController.Instance.DailyChallenges.GetCurrentPlayingChallenge().Id);

			// The login's saves resolved while the garden loads and saves: the resolver's upload is taken.
			Program.Run("tap SequenceComplete/Share");
			Play(600);

			Assert.True(SocialController.Instance.FriendsPlatform.IsLoggedIn());
			// No "Log MISMATCH" line may be logged during the resolution.
			Assert.DoesNotContain(_log, x => x.StartsWith("Log MISMATCH", StringComparison.Ordinal));
			Assert.False(Visible("SavesResolverWindow"));
		}

		[Fact]
		public void TheFriendsWindowShowsTheFriends()
		{
			FacebookSession();
			FacebookHolds("me/friends", "2", "3");
			Start();

			// What the HUD's friends button does once its quest is done.
			SocialController.Instance.FriendsPlatform.TryOpenFrendiesPopUp();
			Play(3);

			UIFrendiesPopUp friends = Window<UIFrendiesPopUp>("Frendies");
			Assert.True(friends.IsWindowVisible());
			// Two items match the two seeded friends.
			Assert.Equal(2, friends.frendiesContainer.GetAllItems().Count);
		}

		[Fact]
		public void InvitingFriendsGivesTheRewardAndKeepsHowManyWereInvited()
		{
			FacebookSession();
			// One invitable friend, "4", is seeded.
			FacebookHolds("me/invitable_friends", "4");
			Start();
			// The count is taken before inviting, since the reward is checked as one more Hammer.
			int hammers = GameController.Instance.GetBoosterCount(BoosterType.Hammer);

			Tap("UIRoot/GameUI/HUD/InviteButton");
			Tap("UIRoot/InviteFriends/Invite");

			Assert.Equal(1, StorageController.Instance.InvitationHistory.FriendsInvited);
			Assert.Equal(hammers + 1, GameController.Instance.GetBoosterCount(BoosterType.Hammer));
			Assert.False(Visible("InviteFriends"));
			Assert.True(Sent("InviteFriendsSent"));
		}

		[Fact]
		public void AskingFriendsForLivesSendsThemARequest()
		{
			FacebookSession();
			FacebookHolds("me/friends", "2");
			Start();

			Tap("UIRoot/GameUI/HUD/Top/HeartsButton");
			Tap("UIRoot/LivesPopup/AskLives");
			Tap("UIRoot/AskLivesPopup/Send");

			Assert.False(Visible("AskLivesPopup"));
			Assert.True(Sent("Ask For Lives Used"));
		}

		[Fact]
		public void TheLivesInboxTakesTheGiftsAndAnswersTheRequests()
		{
			FacebookSession();
			FacebookHolds("me/friends", "2", "3");
			// One gift of a life and one request for a life, from friends 2 and 3.
			FacebookRequest("91", "2", "Here is a life for you!", "");
			FacebookRequest("92", "3", "Could you send me a life?", "");
			Start();
			// Hearts are read after one is removed, so the gift's single added heart can be
			// measured.
			GameController.Instance.RemoveOneHeart();
			int hearts = GameController.Instance.GetHearts();

			Window<UILivesInboxPopup>("LivesInboxPopup").OpenWindow();
			Play(3);
			Assert.Equal(2, Window<UILivesInboxPopup>("LivesInboxPopup").RequestsContainer.GetAllItems().Count);
			Tap("UIRoot/LivesInboxPopup/Requests/Process");

			Assert.Equal(hearts + 1, GameController.Instance.GetHearts());
			// Processing answers or takes both requests, leaving none addressed to the local user.
			Assert.Equal(0, RequestsToMe());
			Assert.True(Sent("Send Lives Used"));
		}

		[Fact]
		public void SharingALevelPostsItAndClosesThePopup()
		{
			FacebookSession();
			Start();

			// Opened directly, with a callback that does nothing.
			Window<UIPopupWindow>("ShareMotivationPopup").OpenPopup(x => { });
			Tap("UIRoot/ShareMotivationPopup/Share");

			Assert.False(Visible("ShareMotivationPopup"));
			Assert.True(Sent("ShareMade"));
		}

		[Fact]
		public void AnAchievementIsReportedOnceThePlayerSignedIn()
		{
			Start();
			// The GP button signs the player in before the achievement is reported.
			Tap("UIRoot/GameUI/HUD/Top/GpButton");

			// Completing level 20 is expected to mark the CompleteTutorial achievement in the
			// progress.
			Achievements.Instance.LevelComleted(20);

			Assert.True(StorageController.Instance.Progress.CompletedAchievements[SocialServices.AchievementIds.CompleteTutorial]);
		}

		[Fact]
		public void ARewardedVideoWatchedGivesItsCoins()
		{
			Start();
			int coins = GameController.Instance.GetCoins();

			Assert.Equal("Watch a video", GameObject.Find("UIRoot/GameUI/HUD/WatchAd/Text").GetComponent<TMPro.TMP_Text>().text);
			Tap("UIRoot/GameUI/HUD/WatchAd");
			Tap("UIRoot/RewardedVideo/Yes");

			// A video watched from the HUD gives 20 coins and counts one view.
			Assert.Equal(coins + 20, GameController.Instance.GetCoins());
			Assert.Equal(1, StorageController.Instance.Progress.AdsViews);
			Assert.True(Visible("RewardReceived"));
		}

		[Fact]
		public void ARewardedVideoWatchedFromTheJournalGivesTheJournalsReward()
		{
			Start();
			// The training, where the journal shows no ads, ended.
			Assets.Scripts.Quests.QuestSystem.Instance.NextChapter();
			int coins = GameController.Instance.GetCoins();
			// The journal button is tapped again on each check until the journal is visible.
			PlayUntil(() =>
			{
				Program.Run("tap GameUI/HUD/JournalButton");
				return Visible("Journal");
			});

			Tap("Journal/Ads");
			Tap("UIRoot/RewardedVideo/Yes");

			Assert.Equal(coins + 20, GameController.Instance.GetCoins());
			Assert.Equal(1, StorageController.Instance.AdsHistory.GetDayViews(AdLocation.Journal, 1440));
			Assert.True(Visible("RewardReceived"));
		}

		[Fact]
		public void ALevelUnderTestKeepsTheVariantItWasGiven()
		{
			Start();

			ABLevelData first = GameController.Instance.AB.GetABLevelData(2);
			ABLevelData again = GameController.Instance.AB.GetABLevelData(2);

			Assert.Equal("1", first.ABGroupName);
			// A second request for level 2 returns the variant given the first time.
			Assert.Equal(first.asset.variant, again.asset.variant);
			// Variant 1 maps to "st002a" and any other to "st002b".
			Assert.Equal("st002" + (first.asset.variant == 1 ? "a" : "b"), first.asset.asset.name);
			// Level 1 is not under test and has no A/B data.
			Assert.Null(GameController.Instance.AB.GetABLevelData(1));
		}

		[Fact]
		public void AnalyticsEventsHeldBeforeTheStartAreSentToBothServices()
		{
			Start();

			// Finds the line where devtodev initializes; the check after it needs at least one
			// line before it.
			int held = _log.FindIndex(x => x.EndsWith("[DevToDev] Initialize ", StringComparison.Ordinal));
			Assert.True(held > 0);
			// The event held before the start follows at once, first to devtodev, then to
			// BackOffice, in that order.
			Assert.Equal("Log [DevToDev] CustomEvent Game Started ", _log[held + 1]);
			Assert.Equal("Log [BackOffice] SendEvent Game Started", _log[held + 2]);
		}

		[Fact]
		public void LeavingTheGameSchedulesTheComebackReminders()
		{
			Start();

			UnityEngine.StandIn.Player.Quit();

			// At least three notification ids were used when the player quit.
			Assert.True(PlayerPrefs.GetInt("AndroidLastNotificationId") >= 3);
		}

		[Fact]
		public void APushRewardTokenGivesTheRewardTheServerHoldsForIt()
		{
			string held = System.IO.Path.Combine(DataPath, "server.json");
			// The server's data holds one push reward, key "comeback", with a reward of type 0 and
			// amount 50.
			System.IO.File.WriteAllText(held, "{\"PushRewards\": [{\"key\": \"comeback\", \"rewards\": [{\"type\": 0, \"amount\": 50}]}]}");
			// The backend starts on the same port as _url, reading that file.
			GameBackend.Start(new Uri(_url).Port, null, held);
			Start();
			// Before the push arrives the HUD has no reward button.
			Assert.False(GameObject.Find("UIRoot/GameUI/HUD/PNRewardButton"));
			int coins = GameController.Instance.GetCoins();

			DevToDev.PushManager.PushReceived(new Dictionary<string, string> { { "reward_token", "comeback" } });
			Play(3); // the server's answer with the rewards comes in
			Tap("UIRoot/GameUI/HUD/PNRewardButton");

			Assert.True(Visible("PNReward"));
			Assert.Equal(coins + 50, GameController.Instance.GetCoins());
			// Once claimed, no push reward remains pending.
			Assert.False(GameController.Instance.PN.IsPNReward());
		}

		[Fact]
		public void TheSettingsWindowTurnsMusicAndSoundOffAndChangesTheLanguage()
		{
			Start();
			const string settings = "UIRoot/GameUI/Windows/Settings";

			Tap("UIRoot/GameUI/HUD/Top/SettingsButton");
			Tap(settings + "/Buttons/Music");
			Tap(settings + "/Buttons/Sound");
			Tap(settings + "/Buttons/Language");
			Tap(settings + "/Languages/Grid/RU");

			Assert.False(AudioManager.Instance.IsMusicOn());
			Assert.False(AudioManager.Instance.IsSoundOn());
			// Music muted is stored in PlayerPrefs as 1.
			Assert.Equal(1, PlayerPrefs.GetInt("PlayerPrefs.MuteMusic"));
			Assert.Equal(LanguageCode.RU, Language.CurrentLanguage());
			Assert.Equal("RU", Window<UISettingsWindow>("Settings").CurrentLanguage);
		}

		[Fact]
		public void TheRateUsReminderLightsTheStarsRatedAndOpensTheStore()
		{
			Start();
			// With these levels and seed, the level-completed check opens RateUs, which the taps
			// after it rely on.
			StorageController.Instance.Progress.Match3Level = 5;
			StorageController.Instance.Progress.LastLevelWithInviteFriends = 5;
			StorageController.Instance.Progress.LastLevelWithFacebookReminder = 5;
			StorageController.Instance.SavesData.UF.levelSeed = 9;

			GameController.Instance.CheckForLevelCompletedReminders();
			Play(5);
			Tap("UIRoot/RateUs/Buttons/4");

			UIRateUsPopUp rateUs = Window<UIRateUsPopUp>("RateUs");
			// Tapping the fourth star lights four of them.
			Assert.Equal(4, Array.FindAll(rateUs.rateStars, x => x.activeSelf).Length);
			Tap("UIRoot/RateUs/Buttons/Ok");
			Assert.True(StorageController.Instance.Progress.EverClickRateUs);
			// The event name is matched as the game sends it, "ReateUs".
			Assert.True(Sent("ReateUs"));
		}

		[Fact]
		public void TheLevelFeedbackWindowSendsTheStarsGiven()
		{
			Start();
			StorageController.Instance.Progress.Match3Level = 5;
			// Level 5 with seed 5 makes the check open LevelFeedback instead.
			StorageController.Instance.SavesData.UF.levelSeed = 5;

			GameController.Instance.CheckForLevelCompletedReminders();
			Play(5);
			Tap("UIRoot/LevelFeedback/Buttons/3");
			// Sixty frames give the window time to close after the stars are sent.
			Play(60);

			Assert.False(Visible("LevelFeedback"));
			Assert.True(Sent("LevelFeedback"));
		}

		[Fact]
		public void TheFollowUsReminderRewardsTheFollow()
		{
			Start();
			// Level 8, with both last-reminder levels at 8 and seed 9, makes the check open
			// FollowUs.
			StorageController.Instance.Progress.Match3Level = 8;
			StorageController.Instance.Progress.LastLevelWithInviteFriends = 8;
			StorageController.Instance.Progress.LastLevelWithFacebookReminder = 8;
			StorageController.Instance.SavesData.UF.levelSeed = 9;
			int coins = GameController.Instance.GetCoins();

			GameController.Instance.CheckForLevelCompletedReminders();
			Play(5);
			Tap("UIRoot/FollowUs/Ok");

			Assert.True(StorageController.Instance.Progress.EverClickFollowUs);
			// Following gives 20 coins and shows the reward window.
			Assert.Equal(coins + 20, GameController.Instance.GetCoins());
			Assert.True(Visible("RewardReceived"));
		}
	}
}
