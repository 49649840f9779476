/*
 * Checks that a unit handed to GameController is reset once and then updated once per played
 * frame, and that resetting the controller stops those updates and builds a new roulette
 * controller that has roulettes.
 */
using System.Reflection;
using Xunit;

namespace Game.Tests
{
	public class GameControllerTests : Started
	{
		private class Unit : BaseGameUnit, IUpdateableUnit
		{
			public int Resets, Updates;

			public override void OnGameReset() { Resets++; }

			public void Update() { Updates++; }
		}

		[Fact]
		public void GameControllerUpdatesAndResetsTheUnitsItWasGiven()
		{
			Start();
			var unit = new Unit();
			// AddGameUnit is not public, so it is called by reflection on the singleton instance.
			typeof(GameController).GetMethod("AddGameUnit", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(GameController.Instance, new object[] { unit });
			Play(3);

			Assert.Equal(1, unit.Resets);
			Assert.Equal(3, unit.Updates);

			RouletteController roulette = GameController.Instance.Roulette;
			GameController.Instance.Reset();
			Play(3);

			Assert.Equal(3, unit.Updates);
			Assert.NotSame(roulette, GameController.Instance.Roulette);
			Assert.NotEmpty(GameController.Instance.Roulette.GetRoulettes());
		}
	}
}
