// Test helper: a fresh Unity stand-in world for each test, and frames to play.
using System;
using System.IO;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public abstract class Frames : IDisposable
	{
		protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

		protected Frames()
		{
			Directory.CreateDirectory(DataPath);
			Player.Reset();
			Player.SetPersistentDataPath(DataPath);
		}

		protected static void Play(int frames)
		{
			Player.Run(frames);
		}

		// Frames until the condition holds (for at most 20 s of the machine's time).
		protected static void PlayUntil(Func<bool> done)
		{
			var clock = System.Diagnostics.Stopwatch.StartNew();
			while (!done() && clock.Elapsed.TotalSeconds < 20)
				Player.Step();
			Assert.True(done());
		}

		public void Dispose()
		{
			Player.Reset();
			Directory.Delete(DataPath, true);
		}
	}
}
