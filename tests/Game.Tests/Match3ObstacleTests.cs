/*
 * Each test enters its own level and checks the piece at its known cell. It then plays the shared
 * Match swap or sets off a bomb with two taps, lets frames pass, and checks the piece, its cell
 * and the goals. Goals are found by id in SessionAssistant.logic.Collecting, and most tests end by
 * asserting that no exception was counted.
 */
using System.Linq;
using Match3Engine;
using Xunit;

namespace Game.Tests
{
	// The cell obstacles and goals, each on its level from 101 on, with the same fixed bottom rows as the other levels:
	// the swap of Slot_2x0 and Slot_2x1 lines up three red berries on the second row (Slot_0x1 to Slot_2x1).
	public class Match3ObstacleTests : Match3Started
	{
		/// <summary>
		/// This returns the cell itself, where ChipAt returns only its chip, so tests can reach the
		/// cell's block, obstacle, walls, honey or lock state.
		/// </summary>
		static Slot SlotAt(int x, int y)
		{
			return FieldAssistant.main.GetSlot(x, y);
		}

		[Fact]
		public void WaterHoldsNoChipAndTheSlotUnderItIsFilledFromTheSide()
		{
			Enter(101);
			Assert.True(SlotAt(1, 2).GetObstacle() != null);

			Program.Run(Match);
			Program.Run("wait 300");

			// Water keeps its own cell empty, while the cell under it, cleared by the match, has a
			// chip again.
			Assert.Null(SlotAt(1, 2).GetChip());
			Assert.NotNull(ChipAt(1, 1));
			Assert.Equal(3, SessionAssistant.logic.Collecting[0].collected);
		}

		[Fact]
		public void ABombTakesOneLayerOfAStoneAndASecondBreaksIt()
		{
			Enter(102);
			// The cast fails at once if the level puts something other than a stone at 1x2.
			var stone = (Stone)SlotAt(1, 2).GetBlock();
			Assert.Equal(2, stone.level);

			// Two taps on the bomb at 2x2 set it off, as PlayAMove does.
			Program.Run("tap Slots/Slot_2x2");
			Program.Run("tap Slots/Slot_2x2");
			PlayUntil(() => stone.level < 2); // the blast, before a match of the refill beside the stone
			Assert.Equal(1, stone.level);
			Assert.Equal(1, ((Stone)SlotAt(3, 2).GetBlock()).level);

			Program.Run("tap Slots/Slot_1x3");
			Program.Run("tap Slots/Slot_1x3");
			Program.Run("wait 100");
			// The stone is compared with == because a destroyed piece equals null only by the
			// engine's own comparison.
			Assert.True(stone == null);
			Assert.True(SlotAt(1, 2).GetBlock() == null);
			Assert.NotNull(ChipAt(1, 2));
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void AMatchBesideMudTakesItsCoinsUnlocksLockedMudAndUncoversABomb()
		{
			Enter(103);
			// The mud at 2x2 is locked once, and the mud goal, id 12, asks for two.
			var locked = SlotAt(2, 2).GetChip().GetComponent<Ground>();
			Assert.Equal(1, locked.LockPower);
			Assert.Contains(SessionAssistant.logic.Collecting, g => g.id == 12 && g.need == 2);
			Chip covered = ChipAt(0, 2);
			// The chip at 0x2 starts under soil.
			Assert.IsType<Soil>(covered.shell);

			Program.Run(Match);
			Program.Run("wait 300");

			// Only one of the two counts for the goal: the locked mud gives up its lock but stays
			// on the field, and 3x2 still holds its mud.
			Assert.Contains(SessionAssistant.logic.Collecting, g => g.id == 12 && g.collected == 1);
			Assert.Equal(0, locked.LockPower);
			Assert.True(locked != null);
			Assert.NotNull(SlotAt(3, 2).GetChip().GetComponent<Ground>());
			// The bomb under the soil is freed, not set off.
			Assert.Null(covered.shell);
			Assert.False(covered.destroing);
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void AWallAboveAMatchKeepsOffItsHitAndTheChipsOverIt()
		{
			Enter(104);
			Chip open = ChipAt(0, 2), walled = ChipAt(1, 2);
			// The wall lies between 1x1, in the matched row, and 1x2 above it, and both cells
			// carry it.
			Assert.True(SlotAt(1, 1).topWall && SlotAt(1, 2).bottomWall);

			Program.Run(Match);
			Program.Run("wait 300");

			// The open neighbour's shell broke, but the walled chip kept both its place and its
			// shell, and the cell under it was refilled.
			Assert.Null(open.shell);
			Assert.Same(walled, ChipAt(1, 2));
			Assert.NotNull(walled.shell);
			Assert.NotNull(ChipAt(1, 1));
		}

		[Fact]
		public void JamThatReachesACollectorIsCollectedForTheGoal()
		{
			Enter(105);
			// The jam stands at 1x2, and its goal, id 8, asks for one and has none yet.
			Assert.Equal("Juice", ChipAt(1, 2).chipType);
			Assert.Contains(SessionAssistant.logic.Collecting, g => g.id == 8 && g.need == 1 && g.collected == 0);

			Program.Run(Match);
			Program.Run("wait 300");

			Assert.Contains(SessionAssistant.logic.Collecting, g => g.id == 8 && g.collected == 1);
			Assert.Empty(FieldAssistant.main.allJuices);
		}

		[Fact]
		public void ABlastOnAGardenBoxSendsOutAShovelThatIsCollectedForTheGoal()
		{
			Enter(106);
			Assert.IsType<GardenBox>(SlotAt(1, 2).GetBlock());

			Program.Run("tap Slots/Slot_2x2");
			Program.Run("tap Slots/Slot_2x2");
			Program.Run("wait 200");
			Assert.True(SlotAt(1, 2).GetBlock() == null);

			// The shovel goes to the goal: by itself from the bottom row, or struck by a hammer while on the field.
			foreach (Shovel shovel in FieldAssistant.main.allShovels.ToArray())
			{
				// A hammer is added first because, with none in stock, the panel's tap opens the
				// shop, as the hammer-buying test shows.
				GameController.Instance.AddBooster(BoosterType.Hammer, 1);
				Program.Run("tap Match3Window/HUD/BoosterPanel/Hammer");
				Program.Run("tap Slots/" + shovel.GetChip().parentSlot.name);
			}

			// Play goes on until the shovel goal, id 51, has one, however long the shovel's way
			// takes.
			PlayUntil(() => SessionAssistant.logic.Collecting.Any(g => g.id == 51 && g.collected == 1));
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void AMatchBesideAFruitBoxSendsOutItsBerriesAndTheBoxFillsAgain()
		{
			Enter(107);
			var box = (Fruitbox)SlotAt(1, 2).GetBlock();

			Program.Run(Match);
			Program.Run("wait 300");

			// The level makes no red berries: those on the field but the one under the box are the box's five, less any matched
			// (three at most).
			int red = FieldAssistant.main.allSlots.FindAll(s => s != SlotAt(1, 2) && s.GetChip() != null && s.GetChip().id == 0).Count;
			Assert.True(red >= 2, red + " red berries");
			// The same box stays at 1x2, filled again to level 3.
			Assert.Same(box, SlotAt(1, 2).GetBlock());
			Assert.Equal(3, box.level);
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void AMatchBesideBlocksBreaksThemTheFullOnesChipShowsTheWideOneFreesItsCellsTheColouredOneCounts()
		{
			Enter(108);
			Assert.IsType<ColorBlock>(SlotAt(0, 2).GetBlock());
			// The chip at 1x2 is hidden in a full block, while 2x2 and 3x2 share one wide block
			// whose chip at 3x2 can't be swapped.
			Chip inside = ChipAt(1, 2), under = ChipAt(3, 2);
			Assert.False(inside.artRoot.activeSelf);
			Assert.Same(SlotAt(2, 2).GetBlock(), SlotAt(3, 2).GetBlock());
			Assert.True(under.lockSwap);

			Program.Run(Match);
			Program.Run("wait 300");

			Assert.True(SlotAt(0, 2).GetBlock() == null);
			Assert.Contains(SessionAssistant.logic.Collecting, g => g.id == 17 && g.collected == 1);
			Assert.True(SlotAt(1, 2).GetBlock() == null);
			Assert.True(inside.artRoot.activeSelf);
			Assert.False(inside.lockSwap);
			Assert.True(SlotAt(3, 2).GetBlock() == null);
			Assert.False(under.lockSwap);
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void AMatchBesideACapOpensItAndAddsItsMoves()
		{
			Enter(109);
			// The cap at 1x2 holds five moves.
			Assert.Equal(5, ChipAt(1, 2).GetComponent<Cap>().MovesCount);

			Program.Run(Match);
			Program.Run("wait 300");

			// The level starts with 20 moves: one is spent on the swap and the cap adds its five,
			// which makes 24.
			Assert.Equal(24, SessionAssistant.MovesCount);
			Assert.Equal(0, FieldAssistant.main.GetCachedItemsCount(typeof(Cap)));
		}

		[Fact]
		public void AMatchBesideHoneyClearsItForTheHoneyGoal()
		{
			Enter(110);
			// Honey at 0x2 locks its cell, and the honey goal, id 16, asks for two.
			Assert.True(SlotAt(0, 2).locked);
			Assert.Contains(SessionAssistant.logic.Collecting, g => g.id == 16 && g.need == 2);

			Program.Run(Match);
			Program.Run("wait 300");

			// One match brought the honey goal to its full two, and 0x2 is left with neither honey
			// nor a lock.
			Assert.Contains(SessionAssistant.logic.Collecting, g => g.id == 16 && g.collected == 2);
			Assert.Null(SlotAt(0, 2).GetHoney());
			Assert.False(SlotAt(0, 2).locked);
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void EachMatchBesideABottleLetsOneLadybugOutForTheGoal()
		{
			Enter(111);
			var bottle = (Bottle)SlotAt(1, 2).GetBlock();
			Assert.Equal(2, bottle.level);

			Program.Run(Match);
			Program.Run("wait 300");

			// One match takes the bottle down one level and frees one ladybug for goal 13, while
			// the bottle keeps its cell.
			Assert.Equal(1, bottle.level);
			Assert.Same(bottle, SlotAt(1, 2).GetBlock());
			Assert.Contains(SessionAssistant.logic.Collecting, g => g.id == 13 && g.collected == 1);
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void MatchedBerriesOfItsColourFillABottleThatCountsForTheGoalAndGoes()
		{
			Enter(112);
			var bottle = SlotAt(4, 2).GetColorBottle();
			// Colour 0 is the red berries' id, the one the fruit-box test counts, so the match's
			// red berries fill this bottle.
			Assert.Equal(0, bottle.TargetColor);

			Program.Run(Match);
			Program.Run("wait 300");

			Assert.Contains(SessionAssistant.logic.Collecting, g => g.id == 29 && g.collected == 1);
			Assert.True(bottle.destroyed);
			Assert.True(SlotAt(4, 2).GetBlock() == null);
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void ABubbleBottleHitThriceBlowsABubbleThatIsCollectedForTheGoal()
		{
			Enter(113);
			Assert.IsType<BubbleBottle>(SlotAt(2, 2).GetBlock());

			// Three small bombs round the bottle, set off one after another.
			foreach (string bomb in new[] { "Slots/Slot_2x3", "Slots/Slot_1x2", "Slots/Slot_3x2" })
			{
				Program.Run("tap " + bomb);
				Program.Run("tap " + bomb);
				Program.Run("wait 100");
			}
			// Three hits make the bottle blow a bubble into the cell above it, 2x3.
			Chip bubble = ChipAt(2, 3);
			Assert.Equal("Bubble", bubble.chipType);
			Assert.Contains(bubble.GetComponent<Bubble>(), FieldAssistant.main.allBubbles); // where a rainbow looks for it

			GameController.Instance.AddBooster(BoosterType.Hammer, 1);
			Program.Run("tap Match3Window/HUD/BoosterPanel/Hammer");
			Program.Run("tap Slots/" + bubble.parentSlot.name);

			PlayUntil(() => SessionAssistant.logic.Collecting.Any(g => g.id == 54 && g.collected == 1));
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void AMoveThatClearsNoHoneyLetsItSpreadToANeighbourAndTheGoalGrows()
		{
			Enter(114);

			Program.Run(Match);
			Program.Run("wait 300");

			// After the spread there are two honey cells, and the new one is one of 3x3, 4x2 and
			// 4x4.
			Assert.Equal(2, FieldAssistant.main.GetCachedItemsCount(typeof(Honey)));
			Assert.Contains(new[] { SlotAt(3, 3), SlotAt(4, 2), SlotAt(4, 4) }, s => s.GetHoney() != null);
			Assert.Contains(SessionAssistant.logic.Collecting, g => g.id == 16 && g.need == 2);
		}
	}
}
