using System;
using System.Reflection;
using Assets.Scripts.Core;
using Backend;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	// The start as the host plays it: the scenes it fills and its frame loop, against a server stand-in of the test's own.
	public abstract class Started : Frames, IDisposable
	{
		private readonly string _url = GameBackend.Start(0);
		protected int _exceptions;

		void IDisposable.Dispose()
		{
			GameBackend.Stop();
			Dispose();
		}

		// A start of the program: a fresh engine and client (as a new process has them), the first scene, frames until the
		// game has started and the loading screen is gone.
		protected void Start()
		{
			foreach (Type type in new[] { typeof(GameServer), typeof(GlobalStorageController) })
				type.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			((System.Collections.IDictionary)typeof(AssetBundlesLoader).GetField("_bundlesCache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
			ResourceManager.ClearCache();
			Program.LoadFirstScene(DataPath);
			ResourceManager.GetGeneralSettings().serverBaseUrl = _url;
			Application.logMessageReceived += (text, trace, type) => _exceptions += type == LogType.Exception ? 1 : 0;
			PlayUntil(() => GameController.HasInstance && GameController.Instance.GameStarted
				&& UIMainController.Instance.GetWindow("SceneLoadingScreen").IsWindowCompletelyClosed());
		}
	}

	public class StartTests : Started
	{
		[Fact]
		public void TheStartReachesTheGardenWithTheHudOpen()
		{
			Start();

			Assert.Equal("GardenScene", SceneManager.GetActiveScene().name);
			Assert.True(UIMainController.Instance.GetWindow("GameUI").IsWindowVisible());
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void ATapOnTheHeartsButtonOpensTheLivesPopup()
		{
			Start();

			Program.Run("tap GameUI/HUD/Top/HeartsButton");

			Assert.True(UIMainController.Instance.GetWindow("LivesPopup").IsWindowVisible());
			Assert.Contains("LivesPopup", Program.Summary());
		}

		[Fact]
		public void TheSecondStartHasTheFirstsProgress()
		{
			Start();
			string player = AppUtils.GetActualUserId();
			GameController.Instance.AddCoins(250, true, false);
			StorageController.Instance.SaveAll(false);

			Start();

			Assert.Equal(player, AppUtils.GetActualUserId());
			Assert.Equal(250, GameController.Instance.GetCoins());
		}
	}
}
