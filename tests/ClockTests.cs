using UnityEngine;
using Xunit;

public class ClockTests
{
	[Fact]
	public void RunningOutFailsTheLevel()
	{
		Play.StartGame();
		Clock clock = Play.Find<Clock>("Clock");
		Assert.True(clock.TimerActive);
		Assert.InRange(clock.Seconds, 40, 42);

		Host.Seconds(43);
		Assert.Equal(-1, clock.Seconds);
		Assert.Equal(1, PlayerPrefs.GetInt("Stat/GamesFailed"));
		Assert.NotNull(GameObject.Find("LevelFail"));
		Assert.Null(GameObject.Find("LevelSuccess"));
	}
}
