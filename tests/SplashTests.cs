/*
 * Checks that a new Play keeps the screen awake, then leaves level 0 between frames 150 and 152.
 */
using Xunit;

public class SplashTests
{
	[Fact]
	public void SplashKeepsTheScreenAwakeAndLoadsTheMenuAfter150Frames()
	{
		using Play play = new Play();
		// -1 is Unity's never-sleep timeout.
		Assert.Equal(-1, UnityEngine.Screen.sleepTimeout);
		Assert.Equal("level 0", play.Do("wait 150", "show").Trim());
		Assert.StartsWith("level 1", play.Do("wait 2", "show"));
	}
}
