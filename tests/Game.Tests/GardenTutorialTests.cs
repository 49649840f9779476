/*
 * Each test brings a player to where one tutorial step appears, by writing progress directly or by
 * playing, then presses the step through and checks the flag, FUE step or schedule it leaves.
 * Steps are found as clones under GameFUE/Objects by name and stage, and the tutorial counts as
 * open while GameFUE is visible. StartWith writes the chosen progress, marks the daily challenges'
 * steps done and saves before starting again, so those steps do not come first. A Facebook login
 * and friend list set by one test are undone in TearDown.
 */
using System.Linq;
using Assets.Scripts.Core;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The garden tutorial's steps, each where the player reaches it from the start.
	public class GardenTutorialTests : Started
	{
		protected override void TearDown()
		{
			// The friend list is cleared in place, since FacebookFriends returns the list held
			// inside the FB class itself.
			Facebook.Unity.FB.LogOut();
			FacebookFriends().Clear();
		}

		// The local Facebook user's friends, as the Facebook stand-in holds them.
		private static System.Collections.Generic.List<object> FacebookFriends()
		{
			// The friends sit in FB's private static _friends field, a dictionary from request
			// path to result list, so reflection reads it; the list under me/friends is returned
			// itself, so adding to it changes the held list.
			var held = (System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<object>>)typeof(Facebook.Unity.FB)
				.GetField("_friends", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
			return held["me/friends"];
		}

		private static ProgressData Progress => StorageController.Instance.Progress;

		private static bool Shown(string step, int stage = 0)
		{
			// A stage is the child named Stage plus its index under the step's clone, such as
			// Stage2 for Shown("dc_frendies_part2", 2).
			return Started.Shown($"GameFUE/Objects/{step}(Clone)/Stage{stage}");
		}

		private static bool TutorialOpen => Visible("GameFUE");

		// The player taps the tutorial's text until the step closes.
		private static void TapThrough()
		{
			// Up to five taps, each followed by 40 frames; if the tutorial is still open after
			// them, the assertion fails the test.
			for (int i = 0; i < 5 && TutorialOpen; i++)
			{
				Program.Run("tap GameFUE");
				Play(40);
			}
			Assert.False(TutorialOpen);
		}

		// A started player with the progress that set gives, past the daily challenges' steps, started again.
		private void StartWith(System.Action<ProgressData> set)
		{
			Start();
			set(Progress);
			// The daily challenges' FUE step is written into DCHistory as an int.
			StorageController.Instance.DCHistory.FUEStep = (int)DailyChallengeSystem.FUEsStep.Done;
			// The save follows both changes, so the second Start reads them back.
			StorageController.Instance.SaveAll(false);
			Start();
		}

		[Fact]
		public void TheDailyBonusStepExplainsTheBonusAndTheInfiniteLivesItGave()
		{
			// Level 11 with a daily bonus counter of 3 brings the daily bonus step along with its
			// window.
			StartWith(p => { p.Match3Level = 11; p.DailyBonusCounter = 3; });
			PlayUntil(() => Shown("dc_daily_bonus"));
			Assert.True(Visible("DailyBonus"));
			TapThrough();
			// Tapping the step through leaves the DailyBonus flag in the FUE flags; closing the
			// window then brings the infinite lives step.
			Assert.True(FueUtils.CheckFUEFlags(Progress.FUE, ProgressData.FUEFlags.DailyBonus, ProgressData.FUEFlags.None));

			Program.Run("tap DailyBonus/Close");
			PlayUntil(() => Shown("infinite_lives"));
			TapThrough();
			Assert.True(FueUtils.CheckFUEFlags(Progress.FUE, ProgressData.FUEFlags.InfiniteLives, ProgressData.FUEFlags.None));
		}

		[Fact]
		public void TheOutOfMovesStepExplainsTheLostLevelsWindow()
		{
			StartWith(p => p.Match3Level = 8);
			// Turning tournaments off in the settings keeps the tournament start window from
			// opening on the Match3 button, so the tap reaches TasksForLevelAdvanced.
			ResourceManager.GetTournamentSettings().disableTournaments = true;
			Program.Run("tap GameUI/HUD/Match3Button");
			Program.Run("tap TasksForLevelAdvanced/Play");
			Program.Run("wait 400");
			// Moves are played one at a time through Match3Started.PlayAMove until none are left,
			// which brings the out of moves window and its step.
			while (Match3Engine.SessionAssistant.MovesCount > 0)
				Match3Started.PlayAMove(false);
			PlayUntil(() => Shown("dc_out_of_moves"));
			Assert.True(Visible("OutOfMoves"));
			TapThrough();
			Assert.True(FueUtils.CheckFUEFlags(Progress.FUE, ProgressData.FUEFlags.OutOfMoves, ProgressData.FUEFlags.None));
			// The window stays open after the step, so the choice there is still the player's.
			Assert.True(Visible("OutOfMoves"));
		}

		[Fact]
		public void TheDailyChallengesStepsLeadFromTheirIconToTheChallengesLevel()
		{
			Start();
			GameController.Instance.CompleteMatch3Level(0, 0);
			Start();
			DailyChallengeSystem challenges = GameController.Instance.DailyChallenges;
			// Winning the first level and restarting without StartWith leaves the daily
			// challenges' steps in place, starting at OnceTheIcon.
			PlayUntil(() => Shown("dc_appear"));
			Assert.Equal(DailyChallengeSystem.FUEsStep.OnceTheIcon, challenges.GetFUEStep());

			// Each Circle tap moves the FUE step on: the icon opens the challenges popup, the next
			// step opens the challenge's progress popup, and entering the level leads to PreWin.
			Program.Run("tap GameFUE/Objects/dc_appear(Clone)/Stage0/Circle");
			Assert.Equal(DailyChallengeSystem.FUEsStep.OpenedDCWindow, challenges.GetFUEStep());
			Assert.True(Visible("DailyChallengesPopup"));
			PlayUntil(() => Shown("dc_open"));

			Program.Run("tap GameFUE/Objects/dc_open(Clone)/Stage0/Circle");
			Assert.Equal(DailyChallengeSystem.FUEsStep.FirstDCMatch3, challenges.GetFUEStep());
			Assert.True(Visible("ChallengeProgressPopup"));
			PlayUntil(() => !TutorialOpen);

			Program.Run("tap ChallengeProgressPopup/Play");
			PlayUntil(() => Visible("TasksForLevelAdvanced"));
			Program.Run("tap TasksForLevelAdvanced/Play");
			// The dc_enter_match3 step is awaited inside the match-3 scene, which the next line
			// confirms is active.
			PlayUntil(() => Shown("dc_enter_match3"));
			Assert.Equal("Match3Scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			Program.Run("tap GameFUE/Objects/dc_enter_match3(Clone)/Stage0/Circle");
			Assert.Equal(DailyChallengeSystem.FUEsStep.PreWin, challenges.GetFUEStep());
			PlayUntil(() => !TutorialOpen);
		}

		[Fact]
		public void TheDogWonInAChallengeIsShownAndThenHowToFeedIt()
		{
			Start();
			// Setting PreWin directly puts the player at the challenge's end without playing it.
			GameController.Instance.DailyChallenges.ChangeFUEStep(DailyChallengeSystem.FUEsStep.PreWin);
			// The challenge's reward, as its last level won hands it on.
			new AnimalReward("Dog").ReceiveReward();
			// The reward opens the MagicBox; 90 frames let it settle before it is closed, after
			// which the dog's win step appears.
			PlayUntil(() => Visible("MagicBox"));
			Play(90);
			Program.Run("tap MagicBox/Close");

			PlayUntil(() => Shown("dc_dog_win"));
			Program.Run("tap GameFUE/Objects/dc_dog_win(Clone)/Stage0/Button");
			PlayUntil(() => Shown("dc_dog_feed"));
			// By the time the feeding step shows, the daily challenges' FUE step is already Done.
			Assert.Equal(DailyChallengeSystem.FUEsStep.Done, GameController.Instance.DailyChallenges.GetFUEStep());
			Program.Run("tap GameFUE/Objects/dc_dog_feed(Clone)/Stage0/Button");
			PlayUntil(() => !TutorialOpen);
		}

		[Fact]
		public void TheFriendsStepsOpenTheFriendsWindowAndWaitForTheInvitations()
		{
			// The login asks for public_profile and user_friends, and one friend with id 2 is
			// added with a name and picture data.
			Facebook.Unity.FB.LogInWithReadPermissions(new[] { "public_profile", "user_friends" });
			FacebookFriends().Add(new System.Collections.Generic.Dictionary<string, object> { { "id", "2" }, { "name", "Friend 2" },
				{ "picture", new System.Collections.Generic.Dictionary<string, object> { { "data", new System.Collections.Generic.Dictionary<string, object> { { "url", "" }, { "is_silhouette", true } } } } } });
			// A player who has done the quest after which the friends show.
			StartWith(p => Assets.Scripts.Quests.QuestSystem.Instance.GetQuestByName(ResourceManager.GetGameSettings().frendiesShowCondition).Complete());
			// The quest named by the game settings' frendiesShowCondition is completed inside
			// StartWith, so it is saved before the restart and the friends step appears.
			PlayUntil(() => Shown("dc_frendies"));
			Assert.True(GameObject.Find("GameUI/HUD/Top/FrendiesButton").activeInHierarchy);

			Program.Run("tap GameFUE");
			Assert.True(Visible("Frendies"));
			PlayUntil(() => Shown("dc_frendies_part2"));
			Program.Run("tap GameFUE");
			// Two more taps move the second part of the friends steps on to stage 2.
			Program.Run("tap GameFUE");
			Assert.True(Shown("dc_frendies_part2", 2));

			// The friends window's invitation, sent: the step waits for its windows to close.
			Program.Run("tap Plus(Clone)");
			Assert.True(Visible("InviteFriends"));
			Program.Run("tap InviteFriends/Close");
			// Closing the invite window brings stage 3, and tapping it through leaves both friends
			// flags set.
			PlayUntil(() => Shown("dc_frendies_part2", 3));
			TapThrough();
			Assert.True(FueUtils.CheckFUEFlags(Progress.FUE, ProgressData.FUEFlags.FrendiesPart1 | ProgressData.FUEFlags.FrendiesPart2, ProgressData.FUEFlags.None));
		}

		[Fact]
		public void TheLevelCompletedStepShowsTheTournamentsPointsOfALevelWon()
		{
			// A player of the tournaments, past their intro, at the endless levels.
			StartWith(p => { p.Match3Level = 9; p.InfM3Level = 1; p.AddFUEFlags(ProgressData.FUEFlags.TournamentLevelCompleted | ProgressData.FUEFlags.TournamentStarted); });
			// Match3Level 9 with InfM3Level 1 reaches the endless levels, where GameInfo's Play
			// comes before the level window; the waits give each window and the level time to
			// load.
			Program.Run("tap GameUI/HUD/Match3Button");
			Program.Run("tap GameInfo/Play");
			Program.Run("wait 200");
			Program.Run("tap TasksForLevelAdvanced/Play");
			Program.Run("wait 400");
			// This swap wins the level, after which LevelComplete and its step appear.
			Program.Run("drag Slots/Slot_2x0 Slots/Slot_2x1");
			PlayUntil(() => Shown("dc_level_completed"));
			Assert.True(Visible("LevelComplete"));
			TapThrough();
			Assert.True(FueUtils.CheckFUEFlags(Progress.FUE, ProgressData.FUEFlags.CompletedLevelWindow, ProgressData.FUEFlags.None));
		}

		[Fact]
		public void TheRouletteStepLeadsThroughTheBanksChestToTheGiftSpin()
		{
			// A player of the roulette's level, back from a level lost.
			StartWith(p => p.Match3Level = 5);
			// Level 5 with tournaments off leads to a level that the single swap below does not
			// win; the long wait lets it run out to TimeUp.
			ResourceManager.GetTournamentSettings().disableTournaments = true;
			Program.Run("tap GameUI/HUD/Match3Button");
			Program.Run("tap TasksForLevelAdvanced/Play");
			Program.Run("wait 400");
			Program.Run("drag Slots/Slot_2x0 Slots/Slot_2x1");
			Program.Run("wait 3900");
			// Closing TimeUp and then TryLevelAgain returns to the garden, where the roulette step
			// appears.
			Program.Run("tap TimeUp/Close");
			Program.Run("tap TryLevelAgain/Close");
			PlayUntil(() => Shown("roulette_spin"));
			// Each GameFUE tap moves the step on: first the bank popup opens, then the roulette,
			// and then r1 offers a free spin.
			Program.Run("tap GameFUE");
			Assert.True(Visible("BankPopup"));
			Program.Run("tap GameFUE");
			Assert.True(Visible("Roulette"));
			Program.Run("tap GameFUE");
			RouletteController roulette = GameController.Instance.Roulette;
			Assert.True(roulette.IsFreeSpin(roulette.GetRouletteById("r1")));

			// The gift spin, spun and its reward taken: the step ends with the roulette's window.
			Program.Run("tap Bubble1");
			// Once GetReward exists it is taken, the step reaches stage 4, and after it closes r1
			// shows exactly one spin used.
			PlayUntil(() => GameObject.Find("Roulette/GetReward") != null);
			Program.Run("tap Roulette/GetReward");
			PlayUntil(() => Shown("roulette_spin", 4));
			TapThrough();
			Assert.Equal(1, StorageController.Instance.SavesData.Roulette.SpinsUsed("r1"));
		}

		[Fact]
		public void TheSkinWonInAChallengeIsPutOnAndThenTheChestIsShown()
		{
			Start();
			// A player past the training, whose journal would open first after a level won.
			Assets.Scripts.Quests.QuestSystem.Instance.NextChapter();
			// Alice is added at Home by an AddCharacterAction built and started directly, as
			// GardenTests' Action helper does.
			var alice = ScriptableObject.CreateInstance<XMLScriptableObjectTools.AddCharacterAction>();
			alice.ParentQuest = Assets.Scripts.Quests.QuestSystem.Instance.AllQuests.Values.First();
			alice.characterName = "Alice";
			alice.pointId = "Home";
			alice.Start();
			DailyChallengeSystem challenges = GameController.Instance.DailyChallenges;
			// PreWin puts the daily challenges' steps at the winning level; the reward is given
			// while the level is open, then the swap wins it.
			challenges.ChangeFUEStep(DailyChallengeSystem.FUEsStep.PreWin);
			Program.Run("tap GameUI/HUD/Match3Button");
			Program.Run("tap TasksForLevelAdvanced/Play");
			Program.Run("wait 400");
			// The challenge's reward, as its last level won hands it on; the level won, back to the garden.
			new DressReward("Alice1").ReceiveReward();
			Program.Run("drag Slots/Slot_2x0 Slots/Slot_2x1");
			Program.Run("wait 1200");
			Program.Run("tap LevelComplete/Continue");

			PlayUntil(() => Shown("dc_win"));
			Assert.True(Visible("MagicBox"));
			// Back in the garden the MagicBox is open on the dc_win step with the FUE step at
			// ChestFue; a tap on Stage1's Circle opens ChangeSkin.
			Assert.Equal(DailyChallengeSystem.FUEsStep.ChestFue, challenges.GetFUEStep());
			Program.Run("tap GameFUE");
			Program.Run("tap GameFUE/Objects/dc_win(Clone)/Stage1/Circle");
			Assert.True(Visible("ChangeSkin"));
			PlayUntil(() => !TutorialOpen);
			Program.Run("tap ChangeSkin/Accept");
			Program.Run("tap MagicBox/Close");

			// Once the skin is accepted and the MagicBox closed, the chest step appears, and its
			// Circle moves the FUE step to ClosedChestPopUp.
			PlayUntil(() => Shown("dc_chest"));
			Program.Run("tap GameFUE/Objects/dc_chest(Clone)/Stage0/Circle");
			Assert.Equal(DailyChallengeSystem.FUEsStep.ClosedChestPopUp, challenges.GetFUEStep());
			PlayUntil(() => !TutorialOpen);
		}

		[Fact]
		public void TheHistoryPhotosStepScheduledByALevelWonOpensTheJournalsPhotos()
		{
			StartWith(p => p.Match3Level = 3);
			// The shop's FirstEnable flag is added first; the level won then schedules
			// history_photos, which the save keeps for the next start.
			StorageController.Instance.SavesData.MagicBoxBlock.AddFUEShopFlag(MagicBoxBlock.FUEsShopStep.FirstEnable);
			// The level won, as the match-3 level's end hands it on; then back in the garden.
			GameController.Instance.CompleteMatch3Level(0, 0);
			Assert.True(GameController.Instance.FUE.IsFUEScheduled("history_photos"));
			StorageController.Instance.SaveAll(false);
			Start();

			PlayUntil(() => Shown("history_photos"));
			var journal = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
			Assert.True(journal.IsWindowVisible());
			// The Tab in stage 0 switches the journal to HistoricalPhotos, and Close in stage 1
			// ends the step and unschedules it.
			Program.Run("tap GameFUE/Objects/history_photos(Clone)/Stage0/Tab");
			Assert.True(GameObject.Find("GameUI/Windows/Journal/Tabs/HistoricalPhotos").GetComponent<UnityEngine.UI.Toggle>().isOn);
			Program.Run("tap GameFUE/Objects/history_photos(Clone)/Stage1/Close");
			Assert.False(TutorialOpen);
			Assert.False(GameController.Instance.FUE.IsFUEScheduled("history_photos"));
		}

		[Fact]
		public void TheBoosterUnlockedByALevelWonIsShownAndSelectedInTheNextLevelsWindow()
		{
			// The level won with tournaments off gives one TwoBombs booster.
			StartWith(p => p.Match3Level = 2);
			ResourceManager.GetTournamentSettings().disableTournaments = true;
			// The level won, as the match-3 level's end hands it on.
			GameController.Instance.CompleteMatch3Level(0, 0);
			Assert.Equal(1, GameController.Instance.GetBoosterCount(BoosterType.TwoBombs));

			Program.Run("tap GameUI/HUD/Match3Button");
			// The unlock step is checked right after the tap, with no frames played; its Circle
			// selects the booster, and once the tutorial closes the step is no longer scheduled.
			Assert.True(Shown("unlock_booster_twobombs"));
			Program.Run("tap GameFUE/Objects/unlock_booster_twobombs(Clone)/Stage0/Circle");
			PlayUntil(() => !TutorialOpen);
			Assert.True(GameController.Instance.IsBoosterSelected(BoosterType.TwoBombs));
			Assert.False(GameController.Instance.FUE.IsFUEScheduled("unlock_booster_twobombs"));
		}
	}
}
