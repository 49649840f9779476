using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class StartTests : Frames
	{
		[Fact]
		public void StartSetsTheFrameRateAndLoadsTheMenuScene()
		{
			Program.LoadFirstScene(DataPath);

			Play(3);

			Assert.Equal(60, Application.targetFrameRate);
			Assert.Equal(0, QualitySettings.vSyncCount);
			Assert.True(SceneManager.GetSceneByName("MenuScene").isLoaded);
		}
	}
}
