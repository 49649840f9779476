using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Backend;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	// The jobs that talk to the game's server, each against its own server stand-in on a free port.
	public class ServerTests : Frames, IDisposable
	{
		private readonly string _url = GameBackend.Start(0);

		public ServerTests()
		{
			NextStart();
		}

		void IDisposable.Dispose()
		{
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
			foreach (Type type in new[] { typeof(GameServer), typeof(GlobalStorageController) })
				type.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			ResourceManager.GetGeneralSettings().serverBaseUrl = _url;
		}

		private static void PlayUntil(Func<bool> done)
		{
			var clock = Stopwatch.StartNew();
			while (!done() && clock.Elapsed.TotalSeconds < 10)
			{
				Play(1);
				Thread.Sleep(1);
			}
			Assert.True(done());
		}

		private static void LogIn()
		{
			bool done = false;
			GameServer.Instance.TryLogin(() => done = true);
			PlayUntil(() => done);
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

			Assert.Equal(id, GameServer.Instance.GetActualId);
			Assert.NotEqual(session, GameServer.Instance.GetCurrentSessionId());
		}

		[Fact]
		public void SavedProgressIsUploadedAndLoadsBackFromTheServerWhenTheLocalFileIsGone()
		{
			LogIn();
			var saves = new SavesData { Progress = new ProgressData { Coins = 321, Match3Level = 7 } };
			GlobalStorageController.Instance.LocalStorage.SaveUserProgress(saves);
			GameServer.Instance.UploadSave(saves);
			var account = (GameServerAccount)GameServer.Instance.GetCurrentCredentials();
			PlayUntil(() => account.IsSynchronized());

			NextStart();
			System.IO.File.Delete(System.IO.Path.Combine(DataPath, "datamp.json"));
			LogIn();

			NextStart();
			SavesData loaded = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();
			Assert.Equal(321, loaded.Progress.Coins);
			Assert.Equal(7, loaded.Progress.Match3Level);
		}

		[Fact]
		public void TimersReadTheServerTimeOnceTheServerIsChecked()
		{
			Assert.Equal(GameServerTimerStatus.NotConnected, GameServer.Instance.GetServerTime().status);

			LogIn();
			PlayUntil(() => GameServer.Instance.GetServerTime().status == GameServerTimerStatus.Reliable);

			Assert.InRange(GameServer.Instance.GetServerTime().value, DateTimeUtils.GetCurrentTime() - 5, DateTimeUtils.GetCurrentTime() + 5);
		}
	}
}
