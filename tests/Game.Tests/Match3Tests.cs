using System;
using System.Linq;
using Assets.Scripts.Core;
using Match3Engine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	// Match-3 levels played from the garden through the host's input. The levels' two bottom rows are fixed: swapping the
	// middle pair (Slot_2x0, Slot_2x1) lines up three red berries, swapping the first pair (Slot_0x0, Slot_1x0) matches nothing.
	public abstract class Match3Started : Started
	{
		protected const string Match = "drag Slots/Slot_2x0 Slots/Slot_2x1";

		// The start, the saved level set to the one to play, and the garden's play button, then the level start window's.
		// The tournaments, whose intro the play button opens first from their level on, are the garden tests' part.
		protected void Enter(int level)
		{
			Start();
			ResourceManager.GetTournamentSettings().disableTournaments = true;
			// A level past the playable ones (the test levels from 101 on, one piece kind each) is played as one of them.
			ResourceManager.GetGameSettings().playableLevelsLimit = Math.Max(level, ResourceManager.GetGameSettings().playableLevelsLimit);
			StorageController.Instance.Progress.Match3Level = level;
			Program.Run("tap GameUI/HUD/Match3Button");
			Program.Run("tap TasksForLevelAdvanced/Play");
			Program.Run("wait 400");
		}

		protected static Chip ChipAt(int x, int y)
		{
			return FieldAssistant.main.GetSlot(x, y)?.GetChip();
		}

		// The player's next move, then the frames until the field rests: a bomb on the field set off by a double tap, else
		// the swap that lines up a lizard, else the one that lines up the most plain chips of a kind (of the first goal's kind
		// among equals), dragged. A player who plays away from the goal sets off no bomb and swaps high on the field, other
		// kinds than the first goal's first.
		internal static void PlayAMove(bool forTheGoal = true)
		{
			Bomb bomb = FieldAssistant.main.allBombs.Find(b => forTheGoal && FieldAssistant.main.IsChipFree(b.GetChip().parentSlot.slot));
			if (bomb != null)
			{
				string tap = "tap Slots/" + bomb.GetChip().parentSlot.name;
				Program.Run(tap);
				Program.Run(tap);
				Play(300);
				return;
			}
			int goal = SessionAssistant.logic.Collecting[0].id, width = FieldAssistant.fieldWidth, height = FieldAssistant.fieldHeight;
			var ids = new int[width, height];
			(int x, int y) lizard = (-1, -1);
			for (int x = 0; x < width; x++)
				for (int y = 0; y < height; y++)
				{
					Chip chip = ChipAt(x, y);
					ids[x, y] = chip != null && chip.powerup == Chip.PowerupType.None ? chip.id : -1;
					if (chip != null && chip.GetComponent<Lizard>() != null)
						lizard = (x, y);
				}
			string best = null;
			int bestScore = 0;
			for (int x = 0; x < width; x++)
				for (int y = 0; y < height; y++)
					foreach (var (x2, y2) in new[] { (x + 1, y), (x, y + 1) })
					{
						if (x2 >= width || y2 >= height || ids[x, y] < 0 || ids[x2, y2] < 0)
							continue;
						(ids[x, y], ids[x2, y2]) = (ids[x2, y2], ids[x, y]);
						int Away(int i, int j) => Lined(ids, i, j, goal) == 0 ? 0 : 1 + y + y2 + (ids[i, j] == goal ? 0 : 2 * height);
						int score = forTheGoal ? Math.Max(Lined(ids, x, y, goal), Lined(ids, x2, y2, goal)) : Math.Max(Away(x, y), Away(x2, y2));
						(int x, int y) moved = lizard == (x, y) ? (x2, y2) : lizard == (x2, y2) ? (x, y) : lizard;
						if (forTheGoal && moved.x >= 0 && Lined(ids, moved.x, moved.y, goal) > 0)
							score += 100;
						(ids[x, y], ids[x2, y2]) = (ids[x2, y2], ids[x, y]);
						if (score > bestScore)
						{
							bestScore = score;
							best = $"drag Slots/Slot_{x}x{y} Slots/Slot_{x2}x{y2}";
						}
					}
			Assert.NotNull(best);
			Program.Run(best);
			Play(300);
		}

		// The longest row or column of three or more that the chip at x, y stands in, counted twice, and one more for the goal's
		// kind; 0 when it stands in none.
		private static int Lined(int[,] ids, int x, int y, int goal)
		{
			int Run(int dx, int dy)
			{
				int n = 0;
				for (int i = x + dx, j = y + dy; i >= 0 && j >= 0 && i < ids.GetLength(0) && j < ids.GetLength(1) && ids[i, j] == ids[x, y]; i += dx, j += dy)
					n++;
				return n;
			}
			int longest = 1 + Math.Max(Run(-1, 0) + Run(1, 0), Run(0, -1) + Run(0, 1));
			return longest < 3 ? 0 : longest * 2 + (ids[x, y] == goal ? 1 : 0);
		}
	}

	public class Match3Tests : Match3Started
	{
		[Fact]
		public void ThePlayButtonLoadsTheLevel()
		{
			Enter(1);

			Assert.Equal("Match3Scene", SceneManager.GetActiveScene().name);
			Assert.Equal(25, FieldAssistant.main.allSlots.Count);
			Assert.Equal(20, SessionAssistant.MovesCount);
			Assert.True(Visible("Match3Window"));
		}

		[Fact]
		public void ASwapThatMatchesClearsAndRefillsAndOneThatDoesNotSwapsBack()
		{
			Enter(2);
			Chip left = ChipAt(0, 0);

			Program.Run("drag Slots/Slot_0x0 Slots/Slot_1x0");
			Program.Run("wait 30");
			Assert.Same(left, ChipAt(0, 0));
			Assert.Equal(20, SessionAssistant.MovesCount);

			Program.Run(Match);
			Program.Run("wait 300");
			Assert.Equal(19, SessionAssistant.MovesCount);
			Assert.True(SessionAssistant.logic.Collecting[0].collected >= 3);
			Assert.All(FieldAssistant.main.allSlots, s => Assert.NotNull(s.GetChip()));
		}

		[Fact]
		public void FiveAndFourInARowMakeBombsAndADoubleTapSetsOneOff()
		{
			Enter(3);

			Program.Run("drag Slots/Slot_2x2 Slots/Slot_2x1");
			Program.Run("wait 200");
			Assert.True(FieldAssistant.main.allBombs.Count >= 2);
			Chip bomb = FieldAssistant.main.allBombs[0].GetChip();
			string slot = "Slots/" + bomb.parentSlot.name;

			Program.Run("tap " + slot);
			Program.Run("tap " + slot);
			Assert.True(bomb.destroing);
		}

		[Fact]
		public void ABombBreaksTheJellyTheBlockTheLockAndTheIceAroundIt()
		{
			Enter(4);
			Slot bomb = FieldAssistant.main.GetSlot(2, 2);
			Assert.Equal(Chip.PowerupType.Bomb, bomb.GetChip().powerup);

			Program.Run("tap Slots/Slot_2x2");
			Program.Run("tap Slots/Slot_2x2");
			Program.Run("wait 200");

			// Broken pieces are destroyed: null as the engine compares them.
			Assert.True(FieldAssistant.main.GetSlot(0, 2).GetJelly() == null);
			Assert.True(FieldAssistant.main.GetSlot(2, 1).GetBlock() == null);
			Assert.True(FieldAssistant.main.GetSlot(3, 2).GetLock() == null);
			Assert.True(ChipAt(4, 2).shell == null);
		}

		[Fact]
		public void AHammerIsBoughtAndUsedOnTheField()
		{
			Enter(1);
			GameController.Instance.AddCoins(500, true, false);

			Program.Run("tap Match3Window/HUD/BoosterPanel/Hammer");
			Program.Run("tap BuyBooster/Buy");
			Assert.Equal(1, GameController.Instance.GetBoosterCount(BoosterType.Hammer));
			Assert.Equal(400, GameController.Instance.GetCoins());

			Program.Run("tap Match3Window/HUD/BoosterPanel/Hammer");
			Chip chip = ChipAt(2, 2);
			Program.Run("tap Slots/Slot_2x2");
			// Struck: breaking, or already gone to the goal (a collected berry leaves its slot at once).
			Assert.True(chip.destroing || chip.parentSlot == null);
			Assert.Equal(0, GameController.Instance.GetBoosterCount(BoosterType.Hammer));
		}

		[Fact]
		public void TheGoalReachedWinsTheLevelAndItsRewardsAndGoesBackToTheGarden()
		{
			Enter(1);

			Program.Run(Match);
			Program.Run("wait 1200");
			Assert.True(Visible("LevelComplete"));
			Assert.Equal(2, GameController.Instance.GetMatch3Level());
			Assert.Equal(1, GameController.Instance.GetStars());
			Assert.True(GameController.Instance.GetCoins() >= 20);
			Assert.Equal(2, new LocalStorage().GetLocalSaves().Progress.Match3Level);

			Program.Run("tap LevelComplete/Continue");
			Program.Run("wait 60");
			Assert.Equal("GardenScene", SceneManager.GetActiveScene().name);
			// The match-3 windows went with their scene, and the garden's booster shop is still there.
			Assert.DoesNotContain("LevelComplete", Program.Summary());
			Assert.True(UIMainController.Instance.HasWindow("BuyBooster"));
			Assert.Equal("2", UnityEngine.GameObject.Find("GameUI/HUD/Match3Button/Level").GetComponent<TMPro.TextMeshProUGUI>().text);
		}

		[Fact]
		public void OutOfMovesTheLevelIsLostALifeSpentAndTriedAgain()
		{
			Enter(8);

			while (SessionAssistant.MovesCount > 0)
				PlayAMove(false);
			Assert.True(Visible("OutOfMoves"));

			Program.Run("tap OutOfMoves/Close");
			Assert.Equal(4, GameController.Instance.GetHearts());
			Assert.True(Visible("TryLevelAgain"));

			Program.Run("tap TryLevelAgain/Retry");
			Assert.Equal(20, SessionAssistant.MovesCount);
		}

		[Fact]
		public void ALevelQuitAfterAMoveAsksAndCostsALife()
		{
			Enter(2);
			Program.Run(Match);
			Program.Run("wait 300");

			Program.Run("tap Match3Window/HUD/SettingsPanel/Quit");
			Program.Run("wait 120");
			Assert.True(Visible("QuitMatch3PopUp"));
			Program.Run("tap QuitMatch3PopUp/Play");
			Assert.False(Visible("QuitMatch3PopUp"));
			Assert.True(SessionAssistant.main.isPlaying);

			Program.Run("tap Match3Window/HUD/SettingsPanel/Quit");
			Program.Run("wait 120");
			Program.Run("tap QuitMatch3PopUp/Close");
			Assert.Equal(4, GameController.Instance.GetHearts());
			Assert.True(Visible("TryLevelAgain"));
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void OutOfMovesMoreMovesAreBought()
		{
			Enter(8);
			GameController.Instance.AddCoins(500, true, false);

			while (SessionAssistant.MovesCount > 0)
				PlayAMove(false);
			Program.Run("tap OutOfMoves/Play");

			Assert.Equal(5, SessionAssistant.MovesCount);
			Assert.Equal(400, GameController.Instance.GetCoins());
			Assert.False(Visible("OutOfMoves"));
		}

		[Fact]
		public void TheSecondLevelIsWonByPlay()
		{
			Enter(2);

			while (SessionAssistant.logic.Collecting[0].collected < SessionAssistant.logic.Collecting[0].need)
				PlayAMove();
			// A level with a star asks for a share first.
			PlayUntil(() => Visible("ShareMotivationPopup"));
			Program.Run("tap ShareMotivationPopup/Close");

			Assert.True(Visible("LevelComplete"));
			Assert.Equal(3, GameController.Instance.GetMatch3Level());

			// Level 3 unlocks the two bombs.
			Program.Run("tap LevelComplete/Continue");
			Assert.True(Visible("BoosterUnlocked"));
			Program.Run("tap BoosterUnlocked/Continue");
			Program.Run("wait 60");
			Assert.Equal("GardenScene", SceneManager.GetActiveScene().name);
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void TheTimeLevelIsWonByPlay()
		{
			Enter(5);
			// The swap its tutorial asks for starts the clock.
			Program.Run(Match);
			Play(200);

			while (SessionAssistant.logic.Collecting[0].collected < SessionAssistant.logic.Collecting[0].need && SessionAssistant.TimeLeft > 0)
				PlayAMove();
			PlayUntil(() => Visible("LevelComplete"));

			Assert.Equal(6, GameController.Instance.GetMatch3Level());
			Assert.Equal(0, _exceptions);
		}

		// Past the last playable level the garden's play button opens the endless levels' popup.
		[Fact]
		public void TheLastLevelIsWonByPlayAndTheEndlessLevelsFollow()
		{
			Enter(8);

			while (SessionAssistant.logic.Collecting[0].collected < SessionAssistant.logic.Collecting[0].need && SessionAssistant.MovesCount > 0)
				PlayAMove();
			PlayUntil(() => Visible("LevelComplete"));
			Assert.Equal(9, GameController.Instance.GetMatch3Level());

			Program.Run("tap LevelComplete/Continue");
			Program.Run("wait 60");
			Program.Run("tap GameUI/HUD/Match3Button");
			Assert.True(Visible("GameInfo"));
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void TheFilledEnergyBarMakesARainbowChipThatASwapSetsOffForItsNeighboursColour()
		{
			Enter(3);
			SessionAssistant.logic.Collecting[0].need = 1000; // the level goes on: a bomb set off after its goal gives coins, not energy

			while (FieldAssistant.main.allRainbows.Count == 0 && SessionAssistant.MovesCount > 0)
				PlayAMove();

			Assert.NotEmpty(FieldAssistant.main.allRainbows);
			Play(120);
			// Swapped with a neighbour of the goal's colour, it strikes every chip of that colour on the field: all to the goal.
			int goal = SessionAssistant.logic.Collecting[0].id;
			Slot rainbow = null, near = null;
			while (near == null && SessionAssistant.MovesCount > 0)
			{
				if (rainbow != null)
					PlayAMove();
				rainbow = FieldAssistant.main.allRainbows[0].GetChip().parentSlot.slot;
				near = Utils.straightSides.Select(side => rainbow[side]).FirstOrDefault(s => s != null && s.GetChip() != null && s.GetChip().id == goal);
			}
			int collected = SessionAssistant.logic.Collecting[0].collected;
			int struck = FieldAssistant.main.allChips.Count(c => c.id == goal && c.parentSlot != null);
			int moves = SessionAssistant.MovesCount;

			Program.Run($"drag Slots/{rainbow.name} Slots/{near.name}");
			Play(300);
			Assert.Empty(FieldAssistant.main.allRainbows);
			Assert.Equal(moves - 1, SessionAssistant.MovesCount);
			Assert.True(SessionAssistant.logic.Collecting[0].collected >= collected + struck);
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void OutOfTimeTheTimeLevelIsLost()
		{
			Enter(5);

			Program.Run(Match);
			Program.Run("wait 3900");

			Assert.True(Visible("TimeUp"));
		}

		// The endless levels are drawn from the tournaments' levels, among them those of a cell kind or a creature each.
		[Fact]
		public void PastTheLastLevelTheGardensPopupStartsTheEndlessLevels()
		{
			Start();
			ResourceManager.GetTournamentSettings().disableTournaments = true;
			StorageController.Instance.Progress.Match3Level = 9;
			Program.Run("tap GameUI/HUD/Match3Button");
			Program.Run("tap GameInfo/Play");
			Program.Run("wait 200");
			Assert.Equal(LevelSequenceMod.InfinityMode, LevelLoadController.SequenceMode);
			Assert.False(Visible("GameInfo"));
			Assert.True(LevelLoadController.LoadedLevelNum > 100);

			Program.Run("tap TasksForLevelAdvanced/Play");
			Program.Run("wait 400");
			while (!Visible("LevelComplete") && SessionAssistant.MovesCount > 0)
				PlayAMove();
			PlayUntil(() => Visible("LevelComplete"));

			Assert.Equal(9, GameController.Instance.GetMatch3Level());
			Assert.True(GameController.Instance.GetCoins() >= 20);
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void TheLevelTutorialShowsItsStepAndEndsWithTheSwapItAsksFor()
		{
			Enter(6);
			Assert.True(Visible("Match3FUE"));

			Program.Run(Match);
			Program.Run("wait 200");

			Assert.False(Visible("Match3FUE"));
			Assert.True(GameController.Instance.FUE.IsFUEScheduled("level6"));
		}

		[Fact]
		public void TheTimeLevelsTutorialRunsOnItsOwnController()
		{
			Enter(5);
			Assert.IsType<TimeLevelFUEController>(Match3Engine.FUEController.fueInProgress);

			Program.Run(Match);
			Program.Run("wait 200");

			Assert.True(GameController.Instance.FUE.IsFUEScheduled("level5"));
		}

		[Fact]
		public void NoSwapAcrossAWallNorOfALockedOrIcedChip()
		{
			Enter(4);
			Chip locked = ChipAt(3, 2), iced = ChipAt(4, 2), walled = ChipAt(0, 0);

			Program.Run("drag Slots/Slot_3x2 Slots/Slot_4x2");
			// Across the wall this swap would line up three.
			Program.Run("drag Slots/Slot_0x0 Slots/Slot_1x0");
			Program.Run("wait 30");

			Assert.Same(locked, ChipAt(3, 2));
			Assert.Same(iced, ChipAt(4, 2));
			Assert.Same(walled, ChipAt(0, 0));
			Assert.Equal(20, SessionAssistant.MovesCount);
		}

		[Fact]
		public void AStarredBerryMatchedCountsForTheStarGoal()
		{
			Enter(7);
			var goals = SessionAssistant.logic.Collecting;
			Assert.Contains(goals, g => g.id == 2 && g.need == 3);
			Assert.Contains(goals, g => g.id == 40 && g.need == 1 && g.collected == 0);

			Program.Run(Match);
			Program.Run("wait 200");

			Assert.Contains(SessionAssistant.logic.Collecting, g => g.id == 40 && g.collected == 1);
		}

		// The garden's daily challenge of levels 1 and 2: the first won, the second lost on its last move.
		[Fact]
		public void ADailyChallengesSequenceOfLevelsIsPlayedFromTheGardenToItsEnd()
		{
			WinTheGardenChallengesFirstLevel();

			Program.Run("tap SeqLevelComplete/Continue");
			Program.Run("wait 200");
			Program.Run("tap TasksForLevelAdvanced/Play");
			Program.Run("wait 400");
			Assert.Equal(2, LevelLoadController.LoadedLevelNum);
			SessionAssistant.MovesCount = 1;
			Program.Run(Match);
			Program.Run("wait 400");
			Assert.True(Visible("SeqLevelOutOfMoves"));

			Program.Run("tap SeqLevelOutOfMoves/Close");
			Program.Run("wait 200");
			Assert.Equal("GardenScene", SceneManager.GetActiveScene().name);
			Assert.Equal(4, GameController.Instance.GetHearts());
			Assert.Equal(0, _exceptions);
		}

		// Closed after a level won, the sequence is given up: it is tried again from its first level.
		[Fact]
		public void ADailyChallengesSequenceClosedAfterALevelWonStartsAgain()
		{
			WinTheGardenChallengesFirstLevel();

			Program.Run("tap SeqLevelComplete/Close");
			Program.Run("wait 200");
			Assert.True(Visible("TrySequenceAgain"));
			// The next level's task window stays shut and the sequence stays at the level won.
			Assert.False(Visible("TasksForLevelAdvanced"));
			Assert.Equal(1, LevelLoadController.CurrSequenceNum);
			Assert.Equal(0, GameController.Instance.DailyChallenges.GetCurrentPlayingChallenge().GetCurrentMatch3UnlockCount());

			Program.Run("tap TrySequenceAgain/Retry");
			Assert.Equal(1, LevelLoadController.CurrSequenceNum);
		}

		// A player of level 2 plays the garden's daily challenge from its icon and wins its first level.
		private void WinTheGardenChallengesFirstLevel()
		{
			Start();
			GameController.Instance.CompleteMatch3Level(0, 0);
			Start();
			PlayUntil(() => GameController.Instance.DailyChallenges.GetDailyChallenges().Count == 4);
			Program.Run("tap GameUI/HUD/Notifications/Layout/Challenges");
			Program.Run("tap DailyChallengesPopup/Challenges/Challenge(Clone)/Button");
			Program.Run("tap ChallengeProgressPopup/Play");
			Program.Run("wait 200");
			Program.Run("tap TasksForLevelAdvanced/Play");
			Program.Run("wait 400");

			Program.Run(Match);
			Program.Run("wait 1200");
			Assert.True(Visible("SeqLevelComplete"));
		}
	}
}
