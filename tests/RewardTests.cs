/*
 * Checks the end of a level once every block is placed. The star is chosen from the seconds left,
 * and the stars and gold-streak stats are saved. The coin reward is counted into the bar. A
 * challenge level saves its tile state instead of paying a reward.
 */
using UnityEngine;
using Xunit;

public class RewardTests
{
	/// <summary>Starts the game and, just after the clock ticks, sets the seconds left and places every block.</summary>
	static void FinishWithSecondsLeft(int seconds)
	{
		Host.StartGame();
		int ticked = Play.Clock.Seconds;
		// Waits for a tick so the clock does not change between SetTime and PlaceAll; the assert
		// below checks that it did not.
		while (Play.Clock.Seconds == ticked)
			Host.Frames(1);
		Play.Clock.SetTime(seconds);
		Play.PlaceAll();
		Assert.Equal(seconds, Play.Clock.Seconds);
	}

	[Fact]
	public void PlacingTheLastBlockPaysTheStarsReward()
	{
		Play.Fresh(Scenes.Level);
		Host.StartGame();
		// Finishing straight after the start, with about 42 seconds left, earns Gold.
		Play.PlaceAll();
		Assert.False(Play.Clock.TimerActive);
		Assert.Equal(1, PlayerPrefs.GetInt("Stat/GamesCompleted"));
		Assert.Equal("Gold", PlayerPrefs.GetString("Game/Level_1/Star"));
		Assert.Equal(1, PlayerPrefs.GetInt("Game/NewStar"));
		Assert.Equal(1, PlayerPrefs.GetInt("Stat/StarsGold"));
		Assert.Equal(1, PlayerPrefs.GetInt("Stat/LongestStreakOfGold"));

		Host.Seconds(8);
		// Eight seconds after finishing, the gold reward of 25 has been counted in: 2250 plus 25
		// is 2275.
		Assert.Equal(2275, PlayerPrefs.GetInt("Game/Coins"));
		Assert.Equal("2,275", Play.Text("Coins"));
		Assert.Equal(25, PlayerPrefs.GetInt("Stat/CoinEarned"));
		Assert.Equal(1f, GameObject.Find("ContinueButton").transform.localScale.x);
		Host.Tap(16, 16);
		Assert.Equal(Scenes.Map, Application.loadedLevelName);
	}

	[Fact]
	public void SilverKeepsABetterStarAndEndsTheGoldStreak()
	{
		Play.Fresh(Scenes.Level);
		PlayerPrefs.SetString("Game/Level_1/Star", "Gold");
		PlayerPrefs.SetInt("Stat/GoldStreakCount", 4);
		PlayerPrefs.SetInt("Stat/LongestStreakOfGold", 4);
		// 3 seconds left earns Silver. The saved Gold is kept and NewStar is not set. The streak
		// resets to 0 while the longest stays 4. The coins become 2250 plus 12.
		FinishWithSecondsLeft(3);
		Host.Seconds(8);
		Assert.Equal("Gold", PlayerPrefs.GetString("Game/Level_1/Star"));
		Assert.False(PlayerPrefs.HasKey("Game/NewStar"));
		Assert.Equal(1, PlayerPrefs.GetInt("Stat/StarsSilver"));
		Assert.Equal(0, PlayerPrefs.GetInt("Stat/GoldStreakCount"));
		Assert.Equal(4, PlayerPrefs.GetInt("Stat/LongestStreakOfGold"));
		Assert.Equal(2262, PlayerPrefs.GetInt("Game/Coins"));
	}

	[Fact]
	public void BronzeUnderThreeSecondsLeft()
	{
		Play.Fresh(Scenes.Level);
		// 0 seconds left earns Bronze, worth 2, making 2252.
		FinishWithSecondsLeft(0);
		Host.Seconds(8);
		Assert.Equal("Bronze", PlayerPrefs.GetString("Game/Level_1/Star"));
		Assert.Equal(1, PlayerPrefs.GetInt("Stat/StarsBronze"));
		Assert.Equal(2252, PlayerPrefs.GetInt("Game/Coins"));
	}

	[Fact]
	public void TheGoldStreakGrowsItsLongest()
	{
		Play.Fresh(Scenes.Level);
		PlayerPrefs.SetInt("Stat/GoldStreakCount", 2);
		PlayerPrefs.SetInt("Stat/LongestStreakOfGold", 3);
		FinishWithSecondsLeft(6);
		// The streak grows from 2 to 3, only matching the longest of 3. In the second run it grows
		// from 3 to 4, which raises the longest to 4.
		Assert.Equal(3, PlayerPrefs.GetInt("Stat/GoldStreakCount"));
		Assert.Equal(3, PlayerPrefs.GetInt("Stat/LongestStreakOfGold"));
		Play.Fresh(Scenes.Level);
		PlayerPrefs.SetInt("Stat/GoldStreakCount", 3);
		PlayerPrefs.SetInt("Stat/LongestStreakOfGold", 3);
		Host.StartGame();
		Play.PlaceAll();
		Assert.Equal(4, PlayerPrefs.GetInt("Stat/LongestStreakOfGold"));
	}

	[Fact]
	public void ATapSkipsTheCountButNotTheCoins()
	{
		Play.Fresh(Scenes.Level);
		Host.StartGame();
		Play.PlaceAll();
		Host.Press(16, 16);
		Host.Seconds(2);
		// Pressing during the count still credits the full 2275 and clears the count text. The
		// release then continues to the map.
		Assert.Equal(2275, PlayerPrefs.GetInt("Game/Coins"));
		Assert.Equal("", Play.Text("CoinsEarned"));
		Host.Release();
		Assert.Equal(Scenes.Map, Application.loadedLevelName);
	}

	[Fact]
	public void AChallengeLevelFromItsTileSavesItsStateInsteadOfARewardAndContinuesToTheMap()
	{
		// Level_3 is Open with no seal. Completing its challenge marks it Complete, pays no coins
		// and saves no star.
		MapTests.ChallengeTileInView("Open", 0);
		Host.Tap(Scenes.Challenge);
		Host.Frames(2);
		Host.StartGame();
		Play.PlaceAll();
		Host.Seconds(2);
		Assert.Equal("Complete", PlayerPrefs.GetString("Game/Level_3/State"));
		Assert.Equal("Level 3", Play.Text("LevelTitle"));
		Assert.Equal(1f, GameObject.Find("ContinueButton").transform.localScale.x);
		Assert.Equal(2250, PlayerPrefs.GetInt("Game/Coins"));
		Assert.False(PlayerPrefs.HasKey("Game/Level_3/Star"));
		Host.Tap("ContinueButton");
		Host.Frames(1);
		Assert.Equal(Scenes.Map, Application.loadedLevelName);
		Assert.Equal("tile_complete", Play.SpriteName(GameObject.Find(Scenes.Challenge).transform));
	}
}
