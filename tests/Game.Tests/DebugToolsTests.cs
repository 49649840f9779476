using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public class DebugToolsTests : Frames
	{
		private static string Status(CheatTool tool)
		{
			return (string)typeof(CheatTool).GetField("status", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tool);
		}

		[Fact]
		public void LevelCheatAcceptsANumberAndRefusesText()
		{
			Program.LoadFirstScene(DataPath);
			Play(3);
			var tool = new GameObject("CheatTool").AddComponent<CheatTool>();
			Play(1);

			GuiInput.Type("12");
			GuiInput.Click("Change");
			Play(1);
			Assert.Equal("OK !", Status(tool));

			GuiInput.Type("a");
			GuiInput.Click("Change");
			Play(1);
			Assert.Equal("NOT A NUMBER !", Status(tool));
		}
	}
}
