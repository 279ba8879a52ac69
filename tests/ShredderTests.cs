/*
 * Checks the shredder's cycle once the clock is running, and how its blades turn back a dropped
 * block.
 */
using UnityEngine;
using Xunit;

public class ShredderTests
{
	[Fact]
	public void OnceTheClockRunsItWarnsThreeTimesSpinsAndStartsAgain()
	{
		Play.Fresh(Scenes.Level);
		Shredder shredder = Play.Find<Shredder>("Shredder");
		tk2dSprite pin = Play.Find<tk2dSprite>("Pin");
		// Six seconds before the game starts pass with no spin.
		Host.Seconds(6);
		Assert.False(shredder.Spinning);
		Host.StartGame();

		// Counts the moments the pin's alpha reaches 1 and the moments spinning begins. The loop
		// allows up to 30 seconds at 60 frames and stops after the second spin.
		int shows = 0, spins = 0, showsBeforeSpin = 0;
		bool shown = false, spinning = false;
		for (int frame = 0; frame < 60 * 30 && spins < 2; frame++)
		{
			Host.Frames(1);
			if (pin.color.a == 1 && !shown)
				shows++;
			shown = pin.color.a == 1;
			if (shredder.Spinning && !spinning)
			{
				spins++;
				showsBeforeSpin = shows;
				shows = 0;
				Assert.Equal(1f, pin.color.a);
			}
			spinning = shredder.Spinning;
		}
		Assert.Equal(2, spins);
		// Four rises of the pin to full alpha fall between the first spin and the second.
		Assert.Equal(4, showsBeforeSpin);
	}

	[Fact]
	public void ABlockDraggedIntoSpinningBladesGoesBack()
	{
		Play.Fresh(Scenes.Level);
		Host.StartGame();
		Shredder shredder = Play.Find<Shredder>("Shredder");
		while (!shredder.Spinning)
			Host.Frames(1);
		Transform square = Play.Piece("block_square");
		Transform bar = Play.Piece("block_bar");
		// The drop at (28, 1) goes into the spinning blades. One second later the square is back
		// in its inventory slot at (2, 12, 0).
		Host.DragOnto(square, new Vector3(28, 1, 0));
		// A grab while it goes back takes nothing, so the bar keeps its own slot.
		Host.DragOnto(bar, new Vector3(12, 12, 0));
		Host.Seconds(1);
		Assert.Equal(new Vector3(2, 12, 0), square.position);
		Assert.Equal("Inventory", square.parent.name);
		Assert.Equal(new Vector3(2, 6, 0), bar.position);
	}
}
