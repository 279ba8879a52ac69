/*
 * Checks the bomb powerup icon. The icon goes away at start when there are no bombs. While the
 * start menu or the success dialog covers it, pressing it leaves the clock stopped. Dragged over a
 * block, it removes that block and uses one bomb. At rest the icon sits at (4, 1, -3).
 */
using UnityEngine;
using Xunit;

public class BombTests
{
	[Fact]
	public void WithNoBombsTheIconGoes()
	{
		Play.Fresh(Scenes.Level);
		Assert.NotNull(GameObject.Find("PowerupBomb"));
		Host.StartGame();
		Assert.Null(GameObject.Find("PowerupBomb"));
	}

	[Fact]
	public void TheStartMenuCoversTheIcon()
	{
		Play.Fresh(Scenes.Level);
		Host.Press(5, 2);
		Host.Move(11, 5);
		Host.Release();
		Host.Frames(1);
		Assert.False(Play.Clock.TimerActive);
		// The press at (5, 2) lies on the icon, but with the start menu up the icon does not
		// follow the move to (11, 5).
		Assert.Equal(new Vector3(4, 1, -3), GameObject.Find("PowerupBomb").transform.position);
	}

	[Fact]
	public void WithNoCoverTheIconStillWaitsForTheClock()
	{
		Play.Level("Uncovered", () => Play.Manager.startMenu.transform.FindChild("Cover").gameObject.SetActive(false));
		Host.Press(5, 2);
		Host.Release();
		Host.Frames(1);
		// With the cover hidden the clock still stays stopped, because the game has not been
		// started.
		Assert.False(Play.Clock.TimerActive);
	}

	[Fact]
	public void TheSuccessDialogCoversTheIcon()
	{
		Play.Fresh(Scenes.Level);
		Host.Buy("BuyBomb");
		Host.StartGame();
		// PlaceAll finishes the level, so the success dialog is up when the icon is pressed.
		Play.PlaceAll();
		Host.Press(5, 2);
		Host.Release();
		Host.Frames(1);
		Assert.False(Play.Clock.TimerActive);
	}

	[Fact]
	public void ABombOverADesignBlockRemovesOnePieceOfItsName()
	{
		Play.Fresh(Scenes.Level);
		Host.Buy("BuyBomb");
		Host.StartGame();
		Transform bomb = GameObject.Find("PowerupBomb").transform;
		Host.Press(5, 2);
		Host.Move(11.3f, 5.2f);
		Assert.False(Play.Clock.TimerActive);
		// The move to (11.3, 5.2) puts the icon at (11, 5). The guides then sit at y 4.5 and x
		// 10.5, half a unit below and left of that point.
		Assert.Equal(new Vector3(11, 5, -3), bomb.position);
		Assert.Equal(new Vector3(8, 4.5f, -3), GameObject.Find("BombGuideHorizontal").transform.position);
		Assert.Equal(new Vector3(10.5f, 0, -3), GameObject.Find("BombGuideVertical").transform.position);
		Host.Release();
		Host.Frames(1);
		Assert.Equal(new Vector3(14, 4, 10), Play.Cell("block_square").position);
		Assert.Equal(2, GameObject.Find("Design").transform.childCount);
		Assert.Equal(1, GameObject.Find("Inventory").transform.childCount - 1);
		// One of the three design cells is gone, so Total falls from 3 to 2.
		Assert.Equal(2, Play.Manager.Total);
		Assert.Equal(0, Play.Manager.powerupsBomb);
		// Once the bomb is used, the icon's x scale is 0 and the vertical guide no longer exists.
		Assert.Equal(0f, bomb.localScale.x);
		Assert.Null(GameObject.Find("BombGuideVertical"));
		Assert.True(Play.Clock.TimerActive);

		// The vanished icon can't be pressed: the clock runs on and a release over a block keeps it.
		Host.Press(12, 6);
		Assert.True(Play.Clock.TimerActive);
		Host.Move(15, 5);
		Host.Release();
		Host.Frames(1);
		Assert.Equal(2, GameObject.Find("Design").transform.childCount);
	}

	[Fact]
	public void AMissUsesNoBombAndAFieldBlockIsDestroyed()
	{
		Play.Fresh(Scenes.Level);
		Host.Buy("BuyBomb");
		Host.StartGame();
		Transform square = Play.Piece("block_square");
		Host.DragOnto(square, new Vector3(12, 12, 0));
		Transform bomb = GameObject.Find("PowerupBomb").transform;
		Host.Press(5, 2);
		// A release at (20, 2) hits no block. After four seconds the icon is back at rest and the
		// bomb count is still 1.
		Host.Move(20, 2);
		Host.Release();
		Host.Seconds(4);
		Assert.Equal(1, Play.Manager.powerupsBomb);
		Assert.True(bomb.position == new Vector3(4, 1, -3));

		Host.Press(5, 2);
		// The point (13, 13) lies on the square dropped at (12, 12). That square is destroyed, but
		// Total stays at its starting 3.
		Host.Move(13, 13);
		Host.Release();
		Host.Frames(1);
		// Unity's overloaded equality makes a destroyed object compare equal to null.
		Assert.True(square == null);
		Assert.Equal(3, Play.Manager.Total);
		Assert.Equal(0, Play.Manager.powerupsBomb);
	}
}
