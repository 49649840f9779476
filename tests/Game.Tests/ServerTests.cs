/*
 * Runs the client's server jobs (login, saves, server time, asset bundles, tournaments and session
 * events) against a local backend started for each test instance at the URL kept in `_url`. The
 * constructor and `NextStart` reset the engine player and the client's singletons, then point the
 * general settings at that URL, so calling `NextStart` mid-test acts as a restart on the same
 * device. Asynchronous callbacks are awaited by `PlayUntil`, which plays frames until a flag set
 * by the callback turns true. Tests that need a server that does not answer point the settings at
 * a loopback port and then back at `_url`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Server;
using Backend;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// The jobs that talk to the game's server, each against its own server stand-in on a free port.
	public class ServerTests : Frames, IDisposable
	{
		/// <summary>
		/// Set in the field initializer, so it already holds the URL when the constructor's
		/// `NextStart` writes it into the settings.
		/// </summary>
		private readonly string _url = GameBackend.Start(0);

		public ServerTests()
		{
			NextStart();
		}

		void IDisposable.Dispose()
		{
			// The backend is stopped and the cache cleared, as `NextStart` does, before the base
			// class disposes.
			GameBackend.Stop();
			ResourceManager.ClearCache();
			Dispose();
		}

		// What the program has on its next start on this device: a fresh engine, and the client's statics of the last start gone.
		private void NextStart()
		{
			Player.Reset();
			Player.SetPersistentDataPath(DataPath);
			ResourceManager.ClearCache();
			// Nulls each private static `_instance` so the next `Instance` access builds a new
			// object; a renamed field makes `GetField` return null and this line throw.
			foreach (Type type in new[] { typeof(GameServer), typeof(GlobalStorageController), typeof(UserAccountController) })
				type.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			// Must come after `ClearCache`, so the URL is written to the settings that later calls
			// read.
			ResourceManager.GetGeneralSettings().serverBaseUrl = _url;
		}

		private static void LogIn()
		{
			bool done = false;
			// `TryLogin` completes over later frames, so the flag set by its callback is what ends
			// the wait.
			GameServer.Instance.TryLogin(() => done = true);
			PlayUntil(() => done);
		}

		private static int ServerCoins()
		{
			JSONClass held = null;
			// `GetSaves` answers in a callback, so `held` stays null until the server's saves
			// arrive.
			MonoSingleton<Server>.Instance.GetSaves((JSONClass x) => held = x);
			PlayUntil(() => held != null);
			return held["Progress"]["Coins"].AsInt;
		}

		[Fact]
		public void ANewPlayerLogsInAndIsTheSamePlayerOnTheNextStart()
		{
			LogIn();
			string id = GameServer.Instance.GetActualId;
			string session = GameServer.Instance.GetCurrentSessionId();
			Assert.True(GameServer.Instance.IsEverLogged());
			Assert.False(string.IsNullOrEmpty(session));

			NextStart();
			LogIn();

			// The same id after a restart shows the identity survives on the device, while the
			// session id is new.
			Assert.Equal(id, GameServer.Instance.GetActualId);
			Assert.NotEqual(session, GameServer.Instance.GetCurrentSessionId());
		}

		[Fact]
		public void ProgressSavedInTheGardenIsUploadedAndLoadsBackFromTheServerWhenTheLocalFileIsGone()
		{
			Program.LoadFirstScene(DataPath);
			PlayUntil(() => GameController.HasInstance && GameController.Instance.GameStarted);
			// The expected total is taken before adding: for example, 100 coins plus 321 gives
			// 421.
			int coins = GameController.Instance.GetCoins() + 321;
			GameController.Instance.AddCoins(321);
			// The upload happens later, so the server is polled until its coins match.
			PlayUntil(() => ServerCoins() == coins);

			NextStart();
			// With the local save file deleted, the coins checked below can only come from the
			// server.
			System.IO.File.Delete(System.IO.Path.Combine(DataPath, "datamp.json"));
			Program.LoadFirstScene(DataPath);
			PlayUntil(() => GameController.HasInstance && GameController.Instance.GameStarted);

			Assert.Equal(coins, GameController.Instance.GetCoins());
		}

		[Fact]
		public void TimersReadTheServerTimeOnceTheServerIsChecked()
		{
			// Before any login the timer reports `NotConnected`.
			Assert.Equal(GameServerTimerStatus.NotConnected, GameServer.Instance.GetServerTime().status);

			LogIn();
			PlayUntil(() => GameServer.Instance.GetServerTime().status == GameServerTimerStatus.Reliable);

			// Allows five units either way of the local clock.
			Assert.InRange(GameServer.Instance.GetServerTime().value, DateTimeUtils.GetCurrentTime() - 5, DateTimeUtils.GetCurrentTime() + 5);
		}

		[Fact]
		public void TheBundleListIsReadAndABundleIsDownloadedAndOpened()
		{
			bool listed = false, loaded = false;
			MonoSingleton<Server>.Instance.GetBundleList(() => listed = true);
			PlayUntil(() => listed);
			Assert.Contains("settings", AssetBundlesLoader.Instance.GetServerBundleNames());

			AssetBundlesLoader.Instance.LoadAssetBundle("settings", false, ok => loaded = ok);
			PlayUntil(() => loaded);

			Assert.Contains("<mainstory>", AssetBundlesLoader.Instance.GetSettingsXMLAsset(null, "quests").text);
		}

		[Fact]
		public void PostedScoresRankThePlayerInTheTournamentsAndTheirLeaderboards()
		{
			LogIn();
			List<M3Tournaments.M3TournamentDTO> tournaments = null;
			List<M3Tournaments.M3TournamentLeaderboard> leaderboards = null;

			GameServer.Instance.M3Tournament.PostScoreData(new M3Tournaments.M3PostScoreDTO { add = 40 }, x => tournaments = x);
			PlayUntil(() => tournaments != null);
			GameServer.Instance.M3Tournament.GetLeaderboardData(x => leaderboards = x);
			PlayUntil(() => leaderboards != null);

			Assert.Equal(3, tournaments.Count);
			// With 40 as the only score posted, each of the three tournaments ranks the player
			// first.
			Assert.All(tournaments, x => Assert.Equal((40, 1, M3Tournaments.M3TournamentStatus.Current), (x.score, x.position, x.status)));
			Assert.True(tournaments.Single(x => x.m3TourType == M3Tournaments.M3TournamentType.Month).endTime > GameServer.Instance.GetServerTime().value);
			Assert.All(leaderboards, x => Assert.True(x.list.Single().mine && x.list.Single().score == 40));
		}

		// The server holds saves of 20 coins, this device 10 of an older progress; then the next start.
		private void ConflictingSaves()
		{
			LogIn();
			var account = (GameServerAccount)GameServer.Instance.GetCurrentCredentials();
			// The upload is awaited before the older local save is written, so the two copies
			// disagree at the next start.
			GameServer.Instance.UploadSave(new SavesData { Progress = new ProgressData { Coins = 20, Match3Level = 5 } });
			PlayUntil(() => account.IsSynchronized());
			GlobalStorageController.Instance.LocalStorage.SaveUserProgress(new SavesData { Progress = new ProgressData { Coins = 10, Match3Level = 3 } });
			NextStart();
		}

		[Fact]
		public void AConflictAtLoginKeepsTheLocalSavesAndUploadsThemWhenThePlayerIsNotOnFacebook()
		{
			ConflictingSaves();
			LogIn();

			// Without Facebook, the local 10 coins win and replace the server's 20.
			PlayUntil(() => ServerCoins() == 10);
			Assert.Equal(10, GlobalStorageController.Instance.LocalStorage.GetLocalSaves().Progress.Coins);
		}

		[Fact]
		public void TheServersSavesChosenInTheResolverWindowAtAFacebookPlayersStartAreTheGardensAndTheNextStarts()
		{
			ConflictingSaves();
			// Logs into Facebook before the scene loads, so the conflict opens the resolver
			// window; the `finally` block logs out again for later tests.
			FB.LogInWithReadPermissions();
			try
			{
				Program.LoadFirstScene(DataPath);
				UISavesResolver window = null;
				PlayUntil(() => GameController.HasInstance && GameController.Instance.GameStarted
					&& (window = UIMainController.Instance.GetWindow<UISavesResolver>("SavesResolverWindow")).IsWindowVisible());
				Assert.Equal(("10", "20"), (window.currentCoinsText.text, window.serverCoinsText.text));

				// The buttons' handlers are invoked directly, not tapped.
				window.transform.Find("Server").GetComponent<Button>().onClick.Invoke();
				UIMainController.Instance.GetWindow("ResolveConfirmation").transform.Find("Accept").GetComponent<Button>().onClick.Invoke();
				PlayUntil(() => GameController.Instance.GameStarted && GameController.Instance.GetCoins() == 20);
				Assert.Equal(5, Assets.Scripts.Core.StorageController.Instance.Progress.Match3Level);

				NextStart();
				Program.LoadFirstScene(DataPath);
				PlayUntil(() => GameController.HasInstance && GameController.Instance.GameStarted);
				Assert.Equal((20, 5), (GameController.Instance.GetCoins(), Assets.Scripts.Core.StorageController.Instance.Progress.Match3Level));
				Assert.Equal(20, ServerCoins());
			}
			finally
			{
				FB.LogOut();
			}
		}

		[Fact]
		public void SessionEventsAreKeptWhileTheServerDoesNotAnswerAndSentWhenItAnswersAgain()
		{
			LogIn();
			GameServer.Instance.SessionTracker.AddEvent(GameServerOfflineEventType.SetLevel, null);
			GameServer.Instance.SessionTracker.SaveSession();

			NextStart();
			// The tracker's private `_sending` list is read by reflection; once it is empty again,
			// the send attempt is over.
			var sending = (System.Collections.IList)typeof(GameServerSessionTracker)
				.GetField("_sending", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameServer.Instance.SessionTracker);
			// An address nothing answers on, so the send fails and the events stay kept.
			ResourceManager.GetGeneralSettings().serverBaseUrl = "http://127.0.0.1:1/";
			GameServer.Instance.SessionTracker.OnReadSave();
			PlayUntil(() => sending.Count == 0);
			Assert.Equal(2, KeptSessions().Packs[0].List.Count);

			ResourceManager.GetGeneralSettings().serverBaseUrl = _url;
			GameServer.Instance.SessionTracker.OnReadSave();
			PlayUntil(() => sending.Count == 0);
			// After a send that succeeds, no packs remain.
			Assert.Empty(KeptSessions().Packs);
		}

		// Saves posted while the server does not answer, then a newer one once it answers: the newer one stays on the server.
		[Fact]
		public void ASaveHeldBackWhileTheServerDidNotAnswerDoesNotOverwriteANewerOne()
		{
			LogIn();
			ServerStorage storage = GlobalStorageController.Instance.ServerStorage;
			// Builds the same saves JSON the storage posts, differing only in coins.
			JSONClass Saves(int coins) => JSONNode.Parse(SerializationUtils.Serialize(new SavesData { Progress = new ProgressData { Coins = coins, Match3Level = 1 } })).AsObject;
			ResourceManager.GetGeneralSettings().serverBaseUrl = "http://127.0.0.1:1/";
			storage.PostSave(Saves(10));
			storage.PostSave(Saves(20));
			// Both posts at 10 and 20 coins are held back while the server does not answer.
			Play(60);

			ResourceManager.GetGeneralSettings().serverBaseUrl = _url;
			storage.PostSave(Saves(30));
			Play(120);
			// The server ends at 30, so neither held-back save overwrote the newer one.
			Assert.Equal(30, ServerCoins());
		}

		private static SessionsDTO KeptSessions()
		{
			// Kept sessions are stored in `PlayerPrefs` under `GS_Sessions`.
			return SerializationUtils.Deserialize<SessionsDTO>(PlayerPrefs.GetString("GS_Sessions"));
		}
	}
}
