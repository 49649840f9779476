using System;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	// The quests, chapters and cutscenes as the start plays them, through the journal that the HUD opens.
	public class QuestTests : Started
	{
		private static UICharacterDialogueWindow Dialogue
		{
			get { return UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue"); }
		}

		// The first quest, free, started from the journal: its cutscene begins.
		private static void StartTheFirstQuest()
		{
			OpenJournal();
			Program.Run("tap GameUI/Windows/Journal/Quests/List/Chapter1_Day1_Quest1/Buttons/FinishZero");
			PlayUntil(() => Dialogue.goAcceptButton.activeInHierarchy);
		}

		// The start, and the training's quest paid with the key that a level won gives: the first chapter begins.
		private void StartPastTheTraining()
		{
			Start();
			GameController.Instance.TryAddStars(1);
			PayForQuest("training_Day1_Quest1");
		}

		// The start past the training, and the first quest's cutscene played through to its end with a tap on its
		// dialogue line; then the keys that match-3 levels give, for the quests that cost them.
		private void StartAndWatchTheFirstCutscene()
		{
			StartPastTheTraining();
			StartTheFirstQuest();
			Program.Run("tap GameUI/Windows/CharacterDialogue/Accept");
			PlayUntil(() => Dialogue.IsWindowCompletelyClosed());
			GameController.Instance.TryAddStars(2);
		}

		// The journal, opened from the HUD once no cutscene holds the garden; the shop's tutorial that it shows the
		// first time tapped through.
		private static UIQuestJournalWindow OpenJournal()
		{
			var journal = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
			PlayUntil(() =>
			{
				Program.Run("tap GameUI/HUD/JournalButton");
				return journal.IsWindowVisible();
			});
			for (int stage = 0; stage < 3 && Visible("GameFUE"); stage++)
				Program.Run("tap GameFUE");
			PlayUntil(() => !Visible("GameFUE"));
			return journal;
		}

		// A quest paid with keys from the journal, and played until its cutscenes are over.
		private static void PayForQuest(string id)
		{
			OpenJournal();
			Program.Run("tap GameUI/Windows/Journal/Quests/List/" + id + "/Buttons/Complete/Stars");
			PlayUntil(() => QuestSystem.Instance.IsQuestCompleted(id) && !Visible("Journal"));
			Program.Run("wait 60");
		}

		[Fact]
		public void TheFirstCutsceneShowsTheLineOfItsBranchAndEndsWhenTheLineIsTapped()
		{
			StartPastTheTraining();
			StartTheFirstQuest();
			string line = Language.Get("Chapter1_Day1_Quest1.Welcome", "Dialogues");
			PlayUntil(() => Dialogue.goAcceptButton.activeInHierarchy && Dialogue.dialogueTextElement.text == line);

			Assert.Equal(Language.Get("CharacterName.Alice", "Dialogues"), Dialogue.characterNameTextElement.text);

			Program.Run("tap GameUI/Windows/CharacterDialogue/Accept");
			PlayUntil(() => Dialogue.IsWindowCompletelyClosed());

			Assert.True(Visible("GameUI"));
			Assert.Equal(Quest.State.Complete, QuestSystem.Instance.GetQuestByName("Chapter1_Day1_Quest1").Status);
			// Then Alice, added at Home, walks to the Gate (the waypoint node at (6, 0, 0)).
			PlayUntil(() => GameController.Instance.Characters.GetCharacterByName("Alice") != null
				&& Vector3.Distance(new Vector3(6, 0, 0), GameController.Instance.Characters.GetCharacterByName("Alice").transform.position) < 0.2f);
		}

		[Fact]
		public void TheChapterIsReadAtTheResetAndItsOpenQuestIsShownInTheJournal()
		{
			Start();

			var journal = OpenJournal();

			Assert.Equal("training", QuestSystem.Instance.CurrentChaperId);
			Assert.Equal("Day 1", journal.DayNumberText.text);
			Assert.Equal(new[] { "Pull the weeds" }, journal.questsContainer.GetAllAvailableQuests().Select(e => e.questTitle.text));
		}

		[Fact]
		public void ANewPlayersTrainingPointsAtTheMatch3ButtonThenWithAKeyWonAtTheJournalWhoseQuestLeadsToTheFirstChapter()
		{
			Start();
			Assert.True(Shown("GameUI/HUD/Match3Button/FueArrow"));
			Assert.False(Shown("GameUI/HUD/JournalButton/FueArrow"));

			// The first level won, as the match-3 level's end hands it on (its key), past the daily challenges' steps that
			// it brings; then back in the garden.
			GameController.Instance.CompleteMatch3Level(1, 0);
			StorageController.Instance.DCHistory.FUEStep = (int)DailyChallengeSystem.FUEsStep.Done;
			StorageController.Instance.SaveAll(false);
			Start();
			Assert.False(Shown("GameUI/HUD/Match3Button/FueArrow"));
			Assert.True(Shown("GameUI/HUD/JournalButton/FueArrow"));

			PayForQuest("training_Day1_Quest1");
			Assert.Equal("Chapter1", QuestSystem.Instance.CurrentChaperId);
		}

		[Fact]
		public void AQuestWithTooFewKeysOpensTheNotEnoughKeysWindowInTheJournalsPlaceWhoseContinueOpensTheLevelWindow()
		{
			Start();
			OpenJournal();

			Program.Run("tap GameUI/Windows/Journal/Quests/List/training_Day1_Quest1/Buttons/Complete/Stars");

			Assert.True(Visible("NotEnoughKeys"));
			Assert.False(Visible("Journal"));
			Assert.Equal(Quest.State.Available, QuestSystem.Instance.GetQuestByName("training_Day1_Quest1").Status);
			Program.Run("tap GameUI/Windows/NotEnoughKeys/Close");
			Assert.False(Visible("NotEnoughKeys"));

			// Continue sends the player to play for keys.
			OpenJournal();
			Program.Run("tap GameUI/Windows/Journal/Quests/List/training_Day1_Quest1/Buttons/Complete/Stars");
			Program.Run("tap GameUI/Windows/NotEnoughKeys/Continue");
			Assert.False(Visible("NotEnoughKeys"));
			Assert.True(Visible("TasksForLevelAdvanced"));
		}

		[Fact]
		public void AnEventPacksQuestJoinsTheJournalOnceItsMatch3LevelIsReached()
		{
			Start();
			var journal = OpenJournal();
			Assert.DoesNotContain("Event1_Quest1", journal.questsContainer.GetAllAvailableQuests().Select(e => e.GetQuest().Id));

			// Level 1 won from the journal's match-3 button: back in the garden the journal is not left open from before it.
			Program.Run("tap GameUI/Windows/Journal/Match3");
			Program.Run("tap TasksForLevelAdvanced/Play");
			Program.Run("wait 400");
			Program.Run("drag Slots/Slot_2x0 Slots/Slot_2x1");
			PlayUntil(() => Visible("LevelComplete"));
			Program.Run("tap LevelComplete/Continue");
			PlayUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GardenScene");
			Assert.False(Visible("Journal"));
			OpenJournal();

			Assert.Contains("Event1_Quest1", journal.questsContainer.GetAllAvailableQuests().Select(e => e.GetQuest().Id));
		}

		[Fact]
		public void AQuestStartedFromTheJournalIsPaidRewardedUnlocksTheNextAndIsThereOnTheNextStart()
		{
			StartAndWatchTheFirstCutscene();
			int keys = GameController.Instance.GetStars();

			PayForQuest("Chapter1_Day1_Quest2");

			Assert.Equal(keys - 1, GameController.Instance.GetStars());
			Assert.True(GameController.Instance.Locations.GetBuildingByName("Fountain").IsBuilt());
			Assert.True(Shown("Locations/Fountain/FountainRepaired"));
			Assert.False(Shown("Locations/Fountain/FountainBroken"));
			Assert.Equal(Quest.State.Available, QuestSystem.Instance.GetQuestByName("Chapter1_Day1_Quest3").Status);

			Start();

			Assert.True(QuestSystem.Instance.IsQuestCompleted("Chapter1_Day1_Quest2"));
			Assert.Equal(Quest.State.Available, QuestSystem.Instance.GetQuestByName("Chapter1_Day1_Quest3").Status);
			Assert.Equal(keys - 1, GameController.Instance.GetStars());
			Assert.True(Shown("Locations/Fountain/FountainRepaired"));
		}

		[Fact]
		public void AQuestBoughtWithCoinsCostsItsPriceAndWithTooFewTheBankOpens()
		{
			StartAndWatchTheFirstCutscene();
			const string money = "GameUI/Windows/Journal/Quests/List/Chapter1_Day1_Quest2/Buttons/Complete/Money";
			GameController.Instance.AddCoins(99);
			OpenJournal();
			Assert.Equal("100", GameObject.Find(money + "/Price").GetComponent<TMPro.TMP_Text>().text);
			Program.Run("tap " + money);
			Assert.True(Visible("BankPopup"));
			Assert.Equal(Quest.State.Available, QuestSystem.Instance.GetQuestByName("Chapter1_Day1_Quest2").Status);
			Program.Run("tap BankPopup/Close");

			GameController.Instance.AddCoins(51);
			Program.Run("tap " + money);
			PlayUntil(() => QuestSystem.Instance.IsQuestCompleted("Chapter1_Day1_Quest2"));

			Assert.Equal(50, GameController.Instance.GetCoins());
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void TheQuestsCutscenesBuildTheGazeboAndFillTheJournal()
		{
			StartAndWatchTheFirstCutscene();
			PayForQuest("Chapter1_Day1_Quest2");
			PayForQuest("Chapter1_Day1_Quest3");
			PlayUntil(() => UIMainController.Instance.GetWindow("MailWindow") != null && Visible("MailWindow"));
			Program.Run("tap GameUI/Popups/MailWindow/Continue");
			GameController.Instance.TryAddStars(1);

			PayForQuest("Chapter1_Day2_Quest2");
			Assert.True(Shown("Locations/Gazebo/Gazebo_white"));
			Program.Run("tap GameUI/Windows/CustomizeBuilding/Accept");
			PlayUntil(() => !Shown("GameUI/Windows/CustomizeBuilding"));
			Play(120);
			Assert.Equal(Building.State.Customizeable, GameController.Instance.Locations.GetBuildingByName("Gazebo").CurrentState);
			// The story photos and friends that the cutscenes met on the way.
			JournalController journal = GameController.Instance.Journal;
			Assert.Equal(new[] { "story_1", "story_2" }, journal.GetUnlockedStoryPhotos().Select(x => x.Id).OrderBy(x => x));
			Assert.Equal(new[] { "friend_1", "friend_2" }, journal.GetAllJournalFriends().Where(x => x.Unlocked).Select(x => x.Id).OrderBy(x => x));
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void TheDaysEndAndTheChaptersEndGiveTheirRewardMails()
		{
			StartAndWatchTheFirstCutscene();
			PayForQuest("Chapter1_Day1_Quest2");
			int coins = GameController.Instance.GetCoins();

			PayForQuest("Chapter1_Day1_Quest3");
			PlayUntil(() => UIMainController.Instance.GetWindow("MailWindow") != null && Visible("MailWindow"));
			Program.Run("tap GameUI/Popups/MailWindow/Continue");

			Assert.Equal(2, QuestSystem.Instance.GetCurrentChapter().CurrentDayId);
			Assert.Equal(coins + 50, GameController.Instance.GetCoins());

			GameController.Instance.TryAddStars(2);
			PayForQuest("Chapter1_Day2_Quest1");
			PlayUntil(() => UIMainController.Instance.GetWindow("ChapterRewardPopup") != null && Visible("ChapterRewardPopup"));

			Assert.Equal(coins + 250, GameController.Instance.GetCoins());
			// Continue, tapped while the reward's coins fly, closes the window.
			Program.Run("tap GameUI/Popups/ChapterRewardPopup/Continue");
			PlayUntil(() => !Visible("ChapterRewardPopup"));
			Assert.Equal(0, _exceptions);
		}
	}
}
