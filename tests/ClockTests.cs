/*
 * Checks the level clock: its starting seconds, failing the level at zero, the star thresholds and
 * their flags, the slice display and the low-time effects. A fresh level shows 42 seconds before
 * the game starts.
 */
using UnityEngine;
using Xunit;

public class ClockTests
{
	[Fact]
	public void RunningOutFailsTheLevel()
	{
		Play.Fresh(Scenes.Level);
		Host.StartGame();
		Clock clock = Play.Clock;
		Assert.True(clock.TimerActive);
		// The range 40 to 42 allows for ticks that happen while the game starts.
		Assert.InRange(clock.Seconds, 40, 42);

		// 43 seconds outlasts the starting 42. The clock stops at -1, one failed game is counted
		// and the fail dialog shows.
		Host.Seconds(43);
		Assert.Equal(-1, clock.Seconds);
		Assert.Equal(1, PlayerPrefs.GetInt("Stat/GamesFailed"));
		Assert.NotNull(GameObject.Find("LevelFail"));
		Assert.Null(GameObject.Find("LevelSuccess"));
	}

	[Fact]
	public void TimeIsTheBestTimePlusTheDifficultysGrace()
	{
		Play.Level("Hard", () => Play.Clock.difficultyLevel = 3);
		// Difficulty 3 gives 33 seconds, star thresholds of 0, 0 and 2, and a gold flag turned to
		// -15 degrees.
		Assert.Equal(33, Play.Clock.Seconds);
		Assert.Equal(new[] { 0, 0, 2 }, new[] { Play.Clock.BronzeTime, Play.Clock.SilverTime, Play.Clock.GoldTime });
		Assert.Equal(-15f, Play.Clock.goldFlag.transform.rotation.eulerAngles.z);

		// An unlisted difficulty leaves no time at all: the level fails as soon as the clock runs.
		Play.Level("Unknown", () => Play.Clock.difficultyLevel = 9);
		Assert.Equal(0, Play.Clock.Seconds);
		Host.StartGame();
		Host.Seconds(1);
		Assert.NotNull(GameObject.Find("LevelFail"));
	}

	[Fact]
	public void SlicesShowMinutesAndSecondsAndTurnRedUnderAMinute()
	{
		Play.Fresh(Scenes.Level);
		// At 42 seconds, 42 second slices show, 7 of them red, and no minute slices show.
		Assert.Equal(42, PowerupTests.Slices("SecondSlice"));
		Assert.Equal(7, PowerupTests.Slices("second_slice_red"));
		Assert.Equal(0, PowerupTests.Slices("minute_slice"));
		Assert.False(Play.Clock.spacer.activeSelf);

		// 121 seconds is 2 minutes and 1 second: two minute slices, one second slice, and the
		// spacer shown.
		Play.Clock.SetTime(121);
		Assert.Equal(2, PowerupTests.Slices("minute_slice"));
		Assert.Equal(1, PowerupTests.Slices("SecondSlice"));
		Assert.True(Play.Clock.spacer.activeSelf);
	}

	[Fact]
	public void FlagsGoAsTheSecondsPassTheirThresholds()
	{
		Play.Fresh(Scenes.Level);
		// One second on from 5 drops the gold flag but keeps silver. One second on from 2 drops
		// silver and shows bronze.
		Play.Clock.SetTime(5);
		Host.Seconds(1);
		Assert.False(Play.Clock.goldFlag.activeSelf);
		Assert.True(Play.Clock.silverFlag.activeSelf);
		Play.Clock.SetTime(2);
		Host.Seconds(1);
		Assert.False(Play.Clock.silverFlag.activeSelf);
		Assert.True(Play.Clock.bronzeFlag.activeSelf);
	}

	[Fact]
	public void LowTimePulsesAndVibrates()
	{
		Play.Fresh(Scenes.Level);
		Host.StartGame();
		int vibrations = Handheld.vibrations;
		Play.Clock.SetTime(7);
		Host.Seconds(3);
		// Three seconds down from 7, the clock is scaled off 1 but has not vibrated. Three more
		// seconds bring a vibration.
		Assert.NotEqual(1f, Play.Clock.transform.localScale.x);
		Assert.Equal(vibrations, Handheld.vibrations);
		Host.Seconds(3);
		Assert.True(Handheld.vibrations > vibrations);
	}

	[Fact]
	public void PausedItShowsThePauseIndicator()
	{
		Play.Fresh(Scenes.Level);
		Assert.True(Play.Clock.clockPaused.gameObject.activeSelf);
		Assert.Equal(42, Play.Clock.Seconds);
		Host.StartGame();
		Assert.False(Play.Clock.clockPaused.gameObject.activeSelf);
	}
}
