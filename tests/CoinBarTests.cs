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
}
