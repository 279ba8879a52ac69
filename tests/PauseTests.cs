/*
 * Checks the pause menu opened by tapping the clock and its resume, restart, menu and peek
 * buttons. The same buttons are checked on the fail and success dialogs.
 */
using UnityEngine;
using Xunit;

public class PauseTests
{
	/// <summary>
	/// Starts a level, taps the clock, and gives the pause menu half a second to come in.
	/// </summary>
	static void Pause()
	{
		Play.Fresh(Scenes.Level);
		Host.StartGame();
		Host.Tap("Clock");
		Host.Seconds(0.5f);
	}

	[Fact]
	public void TappingTheClockPausesUntilResume()
	{
		Pause();
		Assert.False(Play.Clock.TimerActive);
		// The background has moved off 0 but not past 17.
		Assert.InRange(GameObject.Find("Background").transform.position.y, 0.01f, 17);
		Host.Tap("ResumeButton");
		Host.Frames(2);
		Assert.Null(GameObject.Find("PauseMenu"));
		Assert.True(Play.Clock.TimerActive);
	}

	[Fact]
	public void RestartCountsAndReloadsTheLevel()
	{
		Pause();
		Host.Tap("RestartButton");
		Host.Frames(1);
		// A restart is counted in "Stat/GamesRestarted" and the level reloads at its start menu.
		Assert.Equal(1, PlayerPrefs.GetInt("Stat/GamesRestarted"));
		Assert.Equal(Scenes.Level, Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("StartMenu"));
	}

	[Fact]
	public void MenuLoadsTheMenuLevel()
	{
		Pause();
		Host.Tap("MenuButton");
		Assert.Equal(Scenes.Map, Application.loadedLevelName);
	}

	[Fact]
	public void PeekHidesTheMenuWhileHeld()
	{
		Pause();
		Vector3 peek = Host.Centre("PeekButton");
		Host.Press(peek.x, peek.y);
		Host.Frames(2);
		// While peek is held the pause menu is gone; one frame after release it is back.
		Assert.Null(GameObject.Find("PauseMenu"));
		Host.Release();
		Host.Frames(1);
		Assert.NotNull(GameObject.Find("PauseMenu"));
	}

	[Fact]
	public void TheFailMenuTakesTheSameButtons()
	{
		Play.Fresh(Scenes.Level);
		Host.StartGame();
		Play.Clock.SetTime(0);
		// With the time set to 0, two seconds are enough for the fail dialog to show.
		Host.Seconds(2);
		Assert.NotNull(GameObject.Find("LevelFail"));
		Host.Tap("RestartButton");
		Host.Frames(1);
		Assert.Equal(1, PlayerPrefs.GetInt("Stat/GamesRestarted"));
		Assert.NotNull(GameObject.Find("StartMenu"));
	}

	[Fact]
	public void PeekingAtACompletedLevelMovesTheDialogBackWhileHeld()
	{
		Play.Fresh(Scenes.Level);
		Host.StartGame();
		Play.PlaceAll();
		Vector3 peek = Host.Centre("PeekButton");
		Host.Press(peek.x, peek.y);
		Host.Frames(2);
		// While peek is held, the success dialog, the blanker and the in-game menu are pushed back
		// to z 40. On release they return to -7, -6 and -6.
		Assert.Equal(new[] { 40f, 40f, 40f }, new[] { Z("LevelSuccess"), Z("LevelBlanker"), Z("InGameMenu") });
		Host.Release();
		Host.Frames(1);
		Assert.Equal(new[] { -7f, -6f, -6f }, new[] { Z("LevelSuccess"), Z("LevelBlanker"), Z("InGameMenu") });
	}

	static float Z(string name)
	{
		return GameObject.Find(name).transform.position.z;
	}
}
