using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class DebugToolsTests : Frames
	{
		private static string Status(CheatTool tool)
		{
			return (string)typeof(CheatTool).GetField("status", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tool);
		}

		// The start as the host plays it, until the garden scene is up; the debug components go on it.
		private void StartToTheGarden()
		{
			Program.LoadFirstScene(DataPath);
			for (int i = 0; i < 1200 && SceneManager.GetActiveScene().name != "GardenScene"; i++)
				Play(1);
			Assert.Equal("GardenScene", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void LevelCheatAcceptsANumberAndRefusesText()
		{
			StartToTheGarden();
			Program.Run("add CheatTool");
			var tool = Object.FindObjectOfType<CheatTool>();

			Program.Run("type 12");
			Program.Run("gui Change");
			Assert.Equal("OK !", Status(tool));

			Program.Run("type a");
			Program.Run("gui Change");
			Assert.Equal("NOT A NUMBER !", Status(tool));
		}
	}
}
