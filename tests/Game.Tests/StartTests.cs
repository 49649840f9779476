using System;
using System.Collections.Generic;
using System.Linq;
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
		protected readonly string _url = GameBackend.Start(0);
		// What the game logged, each line led by its LogType.
		protected readonly List<string> _log = new List<string>();

		protected int _exceptions
		{
			get { return _log.Count(x => x.StartsWith("Exception ", StringComparison.Ordinal)); }
		}

		void IDisposable.Dispose()
		{
			TearDown();
			GameBackend.Stop();
			Dispose();
		}

		// What a test class puts back after each test, before the server stops.
		protected virtual void TearDown()
		{
		}

		// Whether the interface's window of this name is open on the screen.
		protected static bool Visible(string window)
		{
			return UIMainController.Instance.GetWindow(window).IsWindowVisible();
		}

		// Whether the object at this path is there and shown.
		protected static bool Shown(string path)
		{
			GameObject go = GameObject.Find(path);
			return go != null && go.activeInHierarchy;
		}

		// A touch on the object at this path, as the host delivers the player's input, and a few frames.
		protected static void Tap(string path)
		{
			Assert.NotNull(GameObject.Find(path));
			Program.Run("tap " + path);
			Play(3);
		}

		// A start of the program: a fresh engine and client (as a new process has them), the first scene, frames until the
		// game has started and the loading screen is gone; with debugMode, the general settings' DebugMode set, as a developer sets it.
		protected void Start(bool debugMode = false)
		{
			foreach (Type type in new[] { typeof(GameServer), typeof(GlobalStorageController), typeof(UserAccountController) })
				type.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			typeof(Facebook.Unity.FB).GetProperty("IsInitialized").SetValue(null, false);
			Facebook.Unity.AccessToken.CurrentAccessToken = null;
			((System.Collections.IDictionary)typeof(AssetBundlesLoader).GetField("_bundlesCache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
			ResourceManager.ClearCache();
			Program.LoadFirstScene(DataPath);
			ResourceManager.GetGeneralSettings().serverBaseUrl = _url;
			ResourceManager.GetGeneralSettings().DebugMode = debugMode;
			Application.logMessageReceived += (text, trace, type) => _log.Add(type + " " + text);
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
			Assert.True(Visible("GameUI"));
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void ATapOnTheHeartsButtonOpensTheLivesPopup()
		{
			Start();

			Program.Run("tap GameUI/HUD/Top/HeartsButton");

			Assert.True(Visible("LivesPopup"));
			Assert.Contains("LivesPopup", Program.Summary());
		}

		[Fact]
		public void ATapWhoseHandlerThrowsIsLoggedAndPlayGoesOn()
		{
			Start();
			new GameObject("Broken").AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => throw new InvalidOperationException("broken"));

			Program.Run("tap Broken");
			Program.Run("tap GameUI/HUD/Top/HeartsButton");

			Assert.Equal(1, _exceptions);
			Assert.True(Visible("LivesPopup"));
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
