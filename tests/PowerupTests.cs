/*
 * Checks buying the time and bomb powerups from the start menu. Each purchase takes its price from
 * the coins, adds to the usage stats and changes the display; with too few coins nothing is
 * bought. Also holds Slices, the clock-slice count the clock tests use.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PowerupTests
{
	/// <summary>The clock's slices that show, of a sprite or, with a prefab's name, all of them.</summary>
	public static int Slices(string sprite)
	{
		// Counts the clock's active direct children whose name contains "Slice" and either begins
		// with the argument or shows it as their sprite. So "SecondSlice" matches by object name
		// and "second_slice_red" matches by sprite.
		return Play.Clock.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf && t.name.Contains("Slice")
			&& (t.name.StartsWith(sprite) || Play.SpriteName(t) == sprite));
	}

	[Fact]
	public void BuyingTimeSpendsThePriceAndAddsFiveSeconds()
	{
		Play.Fresh(Scenes.Level);
		Host.Buy("BuyTime");
		// 2250 minus the time price of 75 is 2175. 42 seconds plus 5 is 47, and the five added
		// seconds show as blue slices.
		Assert.Equal(2175, PlayerPrefs.GetInt("Game/Coins"));
		Assert.Equal(75, PlayerPrefs.GetInt("Stat/CoinsUsed"));
		Assert.Equal(1, PlayerPrefs.GetInt("Stat/PowerupsTimeUsed"));
		Assert.Equal(47, Play.Clock.Seconds);
		Assert.Equal("+5s", Play.Text("TimeAmount"));
		Assert.Equal("powerup_time_active", Play.SpriteName(GameObject.Find("TimeStatus").transform));
		Assert.Equal(5, Slices("second_slice_blue"));
		Assert.Equal(0f, GameObject.Find("PurchaseConfirm").transform.localScale.y);
	}

	[Fact]
	public void BuyingABombAddsOne()
	{
		Play.Fresh(Scenes.Level);
		Host.Buy("BuyBomb");
		// 2250 minus the bomb price of 50 is 2200.
		Assert.Equal(2200, PlayerPrefs.GetInt("Game/Coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("Stat/PowerupsBombUsed"));
		Assert.Equal("x1", Play.Text("BombAmount"));
		Assert.Equal(1, Play.Manager.powerupsBomb);
	}

	[Fact]
	public void TooFewCoinsBuyNothing()
	{
		Play.Fresh(Scenes.Level);
		Play.Find<CoinBar>("CoinBar").RemoveCoins(2200);
		Host.Buy("BuyTime");
		// 50 coins are under the price of 75, so coins, stats, seconds and text are all left as
		// they were.
		Assert.Equal(50, PlayerPrefs.GetInt("Game/Coins"));
		Assert.False(PlayerPrefs.HasKey("Stat/PowerupsTimeUsed"));
		Assert.Equal(42, Play.Clock.Seconds);
		Assert.Equal("", Play.Text("TimeAmount"));
		Assert.Equal(-5, GameObject.Find("NotEnoughCoins").transform.position.z);
	}

	[Fact]
	public void NoClosesTheConfirmationAndATapWhereYesLiesThenBuysNothing()
	{
		Play.Fresh(Scenes.Level);
		Host.Tap("BuyTime");
		Host.Seconds(1);
		Assert.Equal(1f, GameObject.Find("PurchaseConfirm").transform.localScale.y);
		Host.Tap("No");
		Host.Seconds(1);
		Assert.Equal(0f, GameObject.Find("PurchaseConfirm").transform.localScale.y);
		Host.Tap("Yes");
		Host.Seconds(2);
		// The tap where Yes lay, after No closed the confirmation, leaves the coins at 2250 and
		// the clock at 42.
		Assert.Equal(2250, PlayerPrefs.GetInt("Game/Coins"));
		Assert.Equal(42, Play.Clock.Seconds);
	}
}
