/*
 * Checks how a level piece is dragged, using the shared Play and Host helpers. Each test loads a
 * fresh level and starts the game. It then moves a piece from the inventory and checks the piece's
 * position, parent and tag, and the manager's Completed count. The world-unit numbers are fixed by
 * the level scene: the bar's cell sits at (18, 10, 10) and its inventory slot at (2, 6, 0), so a
 * change to the layout changes these asserts.
 */
using UnityEngine;
using Xunit;

public class BlockTests
{
	[Fact]
	public void ABlockDroppedOnItsCellScores()
	{
		Play.Fresh(Scenes.Level);
		Host.StartGame();
		Transform piece = Play.Piece("block_bar");
		Transform cell = Play.Cell("block_bar");
		// The drop lands exactly on the cell's own position. The cell is then hidden and the piece
		// takes the cell's place, including its z of 10.
		Host.DragOnto(piece, cell.position);
		Assert.False(cell.gameObject.activeSelf);
		Assert.Equal(new Vector3(18, 10, 10), piece.position);
		Assert.Equal("Locked", piece.tag);
		Transform locked = piece.FindChild("locked_bar");
		Assert.Equal("locked_bar", Play.SpriteName(locked));
		// The locked child sits half a unit in front of its piece: z 9.5 against the piece's 10.
		Assert.Equal(9.5f, locked.position.z);
		Assert.Equal(1, Play.Manager.Completed);
	}

	[Fact]
	public void ADropInTheInventoryGlidesBackToItsSlot()
	{
		Play.Fresh(Scenes.Level);
		Host.StartGame();
		Transform piece = Play.Piece("block_bar");
		Host.DragOnto(piece, new Vector3(14, 15, 0));
		Assert.Equal(new Vector3(14, 15, 0), piece.position);
		Assert.Equal("PlayField", piece.parent.name);
		// A drop at x 7 lies over the inventory. After a second of gliding, the piece is back in
		// its slot and reparented there.
		Host.DragOnto(piece, new Vector3(7, 15, 0));
		Host.Seconds(1);
		Assert.Equal(new Vector3(2, 6, 0), piece.position);
		Assert.Equal("Inventory", piece.parent.name);
	}

	[Fact]
	public void ADropOnAnotherBlocksCellDoesNotScore()
	{
		Play.Fresh(Scenes.Level);
		Host.StartGame();
		Transform piece = Play.Piece("block_bar");
		Host.DragOnto(piece, Play.Cell("block_square").position);
		// Dropped on the square's cell, the bar stays at that field position (10, 4, 0). It keeps
		// the "Block" tag, the cell stays shown and nothing is scored.
		Assert.Equal(new Vector3(10, 4, 0), piece.position);
		Assert.Equal("Block", piece.tag);
		Assert.True(Play.Cell("block_square").gameObject.activeSelf);
		Assert.Equal(0, Play.Manager.Completed);
	}

	[Fact]
	public void BlocksStopAtLockedBlocksAndStayInTheField()
	{
		Play.Fresh(Scenes.Level);
		Host.StartGame();
		Host.DragOnto(Play.Piece("block_square"), new Vector3(10, 4, 0));
		Transform second = Play.Piece("block_square");
		Host.DragOnto(second, new Vector3(10, 4, 0));
		// The first square fills (10, 4, 0), so the second square, dropped at the same point,
		// comes to rest two units higher at (10, 6, 0).
		Assert.Equal(new Vector3(10, 6, 0), second.position);
		Host.DragOnto(second, new Vector3(40, 30, 0));
		// A drop at (40, 30) lies outside the field and is held at (30, 16).
		Assert.Equal(new Vector3(30, 16, 0), second.position);
	}

	[Fact]
	public void NothingMovesWhileTheClockIsStoppedUnlessClockless()
	{
		Play.Fresh(Scenes.Level);
		Host.StartGame();
		Play.Clock.TimerActive = false;
		Transform piece = Play.Piece("block_bar");
		Host.DragOnto(piece, new Vector3(12, 14, 0));
		// With the timer stopped, the drop leaves the piece in its inventory slot at (2, 6, 0).
		Assert.Equal(new Vector3(2, 6, 0), piece.position);

		// This reloads the level with clocklessOperation set; here the same drop moves the piece
		// even with the timer stopped.
		Play.Level("Clockless", () => Play.Find<BlockManager>("GameManager").clocklessOperation = true);
		Host.StartGame();
		Play.Clock.TimerActive = false;
		piece = Play.Piece("block_bar");
		Host.DragOnto(piece, new Vector3(12, 14, 0));
		Assert.Equal(new Vector3(12, 14, 0), piece.position);
	}

	[Fact]
	public void ANewTouchGrabsABlock()
	{
		Play.Fresh(Scenes.Level);
		Host.StartGame();
		Transform piece = Play.Piece("block_bar");
		// The same drag done with a touch: the finger begins over the bar at world (3, 6.5), moves
		// to (19, 10.5), then lifts. Two frames after it lifts, the bar is locked and scored.
		Touch touch = new Touch { fingerId = 3, phase = TouchPhase.Began };
		Vector3 p = Host.ToScreen(3, 6.5f);
		touch.position = new Vector2(p.x, p.y);
		Input.SetTouches(touch);
		Host.Frames(1);
		p = Host.ToScreen(19, 10.5f);
		touch.position = new Vector2(p.x, p.y);
		touch.phase = TouchPhase.Moved;
		Input.SetTouches(touch);
		Host.Frames(1);
		Input.SetTouches();
		Host.Frames(2);
		Assert.Equal("Locked", piece.tag);
		Assert.Equal(1, Play.Manager.Completed);
	}
}
