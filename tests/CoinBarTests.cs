/*
 * Checks the coin bar on the map. A first run stores 2250 under "Game/Coins", the text groups
 * thousands with a comma, and a spend larger than the balance is refused.
 */
using UnityEngine;
using Xunit;

public class CoinBarTests
{
	[Fact]
	public void FirstRunStartsAt2250AndAddsCoins()
	{
		Play.Fresh(Scenes.Map);
		Assert.Equal(2250, PlayerPrefs.GetInt("Game/Coins"));
		Assert.Equal("2,250", Play.Text("Coins"));

		Play.Find<CoinBar>("CoinBar").AddCoins(5);
		Assert.Equal(2255, PlayerPrefs.GetInt("Game/Coins"));
		Assert.Equal("2,255", Play.Text("Coins"));
	}

	[Fact]
	public void UnderAThousandShowsThePlainNumber()
	{
		Play.Fresh(Scenes.Map);
		CoinBar coinBar = Play.Find<CoinBar>("CoinBar");
		// 2250 minus 1251 leaves 999, shown with no comma; adding 1 gives "1,000".
		Assert.True(coinBar.RemoveCoins(1251));
		Assert.Equal("999", Play.Text("Coins"));
		coinBar.AddCoins(1);
		Assert.Equal("1,000", Play.Text("Coins"));
	}

	[Fact]
	public void TooFewCoinsSpendNothingAndBlinkTheWarning()
	{
		Play.Fresh(Scenes.Map);
		CoinBar coinBar = Play.Find<CoinBar>("CoinBar");
		// CanSpend at exactly the balance is true and takes no coins.
		Assert.True(coinBar.CanSpend(2250));
		Assert.Equal(2250, PlayerPrefs.GetInt("Game/Coins"));
		Assert.False(coinBar.RemoveCoins(2251));
		Assert.False(coinBar.CanSpend(2251));
		Assert.Equal(2250, PlayerPrefs.GetInt("Game/Coins"));
		// A refused spend brings the NotEnoughCoins warning forward to z -5. By 0.6 seconds later
		// it is back at z 100.
		Assert.Equal(-5, GameObject.Find("NotEnoughCoins").transform.position.z);
		Host.Seconds(0.6f);
		Assert.Equal(100, GameObject.Find("NotEnoughCoins").transform.position.z);
	}
}
