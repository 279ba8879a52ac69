/*
 * Tests a stats screen: Stat adds a LoadStat text bound to a saved key, and Stats builds the full
 * scene and saves values before loading it. The tests check number and time formatting, the time
 * ticking and being saved, camera dragging clamped between minY and zero, and the reset button
 * wiping saved values and reloading.
 */
using UnityEngine;
using Xunit;

public class StatsTests
{
	static void Stat(string name, string key, bool isTime)
	{
		LoadStat stat = Scenes.Add<LoadStat>(Scenes.Make(name, null, 10, 10, 0));
		Scenes.Text(stat.gameObject, string.Empty);
		stat.key = key;
		stat.isTime = isTime;
	}

	static void Stats()
	{
		Play.Scene("Stats", () =>
		{
			Scenes.MainCamera();
			Stat("GamesPlayed", "Stat/GamesPlayed", false);
			Stat("TotalTime", "Stat/TotalTime", true);
			Stat("Missing", "Stat/Never", false);
			Scenes.Add<StatsScroller>(Scenes.Make("Scroller", null, 0, 0, 0)).minY = -20;
			Scenes.Add<TimeCounter>(Scenes.Make("TimeCounter", null, 0, 0, 0));
			Scenes.Add<ResetProgress>(Scenes.Block("ResetProgress", "button_reset", null, 26, 1, 0, 4, 2));
		});
		// Values are saved after the scene is described but before Load, so they exist when the
		// stats read them.
		PlayerPrefs.SetInt("Stat/GamesPlayed", 1234);
		PlayerPrefs.SetInt("Stat/TotalTime", 3725);
		Host.Load("Stats");
	}

	[Fact]
	public void SavedCountsAndTimesShowAndTheTimeTicksOn()
	{
		Stats();
		Assert.Equal("1,234", Play.Text("GamesPlayed"));
		// 3725 seconds is 3600 + 120 + 5, giving 1h 2m 5s.
		Assert.Equal("1h 2m 5s", Play.Text("TotalTime"));
		Assert.Equal("", Play.Text("Missing"));
		Host.Seconds(1);
		Assert.Equal("1h 2m 6s", Play.Text("TotalTime"));
		Assert.Equal(3726, PlayerPrefs.GetInt("Stat/TotalTime"));
	}

	[Fact]
	public void TimesLeaveOutZeroUnitsButSeconds()
	{
		Play.Scene("Times", () =>
		{
			Stat("Minutes", "Minutes", true);
			Stat("Hours", "Hours", true);
			Stat("Seconds", "Seconds", true);
		});
		PlayerPrefs.SetInt("Minutes", 65);
		PlayerPrefs.SetInt("Hours", 3600);
		PlayerPrefs.SetInt("Seconds", 7);
		Host.Load("Times");
		// 3600 has zero minutes, which are dropped, while zero seconds still show.
		Assert.Equal(new[] { "1m 5s", "1h 0s", "7s" }, new[] { Play.Text("Minutes"), Play.Text("Hours"), Play.Text("Seconds") });
	}

	[Fact]
	public void DraggingScrollsTheCameraBetweenMinYAndZero()
	{
		Stats();
		Host.Press(16, 5);
		Host.Move(16, 10);
		Assert.Equal(-5f, Camera.main.transform.position.y, 3);
		// Dragging 30 further would reach -35, so the camera stops at minY.
		Host.Move(16, 40);
		Host.Release();
		Assert.Equal(-20f, Camera.main.transform.position.y);
		Host.Press(16, 10);
		// A 40-unit drag from -20 would pass zero and is clamped there.
		Host.Move(16, -30);
		Host.Release();
		Assert.Equal(0f, Camera.main.transform.position.y);

		Play.Find<StatsScroller>("Scroller").OnDrawGizmosSelected();
		Assert.Equal(new[] { new Vector3(-1632, -20, 0), new Vector3(48, -20, 0) }, Gizmos.lines[Gizmos.lines.Count - 1]);
	}

	[Fact]
	public void ResetProgressDeletesEverySavedValueAndReloads()
	{
		Stats();
		GameObject counter = GameObject.Find("TimeCounter");
		Host.Tap("ResetProgress");
		// The reload destroys the old counter, and a fresh one appears.
		Assert.True(counter == null);
		Assert.False(PlayerPrefs.HasKey("Stat/GamesPlayed"));
		Assert.Equal("", Play.Text("GamesPlayed"));
		Assert.NotNull(GameObject.Find("TimeCounter"));
	}
}
