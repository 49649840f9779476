using System.Linq;
using Match3Engine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The moving pieces and their goals on match-3 levels 201 on, played from the garden through the host's input.
	public class Match3CreatureTests : Match3Started
	{
		static void SetOff(string slot)
		{
			Program.Run("tap Slots/" + slot);
			Program.Run("tap Slots/" + slot);
			Program.Run("wait 100");
		}

		static int Collected(int goal)
		{
			return System.Array.Find(SessionAssistant.logic.Collecting, g => g.id == goal).collected;
		}

		// Level 201: a snail at 6x2 between two bombs, in a column of its own; column 4, also on its own, lines up the second
		// match (4x2 with 4x3).
		[Fact]
		public void ASnailHitTwiceHidesThenLeavesTheFieldForTheSnailGoal()
		{
			Enter(201);
			Snail snail = Object.FindObjectOfType<Snail>();
			Assert.Same(snail, FieldAssistant.main.GetSlot(6, 2).GetSnail());

			SetOff("Slot_6x1");
			Program.Run(Match);
			Program.Run("wait 300");
			Assert.True(snail != null);
			Assert.Equal(0, Collected(50));

			SetOff("Slot_6x3");
			Program.Run("drag Slots/Slot_4x2 Slots/Slot_4x3");
			Program.Run("wait 300");
			Assert.True(snail == null);
			Assert.Equal(1, Collected(50));
			Assert.True(FieldAssistant.main.GetSlot(6, 2).gravity);
		}

		[Fact]
		public void ASnailLeftAloneCrawlsToANeighbouringCellAfterTwoMoves()
		{
			Enter(201);
			Snail snail = Object.FindObjectOfType<Snail>();
			Slot start = FieldAssistant.main.GetSlot(6, 2);

			Program.Run(Match);
			Program.Run("wait 300");
			Assert.Same(start, snail.GetSlot());
			Program.Run("drag Slots/Slot_4x2 Slots/Slot_4x3");
			Program.Run("wait 300");

			Assert.NotSame(start, snail.GetSlot());
			Assert.Equal(1, Mathf.Abs(snail.GetSlot().x - 6) + Mathf.Abs(snail.GetSlot().y - 2));
			Assert.True(snail.GetSlot().transform.position == snail.transform.position);
			Assert.True(snail.GetSlot().locked);
			Assert.False(start.locked);
		}

		// Level 202: a turtle in red's shell at 3x2, going right, above the four red berries that the match lines up on row 1
		// (a match of four, which gathers into a bomb).
		[Fact]
		public void ATurtleStepsOnAMatchOfItsColourAndAtTheEdgeGoesToTheTurtleGoal()
		{
			Enter(202);
			Turtle turtle = Object.FindObjectOfType<Turtle>();
			Assert.Same(turtle, FieldAssistant.main.GetSlot(3, 2).GetBlock());

			Program.Run(Match);
			Program.Run("wait 300");

			Assert.True(turtle == null);
			Assert.Equal(1, Collected(52));
			Assert.NotEmpty(FieldAssistant.main.allBombs);
		}

		// Level 203: a roller for red at 4x2, facing down, that three red berries charge.
		[Fact]
		public void ARollerChargedByItsColourRollsOffClearingItsWay()
		{
			Enter(203);
			Roller roller = Object.FindObjectOfType<Roller>();
			Assert.Same(roller, FieldAssistant.main.GetSlot(4, 2).GetBlock());
			Chip bottom = ChipAt(4, 0);

			Program.Run(Match);
			Program.Run("wait 300");

			Assert.True(roller == null);
			Assert.NotSame(bottom, ChipAt(4, 0));
			Assert.Null(FieldAssistant.main.GetSlot(4, 2).GetBlock());
		}

		// Level 204: column 0 has no cells above 0x1, the portal out; the portal in is at the foot of column 4, 4x0, under a
		// berry of a colour that nothing matches.
		[Fact]
		public void APortalHandsTheChipAtItsEntryToItsExitOnceTheExitIsEmpty()
		{
			Enter(204);
			Chip entering = ChipAt(4, 0);
			Assert.NotNull(FieldAssistant.main.GetSlot(0, 1).GetPortal());

			Program.Run(Match);

			PlayUntil(() => ChipAt(0, 1) == entering);
			Program.Run("wait 120");
			Assert.NotNull(ChipAt(4, 0));
		}

		// Level 205: a red lizard's hole at 2x0, where the match's red berry stands.
		[Fact]
		public void ALizardComesOutOfItsHoleAndMatchedGoesToTheLizardGoal()
		{
			Enter(205);
			Lizard lizard = ChipAt(2, 0).GetComponent<Lizard>();
			Assert.NotNull(lizard);

			Program.Run(Match);
			Program.Run("wait 300");

			Assert.Null(lizard.GetChip().parentSlot);
			Assert.Equal(1, Collected(15));
		}

		// Level 206: a photo under the jelly of 0x1 and 1x1, where the match lines up its red berries.
		[Fact]
		public void APhotoFreedOfItsJellyGoesToThePhotoGoalAndTheWinUnlocksAFragment()
		{
			Enter(206);
			Photo photo = Object.FindObjectOfType<Photo>();
			Assert.Equal(2, photo.Slots.Count);

			Program.Run(Match);
			Program.Run("wait 1200");

			Assert.True(photo == null);
			Assert.Equal(1, Collected(11));
			Assert.True(Visible("LevelComplete"));
			Assert.Single(GameController.Instance.Journal.GetAllHistoricalPhotos().First().GetUnlockedFragments());
		}

		// Level 207: a basket for three red berries on 3x1 to 4x2, beside the match's red berries.
		[Fact]
		public void ABasketFilledByTheMatchBesideItGoesToTheBasketGoal()
		{
			Enter(207);
			Assert.IsType<BasketPart>(FieldAssistant.main.GetSlot(3, 1).GetBlock());

			Program.Run(Match);
			Program.Run("wait 300");

			Assert.Equal(1, Collected(53));
			Assert.Null(FieldAssistant.main.GetSlot(4, 2).GetBlock());
		}

		// Level 208: a red corn cob at 3x1, beside the match's red berries, and the field's two other red berries at 0x0 and 4x0
		// (the refill's red berries line up later).
		[Fact]
		public void ACornCobBesideAMatchBurstsAndItsDebrisBreaksBerriesOfItsColour()
		{
			Enter(208);
			Bombcorn cob = ChipAt(3, 1).GetComponent<Bombcorn>();
			Assert.NotNull(cob);

			Program.Run(Match);
			Program.Run("wait 200");

			Assert.Null(cob.GetChip().parentSlot);
			// The match's three red berries and the two that the debris broke.
			Assert.Equal(5, Collected(0));
		}

		// Level 209: a nut at 4x2 beside a bomb at 3x2; the level keeps one nut on the field.
		[Fact]
		public void ANutBrokenByABlastGoesToTheNutGoalAndANewOneFalls()
		{
			Enter(209);
			Chip nut = ChipAt(4, 2);
			Assert.Equal("Nut", nut.chipType);

			SetOff("Slot_3x2");
			Program.Run("wait 200");

			Assert.True(Collected(6) >= 1); // the new nut too, where the refill's match breaks it
			Assert.Single(FieldAssistant.main.allNuts);
		}

		// Level 209 played to its win: a nut that falls once the nut goal is full is crushed off the field when broken.
		[Fact]
		public void ANutBrokenOnceItsGoalIsFullIsCrushed()
		{
			Enter(209);

			while (!Visible("LevelComplete") && SessionAssistant.MovesCount > 0)
				PlayAMove();

			Assert.True(Visible("LevelComplete"));
			Assert.Equal(0, _exceptions);
		}

		// Level 210: two star goals, red (40) and yellow (41), whose starred berries the level puts on the field; its other
		// berries are neither red nor yellow.
		[Fact]
		public void TheStarGoalsPutTheirStarredBerriesOnTheField()
		{
			Enter(210);

			var stars = FieldAssistant.main.allSlots.Select(s => s.GetChip()).Where(c => c != null && c.GetComponent<BerryWithStar>() != null);
			Assert.Equal(new[] { 0, 1 }, stars.Select(c => c.id).OrderBy(id => id));
			Assert.Equal(new[] { 41, 40 }, SessionAssistant.logic.Collecting.Select(g => g.id));
		}

		// Level 211: a red lizard's hole at 1x1, in the three columns that stand apart from columns 4 and 6; each move the lizard
		// climbs a cell, and on the top row the next move lets it run away from a player who plays away from it.
		[Fact]
		public void ALizardThatClimbsToTheTopRunsAwayAndIsBoughtBack()
		{
			Enter(211);
			GameController.Instance.AddCoins(500, true, false);
			Chip lizard = ChipAt(1, 1);
			Assert.NotNull(lizard.GetComponent<Lizard>());

			while (!Visible("LizardRunAway") && SessionAssistant.MovesCount > 0)
				PlayAMove(false);
			Assert.True(Visible("LizardRunAway"));
			Assert.Equal(4, lizard.parentSlot.slot.y);
			int coins = GameController.Instance.GetCoins();

			Program.Run("tap LizardRunAway/Play");
			Program.Run("wait 100");
			Assert.Equal(coins - 100, GameController.Instance.GetCoins());
			Assert.False(Visible("LizardRunAway"));
			Assert.True(lizard.parentSlot.slot.y < 4);
		}

		// Level 211 played to its win with no coins, by a player who takes in the lizard as soon as a swap lines it up.
		[Fact]
		public void ALizardCaughtBeforeItRunsAwayWinsItsLevel()
		{
			Enter(211);

			while (!Visible("LevelComplete") && !Visible("LizardRunAway") && SessionAssistant.MovesCount > 0)
				PlayAMove();

			Assert.True(Visible("LevelComplete"));
			Assert.Equal(0, _exceptions);
		}
	}
}
