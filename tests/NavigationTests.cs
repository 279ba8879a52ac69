/*
 * Checks scene-switching components in scenes the tests build: BackButton on Escape, LoadLevel and
 * TrainingComplete on a tap, and TestOpenLevel when its scene loads.
 */
using UnityEngine;
using Xunit;

public class NavigationTests
{
	/// <summary>
	/// Builds a scene named "Back" whose BackButton loads the map on Escape, with quit set as
	/// given, then sends Escape and runs one frame.
	/// </summary>
	static void BackButton(bool quit)
	{
		Play.Scene("Back", () =>
		{
			BackButton back = Scenes.Add<BackButton>(Scenes.Make("Back", null, 0, 0, 0));
			back.quit = quit;
			back.loadLevel = true;
			back.levelName = Scenes.Map;
		});
		Input.PressKey(KeyCode.Escape);
		Host.Frames(1);
	}

	[Fact]
	public void EscapeLoadsTheBackLevelOrQuitsFirst()
	{
		BackButton(false);
		Assert.Equal(Scenes.Map, Application.loadedLevelName);
		Assert.False(Application.hasQuit);
		BackButton(true);
		// With quit set, the application quits and the scene stays "Back" instead of loading the
		// map.
		Assert.Equal("Back", Application.loadedLevelName);
		Assert.True(Application.hasQuit);
	}

	[Fact]
	public void TappingALoadLevelObjectShowsLoadingAndLoadsItsLevel()
	{
		Play.Scene("Menu", () =>
		{
			Scenes.MainCamera();
			Scenes.Make("Loading", null, 0, 0, 5);
			Scenes.Add<LoadLevel>(Scenes.Block("Play", "button_play", null, 10, 10, 0, 4, 2)).level = Scenes.Map;
			Scenes.Add<LoadLevel>(Scenes.Block("Nowhere", "button_play", null, 10, 5, 0, 4, 2)).level = "";
		});
		Transform loading = GameObject.Find("Loading").transform;
		Host.Tap("Nowhere");
		Host.Frames(1);
		// A LoadLevel with an empty level name does nothing: the Menu scene stays and Loading
		// keeps its z of 5.
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(5f, loading.position.z);
		Host.Tap("Play");
		// A real level brings Loading forward to z -9 and loads that level.
		Assert.Equal(-9f, loading.position.z);
		Assert.Equal(Scenes.Map, Application.loadedLevelName);
	}

	[Fact]
	public void TappingTrainingCompleteSavesTheLevelComplete()
	{
		Play.Scene("Training", () =>
		{
			Scenes.MainCamera();
			Scenes.Add<TrainingComplete>(Scenes.Block("Done", "button_done", null, 10, 10, 0, 4, 2));
		});
		Host.Tap("Done");
		// The state is saved under the completed scene's name, "Training".
		Assert.Equal("Complete", PlayerPrefs.GetString("Game/Training/State"));
		Assert.Equal(Scenes.Map, Application.loadedLevelName);
	}

	[Fact]
	public void TestOpenLevelOpensEveryListedLevelWithAStar()
	{
		Play.Scene("Open", () => Scenes.Add<TestOpenLevel>(Scenes.Make("Opener", null, 0, 0, 0)).level = new[] { "Level_1", "Level_2" });
		foreach (string level in new[] { "Level_1", "Level_2" })
		{
			Assert.Equal("Open", PlayerPrefs.GetString("Game/" + level + "/State"));
			// Any of the three stars is accepted.
			Assert.Contains(PlayerPrefs.GetString("Game/" + level + "/Star"), new[] { "Gold", "Silver", "Bronze" });
		}
	}
}
