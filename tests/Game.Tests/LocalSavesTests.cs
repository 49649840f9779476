/*
 * Progress saved by one LocalStorage is read back by a new one, so the saves outlive the instance
 * that wrote them.
 */
using Xunit;

namespace Game.Tests
{
	public class LocalSavesTests : Frames
	{
		[Fact]
		public void WhatTheGameSavesLocallyItLoadsBack()
		{
			var saves = new SavesData { Progress = new ProgressData { Coins = 123 } };

			new LocalStorage().SaveUserProgress(saves);
			SavesData loaded = new LocalStorage().GetLocalSaves();

			Assert.NotNull(loaded);
			Assert.Equal(123, loaded.Progress.Coins);
		}
	}
}
