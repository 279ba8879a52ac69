/*
 * Checks level setup before the start. Design cells are placed and stripped of their Inventory and
 * BoxCollider, and Total counts them. Inventory pieces of one kind are stacked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SetupTests
{
	[Fact]
	public void DesignBlocksSnapAndFillTheInventory()
	{
		Play.Fresh(Scenes.Level);
		Transform[] cells = GameObject.Find("Design").transform.Cast<Transform>().ToArray();
		// The three design cells are at (10, 4), (14, 4) and (18, 10), which gives a Total of 3.
		Assert.Equal(new[] { new Vector3(10, 4, 0), new Vector3(14, 4, 0), new Vector3(18, 10, 0) }, cells.Select(c => c.localPosition));
		Assert.All(cells, c => Assert.Null(c.GetComponent(typeof(Inventory))));
		Assert.All(cells, c => Assert.Null(c.GetComponent(typeof(BoxCollider))));
		Assert.Equal(3, Play.Manager.Total);

		Transform[] squares = GameObject.Find("Inventory").transform.Cast<Transform>().Where(t => t.name == "block_square").ToArray();
		// The two inventory squares are stacked 0.05 apart in z. The first holds a Count of 2, and
		// the second keeps its slot position (2, 12, 0.05).
		Assert.Equal(new[] { 0f, 0.05f }, squares.Select(t => t.position.z));
		Assert.All(squares, t => Assert.Equal(new Vector3(1.75f, 1.75f, 1), ((BoxCollider)t.GetComponent(typeof(BoxCollider))).size));
		Assert.Equal(2, ((Inventory)squares[0].GetComponent(typeof(Inventory))).Count);
		Assert.Equal(new Vector3(2, 12, 0.05f), ((Inventory)squares[1].GetComponent(typeof(Inventory))).position);
	}

	[Fact]
	public void WithoutAGameManagerTheDesignShowsItsPlan()
	{
		// With no GameManager in the scene, ConvertToPlan puts the cell from (3.4, 2.6) at (3, 3)
		// and swaps in its "_plan" sprite.
		Play.Scene("Plan", () =>
		{
			GameObject design = Scenes.Make("Design", null, 0, 0, 10);
			Scenes.Add<ConvertToPlan>(design);
			Scenes.Piece("block_bar", design.transform, 3.4f, 2.6f, 0.5f, 4, 2);
		});
		Transform cell = Play.Cell("block_bar");
		Assert.Equal(new Vector3(3, 3, 0), cell.localPosition);
		Assert.Equal("block_bar_plan", Play.SpriteName(cell));
	}
}
