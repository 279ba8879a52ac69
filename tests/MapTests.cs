/*
 * Checks the level map. Tile sprites follow each level's state saved under "Game/<level>/State". A
 * new star grows in and opens the next stage. A sealed tile costs coins. Camera drags are clamped
 * and saved in "Game/MenuPos". Reload loads the map again so that keys changed by the test are
 * read afresh.
 */
using UnityEngine;
using Xunit;

public class MapTests
{
	/// <summary>
	/// The property's name hides UnityEngine.Camera, so the getter has to name the type in full.
	/// </summary>
	static Transform Camera { get { return UnityEngine.Camera.main.transform; } }

	static string State(string level)
	{
		return PlayerPrefs.GetString("Game/" + level + "/State");
	}

	static void Reload()
	{
		Host.Load(Scenes.Map);
	}

	[Fact]
	public void APlayedLevelShowsItsStarAndOpensTheNextStage()
	{
		Play.Fresh(Scenes.Map);
		Assert.Equal("tile_open", Play.SpriteName(GameObject.Find(Scenes.Level).transform));
		Assert.Equal("tile_locked", Play.SpriteName(GameObject.Find("Level_2").transform));
		// These keys set up a return from Level_1 with a new silver star.
		PlayerPrefs.SetString("Game/Level_1/Star", "Silver");
		PlayerPrefs.SetInt("Game/NewStar", 1);
		PlayerPrefs.SetString("Game/LastLevelPlayed", Scenes.Level);
		Reload();
		Transform star = GameObject.Find(Scenes.Level).transform.FindChild("Star");
		Assert.Equal("Silver", Play.SpriteName(star));
		// The star starts scaled above 5 and has shrunk to 1 three seconds later. By then NewStar
		// is cleared and Level_2 has gone from Opening to Open.
		Assert.True(star.localScale.x > 5);
		Assert.Equal("Opening", State("Level_2"));
		Host.Seconds(3);
		Assert.Equal(1f, star.localScale.x);
		Assert.Equal(0, PlayerPrefs.GetInt("Game/NewStar"));
		Assert.Equal("Open", State("Level_2"));
		Assert.Equal("tile_open", Play.SpriteName(GameObject.Find("Level_2").transform));
		// The tile that opens ends with an x rotation of 0.
		Assert.Equal(0f, GameObject.Find("Level_2").transform.rotation.eulerAngles.x);
		Assert.Equal("tile_locked", Play.SpriteName(GameObject.Find("Level_3").transform));

		// The next stage opens once: an opened stage keeps its state, and a complete one shows so.
		PlayerPrefs.SetString("Game/Level_2/State", "Complete");
		Reload();
		Assert.Equal("Complete", State("Level_2"));
		Assert.Equal("tile_complete", Play.SpriteName(GameObject.Find("Level_2").transform));
		// With Level_2 complete, Level_3 is the next to open.
		Assert.Equal("Opening", State("Level_3"));
	}

	[Fact]
	public void AnOpeningTileOutOfViewMovesTheCameraAndFlipsSealed()
	{
		Play.Fresh(Scenes.Map);
		PlayerPrefs.SetString("Game/Level_3/State", "Opening");
		Reload();
		Host.Seconds(4);
		// Level_3 lies out of view, so the camera moves to 12.5 and that position is saved. The
		// tile then turns Sealed with a seal of 50, shown zero-padded as "050".
		Assert.Equal(12.5f, Camera.position.x);
		Assert.Equal(12.5f, PlayerPrefs.GetFloat("Game/MenuPos"));
		Assert.Equal("Sealed", State("Level_3"));
		Assert.Equal(50, PlayerPrefs.GetInt("Game/Level_3/Seal"));
		Assert.Equal("050", Play.Text("Cost"));
		Assert.NotNull(GameObject.Find("Seal"));
	}

	[Fact]
	public void TappingAnOpenTileLoadsItsLevelAndALockedOneNothing()
	{
		Play.Fresh(Scenes.Map);
		Host.Seconds(0.5f);
		Host.Tap("Level_2");
		Host.Frames(1);
		// A tap on a locked tile leaves the map loaded.
		Assert.Equal(Scenes.Map, Application.loadedLevelName);
		Host.Tap(Scenes.Level);
		Assert.Equal(Scenes.Level, Application.loadedLevelName);
	}

	/// <summary>The map scrolled to the challenge tile, saved in the given state with the given seal.</summary>
	internal static void ChallengeTileInView(string state, int seal)
	{
		Play.Fresh(Scenes.Map);
		PlayerPrefs.SetString("Game/Level_3/State", state);
		PlayerPrefs.SetInt("Game/Level_3/Seal", seal);
		// A saved MenuPos of 16 starts the camera over Level_3, as the next test asserts.
		PlayerPrefs.SetFloat("Game/MenuPos", 16);
		Reload();
		Host.Seconds(0.5f);
	}

	[Fact]
	public void TappingASealedTileDrainsItsCostInStepsOfTenThenOpensIt()
	{
		ChallengeTileInView("Sealed", 50);
		Assert.Equal(16f, Camera.position.x);
		Host.Tap("Level_3");
		Host.Seconds(1);
		// One second in, the coins are partway down in multiples of ten. Two seconds later they
		// reach 2200, which is 2250 minus the seal of 50.
		Assert.InRange(PlayerPrefs.GetInt("Game/Coins"), 2210, 2240);
		Assert.Equal(0, PlayerPrefs.GetInt("Game/Coins") % 10);
		Host.Seconds(2);
		Assert.Equal(2200, PlayerPrefs.GetInt("Game/Coins"));
		Assert.Equal(50, PlayerPrefs.GetInt("Stat/CoinsUsed"));
		Assert.Equal("0", Play.Find<LevelController>("Level_3").costText.text);
		Assert.Equal("Open", State("Level_3"));
		Assert.Null(GameObject.Find("Seal"));
	}

	[Fact]
	public void WithTooFewCoinsASealedTileOnlyWarns()
	{
		ChallengeTileInView("Sealed", 50);
		// 40 coins are left, fewer than the seal of 50, so the tap only shows the warning and the
		// tile stays Sealed.
		Play.Find<CoinBar>("CoinBar").RemoveCoins(2210);
		Host.Seconds(3);
		Host.Tap("Level_3");
		Host.Seconds(3);
		Assert.Equal(40, PlayerPrefs.GetInt("Game/Coins"));
		Assert.Equal("Sealed", State("Level_3"));
		Assert.Equal(-5, GameObject.Find("NotEnoughCoins").transform.position.z);
	}

	[Fact]
	public void DraggingScrollsTheCameraWithinItsLimitsAndIsSaved()
	{
		Play.Fresh(Scenes.Map);
		Host.Seconds(0.5f);
		Host.Press(20, 9);
		Host.Seconds(0.5f);
		Host.Move(30, 9);
		Host.Release();
		// Dragging right from the start would take the camera below 0, so it stays at 0.
		Assert.Equal(0f, Camera.position.x);
		Host.Press(20, 9);
		Host.Move(14, 9);
		Host.Seconds(0.5f);
		Host.Release();
		// A 6-unit drag left puts the camera at 6 and saves 6 as MenuPos.
		Assert.Equal(6f, Camera.position.x);
		Assert.Equal(6f, PlayerPrefs.GetFloat("Game/MenuPos"));
		Assert.Equal(Scenes.Map, Application.loadedLevelName);

		// A quick flick throws it on, as far as maxCameraX.
		Host.Press(20, 9);
		Host.Move(19, 9);
		Host.Move(18, 9);
		Host.Release();
		Host.Seconds(2);
		// The flick covers 2 units and carries the camera up to 16, where it stops. 16 survives a
		// reload.
		Assert.Equal(16f, Camera.position.x, 3);
		Reload();
		Assert.Equal(16f, Camera.position.x);
	}

	[Fact]
	public void TheEditorDrawsTheCameraLimit()
	{
		Play.Fresh(Scenes.Map);
		Play.Find<InputController>("Input").OnDrawGizmosSelected();
		// The last gizmo line the input controller draws runs from (48, 0) to (48, 32).
		Assert.Equal(new[] { new Vector3(48, 0, 0), new Vector3(48, 32, 0) }, Gizmos.lines[Gizmos.lines.Count - 1]);
	}
}
