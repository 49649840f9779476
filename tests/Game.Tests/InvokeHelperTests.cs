/*
 * A delayed action stays pending through the first frames and runs just once after more frames
 * have passed.
 */
using Xunit;

namespace Game.Tests
{
	public class InvokeHelperTests : Frames
	{
		[Fact]
		public void DelayedActionRunsOnceItsTimeHasPassed()
		{
			int calls = 0;
			InvokeHelper.Invoke(() => calls++, 0.5f);

			Play(20);
			Assert.Equal(0, calls);

			Play(20);
			Assert.Equal(1, calls);
		}
	}
}
