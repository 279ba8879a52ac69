/*
 * Checks the start menu. It shows the level's title, rewards and prices. Starting on release moves
 * the design into play. The challenge variant hides the rewards. Escape returns to the map. The
 * powerup slider slides its menu between two ends.
 */
using UnityEngine;
using Xunit;

public class StartMenuTests
{
	[Fact]
	public void ShowsTheLevelAndStartsOnRelease()
	{
		Play.Fresh(Scenes.Level);
		Assert.Equal("Level 1", Play.Text("LevelTitle"));
		Assert.Equal(new[] { "25", "12", "2", "75", "50" }, new[] { Play.Text("RewardGold"), Play.Text("RewardSilver"), Play.Text("RewardBronze"), Play.Text("TimePrice"), Play.Text("BombPrice") });
		Assert.Equal("powerup_time_deactive", Play.SpriteName(GameObject.Find("TimeStatus").transform));
		Assert.Equal("", Play.Text("BombAmount"));
		Transform design = GameObject.Find("Design").transform;
		// Before the start the design is previewed at (6.75, 5.35, -4). Starting moves it to (0,
		// 0, 10) at scale 1 with plan sprites.
		Assert.Equal(new Vector3(6.75f, 5.35f, -4), design.position);

		Host.StartGame();
		Assert.Null(GameObject.Find("StartMenu"));
		Assert.Equal(1, PlayerPrefs.GetInt("Stat/GamesPlayed"));
		Assert.Equal(new Vector3(0, 0, 10), design.position);
		Assert.Equal(Vector3.one, design.localScale);
		Assert.Equal("block_square_plan", Play.SpriteName(Play.Cell("block_square")));
		Assert.True(Play.Clock.TimerActive);
		// The games-played stat and LastLevelPlayed are saved on start, so an Escape before
		// starting leaves LastLevelPlayed unset.
		Assert.Equal(Scenes.Level, PlayerPrefs.GetString("Game/LastLevelPlayed"));
	}

	[Fact]
	public void AChallengeLevelHidesTheRewards()
	{
		Play.Level("Challenge_1", () => Play.Manager.isAChallengeLevel = true);
		Assert.Equal("Challenge 1", Play.Text("LevelTitle"));
		Assert.Null(GameObject.Find("RewardGold"));
		Assert.NotNull(GameObject.Find("ChallengeOpen"));
	}

	[Fact]
	public void EscapeLoadsTheMapWithoutSavingTheLevel()
	{
		Play.Fresh(Scenes.Level);
		Input.PressKey(KeyCode.Escape);
		Host.Frames(1);
		Assert.Equal(Scenes.Map, Application.loadedLevelName);
		Assert.False(PlayerPrefs.HasKey("Game/LastLevelPlayed"));
	}

	[Fact]
	public void DraggingTheSliderSlidesThePowerupMenuToAnEnd()
	{
		Play.Fresh(Scenes.Level);
		Transform menu = GameObject.Find("PowerupMenu").transform;
		Vector3 slider = Host.Centre("PowerupMenuSlider");
		Host.Press(slider.x, slider.y);
		Host.Move(slider.x + 15, slider.y);
		// A drag 15 units right is held at 20.5. Back to +4, the menu follows the drag to 14.5.
		Assert.Equal(20.5f, menu.localPosition.x);
		Host.Move(slider.x + 4, slider.y);
		Assert.Equal(14.5f, menu.localPosition.x, 3);
		Host.Release();
		Host.Seconds(2);
		// After release the menu settles at the 20.5 end. A small drag back from there settles it
		// at the 10.5 end.
		Assert.Equal(20.5f, menu.localPosition.x);

		slider = Host.Centre("PowerupMenuSlider");
		Host.Press(slider.x, slider.y);
		Host.Move(slider.x - 3, slider.y);
		Host.Release();
		Host.Seconds(2);
		Assert.Equal(10.5f, menu.localPosition.x);
	}
}
